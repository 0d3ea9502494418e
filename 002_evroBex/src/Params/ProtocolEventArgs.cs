/*
 * Event data that protocols raise: a command number, a subcommand number and a payload object.
 * ProtocolRP902, for example, puts a TagReadEventArgs or KeyEventArgs in the payload.
 */
using System;

namespace evroBex.Params
{
    public class ProtocolEventArgs : EventArgs
    {
        public int Cmd { get; }

        public int SubCmd { get; }

        public object Data { get; }

        public ProtocolEventArgs(int cmd, int subCmd, object data)
        {
            Cmd = cmd;
            SubCmd = subCmd;
            Data = data;
        }

        public override string ToString()
        {
            return $"[{Cmd}], [{SubCmd}], [{Data}]";
        }
    }
}
