/*
 * Wraps the Gen2 tag commands Read, Write, Kill, Lock and Select. Each class keeps its arguments
 * in public fields. Execute builds the packed native record with ToNative and passes it by
 * reference to the matching NativeMethods call. Except for Select, it then copies the outputs back
 * with SetFromNative and returns the library's error code. Byte arrays pass through
 * NativeArray.Fixed, so their length always matches the native inline field. Only
 * DllNotFoundException is caught, printed and reported as STUHFL_ERR.DLL; any other exception
 * reaches the caller.
 */
namespace STUHFL_cs;

internal static class NativeArray
{
    /// <summary>
    /// Copies src into a new array of the native field's fixed size. Missing bytes stay zero and
    /// extra bytes are dropped.
    /// </summary>
    internal static byte[] Fixed(byte[] src, int size)
    {
        // The new array starts all zero, so a null src gives size zero bytes instead of an
        // exception. For example, src {1,2} with size 4 gives {1,2,0,0}.
        byte[] dst = new byte[size];
        if (src != null)
        {
            System.Array.Copy(src, dst, System.Math.Min(src.Length, size));
        }
        return dst;
    }
}

/// <summary>
/// Reads numBytesToRead bytes from a tag, starting at word wordPtr of memoryBank.
/// </summary>
public class STUHFL_T_Gen2_Read
{
    public byte memoryBank;
    public uint wordPtr;
    public byte numBytesToRead;
    public byte[] pwd = new byte[4];
    public byte[] data = new byte[0];

    public NativeStructs.STUHFL_T_Read ToNative()
    {
        NativeStructs.STUHFL_T_Read _native = new NativeStructs.STUHFL_T_Read() { memoryBank = memoryBank, wordPtr = wordPtr, numBytesToRead = numBytesToRead };
        _native.pwd = NativeArray.Fixed(pwd, 4);
        // The library writes the tag's bytes into this buffer, which matches the native field's
        // 255 bytes. numBytesToRead is a byte, so it can never ask for more than the buffer holds.
        _native.data = new byte[255];
        return _native;
    }

    internal void SetFromNative(NativeStructs.STUHFL_T_Read _native)
    {
        // Only the first numBytesToRead bytes are kept: with numBytesToRead 8, data becomes the
        // first 8 of the 255 returned bytes, and 0 leaves data empty.
        data = new byte[numBytesToRead];
        System.Array.Copy(_native.data, data, numBytesToRead);
    }

    public STUHFL_ERR Execute()
    {
        try
        {
            NativeStructs.STUHFL_T_Read _native = ToNative();
            STUHFL_ERR error = NativeMethods.Gen2_Read(ref _native);
            // SetFromNative runs whatever error came back, so after a failed read data still holds
            // numBytesToRead bytes. Only the returned code tells them apart from tag data.
            SetFromNative(_native);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }
}

/// <summary>
/// Writes one word (two bytes of data) to word wordPtr of memoryBank. tagReply is the tag's error
/// code after a failed write.
/// </summary>
public class STUHFL_T_Gen2_Write
{
    public byte memoryBank;
    public uint wordPtr;
    public byte[] pwd = new byte[4];
    public byte[] data = new byte[2];
    public byte tagReply;

    public NativeStructs.STUHFL_T_Write ToNative()
    {
        // tagReply goes out with its previous value and is replaced after the call by the value
        // the library returns.
        NativeStructs.STUHFL_T_Write _native = new NativeStructs.STUHFL_T_Write() { memoryBank = memoryBank, wordPtr = wordPtr, tagReply = tagReply };
        _native.pwd = NativeArray.Fixed(pwd, 4);
        _native.data = NativeArray.Fixed(data, 2);
        return _native;
    }

    internal void SetFromNative(NativeStructs.STUHFL_T_Write _native)
    {
        tagReply = _native.tagReply;
    }

    public STUHFL_ERR Execute()
    {
        try
        {
            NativeStructs.STUHFL_T_Write _native = ToNative();
            STUHFL_ERR error = NativeMethods.Gen2_Write(ref _native);
            SetFromNative(_native);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }
}

/// <summary>
/// Kills a tag with the password in pwd. recommission is sent unchanged, and tagReply is copied
/// back after the call as in Write.
/// </summary>
public class STUHFL_T_Gen2_Kill
{
    public byte[] pwd = new byte[4];
    public byte recommission;
    public byte tagReply;

    public NativeStructs.STUHFL_T_Kill ToNative()
    {
        NativeStructs.STUHFL_T_Kill _native = new NativeStructs.STUHFL_T_Kill() { recommission = recommission, tagReply = tagReply };
        _native.pwd = NativeArray.Fixed(pwd, 4);
        return _native;
    }

    internal void SetFromNative(NativeStructs.STUHFL_T_Kill _native)
    {
        tagReply = _native.tagReply;
    }

    public STUHFL_ERR Execute()
    {
        try
        {
            NativeStructs.STUHFL_T_Kill _native = ToNative();
            STUHFL_ERR error = NativeMethods.Gen2_Kill(ref _native);
            SetFromNative(_native);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }
}

/// <summary>
/// Locks or permalocks tag memory. mask is the three-byte lock payload.
/// </summary>
public class STUHFL_T_Gen2_Lock
{
    public byte[] pwd = new byte[4];
    public byte[] mask = new byte[3];
    public byte tagReply;

    public NativeStructs.STUHFL_T_Gen2_Lock ToNative()
    {
        NativeStructs.STUHFL_T_Gen2_Lock _native = new NativeStructs.STUHFL_T_Gen2_Lock() { tagReply = tagReply };
        _native.pwd = NativeArray.Fixed(pwd, 4);
        // mask is cut or zero-padded to exactly three bytes, so a two-byte mask sends its last
        // eight bits as zero.
        _native.mask = NativeArray.Fixed(mask, 3);
        return _native;
    }

    internal void SetFromNative(NativeStructs.STUHFL_T_Gen2_Lock _native)
    {
        tagReply = _native.tagReply;
    }

    public STUHFL_ERR Execute()
    {
        try
        {
            NativeStructs.STUHFL_T_Gen2_Lock _native = ToNative();
            STUHFL_ERR error = NativeMethods.Gen2_Lock(ref _native);
            SetFromNative(_native);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }
}

/// <summary>
/// One select command. mask holds up to 32 bytes (maskBitLength bits are used).
/// </summary>
public class STUHFL_T_Gen2_Select
{
    public STUHFL_D_GEN2_SELECT_MODE mode;
    public STUHFL_D_GEN2_SELECT_TARGET target;
    public byte action;
    public STUHFL_D_GEN2_MEMORY_BANK memoryBank;
    public byte[] mask = new byte[0];
    public uint maskBitPointer;
    /// <summary>
    /// maskBitLength and truncation are not constructor parameters and stay 0 unless set directly.
    /// With a length of 0, no mask bits are compared.
    /// </summary>
    public byte maskBitLength;
    public byte truncation;

    /// <summary>
    /// Every parameter is optional, so new STUHFL_T_Gen2_Select() gives mode CLEAR, target S0,
    /// action 0 and the EPC bank at bit 0.
    /// </summary>
    public STUHFL_T_Gen2_Select(STUHFL_D_GEN2_SELECT_MODE mode = STUHFL_D_GEN2_SELECT_MODE.CLEAR,
                                STUHFL_D_GEN2_SELECT_TARGET target = STUHFL_D_GEN2_SELECT_TARGET.S0,
                                byte action = 0,
                                STUHFL_D_GEN2_MEMORY_BANK memoryBank = STUHFL_D_GEN2_MEMORY_BANK.EPC,
                                uint maskBitPointer = 0)
    {
        this.mode = mode;
        this.target = target;
        this.action = action;
        this.memoryBank = memoryBank;
        this.maskBitPointer = maskBitPointer;
    }

    public NativeStructs.STUHFL_T_Gen2_Select ToNative()
    {
        NativeStructs.STUHFL_T_Gen2_Select _native = new NativeStructs.STUHFL_T_Gen2_Select()
        {
            mode = (byte)mode,
            target = (byte)target,
            action = action,
            memoryBank = (byte)memoryBank,
            maskBitPointer = maskBitPointer,
            maskBitLength = maskBitLength,
            truncation = truncation
        };
        // At most 32 bytes (256 bits) reach the library, and a maskBitLength of 12 needs at least
        // two bytes of mask.
        _native.mask = NativeArray.Fixed(mask, 32);
        return _native;
    }

    public STUHFL_ERR Execute()
    {
        try
        {
            NativeStructs.STUHFL_T_Gen2_Select _native = ToNative();
            // Select has no output fields, so nothing is copied back after the call.
            STUHFL_ERR error = NativeMethods.Gen2_Select(ref _native);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }
}
