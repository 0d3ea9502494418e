namespace evroBex
{
    public enum ResultCode
    {
        /// <summary>
        /// Response - ERR_NO_ERROR
        /// </summary>
        NoError = 0x0000,
        Success = NoError,
        /// <summary>
        /// Response - ERR_OTHER_ERROR_GENERAL
        /// </summary>
        OtherError = 0x0001,
        /// <summary>
        /// Response - ERR_UNDEFINED
        /// </summary>
        Undefined = 0x0002,
        /// <summary>
        /// Response - ERR_MEMORY_OVERRUN
        /// </summary>
        MemoryOverrun = 0x0003,
        /// <summary>
        /// Response - ERR_MEMORY_LOCED
        /// </summary>
        MemoryLocked = 0x0004,
        /// <summary>
        /// Codes 0x000B and 0x000F have no response name here.
        /// </summary>
        InsufficientPower = 0x000B,
        NonSpecificError = 0x000F,
        /// <summary>
        /// Response - ERR_INVALID_MODULE
        /// </summary>
        InvalidModule = 0x4000,
        /// <summary>
        /// Response - ERR_NOT_SUPPORTED
        /// </summary>
        NotSupported = 0x4001,
        /// <summary>
        /// Response - ERR_IN_OPERATION
        /// </summary>
        InOperation = 0x4002,
        /// <summary>
        /// Response - ERR_OUT_OF_RANGE
        /// </summary>
        OutOfRange = 0x4003,
        /// <summary>
        /// Not Supported Beep control.
        /// </summary>
        NotSupportedBeep = 0x4010,
        /// <summary>
        /// Not Supported Vibrate or Light control.
        /// </summary>
        NotSupportedVibrate = 0x4011,
        /// <summary>
        /// Not Supported Vibrate or Light control.
        /// </summary>
        NotSupportedLight = 0x4012,
        /// <summary>
        /// Not Supported LED Normal mode.
        /// </summary>
        NotSupportedNormalMode = 0x4013,
        /// <summary>
        /// Not Supported Barcode Mode.
        /// </summary>
        NotSupportedBarcodeMode = 0x4014,
        /// <summary>
        /// Not Supported Key Mode.
        /// </summary>
        NotSupportedKeyMode = 0x4015,
        /// <summary>
        /// Codes from 0x5000 cover invalid responses and parameters.
        /// </summary>
        InvalidResponse = 0x5000,
        InvalidResponseIndex = 0x5001,
        InvalidParameter = 0x5002,
        InvalidResponseData = 0x5003,
        /// <summary>
        /// Response - EXPARM
        /// </summary>
        InvalidResponseExParam = 0x5004,
        /// <summary>
        /// Response - EXPARM
        /// </summary>
        FailedParameter = 0x5005,
        /// <summary>
        /// Response - EXPARM
        /// </summary>
        NotFoundParameter = 0x5006,
        /// <summary>
        /// Response - ERR_BTIF_SEND_FAIL
        /// </summary>
        SendFail = 0x6000,
        /// <summary>
        /// Response - ERR_BTIF_RECEIVE_FAIL
        /// </summary>
        ReceiveFail = 0x6001,
        /// <summary>WebMaster Only.</summary>
        SendTimeout = 0x6002,
        /// <summary>WebMaster Only.</summary>
        ReceiveTimeout = 0x6003,
        /// <summary>WebMaster Only.</summary>
        InvalidSendPacket = 0x6004,
        /// <summary>WebMaster Only.</summary>
        InvalidReceivePacket = 0x6005,
        /// <summary>WebMaster Only.</summary>
        ConnectFail = 0x6006,
        /// <summary>
        /// Response - ERR_TAG_OPERATION_TIMEOUT
        /// </summary>
        Timeout = 0x7000,
        /// <summary>
        /// Response - ERR_UNKNOWN_UNCLASSIFIED
        /// </summary>
        UnknownError = 0x7FFE,
        /// <summary>
        /// Response - ERR_SYSTEM_ERROR
        /// </summary>
        SystemError = 0x7FFF,
        /// <summary>
        /// ISO 18000-6C error code - ERR_ISO_6C_HANDLE_MISMATCH
        /// </summary>
        HandleMismatch = 0xF001,
        /// <summary>
        /// ISO 18000-6C error code - ERR_ISO_6C_MEMORY_OVERRUN
        /// </summary>
        CRCError = 0xF002,
        /// <summary>
        /// 0xF003, 0xF008 and 0xF009 have no response name here.
        /// </summary>
        NoTagReply = 0xF003,
        /// <summary>
        /// ISO 18000-6C error code - ERR_ISO_6C_INVALID_PASSWORD
        /// </summary>
        InvalidPassword = 0xF004,
        /// <summary>
        /// ISO 18000-6C error code - ERR_ISO_6C_ZERO_KILL_PASSWORD
        /// </summary>
        ZeroKillPassword = 0xF005,
        /// <summary>
        /// ISO 18000-6C error code - ERR_ISO_6C_TAG_LOST
        /// </summary>
        TagLost = 0xF006,
        /// <summary>
        /// ISO 18000-6C error code - ERR_ISO_6C_COMMAND_FORMAT_ERROR
        /// </summary>
        CommandFormatError = 0xF007,
        ReadCountInvalid = 0xF008,
        OutOfRetries = 0xF009,
        /// <summary>
        /// Response - ERR_PARAM_ERROR
        /// </summary>
        ParamError = 0xFFFB,
        /// <summary>
        /// Response - ERR_BUSY_DEVICE
        /// </summary>
        BusyDevice = 0xFFFC,
        /// <summary>
        /// Response - ERR_UNKNOWN_CMD
        /// </summary>
        InvalidCommand = 0xFFFD,
        /// <summary>
        /// The top values need the default int base.
        /// </summary>
        LowBattery = 0xFFFE,
        OperationFailed = 0xFFFF
    }
}
