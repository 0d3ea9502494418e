/*
 * Off (0) or On (1) byte, carried by EventNotify.Setting.
 */
namespace evroBex
{
    public enum EventNotifySetting : byte
    {
        Off = 0x00,
        On = 0x01
    }
}
