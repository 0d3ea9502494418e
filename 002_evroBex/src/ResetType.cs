/*
 * Reset choice as a byte: 0 reboots only, 1 performs a factory reset.
 */
namespace evroBex
{
    public enum ResetType : byte
    {
        RebootOnly = 0x00,

        FactoryReset = 0x01
    }
}
