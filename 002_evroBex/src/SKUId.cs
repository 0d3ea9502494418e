/*
 * Byte SKU region codes; the values jump from 0x04 to 0x06.
 */
namespace evroBex
{
    public enum SKUId : byte
    {
        //GlobalBand Area
        Unknown = 0x00,
        FCC = 0x01,
        ETSI = 0x02,
        FCCETSI = 0x03,
        JPN = 0x04,
        JPNETSI = 0x06
    }
}
