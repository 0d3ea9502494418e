// Stands in for RJCP.IO.Ports.SerialPortStream of the RJCP.IO.Ports serial library (not served by
// any registry): hands every call on to System.IO.Ports.SerialPort. The port name is passed through
// unchanged, so on Unix a device path (or a link to one, e.g. "COM3" in the working directory) opens.
using System;

namespace RJCP.IO.Ports
{
    public class SerialPortStream : IDisposable
    {
        private readonly System.IO.Ports.SerialPort _port = new System.IO.Ports.SerialPort();

        public event EventHandler<SerialDataReceivedEventArgs> DataReceived;

        public SerialPortStream()
        {
            _port.DataReceived += (s, e) => DataReceived?.Invoke(this, new SerialDataReceivedEventArgs());
        }

        public static string[] GetPortNames() { return System.IO.Ports.SerialPort.GetPortNames(); }

        public bool IsOpen { get { return _port.IsOpen; } }

        public string PortName { get { return _port.PortName; } set { _port.PortName = value; } }

        public int BaudRate { get { return _port.BaudRate; } set { _port.BaudRate = value; } }

        public int DataBits { get { return _port.DataBits; } set { _port.DataBits = value; } }

        public Parity Parity
        {
            get { return (Parity)_port.Parity; }
            set { _port.Parity = (System.IO.Ports.Parity)value; }
        }

        public StopBits StopBits
        {
            get { return (StopBits)_port.StopBits; }
            set { _port.StopBits = (System.IO.Ports.StopBits)value; }
        }

        public int BytesToRead { get { return _port.BytesToRead; } }

        public void Open() { _port.Open(); }

        public void Close() { _port.Close(); }

        /// <summary>Reads what is buffered, blocking until at least one byte arrives; a zero count returns 0 at once.</summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            if (count == 0)
                return 0;
            return _port.Read(buffer, offset, count);
        }

        public void Write(byte[] buffer, int offset, int count) { _port.Write(buffer, offset, count); }

        public void Dispose() { _port.Dispose(); }
    }
}
