/*
 * Event data reporting a temperature reading from a reader as a double, with an optional payload
 * readable only inside the assembly.
 */
using System;
using evroBex.Reader;

namespace evroBex.Params
{
    public class TemperatureEventArgs : EventArgs
    {

        public BaseReader Reader { get; }

        public double Temperature { get; }

        internal object Data { get; }

        public TemperatureEventArgs(BaseReader reader, double temperature, object data = null)
        {
            Reader = reader;
            Temperature = temperature;
            Data = data;
        }
    }
}
