/*
 * Exception that carries a ResultCode, fixed in the constructor and exposed read-only; no message
 * text is passed to the base Exception.
 */
using System;

namespace evroBex.Diagnositics
{
    public class ReaderException : Exception
    {
        private readonly ResultCode _resultCode;

        public ReaderException(ResultCode resultCode)
        {
            _resultCode = resultCode;
        }

        public ResultCode ResultCode => _resultCode;
    }
}
