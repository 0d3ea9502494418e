/*
 * Byte codes for the trigger (0), the right key (1) and the left key (2).
 */
namespace evroBex
{
    public enum KeyType : byte
    {
        Trigger = 0x00,
        RightKey = 0x01,
        LeftKey = 0x02
    }
}
