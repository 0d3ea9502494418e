/*
 * Event data reporting a reader's battery value as an integer, with an optional payload readable
 * only inside the assembly.
 */
using System;
using evroBex.Reader;

namespace evroBex.Params
{
    public class BatteryStateEventArgs : EventArgs
    {
        public BaseReader Reader { get; }

        public int Battery { get; }

        internal object Data { get; }

        public BatteryStateEventArgs(BaseReader reader, int battery, object data = null)
        {
            Reader = reader;
            Battery = battery;
            Data = data;
        }
    }
}
