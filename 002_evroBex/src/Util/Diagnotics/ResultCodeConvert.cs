/*
 * Translates status codes from the STUHFL_cs and rfid_cs libraries into the library's own
 * ResultCode values. Each ValueOf overload handles one source type. In the switch-based overloads,
 * a code with no mapping is logged as an error and returned as ResultCode.UnknownError.
 */
using STUHFL_cs;

namespace evroBex.Util.Diagnotics
{
	public class ResultCodeConvert
    {
        private static readonly string TAG = "ResultCodeConvert";

        /// <summary>
        /// Matches on the numeric value of the error, because the cases are written as integers.
        /// Several source codes share one result: -71 and -69 both become OtherError, and -70 and
        /// -1 both become NotSupported.
        /// </summary>
        public static ResultCode ValueOf(STUHFL_cs.STUHFL_ERR retCode)
        {
            // This initial value is overwritten on every path; it only satisfies definite
            // assignment.
            ResultCode resultCode = ResultCode.NoError;

            switch ((int)retCode)
            {
                case -79:
                    resultCode = ResultCode.NonSpecificError;
                    break;
                case -78:
                    resultCode = ResultCode.InsufficientPower;
                    break;
                case -73:
                    resultCode = ResultCode.MemoryLocked;
                    break;
                case -72:
                    resultCode = ResultCode.MemoryOverrun;
                    break;
                case -71:
                    resultCode = ResultCode.OtherError;
                    break;
                case -70:
                    resultCode = ResultCode.NotSupported;
                    break;
                case -69:
                    resultCode = ResultCode.OtherError;
                    break;
                case -65:
                    resultCode = ResultCode.NoTagReply;
                    break;
                case -7:
                    resultCode = ResultCode.ParamError;
                    break;
                case -4:
                    resultCode = ResultCode.Timeout;
                    break;
                case -2:
                    resultCode = ResultCode.BusyDevice;
                    break;
                case -1:
                    resultCode = ResultCode.NotSupported;
                    break;
                case 0:
                    resultCode = ResultCode.NoError;
                    break;
                default:
                    // Logs the raw value, so an unmapped code shows up in the log output.
                    uniLogger.E(TAG, string.Format("Could not match RET_CODE: {0}", retCode));
                    resultCode = ResultCode.UnknownError;
                    break;
            }

            return resultCode;
        }

        /// <summary>
        /// A two-way mapping: success becomes NoError and every other serial status becomes
        /// ConnectFail, with no logging.
        /// </summary>
        public static ResultCode ValueOf(rfid_cs.SERIAL_IO_STATUS retCode)
        {
            ResultCode resultCode = ResultCode.NoError;

            if (retCode == rfid_cs.SERIAL_IO_STATUS.IO_SUCCESS)
            {
                resultCode = ResultCode.NoError;
            }
            else
            {
                resultCode = ResultCode.ConnectFail;
            }

            return resultCode;
        }

        /// <summary>
        /// Unknown-command and invalid-format replies both map to InvalidReceivePacket, so callers
        /// cannot tell them apart from the result alone.
        /// </summary>
        public static ResultCode ValueOf(rfid_cs.RESPONSE_ERRCODE retCode)
        {
            ResultCode resultCode = ResultCode.NoError;

            switch(retCode)
            {
                case rfid_cs.RESPONSE_ERRCODE.RESPONSE_NOERROR:
                    resultCode = ResultCode.NoError;
                    break;
                case rfid_cs.RESPONSE_ERRCODE.RESPONSE_BUSY:
                    resultCode = ResultCode.BusyDevice;
                    break;
                case rfid_cs.RESPONSE_ERRCODE.RESPONSE_INVALID_PARAMETER:
                    resultCode = ResultCode.InvalidParameter;
                    break;
                case rfid_cs.RESPONSE_ERRCODE.RESPONSE_UNKNOW_COMMAND:
                    resultCode = ResultCode.InvalidReceivePacket;
                    break;
                case rfid_cs.RESPONSE_ERRCODE.RESPONSE_CRC_ERROR:
                    resultCode = ResultCode.CRCError;
                    break;
                case rfid_cs.RESPONSE_ERRCODE.RESPONSE_INVALID_FORMAT:
                    resultCode = ResultCode.InvalidReceivePacket;
                    break;
                default:
                    uniLogger.E(TAG, string.Format("Could not match RET_CODE: {0}", retCode));
                    resultCode = ResultCode.UnknownError;
                    break;
            }

            return resultCode;
        }

        /// <summary>
        /// Tag-not-found and an empty error code both become NoTagReply; any other unlisted value
        /// is logged and returned as UnknownError.
        /// </summary>
        public static ResultCode ValueOf(rfid_cs.DataReplyTagAccessErrorCode retCode)
        {
            ResultCode resultCode = ResultCode.NoError;

            switch (retCode)
            {
                case rfid_cs.DataReplyTagAccessErrorCode.Sequence_Command_Succeed:
                    resultCode = ResultCode.NoError;
                    break;
                case rfid_cs.DataReplyTagAccessErrorCode.Sequence_TAG_Not_Found:
                    resultCode = ResultCode.NoTagReply;
                    break;
                case rfid_cs.DataReplyTagAccessErrorCode.Sequence_TAG_Lost:
                    resultCode = ResultCode.TagLost;
                    break;
                case rfid_cs.DataReplyTagAccessErrorCode.Sequence_Invalid_Access_Password:
                    resultCode = ResultCode.InvalidPassword;
                    break;
                case rfid_cs.DataReplyTagAccessErrorCode.Sequence_Zero_Kill_Password:
                    resultCode = ResultCode.ZeroKillPassword;
                    break;
                case rfid_cs.DataReplyTagAccessErrorCode.Sequence_Error_Code_Empty:
                    resultCode = ResultCode.NoTagReply;
                    break;
                default:
                    uniLogger.E(TAG, string.Format("Could not match RET_CODE: {0}", retCode));
                    resultCode = ResultCode.UnknownError;
                    break;
            }

            return resultCode;
        }
    }
}
