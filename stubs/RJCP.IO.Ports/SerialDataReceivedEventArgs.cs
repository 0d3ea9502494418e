// Stands in for RJCP.IO.Ports.SerialDataReceivedEventArgs of the RJCP.IO.Ports serial library
// (not served by any registry).
using System;

namespace RJCP.IO.Ports
{
    public class SerialDataReceivedEventArgs : EventArgs
    {
    }
}
