/*
 * Event data reporting a reader's action state, with a result code and an optional payload that
 * only code inside the assembly can read.
 */
using System;
using evroBex.Reader;

namespace evroBex.Params
{
    public class ActionStateEventArgs : EventArgs
    {

        public BaseReader Reader { get; }

        public ActionState ActionState { get; }

        internal ResultCode ResultCode { get; }

        internal object Data { get; }

        public ActionStateEventArgs(BaseReader reader, ResultCode resultCode, ActionState actionState, object data = null)
        {
            Reader = reader;
            ResultCode = resultCode;
            ActionState = actionState;
            Data = data;
        }
    }
}
