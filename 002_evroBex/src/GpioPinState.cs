/*
 * GPIO pin level as a byte: low is 0x00, high is 0x01.
 */
namespace evroBex
{
    public enum GpioPinState : byte
    {
        Low = 0x00,
        High = 0x01
    }
}
