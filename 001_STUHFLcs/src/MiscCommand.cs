/*
 * Wraps single device and library settings as small classes that each keep a local copy of one
 * setting and move it to or from the native library through NativeMethods. Fetch calls a native
 * getter and copies the result into the fields. Commit sends the current fields through a native
 * setter. Both return the native STUHFL_ERR unchanged. The copy into the fields happens even when
 * the returned code is not NONE, so callers should check the code before trusting the values. Only
 * DllNotFoundException is caught; it is printed to the console and reported as STUHFL_ERR.DLL, and
 * any other exception reaches the caller.
 */
namespace STUHFL_cs;

/// <summary>
/// Library version held as four separate bytes, all zero until Fetch succeeds.
/// </summary>
public class STUHFL_T_VersionLib
{
    public byte major;
    public byte minor;
    public byte micro;
    public byte nano;

    /// <summary>
    /// Unpacks the packed word most significant byte first, so 0x01020304 gives major 1, minor 2,
    /// micro 3 and nano 4.
    /// </summary>
    internal void SetFromNative(uint _native)
    {
        major = (byte)((_native & 0xFF000000u) >> (8 * 3));
        minor = (byte)((_native & 0x00FF0000u) >> (8 * 2));
        micro = (byte)((_native & 0x0000FF00u) >> (8 * 1));
        nano = (byte)(_native & 0x000000FFu);
    }

    /// <summary>
    /// The native getter returns the packed version itself rather than an error code, so this
    /// returns NONE whenever the call completes.
    /// </summary>
    public STUHFL_ERR Fetch()
    {
        try
        {
            uint _native = NativeMethods.STUHFL_F_GetLibVersion();
            SetFromNative(_native);
            return STUHFL_ERR.NONE;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }
}

/// <summary>
/// Board software and hardware versions, each split into the same four bytes.
/// </summary>
public class STUHFL_T_VersionBoard
{
    public struct Version_T
    {
        public byte major;
        public byte minor;
        public byte micro;
        public byte nano;
    }

    public Version_T hw;
    public Version_T sw;

    /// <summary>
    /// Copies field by field because the public Version_T and the native version struct are
    /// distinct types.
    /// </summary>
    internal void SetFromNative(NativeStructs.STUHFL_T_Version _nativeSwVer, NativeStructs.STUHFL_T_Version _nativeHwVer)
    {
        sw.major = _nativeSwVer.major;
        sw.minor = _nativeSwVer.minor;
        sw.micro = _nativeSwVer.micro;
        sw.nano = _nativeSwVer.nano;
        hw.major = _nativeHwVer.major;
        hw.minor = _nativeHwVer.minor;
        hw.micro = _nativeHwVer.micro;
        hw.nano = _nativeHwVer.nano;
    }

    public STUHFL_ERR Fetch()
    {
        try
        {
            NativeStructs.STUHFL_T_Version _nativeSwVer = new NativeStructs.STUHFL_T_Version();
            NativeStructs.STUHFL_T_Version _nativeHwVer = new NativeStructs.STUHFL_T_Version();
            // Both structs start zeroed and are filled by reference; they are copied even on a
            // non-NONE code, so fields the call did not write read as zero.
            STUHFL_ERR error = NativeMethods.Get_BoardVersion(ref _nativeSwVer, ref _nativeHwVer);
            SetFromNative(_nativeSwVer, _nativeHwVer);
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
/// Board software and hardware description strings, "None" until a Fetch runs.
/// </summary>
public class STUHFL_T_VersionInfo
{
    public string sw = "None";
    public string hw = "None";

    public STUHFL_ERR Fetch()
    {
        try
        {
            NativeStructs.STUHFL_T_VersionInfo _nativeSWInfo = new NativeStructs.STUHFL_T_VersionInfo();
            NativeStructs.STUHFL_T_VersionInfo _nativeHWInfo = new NativeStructs.STUHFL_T_VersionInfo();
            STUHFL_ERR error = NativeMethods.Get_BoardInfo(ref _nativeSWInfo, ref _nativeHWInfo);
            // Only the first infoLength bytes of each buffer are decoded as UTF-8, so a length of
            // zero gives an empty string rather than keeping "None".
            sw = System.Text.Encoding.UTF8.GetString(_nativeSWInfo.info, 0, (int)_nativeSWInfo.infoLength);
            hw = System.Text.Encoding.UTF8.GetString(_nativeHWInfo.info, 0, (int)_nativeHWInfo.infoLength);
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
/// Firmware description string, exposed read-only and replaced on each Fetch.
/// </summary>
public class STUHFL_T_VersionFWInfo
{
    private string _version = "None";

    public string Version => _version;

    public STUHFL_ERR Fetch()
    {
        try
        {
            NativeStructs.STUHFL_T_VersionInfo _native = new NativeStructs.STUHFL_T_VersionInfo();
            STUHFL_ERR error = NativeMethods.Get_BoardFWInfo(ref _native);
            // Decodes infoLength bytes as UTF-8, as the board info class does.
            _version = System.Text.Encoding.UTF8.GetString(_native.info, 0, (int)_native.infoLength);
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
/// Serial number string, empty until a Fetch runs.
/// </summary>
public class STUHFL_T_SerialNumber
{
    private string _serialNumber = "";

    public string SerialNumber => _serialNumber;

    public STUHFL_ERR Fetch()
    {
        try
        {
            NativeStructs.STUHFL_T_VersionInfo _native = new NativeStructs.STUHFL_T_VersionInfo();
            STUHFL_ERR error = NativeMethods.Get_BoardSNInfo(ref _native);
            // The serial number uses the same length-prefixed buffer as the version info strings.
            _serialNumber = System.Text.Encoding.UTF8.GetString(_native.info, 0, (int)_native.infoLength);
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
/// Battery reading widened from the native byte to an int.
/// </summary>
public class STUHFL_T_BatteryInfo
{
    private int _battery = 0;

    public int Battery => _battery;

    public STUHFL_ERR Fetch()
    {
        try
        {
            // The native value is a single byte, so Battery holds 0 to 255 after Fetch.
            byte battery = 0;
            STUHFL_ERR error = NativeMethods.Get_BatteryInfo(ref battery);
            _battery = battery;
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
/// Bluetooth MAC address kept as a fixed six-byte array.
/// </summary>
public class STUHFL_T_BluetoothMACAddress
{
    /// <summary>
    /// Allocated once; every Fetch refills this same array rather than creating a new one.
    /// </summary>
    private byte[] _macAddress = new byte[6];

    /// <summary>
    /// Returns the stored array itself, so a reference taken earlier sees the bytes of a later
    /// Fetch, and writes made through it change the stored address.
    /// </summary>
    public byte[] Address => _macAddress;

    public STUHFL_ERR Fetch()
    {
        try
        {
            // The array goes straight to the native call and is filled in place; no conversion
            // step follows.
            STUHFL_ERR error = NativeMethods.Get_BTMACInfo(_macAddress);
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
/// Model name read as a zero-terminated byte string of at most 16 bytes.
/// </summary>
public class STUHFL_T_ModelInfo
{
    private string _modelInfo = "None";
    public string ModelInfo => _modelInfo;

    public STUHFL_ERR Fetch()
    {
        try
        {
            byte[] _model = new byte[16];
            STUHFL_ERR error = NativeMethods.Get_ModelInfo(_model);
            // Decodes up to the first zero byte: a zero in byte 0 gives an empty name. If none of
            // the 16 bytes is zero, the loop never assigns and the previous value stays ("None" at
            // first).
            for (int i = 0; i < _model.Length; ++i)
            {
                if (_model[i] == 0)
                {
                    _modelInfo = System.Text.Encoding.UTF8.GetString(_model, 0, i);
                    break;
                }
            }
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
/// Write-only setting: there is a Commit but no Fetch, so MultiCmdFlag reflects only what the
/// caller last set.
/// </summary>
public class STUHFL_T_MultiCmdFlag
{
    private bool _flag;
    public bool MultiCmdFlag
    {
        get => _flag;
        set => _flag = value;
    }

    public STUHFL_ERR Commit()
    {
        try
        {
            // A native struct is built and given the flag, but only its bool field is passed to
            // the setter.
            NativeStructs.STUHFL_T_MultiCmdFlag _native = new NativeStructs.STUHFL_T_MultiCmdFlag() { multiCmdFlag = false };
            _native.multiCmdFlag = _flag;
            STUHFL_ERR error = NativeMethods.Set_MultiCmdFlag(_native.multiCmdFlag);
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
/// Product SKU type, Unknown until a Fetch runs.
/// </summary>
public class STUHFL_T_SKU
{
    private STUHFL_D_SKUTYPE _skuType = STUHFL_D_SKUTYPE.Unknown;
    public STUHFL_D_SKUTYPE SKUType => _skuType;

    public STUHFL_ERR Fetch()
    {
        try
        {
            byte _native = 0;
            STUHFL_ERR error = NativeMethods.Get_SKU(ref _native);
            // Cast without a range check, so a byte that matches no named member gives an unnamed
            // enum value instead of an exception.
            _skuType = (STUHFL_D_SKUTYPE)_native;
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
/// Temperature stored as a double.
/// </summary>
public class STUHFL_T_Temperature
{
    private double _temperature = 0.0;
    public double Temperature => _temperature;

    public STUHFL_ERR Fetch()
    {
        try
        {
            byte temperature = 0;
            STUHFL_ERR error = NativeMethods.Get_Temperature(ref temperature);
            // Widened from a byte, so the value is always a whole number from 0 to 255.
            _temperature = temperature;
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
/// On/off vibrator setting that can be sent with Commit or read back with Fetch.
/// </summary>
public class STUHFL_T_Vibrator
{
    private bool _vibrator = false;
    public bool Vibrator
    {
        get => _vibrator;
        set => _vibrator = value;
    }

    public STUHFL_T_Vibrator() { }
    public STUHFL_T_Vibrator(bool vibrator)
    {
        _vibrator = vibrator;
    }

    public STUHFL_ERR Commit()
    {
        try
        {
            // Encodes true as 1 and false as 0.
            byte _nativeVib = (byte)(_vibrator ? 1 : 0);
            STUHFL_ERR error = NativeMethods.Set_Vibrator(ref _nativeVib);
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
            byte _nativeVib = 0;
            STUHFL_ERR error = NativeMethods.Get_Vibrator(ref _nativeVib);
            // Only a byte of exactly 1 reads as on; 0, 2 or any other value reads as off.
            _vibrator = _nativeVib == 1;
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
/// Beeper setting stored as an enum and sent as its numeric byte.
/// </summary>
public class STUHFL_T_Beeper
{
    private STUHFL_D_BEEPER _beeper = STUHFL_D_BEEPER.Off;
    public STUHFL_D_BEEPER Beeper
    {
        get => _beeper;
        set => _beeper = value;
    }

    public STUHFL_T_Beeper() { }
    public STUHFL_T_Beeper(STUHFL_D_BEEPER beeper)
    {
        _beeper = beeper;
    }

    public STUHFL_ERR Commit()
    {
        try
        {
            // The enum's numeric value is narrowed to a byte for the native call.
            byte _nativeBeeper = (byte)_beeper;
            STUHFL_ERR error = NativeMethods.Set_Beeper(ref _nativeBeeper);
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
            byte _nativeBeeper = 0;
            STUHFL_ERR error = NativeMethods.Get_Beeper(ref _nativeBeeper);
            // Cast without a range check; an unlisted byte yields an unnamed enum value.
            _beeper = (STUHFL_D_BEEPER)_nativeBeeper;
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
/// Device clock kept as a 14-digit string in YYYYMMDDhhmmss order and converted to six bytes on
/// Commit.
/// </summary>
public class STUHFL_T_Time
{
    private string _systemTime = "20220815120000";
    public string SystemTime
    {
        get => _systemTime;
        set => _systemTime = value;
    }

    public STUHFL_T_Time() { }
    public STUHFL_T_Time(string systemTime)
    {
        _systemTime = systemTime;
    }

    public STUHFL_ERR Commit()
    {
        // Only the length is checked here; a wrong length returns PARAM without calling the native
        // library.
        if (SystemTime.Length != 14)
        {
            return STUHFL_ERR.PARAM;
        }
        try
        {
            byte[] _nativeSysTime = new byte[6]; //YYMMDDhhmmss
            // Stores the four-digit year as an offset from 2000 in one byte, so years 2000 to 2255
            // fit and others wrap when cast. The other fields parse two digits each into a byte.
            // Non-digit text makes Parse throw FormatException, which this catch does not handle,
            // so it reaches the caller.
            _nativeSysTime[0] = (byte)(int.Parse(SystemTime.Substring(0, 4)) -2000);
            _nativeSysTime[1] = byte.Parse(SystemTime.Substring(4, 2));
            _nativeSysTime[2] = byte.Parse(SystemTime.Substring(6, 2));
            _nativeSysTime[3] = byte.Parse(SystemTime.Substring(8, 2));
            _nativeSysTime[4] = byte.Parse(SystemTime.Substring(10, 2));
            _nativeSysTime[5] = byte.Parse(SystemTime.Substring(12, 2));
            // Returns the native code directly; no local state changes on Commit.
            return NativeMethods.Set_Time(_nativeSysTime);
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
            // The version-info struct serves as a raw buffer: info bytes 0 to 5 hold the year
            // offset, then month, day, hour, minute and second.
            NativeStructs.STUHFL_T_VersionInfo _nativeSysTime = new NativeStructs.STUHFL_T_VersionInfo();
            STUHFL_ERR error = NativeMethods.Get_Time(ref _nativeSysTime);
            // Rebuilds the string with the year as 2000 plus byte 0 in four digits and the rest in
            // two. A byte above 99 prints as three digits, giving a longer string that a later
            // Commit rejects with PARAM.
            SystemTime = string.Format("{0:D4}{1:D2}{2:D2}{3:D2}{4:D2}{5:D2}",
                                        2000 + _nativeSysTime.info[0],
                                        _nativeSysTime.info[1],
                                        _nativeSysTime.info[2],
                                        _nativeSysTime.info[3],
                                        _nativeSysTime.info[4],
                                        _nativeSysTime.info[5]);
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
/// Auto power-off time as a single byte, sent and read without any conversion.
/// </summary>
public class STUHFL_T_AutoOffTime
{
    private byte _autoOffTime;
    public byte AutoOffTime
    {
        get => _autoOffTime;
        set => _autoOffTime = value;
    }

    public STUHFL_T_AutoOffTime() { }
    public STUHFL_T_AutoOffTime(byte autoOffTime)
    {
        _autoOffTime = autoOffTime;
    }

    public STUHFL_ERR Commit()
    {
        try
        {
            // Copied into a local because the setter takes the byte by reference.
            byte _nativeAOT = AutoOffTime;
            STUHFL_ERR error = NativeMethods.Set_AutoOffTime(ref _nativeAOT);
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
            byte _nativeAOT = 0;
            STUHFL_ERR error = NativeMethods.Get_AutoOffTime(ref _nativeAOT);
            AutoOffTime = _nativeAOT;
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
/// Read mode, SingleRead by default.
/// </summary>
public class STUHFL_T_ReadMode
{
    private STUHFL_D_READ_MODE _readMode = STUHFL_D_READ_MODE.SingleRead;

    public STUHFL_D_READ_MODE ReadMode
    {
        get => _readMode;
        set => _readMode = value;
    }

    public STUHFL_T_ReadMode() { }
    public STUHFL_T_ReadMode(STUHFL_D_READ_MODE readMode)
    {
        _readMode = readMode;
    }

    public STUHFL_ERR Commit()
    {
        try
        {
            // Sent as the enum's numeric byte; Fetch casts it back without a range check.
            byte _native = (byte)_readMode;
            STUHFL_ERR error = NativeMethods.Set_ReadMode(ref _native);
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
            byte _native = 0;
            STUHFL_ERR error = NativeMethods.Get_ReadMode(ref _native);
            _readMode = (STUHFL_D_READ_MODE)_native;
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
/// Find-device request made of a mode and a one-byte timeout that travel together.
/// </summary>
public class STUHFL_T_FindDevice
{
    private STUHFL_D_FIND_DEVICE_MODE _mode;
    public STUHFL_D_FIND_DEVICE_MODE Mode
    {
        get => _mode;
        set => _mode = value;
    }

    private byte _timeout;
    public byte Timeout
    {
        get => _timeout;
        set => _timeout = value;
    }

    public STUHFL_T_FindDevice() { }

    public STUHFL_T_FindDevice(STUHFL_D_FIND_DEVICE_MODE mode, byte timeout)
    {
        _mode = mode;
        _timeout = timeout;
    }

    public STUHFL_ERR Commit()
    {
        try
        {
            // Two-byte payload with the mode first and the timeout second; Fetch reads the same
            // order back.
            byte[] _native = new byte[2];
            _native[0] = (byte)_mode;
            _native[1] = _timeout;
            STUHFL_ERR error = NativeMethods.Set_FindDevice(_native);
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
            byte[] _native = new byte[2];
            STUHFL_ERR error = NativeMethods.Get_FindDevice(_native);
            // Mode is cast without a range check, and timeout is taken as the raw byte.
            _mode = (STUHFL_D_FIND_DEVICE_MODE)_native[0];
            _timeout = _native[1];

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
/// Operating mode, USBSPP by default.
/// </summary>
public class STUHFL_T_OperatingMode
{
    private STUHFL_D_OPERATING_MODE _operatingMode = STUHFL_D_OPERATING_MODE.USBSPP;

    public STUHFL_D_OPERATING_MODE OperatingMode
    {
        get => _operatingMode;
        set => _operatingMode = value;
    }

    public STUHFL_T_OperatingMode() { }
    public STUHFL_T_OperatingMode(STUHFL_D_OPERATING_MODE operatingMode)
    {
        OperatingMode = operatingMode;
    }

    public STUHFL_ERR Commit()
    {
        try
        {
            // Goes through the property, which has no checks, then narrows the enum to a byte.
            byte _native = (byte)OperatingMode;
            STUHFL_ERR error = NativeMethods.Set_OperatingMode(ref _native);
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
            byte _native = 0;
            STUHFL_ERR error = NativeMethods.Get_OperatingMode(ref _native);
            OperatingMode = (STUHFL_D_OPERATING_MODE)_native;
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
/// Output data format, HEX by default.
/// </summary>
public class STUHFL_T_DataFormat
{
    private STUHFL_D_DATA_FORMAT _dataFormat = STUHFL_D_DATA_FORMAT.HEX;
    public STUHFL_D_DATA_FORMAT DataFormat
    {
        get => _dataFormat;
        set => _dataFormat = value;
    }

    public STUHFL_ERR Commit()
    {
        try
        {
            // Enum narrowed to a byte for the setter.
            byte _native = (byte)_dataFormat;
            STUHFL_ERR error = NativeMethods.Set_DataFormat(ref _native);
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
            byte _native = 0;
            STUHFL_ERR error = NativeMethods.Get_DataFormat(ref _native);
            DataFormat = (STUHFL_D_DATA_FORMAT)_native;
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
/// Selects what data is reported, EPC by default.
/// </summary>
public class STUHFL_T_DataInfo
{
    private STUHFL_D_DATA_INFO _dataInfo = STUHFL_D_DATA_INFO.EPC;
    public STUHFL_D_DATA_INFO DataInfo
    {
        get => _dataInfo;
        set => _dataInfo = value;
    }

    public STUHFL_ERR Commit()
    {
        try
        {
            // Enum narrowed to a byte for the setter.
            byte _native = (byte)_dataInfo;
            STUHFL_ERR error = NativeMethods.Set_DataInfo(ref _native);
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
            byte _native = 0;
            STUHFL_ERR error = NativeMethods.Get_DataInfo(ref _native);
            DataInfo = (STUHFL_D_DATA_INFO)_native;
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
/// Data window given as an offset and a length, each carried as two bytes in the native struct.
/// </summary>
public class STUHFL_T_DataRange
{
    private int _offset = 0;
    public int Offset
    {
        get => _offset;
        set => _offset = value;
    }

    private int _length = 0;
    public int Length
    {
        get => _length;
        set => _length = value;
    }

    public STUHFL_ERR Commit()
    {
        try
        {
            NativeStructs.STUHFL_T_DataRange _nativeDR = new NativeStructs.STUHFL_T_DataRange();
            _nativeDR.offset = new byte[2];
            _nativeDR.length = new byte[2];
            // Little-endian split of each value, e.g. offset 258 (0x0102) gives offset[0] = 0x02
            // and offset[1] = 0x01. Only the low 16 bits are kept, so 70000 is sent as 4464.
            _nativeDR.offset[1] = (byte)((_offset >> 8) & 0xFF);
            _nativeDR.offset[0] = (byte)(_offset & 0xFF);
            _nativeDR.length[1] = (byte)((_length >> 8) & 0xFF);
            _nativeDR.length[0] = (byte)(_length & 0xFF);
            STUHFL_ERR error = NativeMethods.Set_DataRange(ref _nativeDR);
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
            // The two-byte arrays are created before the call so that they exist when read back
            // below.
            NativeStructs.STUHFL_T_DataRange _nativeDR = new NativeStructs.STUHFL_T_DataRange();
            _nativeDR.offset = new byte[2];
            _nativeDR.length = new byte[2];
            STUHFL_ERR error = NativeMethods.Get_DataRange(ref _nativeDR);
            // Reassembles little-endian, so after Fetch Offset and Length are always in 0 to
            // 65535.
            Offset = (_nativeDR.offset[1] << 8) + _nativeDR.offset[0];
            Length = (_nativeDR.length[1] << 8) + _nativeDR.length[0];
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
/// Data terminator setting, None by default.
/// </summary>
public class STUHFL_T_DataTerminator
{
    private STUHFL_D_DATA_TERMINATOR _dataTerminator = STUHFL_D_DATA_TERMINATOR.None;
    public STUHFL_D_DATA_TERMINATOR DataTerminator
    {
        get => _dataTerminator;
        set => _dataTerminator = value;
    }

    public STUHFL_ERR Commit()
    {
        try
        {
            // Enum narrowed to a byte for the setter.
            byte _native = (byte)_dataTerminator;
            STUHFL_ERR error = NativeMethods.Set_DataTerminator(ref _native);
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
            byte _native = 0;
            STUHFL_ERR error = NativeMethods.Get_DataTerminator(ref _native);
            DataTerminator = (STUHFL_D_DATA_TERMINATOR)_native;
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
/// Text shown on the device display plus one parameter byte; this class only sends and has no
/// Fetch.
/// </summary>
public class STUHFL_T_DisplayOutput
{
    private byte _parameter;
    public byte Parameter
    {
        get => _parameter;
        set => _parameter = value;
    }

    private char[] _data;
    public char[] Data
    {
        get => _data;
        set => _data = value;
    }

    public STUHFL_ERR Commit()
    {
        try
        {
            // The native data buffer is 16 zeroed bytes, so positions past the end of Data stay
            // zero.
            NativeStructs.STUHFL_T_DisplayOutput _native = new NativeStructs.STUHFL_T_DisplayOutput() { parameter = 0, data = new byte[16] };
            _native.parameter = _parameter;
            // Each char keeps only its low byte: 'A' (U+0041) becomes 0x41, and U+0141 also
            // becomes 0x41.
            for (int i = 0; i < _data.Length; ++i)
            {
                _native.data[i] = (byte)_data[i];
            }
            STUHFL_ERR error = NativeMethods.Set_DisplayOutput(ref _native);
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
/// Screen-off delay split into a minutes byte and a seconds byte.
/// </summary>
public class STUHFL_T_ScreenOffTime
{
    private byte _minutes;
    public byte Minutes
    {
        get => _minutes;
        set => _minutes = value;
    }

    private byte _seconds;
    public byte Seconds
    {
        get => _seconds;
        set => _seconds = value;
    }

    public STUHFL_ERR Commit()
    {
        try
        {
            // Both fields are copied unchanged into the native struct; the code does not limit
            // seconds to under 60.
            NativeStructs.STUHFL_T_ScreenOffTime _native = new NativeStructs.STUHFL_T_ScreenOffTime() { minutes = 0, seconds = 0 };
            _native.minutes = _minutes;
            _native.seconds = _seconds;
            STUHFL_ERR error = NativeMethods.Set_ScreenOffTime(ref _native);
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
            NativeStructs.STUHFL_T_ScreenOffTime _native = new NativeStructs.STUHFL_T_ScreenOffTime() { minutes = 0, seconds = 0 };
            // The struct starts at zero, so after Fetch Minutes and Seconds read 0 if the call
            // writes nothing.
            STUHFL_ERR error = NativeMethods.Get_ScreenOffTime(ref _native);
            Minutes = _native.minutes;
            Seconds = _native.seconds;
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
/// Triggers a factory reset; holds no state and only reports the native result.
/// </summary>
public class STUHFL_T_FactoryReset
{
    public STUHFL_ERR Execute()
    {
        try
        {
            STUHFL_ERR error = NativeMethods.Factory_Reset();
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
/// Register access for one address/data pair (addr, data) or for a batch held in multi. The single
/// and batch paths do not share values.
/// </summary>
public class STUHFL_T_ST25RU3993_Register
{
    public byte addr;
    public byte data;

    public struct Item
    {
        public byte addr;
        public byte data;
        public Item(byte addr = 0, byte data = 0)
        {
            this.addr = addr;
            this.data = data;
        }
    }

    /// <summary>
    /// Length fixed by the constructor. Because nbItems is a byte, the length is at most 255, so
    /// the (byte)multi.Length casts below never truncate.
    /// </summary>
    public Item[] multi;

    public STUHFL_T_ST25RU3993_Register(byte nbItems = 1)
    {
        multi = new Item[nbItems];
    }

    /// <summary>
    /// Public name for the single-register conversion; it carries only addr and data, never multi.
    /// </summary>
    public NativeStructs.STUHFL_T_ST25RU3993_Register ToNative()
    {
        return ToNativeSingle();
    }

    internal NativeStructs.STUHFL_T_ST25RU3993_Register ToNativeSingle()
    {
        NativeStructs.STUHFL_T_ST25RU3993_Register _native = new NativeStructs.STUHFL_T_ST25RU3993_Register() { addr = addr, data = data };
        return _native;
    }

    internal void SetFromNativeSingle(NativeStructs.STUHFL_T_ST25RU3993_Register _native)
    {
        addr = _native.addr;
        data = _native.data;
    }

    /// <summary>
    /// Allocates unmanaged memory for lgNative entries, using the native register struct's size as
    /// the stride, and writes multi[0..lgNative-1] into it. The caller owns the block and must call
    /// FreeHGlobal, as CommitMultiple and FetchMultiple do. lgNative must not exceed multi.Length.
    /// </summary>
    public nint ToNativeMulti(byte lgNative)
    {
        nint _nativeMulti = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(NativeStructs.STUHFL_T_ST25RU3993_Register)) * lgNative);

        for (int i = 0; i < lgNative; ++i)
        {
            System.Runtime.InteropServices.Marshal.StructureToPtr(multi[i],
                                        _nativeMulti + i * System.Runtime.InteropServices.Marshal.SizeOf(typeof(NativeStructs.STUHFL_T_ST25RU3993_Register)), false);
        }
        return _nativeMulti;
    }

    /// <summary>
    /// Reads lgNative entries back into multi at the same stride, overwriting both addr and data of
    /// each item.
    /// </summary>
    internal void SetFromNativeMulti(nint _nativePtr, byte lgNative)
    {
        for (int i = 0; i < lgNative; ++i)
        {
            multi[i] = (Item)System.Runtime.InteropServices.Marshal.PtrToStructure(_nativePtr + i * System.Runtime.InteropServices.Marshal.SizeOf(typeof(NativeStructs.STUHFL_T_ST25RU3993_Register)),
                                                                                         typeof(Item));
        }
    }

    public STUHFL_ERR Commit()
    {
        try
        {
            NativeStructs.STUHFL_T_ST25RU3993_Register _native = ToNativeSingle();
            STUHFL_ERR error = NativeMethods.Set_Register(ref _native);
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
            // The current addr is sent so the native getter knows which register to read; the data
            // returned replaces the local data.
            NativeStructs.STUHFL_T_ST25RU3993_Register _native = ToNativeSingle();
            STUHFL_ERR error = NativeMethods.Get_Register(ref _native);
            SetFromNativeSingle(_native);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }

    /// <summary>
    /// Sets addr before reading, and the new address stays in the object after the call.
    /// </summary>
    public STUHFL_ERR Fetch(byte regAddr)
    {
        this.addr = regAddr;
        return this.Fetch();
    }

    public STUHFL_ERR CommitMultiple()
    {
        return CommitMultiple((byte)multi.Length);
    }

    public STUHFL_ERR CommitMultiple(byte lg)
    {
        try
        {
            // Clamps the count to the batch size, e.g. with three items a request for 5 sends 3.
            if (lg > (byte)multi.Length)
            {
                lg = (byte)multi.Length;
            }
            nint _nativ = ToNativeMulti(lg);
            STUHFL_ERR error = NativeMethods.Set_RegisterMultiple(ref _nativ, lg);
            // The buffer is freed right after the native call returns.
            System.Runtime.InteropServices.Marshal.FreeHGlobal(_nativ);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }

    public STUHFL_ERR FetchMultiple()
    {
        return FetchMultiple((byte)multi.Length);
    }

    public STUHFL_ERR FetchMultiple(byte lg)
    {
        try
        {
            // The same clamping as in CommitMultiple keeps the read inside multi.
            if (lg > (byte)multi.Length)
            {
                lg = (byte)multi.Length;
            }
            // The buffer is filled with the current items first, so their addresses reach the
            // getter, and the results are copied back into multi before the memory is freed.
            nint _nativ = ToNativeMulti(lg);
            STUHFL_ERR error = NativeMethods.Get_RegisterMultiple(lg, ref _nativ);
            SetFromNativeMulti(_nativ, lg);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(_nativ);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }
}
