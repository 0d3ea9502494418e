/*
 * Event data for the result of a tag access: the tag's EPC and data bytes, a result code, an
 * action state and a bank type. The byte arrays are stored as given, without copying, and are
 * turned into strings only when EPC or Data is read. A flag set at construction chooses the string
 * form.
 */
using System;
using evroBex.Util.Diagnotics;

namespace evroBex.Params
{
    public class AccessResultEventArgs : EventArgs
    {
        /// <summary>
        /// Set only in the constructor. True sends EPC and Data through BitConvert.ToString; false,
        /// the default, sends them through BitConvert.ToRawString.
        /// </summary>
        private bool IsRawString;

        private readonly byte[] _epc;
        private readonly byte[] _data;

        internal byte[] RawData => _data;
        internal byte[] RawEPC => _epc;

        public string EPC
        {
            get
            {
                if (IsRawString)
                    return BitConvert.ToString(_epc);
                else
                    return BitConvert.ToRawString(_epc);
            }
        }

        public string Data
        {
            get
            {
                if (IsRawString)
                    return BitConvert.ToString(_data);
                else
                    return BitConvert.ToRawString(_data);
            }
        }

        public ActionState ActionState { get; }

        public BankType BankType { get; }

        public ResultCode ResultCode { get; }

        public AccessResultEventArgs(byte[] epc, byte[] data, ResultCode resultCode, ActionState actionState, BankType bankType, bool isRawString = false)
        {
            _epc = epc;
            _data = data;
            ResultCode = resultCode;
            ActionState = actionState;
            BankType = bankType;
            IsRawString = isRawString;
        }

        public override string ToString()
        {
            return $"{ResultCode}, {ActionState}, {EPC}, {Data}, {BankType}";
        }
    }
}
