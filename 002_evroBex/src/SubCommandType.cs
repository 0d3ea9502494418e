/*
 * Byte sub-command codes from 0x00 to 0x0C. No member has 0x03, so the values jump from KeyEvent
 * (0x02) to OperationModeChanged (0x04).
 */
namespace evroBex
{
    public enum SubCommandType : byte
    {
        Unknown = 0x00,
        BatteryState = 0x01,
        KeyEvent = 0x02,
        OperationModeChanged = 0x04,
        ReadTag = 0x05,
        AccessResult = 0x06,
        Disconnect = 0x07,
        Temperature = 0x08,
        Reconnect = 0x09,
        ChangeDutyCycle = 0x0A,
        RecoverSetting = 0x0B,
        Timeout = 0x0C
    }
}
