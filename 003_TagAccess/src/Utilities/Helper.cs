/*
 * Overlays a 16-bit short with two bytes in the same memory; on little-endian hardware, Value
 * 0x1234 gives Low 0x34, High 0x12.
 */
using System.Runtime.InteropServices;

namespace TagAccess.Utilities
{
    [StructLayout(LayoutKind.Explicit)]
    internal struct Helper
    {
        [FieldOffset(0)]
        public short Value;

        [FieldOffset(0)]
        public byte Low;

        [FieldOffset(1)]
        public byte High;
    }
}
