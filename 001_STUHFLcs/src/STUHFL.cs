using System;
using System.Runtime.InteropServices;


namespace STUHFL_cs
{
    public enum STUHFL_ERR : int
    {
        /// <summary>
        /// GENERIC is the only positive code besides DLL. Test against NONE instead of checking the
        /// sign.
        /// </summary>
        GENERIC = 1,
        NONE = 0,
        NO_ERROR = NONE,
        STUHFL_ERR_NOERROR = NONE,
        NOMEM = -1,
        BUSY = -2,
        IO = -3,
        TIMEOUT = -4,
        REQUEST = -5,
        NOMSG = -6,
        PARAM = -7,
        PROTO = -8,

        /// <summary>
        /// This marker has the same value as CHIP_NORESP, so converting -33 to a name may give
        /// either one. Compare values rather than names.
        /// </summary>
        FIRST_ST25RU3993_ERROR = -33,
        CHIP_NORESP = -33,
        CHIP_HEADER = -34,
        CHIP_PREAMBLE = -35,
        CHIP_RXCOUNT = -36,
        CHIP_CRCERROR = -37,
        CHIP_FIFO = -38,
        CHIP_COLL = -39,

        REFLECTED_POWER = -49,
        GEN2_SELECT = -65,
        GEN2_ACCESS = -66,
        GEN2_REQRN = -67,
        GEN2_CHANNEL_TIMEOUT = -68,
        GEN2_ERRORCODE_OTHER = -69,
        GEN2_ERRORCODE_NOTSUPPORTED = -70,
        GEN2_ERRORCODE_PRIVILEGES = -71,
        GEN2_ERRORCODE_MEMOVERRUN = -72,
        GEN2_ERRORCODE_MEMLOCKED = -73,
        GEN2_ERRORCODE_CRYPTO = -74,
        GEN2_ERRORCODE_ENCAPSULATION = -75,
        GEN2_ERRORCODE_RESPBUFOVERFLOW = -76,
        GEN2_ERRORCODE_SECURITYTIMEOUT = -77,
        GEN2_ERRORCODE_POWER_SHORTAGE = -78,
        GEN2_ERRORCODE_NONSPECIFIC = -79,

        GB29768_POWER_SHORTAGE = -81,
        GB29768_PERMISSION_ERROR = -82,
        GB29768_STORAGE_OVERFLOW = -83,
        GB29768_STORAGE_LOCKED = -84,
        GB29768_PASSWORD_ERROR = -85,
        GB29768_AUTH_ERROR = -86,
        GB29768_ACCESS_ERROR = -87,
        GB29768_ACCESS_TIMEOUT_ERROR = -88,
        GB29768_OTHER = -89,

        /// <summary>
        /// 0x10000000 is positive and far outside the small negative range, so it cannot collide
        /// with the device codes above.
        /// </summary>
        DLL = 0x10000000
    }

    /// <summary>
    /// Host device reset type.
    /// </summary>
    public enum STUHFL_D_RESET_TYPE : byte
    {
        SOFT = 0,           /// SOFT RESETthe STHHL04 device
        HARD = 1,           /// HARD RESETthe STHHL04 device
        CLEAR_COMM = 2      /// Clear the communication interface input buffer
    }

    /// <summary>
    /// SKU types.
    /// </summary>
    public enum STUHFL_D_SKUTYPE : byte
    {
        Unknown = 0x00,
        EU = 0x01,
        US = 0x02,
        JP = 0x03,
        USJP = 0x04
    }

    /// <summary>
    /// Transmit pulse envelope.
    /// </summary>
    public enum STUHFL_D_TREXT : byte
    {
        OFF = 0,    /// 100% ASK modulation
        ON = 1,     /// 90% ASK modulation   
        ENABLED = ON,
    }

    /// <summary>
    /// The values are not contiguous. Casting a byte such as 2 gives an unnamed mode.
    /// </summary>
    public enum STUHFL_D_RSSI_MODE : byte
    {
        REALTIME = 0,
        PILOT = 4,
        SECOND_BYTE = 6,
        PEAK = 8
    }

    public enum STUHFL_D_RWD_CFG_ID : byte
    {
        POWER_DOWN_MODE = 0,
        EXTVCO = 1,
        POWER_AMPLIFIER = 2,
        INPUT = 3,
        ANTENNA_SWITCH = 4,
        TUNER = 5,
        HARDWARE_ID_NUM = 6
    }

    public enum STUHFL_D_TUNING_STATUS : byte
    {
        UNTUNED = 0,
        TUNING = 1,
        TUNED = 2
    }

    public enum STUHFL_D_USED_ANTENNA : byte
    {
        /// <summary>
        /// Antenna numbering is zero-based, so ANTENNA_1 is 0.
        /// </summary>
        ANTENNA_1 = 0,
        ANTENNA_2 = 1,
        ANTENNA_3 = 2,
        ANTENNA_4 = 3,
        /// <summary>
        /// 255 is the largest byte value, which keeps it clear of the antenna indices 0 to 3.
        /// </summary>
        ANTENNA_ALT = 255
    }

    /// <summary>
    /// Each value is a separate bit. Masks can combine them, for example CIN | COUT = 0x05 selects
    /// the inner and outer capacitors.
    /// </summary>
    public enum STUHFL_D_TUNER_CAP : byte
    {
        CIN = 0x01,
        CLEN = 0x02,
        COUT = 0x04
    }

    public enum STUHFL_D_TUNING_ALGO : byte
    {
        NONE = 0,
        FAST = 1,
        SLOW = 2,
        MEDIUM = 3
    }


    /// <summary>
    /// None of the struct types without an attribute declares a layout or packing. When marshaled,
    /// their bool fields default to the four-byte Win32 BOOL.
    /// </summary>
    public struct STUHFL_T_ST25RU3993_AutoTuning
    {
        public ushort interval;
        public byte level;
        public STUHFL_D_TUNING_ALGO algorithm;
        public bool falsePositiveDetection;
    }

    public struct STUHFL_T_ST25RU3993_AdaptiveSensitivity
    {
        public ushort interval;
        public bool enable;
    }

    /// <summary>
    /// Pack = 1 leaves no padding, so field order and sizes must match the native record exactly.
    /// Here that is 4+4+1+1+1+1+4+2+8*4 = 50 bytes, with frequency at offset 12 and adc at 16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct STUHFL_T_InventoryStatistics
    {
        public UInt32 timestamp;
        public UInt32 roundCnt;
        /// <summary>
        /// This enum is byte-based, so it takes one byte in the layout. Changing its underlying
        /// type would shift every later field.
        /// </summary>
        public STUHFL_D_TUNING_STATUS tuningStatus;
        public byte rssiLogMean;        //Average power level of pilot (CH1 register)
        /// <summary>
        /// This field is signed, so negative values are valid readings.
        /// </summary>
        public sbyte sensitivity;       //Current receiver sensitivity (AS3993 Gain Reduction)
        public byte Q;                  //Gen2 Q value
        public UInt32 frequency;        //Current carrier frequency
        public ushort adc;              //Current ADC
        public UInt32 tagCnt;           //Total number of received tag responses since last statistics reset
        public UInt32 emptySlotCnt;     //Total number of detected empty time slots since last statistics reset
        public UInt32 collisionCnt;     //Total number of detected tag collisions since last statistics reset
        public UInt32 skipCnt;          //Total number of skipped slots (due to a previous tag response received after the slot end) since last statistics reset
        public UInt32 preambleErrCnt;   //Total number of received tag responses with preamble errors since last statistics reset
        public UInt32 crcErrCnt;        //Total number of received tag replies with CRC errors since last statistics reset
        public UInt32 headerErrCnt;     //Total number of received tag replies with header errors since last statistics reset
        public UInt32 rxCountErrCnt;    //Total number of received tag replies with RxCount errors since last statistics reset
    }

    /// <summary>
    /// The array fields are references, so their element counts are not fixed by this layout and
    /// must be set on each record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct STUHFL_T_InventoryTag
    {
        public UInt32 timestamp;
        public STUHFL_D_USED_ANTENNA antenna;

        public byte agc;
        public byte rssiLogI;
        public byte rssiLogQ;
        public sbyte rssiLinI;
        public sbyte rssiLinQ;

        public byte[] pc;
        public byte[] xpc;       //GS1 user traceability
        public byte[] epc;
        public byte[] tid;
    }

    /// <summary>
    /// With Pack = 1 each item is 4 + 3 + 1 + 1 = 9 bytes: frequency, three capacitor bytes, then
    /// two reserved bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_ChannelItem
    {
        public UInt32 frequency;
        /// <summary>
        /// This nested struct is inlined as three consecutive bytes, so reordering cin, clen and
        /// cout changes the channel record layout.
        /// </summary>
        public STUHFL_T_ST25RU3993_Caps caps;
        public byte rfu1;
        public byte rfu2;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct STUHFL_T_ST25RU3993_Caps
    {
        /// Inside network capacitor
        public byte cin;
        /// Lower edge network capacitor
        public byte clen;
        /// Outside network capacitor
        public byte cout;
    }

    /// <summary>
    /// Without a base type this enum is int-sized, which is four bytes, unlike the byte-based
    /// device enums.
    /// </summary>
    public enum STUHFL_D_GEN2_SESSION
    {
        S0 = 0,    /// Session 0 which doesn't do inventory persistency
        S1 = 1,    /// Session 1 which does inventory persistency between 500ms and 5s
        S2 = 2,    /// Session 2 which does inventory persistency for more than 2s
        S3 = 3,    /// Session 3 which does inventory persistency for more than 2s
        SESSION_S0 = S0,
    }

    public enum STUHFL_D_GEN2_TARGET
    {
        A = 0,
        B = 1,
        /// <summary>
        /// RFU sits between B and AB, so AB is 3 and not 2.
        /// </summary>
        RFU = 2,
        AB = 3
    }

    public struct STUHFL_T_ST25RU3993_Gen2_QueryParams
    {
        public byte sel;
        public STUHFL_D_GEN2_SESSION session;
        public STUHFL_D_GEN2_TARGET target;
        public bool toggleTarget;
        public bool targetDepletionMode;
    }

    public struct STUHFL_T_ST25RU3993_Gen2_InventoryOption
    {
        public bool fast;
        public bool autoAck;
        public bool readTID;
    }

    public struct STUHFL_T_ST25RU3993_Gen2_Anticollision
    {
        public bool adaptiveQ;
        public byte startQ;
        public byte minQ;
        public byte maxQ;
        public byte options;

        public byte[] C1;
        public byte[] C2;       //[2]
    }

    public enum STUHFL_D_GB29768_SESSION
    {
        S0 = 0,    /// Session 0 which doesn't do inventory persistency
        S1 = 1,    /// Session 1 which does inventory persistency between 500ms and 5s
        S2 = 2,    /// Session 2 which does inventory persistency for more than 2s
        S3 = 3,    /// Session 3 which does inventory persistency for more than 2s
    }

    /// Tag inventory target.      
    public enum STUHFL_D_GB29768_TARGET
    {
        /// <summary>
        /// Targets 2 and 3 select on the selected flags instead of the A/B inventory flag.
        /// </summary>
        TARGET_A = 0,
        TARGET_B = 1,
        TARGET_SELECTED1 = 2,
        TARGET_SELECTED2 = 3
    }

    /// Tag inventory state.    
    public enum STUHFL_D_GB29768_CONDITION
    {
        CONDITION_NONE = 0,
        CONDITION_SELECTED1 = 1,
        CONDITION_SELECTED2 = 2,
        CONDITION_SELECTED3 = 3
    }

    public struct STUHFL_T_ST25RU3993_Gb29768_QueryParams
    {
        public STUHFL_D_GB29768_CONDITION condition;
        public STUHFL_D_GB29768_SESSION session;
        public STUHFL_D_GB29768_TARGET target;
        public bool toggleTarget;
        public bool targetDepletionMode;
    }

    public struct STUHFL_T_ST25RU3993_Gb29768_InventoryOption
    {
        public bool readTID;
    }

    public struct STUHFL_T_ST25RU3993_Gb29768_Anticollision
    {
        public ushort endThreshold;
        public ushort ccnThreshold;
        public ushort cinThreshold;
    }
}
