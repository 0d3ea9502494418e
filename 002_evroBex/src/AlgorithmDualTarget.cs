/*
 * Byte-backed off/on switch, 0 or 1, held by Algorithm.DualTarget.
 */
namespace evroBex
{
    public enum AlgorithmDualTarget : byte
    {
        Off = 0x00,
        On = 0x01
    }
}
