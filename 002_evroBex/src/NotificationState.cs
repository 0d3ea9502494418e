/*
 * Byte codes 0–3: unknown, low battery, duty-cycle change, and log.
 */
namespace evroBex
{
    public enum NotificationState : byte
    {
        Unknown = 0x00,
        LowBattery = 0x01,
        ChangeDutyCycle = 0x02,
        Log = 0x03
    }
}
