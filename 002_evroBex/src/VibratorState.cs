/*
 * Vibrator state as a byte: Off is 0x00 and On is 0x01.
 */
namespace evroBex
{
    public enum VibratorState : byte
    {
        Off = 0x00,
        On = 0x01
    }
}
