using System;
using System.Runtime.InteropServices;

namespace STUHFL_cs;

/// <summary>
/// Callbacks given to ConnectEx. The library calls WriteCallback with bytes to send on the port and
/// ReadCallback to take received bytes; both return the number of bytes handled.
/// </summary>
public static class NativeDefines
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int ReadCallback(int port, IntPtr data, int length);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int WriteCallback(int port, IntPtr data, int length);
}
