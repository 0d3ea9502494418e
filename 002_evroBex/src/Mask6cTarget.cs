/*
 * Byte codes 0–3 for sessions S0–S3, and 4 for SL.
 */
namespace evroBex
{
    public enum Mask6cTarget : byte
    {
        S0 = 0x00,
        S1 = 0x01,
        S2 = 0x02,
        S3 = 0x03,
        SL = 0x04
    }
}
