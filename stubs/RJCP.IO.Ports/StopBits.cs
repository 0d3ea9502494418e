// Stands in for RJCP.IO.Ports.StopBits of the RJCP.IO.Ports serial library (not served by any registry).
// Values match System.IO.Ports.StopBits, to which SerialPortStream hands them on.
namespace RJCP.IO.Ports
{
    public enum StopBits
    {
        One = 1,
    }
}
