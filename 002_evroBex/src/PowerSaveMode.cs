/*
 * Power saving is 0x00 and power on is 0x01.
 */
namespace evroBex
{
    public enum PowerSaveMode : byte
    {
        PowerSavingMode = 0x00,
        PowerOnMode = 0x01
    }
}
