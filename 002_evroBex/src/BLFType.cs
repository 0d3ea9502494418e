namespace evroBex
{
    public enum BLFType :byte
    {
        /// <summary>
        /// Values are not contiguous; they run from 0 to 0x0F.
        /// </summary>
        BLF_40 = 0x00,
        BLF_160 = 0x06,
        BLF_213 = 0x08,
        BLF_256 = 0x09,
        BLF_320 = 0x0C,
        BLF_640 = 0x0F,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        BLF_128 = 0x10,
        BLF_250 = 0x11
    }
}
