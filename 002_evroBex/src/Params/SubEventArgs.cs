/*
 * Holds a reader, a subcommand number and a payload. Unlike the other argument classes it does not
 * derive from EventArgs.
 */
using evroBex.Reader;

namespace evroBex.Params
{
    public class SubEventArgs
    {
        public BaseReader Reader { get; }

        public int SubCmd { get; }

        public object Data { get; }

        public SubEventArgs(BaseReader reader, int subCmd, object data)
        {
            Reader = reader;
            SubCmd = subCmd;
            Data = data;
        }
    }
}
