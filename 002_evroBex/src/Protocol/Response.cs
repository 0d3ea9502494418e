/*
 * Result of a protocol request: a result code fixed at construction and an optional, settable byte
 * payload that is null unless one is given. The integer constructors cast the value straight to
 * ResultCode.
 */
namespace evroBex.Protocol
{
    public class Response
    {
        private ResultCode _resultCode;
        private byte[] _data;

        public ResultCode ResultCode => _resultCode;

        public byte[] Data
        {
            get => _data;
            set => _data = value;
        }

        public Response(int resultCode)
        {
            _resultCode = (ResultCode)resultCode;
            Data = null;
        }

        public Response(ResultCode resultCode)
        {
            _resultCode = resultCode;
            Data = null;
        }

        /// <summary>
        /// Chains to the code-only constructor, which sets Data to null, and then stores the
        /// payload.
        /// </summary>
        public Response(ResultCode resultCode, byte[] data) : this(resultCode)
        {
            _data = data;
        }

        public Response(int resultCode, byte[] data) : this(resultCode)
        {
            _data = data;
        }
    }
}
