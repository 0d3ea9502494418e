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
        BLF_640 = 0x0F
    }
}
