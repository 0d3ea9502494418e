namespace evroBex
{
    public enum DataFormat : byte
    {
        /// <summary>
        /// HEX format.
        /// </summary>
        HEX = 0x00,

        /// <summary>
        /// ASCII format.
        /// </summary>
        ASCII = 0x01
    }
}
