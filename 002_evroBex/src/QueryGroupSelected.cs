/*
 * Selection codes start at 1: All is 1, Deasserted 2, Asserted 3.
 */
namespace evroBex
{
    public enum QueryGroupSelected : byte
    {
        All = 0x01,
        Deasserted = 0x02,
        Asserted = 0x03
    }
}
