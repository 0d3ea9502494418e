/*
 * Byte-backed two-state setting: Off is 0x00 and On is 0x01.
 */
namespace evroBex
{
    public enum TagFocusSetting : byte
    {
        Off = 0x00,
        On = 0x01
    }
}
