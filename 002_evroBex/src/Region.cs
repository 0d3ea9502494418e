/*
 * Regulatory region byte codes: FCC is 0, ETSI 1, Japan 2, Taiwan 3.
 */
namespace evroBex
{
    public enum Region : byte
    {
        FCC = 0x00,

        ETSI = 0x01,

        Japan = 0x02,

        Taiwan = 0x03
    }
}
