// Stand-in for the RM300P module's vendor library (rfid_cs) and the module behind it:
// the result and status codes its commands return.

namespace rfid_cs
{
    /// <summary>
    /// Reply of a module command. RESPONSE_OK, RESPONSE_NOERROR and RET_SUCCESS are one value,
    /// the one ResultCodeConvert maps to NoError.
    /// </summary>
    public enum RESPONSE_ERRCODE
    {
        RESPONSE_OK = 0,
        RESPONSE_NOERROR = RESPONSE_OK,
        RET_SUCCESS = RESPONSE_OK,
        RESPONSE_FAIL = 1,
        RESPONSE_CMD_FAIL = 2,
        RESPONSE_BUSY = 3,
        RESPONSE_INVALID_PARAMETER = 4,
        RESPONSE_UNKNOW_COMMAND = 5,
        RESPONSE_CRC_ERROR = 6,
        RESPONSE_INVALID_FORMAT = 7
    }

    /// <summary>
    /// Status of opening or closing the serial link to the module. The two success spellings are
    /// one value.
    /// </summary>
    public enum SERIAL_IO_STATUS
    {
        IO_STATUS_SUCCESS = 0,
        IO_SUCCESS = IO_STATUS_SUCCESS,
        IO_STATUS_ERROR = 1
    }

    /// <summary>
    /// Error a tag access sequence ends with, as the module reports it.
    /// </summary>
    public enum DataReplyTagAccessErrorCode
    {
        Sequence_Command_Succeed = 0,
        Sequence_TAG_Not_Found = 1,
        Sequence_TAG_Lost = 2,
        Sequence_Invalid_Access_Password = 3,
        Sequence_Zero_Kill_Password = 4,
        Sequence_Error_Code_Empty = 5
    }
}
