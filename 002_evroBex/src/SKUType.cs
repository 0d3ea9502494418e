/*
 * Byte SKU type codes 0–4: unknown, EU, US, JP and USJP.
 */
namespace evroBex
{
    public enum SKUType : byte
    {
        Unknown = 0x00,
        EU = 0x01,
        US = 0x02,
        JP = 0x03,
        USJP = 0x04
    }
}
