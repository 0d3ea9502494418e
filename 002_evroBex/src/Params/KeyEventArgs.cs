/*
 * Event data for a key on a reader: its state and type, the reader and an internal payload.
 * ProtocolRP902 creates it with a null reader and a null payload.
 */
using System;
using evroBex.Reader;

namespace evroBex.Params
{
    public class KeyEventArgs : EventArgs
    {

        public BaseReader Reader { get; }

        public KeyState KeyState { get; }

        public KeyType KeyType { get; }

        internal object Data { get; }

        public KeyEventArgs(BaseReader reader, KeyState keyState, KeyType keyType, object data)
        {
            Reader = reader;
            KeyState = keyState;
            KeyType = keyType;
            Data = data;
        }
    }
}
