namespace evroBex
{
    public enum FwUpdateMode : byte
    {
        /// <summary>
        /// Standard File Update Mode.
        /// </summary>
        FileUpdateMode = 0x00,

        /// <summary>
        /// YModem Update Mode.
        /// </summary>
        YModemUpdateMode = 0x01
    }
}
