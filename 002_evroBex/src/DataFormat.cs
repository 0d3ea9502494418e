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
        ASCII = 0x01,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        Hex = HEX,
        Ascii = ASCII
    }
}
