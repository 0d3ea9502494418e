/*
 * Connects to a device over a serial port and exposes it through the shared transport interface.
 * For most device types, Connect opens an RJCP SerialPortStream configured from the stored port
 * settings. Its DataReceived handler copies every pending byte into the shared byte queue; Read
 * waits on that queue, while Write sends directly on the port. For DeviceType.RM300P, Connect and
 * Disconnect go through ModuleUHFRM300P instead and the stream stays closed, so Read and Write,
 * which need an open stream, return 0 for that type. Disconnect sets the state to Disconnected
 * asynchronously.
 */
using RJCP.IO.Ports;
using System;
using System.Threading;
using System.Threading.Tasks;
using rfid_cs;
using evroBex.Util;
using evroBex.Util.Diagnotics;

namespace evroBex.Transport
{
    public class TransportSerial : BaseTransport
    {
        SerialPortStream _serialPort;
        /// <summary>
        /// These settings are copied onto the stream at each Connect, so changes take effect on the
        /// next connection, not on an open port.
        /// </summary>
        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public Parity Parity { get; set; }
        public StopBits StopBits { get; set; }

        public TransportSerial(DeviceType deviceType, string Address, int baudRate, int dataBits, Parity parity, StopBits stopBits)
        {
            TAG = "TransportSerial";
            ConnectType = ConnectType.Serial;
            DeviceType = deviceType;
            this.Address = Address;
            this.BaudRate = baudRate;
            this.DataBits = dataBits;
            this.Parity = parity;
            this.StopBits = stopBits;

            _serialPort = new SerialPortStream();
            // Every path that disposes the port detaches this handler first, and Connect attaches
            // it to any replacement stream.
            _serialPort.DataReceived += _serialPort_DataReceived;

        }

        /// <summary>
        /// Defaults to 8 data bits, no parity and one stop bit.
        /// </summary>
        public TransportSerial(DeviceType deviceType, string address, int baudRate) :
            this(deviceType, address, baudRate, 8, Parity.None, StopBits.One)
        {
        }

        internal override bool Connect()
        {
            uniLogger.T(TAG, $" +++ Connect {DeviceType} ({Address})");

            // Dispose, or a failed Close in Disconnect, leaves the port null, so a new stream is
            // built here.
            if (_serialPort == null)
            {
                _serialPort = new SerialPortStream();
                _serialPort.DataReceived += _serialPort_DataReceived;
            }

            //normal query by _serialPort object
            if (_serialPort.IsOpen)
            {
                uniLogger.D(TAG, "Port (" + Address + ") already opened");
                return true;
            }

            _serialPort.BaudRate = BaudRate;
            _serialPort.PortName = Address;
            _serialPort.DataBits = DataBits;
            _serialPort.StopBits = StopBits;
            _serialPort.Parity = Parity;

            try
            {
                ConnectState = ConnectState.Connecting;

                // For RM300P the stream configured above is never opened; the connection is handed
                // to ModuleUHFRM300P with Address and BaudRate instead.
                if (DeviceType == DeviceType.RM300P)
                {
                    //only support COM1 or COM2
                    if (ModuleUHFRM300P.Connect(this.Address, (UInt32)this.BaudRate) != SERIAL_IO_STATUS.IO_STATUS_SUCCESS)
                    {
                        ConnectState = ConnectState.Disconnected;

                        uniLogger.T(TAG, $" --- Connect {DeviceType} ({Address})");
                        return false;
                    }
                }
                else
                {
                    _serialPort.Open();
                }

                ConnectState = ConnectState.Connected;
                uniLogger.T(TAG, $" --- Connect {DeviceType} ({Address})");
                return true;
            }
            catch (Exception ex)
            {
                // Open failures land here and report false with the state back at Disconnected.
                uniLogger.E(TAG, $"Connect() Open port exception - {ex}");
                ConnectState = ConnectState.Disconnected;

                uniLogger.T(TAG, $" --- Connect {DeviceType} ({Address})");
                return false;
            }
        }

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // The port is disposed and nulled before Disconnect. For types other than
                    // RM300P, Disconnect then takes its null branch and only clears the queue and
                    // updates the state.
                    if (_serialPort != null)
                    {
                        _serialPort.DataReceived -= _serialPort_DataReceived;
                        _serialPort.Dispose();
                        _serialPort = null;
                    }

                    Disconnect();
                }

                _disposed = true;
            }
        }

        internal override void Disconnect()
        {
            if (DeviceType == DeviceType.RM300P)
            {
                // A zero handle means the module has no open connection, so nothing is closed.
                if (ModuleUHFRM300P.Handle != IntPtr.Zero)
                {
                    uniLogger.T(TAG, "_rm300p is open, will close it");
                    try
                    {
                        uniLogger.I(TAG, "_rm300p Close serial Port (" + Address + ")");
                        ModuleUHFRM300P.Disconnect();
                    }
                    catch (Exception ex)
                    {
                        uniLogger.E(TAG, $"Close _rm300p exception - {ex}");
                    }
                }
            }
            else
            {
                if (_serialPort == null)
                {
                    uniLogger.D(TAG, "_serialPort is null, already disconnected");
                }
                else if (_serialPort.IsOpen)
                {
                    uniLogger.T(TAG, "_serialPort is open, will close it");
                    try
                    {
                        uniLogger.I(TAG, "Close serial Port (" + Address + ")");
                        _serialPort.Close();
                    }
                    catch (Exception ex)
                    {
                        // After a failed Close, the port is detached, disposed and nulled so the
                        // next Connect starts from a fresh stream.
                        uniLogger.E(TAG, $"Close port exception - {ex}");
                        _serialPort.DataReceived -= _serialPort_DataReceived;
                        _serialPort.Dispose();
                        _serialPort = null;
                    }
                }
                else
                {
                    // Close is still called on a port that is not open, and a failure there is
                    // handled as above.
                    uniLogger.T(TAG, "_serialPort is not open");
                    try
                    {
                        _serialPort.Close();
                    }
                    catch (Exception ex)
                    {
                        uniLogger.E(TAG, $"Close port exception - {ex}");
                        _serialPort.DataReceived -= _serialPort_DataReceived;
                        _serialPort.Dispose();
                        _serialPort = null;
                    }
                }

                // The queue is cleared only on the stream path.
                _byteQueue.Clear();
            }

            // Runs for both device paths; the state change and its event happen on a thread-pool
            // task, possibly after this method returns.
            Task.Run(() =>
            {
                int connState = (byte)ConnectState.Disconnected;

                ConnectState state = (ConnectState)connState;
                ConnectState = (ConnectState)connState;

                return state;
            });
        }

        /// <summary>
        /// Reads exactly the bytes pending when the event is raised; for example, 7 pending bytes
        /// become one 7-byte chunk in the queue.
        /// </summary>
        private void _serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // The port may already be closed when an event arrives, and then nothing is read.
            if (!_serialPort.IsOpen)
                return;
            int len = _serialPort.BytesToRead;
            byte[] cbuf = new byte[len];

            _serialPort.Read(cbuf, 0, len);

            uniLogger.T(TAG, "Serial Port (" + Address + ") Read: " + BitConverter.ToString(cbuf));

            _byteQueue.Enqueue(cbuf);
        }

        internal override void Listen() { throw new NotSupportedException(); }

        internal override int Read(byte[] data, int offset, int length, int timeout)
        {

            try
            {
                if (!AssertSerialPort())
                    return 0;

                int readLength = 0;

                // Created once, so the timeout runs from the start of the whole read, not from
                // each chunk.
                TimeoutCtrl ctrl = new TimeoutCtrl(timeout);
                while (readLength < length)
                {
                    while (_byteQueue.GetSize() == 0)
                    {
                        Thread.Sleep(10);
                        if (ctrl.IsTimeout)
                        {
                            uniLogger.E(TAG, $"Read data timeout");
                            // Returns -2 even if earlier chunks were already copied into data.
                            return -2;
                        }
                    }

                    byte[] tempArray = new byte[_byteQueue.GetSize()];  // getting the bytes from all the queue.
                    // Passes the count still missing, for example 6 when length is 10 and 4 bytes
                    // are already read; gotBytesLen is the amount actually taken.
                    int gotBytesLen = _byteQueue.Dequeue(tempArray, length - readLength);
                    Array.Copy(tempArray, 0, data, offset + readLength, gotBytesLen);

                    readLength += gotBytesLen;

                    Thread.Sleep(10);
                }
                return readLength;
            }
            catch (Exception)
            {
                // Any exception during the wait or the copy gives 0, the same value returned when
                // the port is closed.
                return 0;
            }
        }
        internal override int Write(byte[] data, int offset, int length, int timeout)
        {
            try
            {
                if (!AssertSerialPort())
                    return 0;

                uniLogger.T(TAG, "Serial Port (" + Address + ") Write: " + BitConverter.ToString(data));

                _serialPort.Write(data, offset, length);

                // Reports the full requested length once the port write returns without throwing.
                return length;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Lets code outside the assembly set the state; ConnectStateEvent fires only if the value
        /// differs.
        /// </summary>
        public void ChangeState(ConnectState state)
        {
            ConnectState = state;
        }

        private bool AssertSerialPort() { return (_serialPort != null) && _serialPort.IsOpen; }

        internal override BaseTransport Copy()
        {
            // Builds an unconnected transport with the same port and settings; it gets its own
            // stream and handler.
            return new TransportSerial(DeviceType, Address, BaudRate, DataBits, Parity, StopBits);
        }

        public override string ToString()
        {
            // Replaces the base class's multi-line text with one line showing only the device type
            // and port.
            return string.Format("DeviceType: {0}, Port: {1}", DeviceType, Address);
        }
    }
}
