/*
 * Wraps two ST25RU3993 reader settings, a configuration entry selected by id and a Gen2 receive
 * filter, as classes with ToNative and SetFromNative conversions. Commit sends the converted
 * struct. Fetch calls the native getter and copies the result back into the fields even when the
 * returned STUHFL_ERR is not NONE. Only DllNotFoundException is caught; it is printed and reported
 * as STUHFL_ERR.DLL.
 */
namespace STUHFL_cs;

public class STUHFL_T_ST25RU3993_RwdConfig
{
    public STUHFL_D_RWD_CFG_ID id;
    public byte value;

    /// <summary>
    /// Defaults select POWER_DOWN_MODE with value 1.
    /// </summary>
    public STUHFL_T_ST25RU3993_RwdConfig(STUHFL_D_RWD_CFG_ID id = STUHFL_D_RWD_CFG_ID.POWER_DOWN_MODE,
                                         byte value = 1)
    {
        this.id = id;
        this.value = value;
    }

    public NativeStructs.STUHFL_T_ST25RU3993_RwdConfig ToNative()
    {
        // The id enum is narrowed to a byte for the native struct.
        NativeStructs.STUHFL_T_ST25RU3993_RwdConfig _native = new NativeStructs.STUHFL_T_ST25RU3993_RwdConfig() { id = (byte)id, value = this.value };
        return _native;
    }

    internal void SetFromNative(NativeStructs.STUHFL_T_ST25RU3993_RwdConfig _native)
    {
        // Cast without a range check; an unknown byte gives an unnamed enum value.
        id = (STUHFL_D_RWD_CFG_ID)_native.id;
        value = _native.value;
    }

    public STUHFL_ERR Commit()
    {
        try
        {
            NativeStructs.STUHFL_T_ST25RU3993_RwdConfig _native = ToNative();
            STUHFL_ERR error = NativeMethods.Set_RwdCfg(ref _native);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }

    public STUHFL_ERR Fetch()
    {
        try
        {
            // The current id goes in by reference so the getter knows which entry to read; both
            // fields are then replaced from the result.
            NativeStructs.STUHFL_T_ST25RU3993_RwdConfig _native = ToNative();
            STUHFL_ERR error = NativeMethods.Get_RwdCfg(ref _native);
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

public class STUHFL_T_ST25RU3993_Gen2_RxFilter
{
    public STUHFL_D_GEN2_BLF blf;
    public STUHFL_D_GEN2_CODING coding;
    public byte value;

    /// <summary>
    /// Defaults are BLF_256, MILLER8 and a filter value of 52.
    /// </summary>
    public STUHFL_T_ST25RU3993_Gen2_RxFilter(STUHFL_D_GEN2_BLF blf = STUHFL_D_GEN2_BLF.BLF_256,
                                             STUHFL_D_GEN2_CODING coding = STUHFL_D_GEN2_CODING.MILLER8,
                                             byte value = 52)
    {
        this.blf = blf;
        this.coding = coding;
        this.value = value;
    }

    public NativeStructs.STUHFL_T_ST25RU3993_RxFilter ToNative()
    {
        NativeStructs.STUHFL_T_ST25RU3993_RxFilter _native = new NativeStructs.STUHFL_T_ST25RU3993_RxFilter() { blf = (byte)blf, coding = (byte)coding, value = value };
        return _native;
    }

    internal void SetFromNative(NativeStructs.STUHFL_T_ST25RU3993_RxFilter _native)
    {
        blf = (STUHFL_D_GEN2_BLF)_native.blf;
        coding = (STUHFL_D_GEN2_CODING)_native.coding;
        value = _native.value;
    }

    public STUHFL_ERR Commit()
    {
        try
        {
            NativeStructs.STUHFL_T_ST25RU3993_RxFilter _native = ToNative();
            STUHFL_ERR error = NativeMethods.Set_Gen2_RxFilter(ref _native);

            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }

    public STUHFL_ERR Fetch()
    {
        try
        {
            NativeStructs.STUHFL_T_ST25RU3993_RxFilter _native = ToNative();
            // Passed as an out parameter, so the native call supplies every field; the ToNative
            // result only initializes the variable, and unlike the reader config the current blf
            // and coding are not passed as input.
            STUHFL_ERR error = NativeMethods.Get_Gen2_RxFilter(out _native);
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
