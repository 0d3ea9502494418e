/*
 * Byte-backed antenna off/on value, 0 or 1, held by Params.AntennaState.State.
 */
namespace evroBex
{
    public enum AntennaState : byte
    {
        Off = 0x00,
        On = 0x01
    }
}
