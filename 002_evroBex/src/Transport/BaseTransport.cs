/*
 * Defines the common shape of a device connection. Subclasses supply Connect, Disconnect, Read,
 * Write and Copy, while this class holds the device identity, the connection state and a shared
 * byte queue. Subclasses fill _byteQueue from their receive path and drain it in Read, so
 * Available reports bytes received but not yet consumed. The short Read and Write overloads all
 * end in the four-argument abstract versions, using DefaultTimeout.
 */
using System;
using System.Text;
using evroBex.Params;
using evroBex.Util;
using evroBex.UHF.Module;
using evroBex.Util.Collection;
using evroBex.Util.Diagnotics;


namespace evroBex.Transport
{
    public abstract class BaseTransport : BaseDisposable
    {
        /// <summary>
        /// Shared by every instance; the overloads without a timeout argument pass this value.
        /// </summary>
        protected static int DefaultTimeout = 3000;  //ms

        /// <summary>
        /// Log tag; each subclass constructor overwrites it with its own class name.
        /// </summary>
        protected string TAG = "BaseTransport";

        private ConnectState _connectState;
        /// <summary>
        /// Raised from the ConnectState setter with the new state, on whatever thread performed the
        /// assignment.
        /// </summary>
        internal EventHandler<ConnectStateEventArgs> ConnectStateEvent;
        private void TriggerConnectStateChangedEvent()
        {
            if (ConnectStateEvent != null)
                ConnectStateEvent.Invoke(this, new ConnectStateEventArgs(null, _connectState, null));
        }
        /// <summary>
        /// Holds received bytes between a subclass's receive path and its Read.
        /// </summary>
        protected ByteQueue _byteQueue;

        public BaseTransport()
        {
            // No handler can be attached yet, so nobody observes this initial assignment.
            ConnectState = ConnectState.Disconnected;
            ConnectType = ConnectType.Unknown;
            this.DeviceType = DeviceType.Unknown;
            this.DeviceName = "";
            this.MacAddress = "";
            this.Address = "";

            _byteQueue = new ByteQueue();
            ConnectStateEvent = null;
        }
        public BaseTransport(DeviceType deviceType, string deviceName, string address) : this()
        {
            DeviceType = deviceType;
            DeviceName = deviceName;
            Address = address;
        } 

        public BaseTransport(DeviceType deviceType, string deviceName, string macAddress, string address) : this(deviceType, deviceName, address)
        {
            this.MacAddress = macAddress;
        }
        ~BaseTransport()
        {
            // The finalizer passes false so Dispose(bool) skips managed cleanup.
            Dispose(false);
        }

        internal abstract bool Connect();
        internal abstract void Disconnect();
        internal abstract void Listen();
        internal ModuleUHFRM300P ModuleUHFRM300P { get; set; }

        internal DeviceType DeviceType { get; set; }
        internal string DeviceName { get; set; }
        public string MacAddress { get; set; }
        public string Address { get; set; }
        public ConnectType ConnectType { get; set; }
        internal bool MultiCmdFlag { get; set; }

        internal ConnectState ConnectState
        {
            get
            {
                return _connectState;
            }
            set
            {
                // Assigning the current value again does nothing, so handlers see only real
                // transitions, such as Connecting to Connected.
                if (_connectState != value)
                {
                    _connectState = value; 
                    TriggerConnectStateChangedEvent();
                }
            }
        }

        internal abstract int Read(byte[] data, int offset, int length, int timeout);
        internal abstract int Write(byte[] data, int offset, int length, int timeout);
        /// <summary>
        /// Both shorter Write overloads below route through here into the abstract version.
        /// </summary>
        internal virtual int Write(byte[] data, int offset, int length)
        {
            return Write(data, offset, length, DefaultTimeout);
        }
        internal virtual int Read(byte[] data, int offset, int length)
        {
            return Read(data, offset, length, DefaultTimeout);
        }

        public override string ToString()
        {
            StringBuilder buf = new StringBuilder();
            buf.Append(string.Format("Device Name: {0}", DeviceName)).Append("\r\n");
            buf.Append(string.Format("Device Type: {0}", DeviceType)).Append("\r\n");
            buf.Append(string.Format("Connect Type: {0}", ConnectType)).Append("\r\n");
            buf.Append(string.Format("Address: {0}", Address)).Append("\r\n");
            buf.Append(string.Format("MAC Address: {0}", MacAddress)).Append("\r\n");
            buf.Append(string.Format("Connect State: {0}", ConnectState)).Append("\r\n");
            return buf.ToString();
        }

        internal int Available()
        {
            return _byteQueue.GetSize();
        }

        internal int Write(byte[] data)
        {
            return Write(data, 0, data.Length);
        }
        internal int Write(byte[] data, int length)
        {
            return Write(data, 0, length);
        }

        internal int Read(byte[] data)
        {
            return Read(data, 0, data.Length);
        }
        internal int Read(byte[] data, int length)
        {
            return Read(data, 0, length);
        }

        /// <summary>
        /// The subclasses shown return a fresh, unconnected transport built from the same settings.
        /// </summary>
        internal abstract BaseTransport Copy();
    }
}
