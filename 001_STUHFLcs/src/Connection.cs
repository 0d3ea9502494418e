namespace STUHFL_cs;

/// <summary>
/// The library's one connection. The port number is handed back to the callbacks, which carry the
/// bytes; every other wrapper works on this connection.
/// </summary>
public class STUHFL
{
    // The library calls these through raw function pointers, so they are held here until the
    // connection is gone.
    private NativeDefines.ReadCallback _readCallback;
    private NativeDefines.WriteCallback _writeCallback;

    public STUHFL_ERR Connect(int port, NativeDefines.ReadCallback readCallback, NativeDefines.WriteCallback writeCallback)
    {
        try
        {
            _readCallback = readCallback;
            _writeCallback = writeCallback;
            STUHFL_ERR error = NativeMethods.ConnectEx(port, _readCallback, _writeCallback);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }

    /// <summary>
    /// Hands length bytes received on the port to the library.
    /// </summary>
    public STUHFL_ERR PutData(byte[] data, int length)
    {
        try
        {
            STUHFL_ERR error = NativeMethods.PutData(data, length);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }

    public STUHFL_ERR Disconnect()
    {
        try
        {
            STUHFL_ERR error = NativeMethods.Disconnect();
            _readCallback = null;
            _writeCallback = null;
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }
}
