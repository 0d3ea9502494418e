namespace evroBex
{
    public enum LbtSetting : byte
    {
        /// <summary>
        /// Disable.
        /// </summary>
        Off = 0x00,

        /// <summary>
        /// Enable.
        /// </summary>
        On = 0x01
    }
}
