/*
 * Int-backed rather than byte: Normal is 0 and Optimized is 1.
 */
namespace evroBex
{
    public enum PowerMode
    {
        Normal = 0x00,
        Optimized = 0x01
    }
}
