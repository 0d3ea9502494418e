/*
 * Event data reporting a reader's connection state. It also carries an internal payload object,
 * which the constructor requires even when it is null.
 */
using System;
using evroBex.Reader;

namespace evroBex.Params
{
    public class ConnectStateEventArgs : EventArgs
    {

        public BaseReader Reader { get; }

        public ConnectState ConnectState { get; }

        internal object Data { get; }

        public ConnectStateEventArgs(BaseReader reader, ConnectState connectState, object data)
        {
            Reader = reader;
            ConnectState = connectState;
            Data = data;
        }
    }
}
