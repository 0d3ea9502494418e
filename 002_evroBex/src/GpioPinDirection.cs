/*
 * GPIO pin direction as a byte: input is 0x00, output is 0x01.
 */
namespace evroBex
{
    public enum GpioPinDirection : byte
    {
        Input = 0x00,

        Output = 0x01
    }
}
