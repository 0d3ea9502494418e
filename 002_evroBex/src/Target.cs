/*
 * Target flag as a byte, A is 0 and B is 1, used by QueryGroup.
 */
namespace evroBex
{
    public enum Target : byte
    {
        A = 0x00,
        B = 0x01
    }
}
