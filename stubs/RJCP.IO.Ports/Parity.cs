// Stands in for RJCP.IO.Ports.Parity of the RJCP.IO.Ports serial library (not served by any registry).
// Values match System.IO.Ports.Parity, to which SerialPortStream hands them on.
namespace RJCP.IO.Ports
{
    public enum Parity
    {
        None = 0,
    }
}
