/*
 * Abstract base for reader protocols bound to a transport. Subclasses implement start, stop and
 * device identification, and they report what they receive by calling TriggerEvent or
 * TriggerProtocolEvent, which invoke ProtocolEvent.
 */
using System;
using evroBex.Params;
using evroBex.Transport;

namespace evroBex.Protocol
{
    public abstract class BaseProtocol : IProtocol
    {
        /// <summary>
        /// A public delegate field rather than an event, so outside code can also assign or invoke
        /// it. It stays null until a handler is attached.
        /// </summary>
        public EventHandler<ProtocolEventArgs> ProtocolEvent;

        protected ResultCode _lastError;
        public BaseTransport BaseTransport { get; protected set; }

        protected string TAG = "BaseProtocol";

        public BaseProtocol(BaseTransport baseTransport)
        {
            BaseTransport = baseTransport;
            _lastError = ResultCode.NoError;
        }

        public void TriggerEvent(int cmd, int sub, object data)
        {
            var args = new ProtocolEventArgs(cmd, sub, data);
            TriggerProtocolEvent(args);
        }

        protected void TriggerProtocolEvent(ProtocolEventArgs args)
        {
            // The null-conditional call means raising with no handlers attached does nothing.
            ProtocolEvent?.Invoke(this, args);
        }

        public abstract bool Start(bool detectDevice);
        public abstract void Stop(bool detectDevice);
        public abstract string IdentifySerialNumber();
        public abstract string IdentifyDeviceName();
        public abstract string IdentifyBluetoothMAC();
    }
}
