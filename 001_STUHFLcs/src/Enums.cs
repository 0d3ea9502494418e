namespace STUHFL_cs;

/// <summary>
/// Device setting enums. Each one is sent to the reader as its byte value.
/// </summary>
public enum STUHFL_D_BEEPER : byte
{
    Off = 0,
    Low = 1,
    Medium = 2,
    High = 3
}

public enum STUHFL_D_READ_MODE : byte
{
    SingleRead = 0,
    MultiRead = 1,
    CounterRead = 2,
    RapidRead = 3
}

public enum STUHFL_D_FIND_DEVICE_MODE : byte
{
    Off = 0,
    Vibrate = 1,
    Beep = 2,
    VibrateBeep = 3
}

public enum STUHFL_D_OPERATING_MODE : byte
{
    USBSPP = 0,
    BTSPP = 1,
    BTHID = 2,
    Buffer = 3,
    BLEHID = 4
}

public enum STUHFL_D_DATA_FORMAT : byte
{
    HEX = 0,
    ASCII = 1
}

public enum STUHFL_D_DATA_INFO : byte
{
    EPC = 0,
    User = 1,
    TID = 2
}

public enum STUHFL_D_DATA_TERMINATOR : byte
{
    None = 0,
    CR_LF = 1,
    Tab = 2
}

public enum STUHFL_D_GEN2_CODING : byte
{
    FM0 = 0,
    MILLER2 = 1,
    MILLER4 = 2,
    MILLER8 = 3
}

/// <summary>
/// Backscatter link frequency. Each value has two names, with and without the KHZ suffix.
/// </summary>
public enum STUHFL_D_GEN2_BLF : byte
{
    BLF_40 = 0x00,
    BLF_160 = 0x06,
    BLF_213 = 0x08,
    BLF_256 = 0x09,
    BLF_320 = 0x0C,
    BLF_640 = 0x0F,
    BLF_40KHZ = BLF_40,
    BLF_160KHZ = BLF_160,
    BLF_213KHZ = BLF_213,
    BLF_256KHZ = BLF_256,
    BLF_320KHZ = BLF_320,
    BLF_640KHZ = BLF_640
}

public enum STUHFL_D_GEN2_TARI : byte
{
    TARI_6_25US = 0,
    TARI_12_50US = 1,
    TARI_25US = 2
}

/// <summary>
/// Regional frequency profile.
/// </summary>
public enum STUHFL_D_PROFILE : byte
{
    UNKNOWN = 0,
    EUROPE = 1,
    USA = 2,
    JAPAN = 3,
    CHINA = 5,
    TAIWAN = 6,
    JAPAN_250MW = 7,
    AUSTRALIA = 8,
    SINGAPORE = 9,
    BRAZIL = 10
}

/// <summary>
/// Inventory report options. With UNIQUE_TAGS each tag goes into the tag list once per run.
/// </summary>
public enum STUHFL_D_INVENTORYREPORT_OPTION : byte
{
    NONE = 0,
    UNIQUE_TAGS = 1
}

/// <summary>
/// Frequency hopping mode. With IGNORE_MIN the channel changes after maxSendingTime.
/// </summary>
public enum STUHFL_D_FREQUENCY_HOP_MODE : byte
{
    IGNORE_MIN = 0
}

/// <summary>
/// CLEAR empties the select list, ADD appends to it, and CLEAR_AND_ADD replaces it.
/// </summary>
public enum STUHFL_D_GEN2_SELECT_MODE : byte
{
    CLEAR = 0,
    ADD = 1,
    CLEAR_AND_ADD = 2
}

public enum STUHFL_D_GEN2_SELECT_TARGET : byte
{
    S0 = 0,
    S1 = 1,
    S2 = 2,
    S3 = 3,
    SL = 4
}

public enum STUHFL_D_GEN2_MEMORY_BANK : byte
{
    RESERVED = 0,
    EPC = 1,
    TID = 2,
    USER = 3
}
