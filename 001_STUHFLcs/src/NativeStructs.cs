using System;
using System.Runtime.InteropServices;

namespace STUHFL_cs;

/// <summary>
/// The records passed to STUHFL.dll. Every struct is packed (Pack = 1): fields follow in
/// declaration order with no padding, bools are one byte (0 or 1), enums are stored as their byte
/// value, and arrays are fixed-size and inline. Empty structs are for calls that no wrapper makes.
/// </summary>
public static class NativeStructs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_Version
    {
        public byte major;
        public byte minor;
        public byte micro;
        public byte nano;
    }

    /// <summary>
    /// Text in info[0..infoLength). Get_Time uses it too: info[0..5] are years since 2000, month,
    /// day, hour, minute, second.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_VersionInfo
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] info;
        public byte infoLength;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_MultiCmdFlag
    {
        [MarshalAs(UnmanagedType.U1)]
        public bool multiCmdFlag;
    }

    /// <summary>
    /// Both values are two bytes with the low byte first.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_DataRange
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] offset;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] length;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_DisplayOutput
    {
        public byte parameter;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] data;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ScreenOffTime
    {
        public byte minutes;
        public byte seconds;
    }

    /// <summary>
    /// Two bytes, the same as STUHFL_T_ST25RU3993_Register.Item, which the multiple-register calls
    /// lay out with this struct's size as the stride.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_Register
    {
        public byte addr;
        public byte data;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_RwdConfig
    {
        public byte id;
        public byte value;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_RxFilter
    {
        public byte blf;
        public byte coding;
        public byte value;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_FreqProfile
    {
        public byte profile;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_FreqProfileInfo
    {
        public byte profile;
    }

    /// <summary>
    /// Times in milliseconds.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_FreqLBT
    {
        public ushort listeningTime;
        public ushort idleTime;
        public byte rssiLogThreshold;
        [MarshalAs(UnmanagedType.U1)]
        public bool skipLBTcheck;
    }

    /// <summary>
    /// txOutputLevel is the output power in dBm minus 30. usedAntenna holds a
    /// STUHFL_D_USED_ANTENNA value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_TxRxCfg
    {
        public sbyte txOutputLevel;
        public sbyte rxSensitivity;
        public byte usedAntenna;
        public ushort alternateAntennaInterval;
        public byte rxDecode;
    }

    /// <summary>
    /// Sending times in milliseconds. mode holds a STUHFL_D_FREQUENCY_HOP_MODE value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_FreqHop
    {
        public ushort maxSendingTime;
        public ushort minSendingTime;
        public byte mode;
    }

    /// <summary>
    /// The Gen2 inventory settings in one flat record: inventory option, anticollision, auto
    /// tuning, query parameters and adaptive sensitivity, in that order. session holds a
    /// STUHFL_D_GEN2_SESSION value, target a STUHFL_D_GEN2_TARGET value and tuningAlgorithm a
    /// STUHFL_D_TUNING_ALGO value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_Gen2_InventoryCfg
    {
        [MarshalAs(UnmanagedType.U1)]
        public bool fast;
        [MarshalAs(UnmanagedType.U1)]
        public bool autoAck;
        [MarshalAs(UnmanagedType.U1)]
        public bool readTID;

        public byte startQ;
        [MarshalAs(UnmanagedType.U1)]
        public bool adaptiveQ;
        public byte minQ;
        public byte maxQ;
        public byte options;

        public ushort tuningInterval;
        public byte tuningLevel;
        public byte tuningAlgorithm;
        [MarshalAs(UnmanagedType.U1)]
        public bool falsePositiveDetection;

        public byte sel;
        public byte session;
        public byte target;
        [MarshalAs(UnmanagedType.U1)]
        public bool toggleTarget;
        [MarshalAs(UnmanagedType.U1)]
        public bool targetDepletionMode;

        public ushort sensitivityInterval;
        [MarshalAs(UnmanagedType.U1)]
        public bool sensitivityEnable;
    }

    /// <summary>
    /// tari, blf, coding and trext hold STUHFL_D_GEN2_TARI, STUHFL_D_GEN2_BLF,
    /// STUHFL_D_GEN2_CODING and STUHFL_D_TREXT values.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_Gen2_ProtocolCfg
    {
        public byte tari;
        public byte blf;
        public byte coding;
        public byte trext;
    }

    /// <summary>
    /// Reads numBytesToRead bytes from word wordPtr of memoryBank (a STUHFL_D_GEN2_MEMORY_BANK
    /// value) into data, using the access password pwd (big-endian).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_Read
    {
        public byte memoryBank;
        public uint wordPtr;
        public byte numBytesToRead;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] pwd;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
        public byte[] data;
    }

    /// <summary>
    /// Writes the one word in data to word wordPtr of memoryBank. tagReply is the tag's error code
    /// (3 memory overrun, 4 memory locked), or 0.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_Write
    {
        public byte memoryBank;
        public uint wordPtr;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] pwd;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] data;
        public byte tagReply;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_Kill
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] pwd;
        public byte recommission;
        public byte tagReply;
    }

    /// <summary>
    /// mask is the 20-bit Gen2 lock payload (10 mask bits, then 10 action bits) followed by four
    /// zero bits, most significant bit first.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_Gen2_Lock
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] pwd;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] mask;
        public byte tagReply;
    }

    /// <summary>
    /// mode, target and memoryBank hold STUHFL_D_GEN2_SELECT_MODE, STUHFL_D_GEN2_SELECT_TARGET and
    /// STUHFL_D_GEN2_MEMORY_BANK values. The first maskBitLength bits of mask are compared with
    /// memoryBank from bit maskBitPointer on.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_Gen2_Select
    {
        public byte mode;
        public byte target;
        public byte action;
        public byte memoryBank;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] mask;
        public uint maskBitPointer;
        public byte maskBitLength;
        public byte truncation;
    }

    /// <summary>
    /// rssiMode holds a STUHFL_D_RSSI_MODE value and options a STUHFL_D_INVENTORYREPORT_OPTION
    /// value. roundCnt 0 runs until Inventory_RunnerStop; inventoryDelay is in milliseconds.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_InventoryOption
    {
        public byte rssiMode;
        public uint roundCnt;
        public ushort inventoryDelay;
        public byte options;
    }

    /// <summary>
    /// One tag in the list of STUHFL_T_InventoryData. The first 10 bytes match the tag header of an
    /// inventory data frame; epc and tid hold epcLength and tidLength valid bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_InventoryTag
    {
        public uint timestamp;
        public byte antenna;
        public byte agc;
        public byte rssiLogI;
        public byte rssiLogQ;
        public sbyte rssiLinI;
        public sbyte rssiLinQ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] pc;
        public byte epcLength;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] epc;
        public byte tidLength;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] tid;
    }

    /// <summary>
    /// statistics is the packed STUHFL_T_InventoryStatistics record (50 bytes, see STUHFL.cs).
    /// tagList points to tagListSizeMax STUHFL_T_InventoryTag records owned by the caller; the
    /// library fills the first tagListSize of them and never more than tagListSizeMax.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_InventoryData
    {
        public STUHFL_T_InventoryStatistics statistics;
        public IntPtr tagList;
        public uint tagListSize;
        public uint tagListSizeMax;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_AntennaPower { }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_ChannelList { }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_FreqContinuousModulation { }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_FreqRssi { }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_FreqReflectedPowerInfo { }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_Gen2_Timings { }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_Gb29768_ProtocolCfg { }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_Gb29768_InventoryCfg { }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_PowerAmplifierCfg { }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_FilterCalibration { }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_TuningCaps { }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_TuneCfg { }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_BlockWrite { }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_Gen2_GenericCmd { }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_Gen2_QueryMeasureRssi { }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_Gb29768_Sort { }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_Gb29768_Lock { }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STUHFL_T_Gb29768_Erase { }
}
