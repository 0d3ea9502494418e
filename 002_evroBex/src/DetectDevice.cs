/*
 * Probes one transport for a reader and reports the outcome through two events. It builds a
 * UHFReader over the transport and connects it. A successful connection raises DetectDeviceEvent
 * with the reader's identity, then disconnects the reader. A skipped, failed or disconnected probe
 * raises DetectFinishedEvent. Handlers should be attached before StartDetect is called, and
 * Dispose detaches this object's handler and releases the reader.
 */
using System;

using evroBex.Params;
using evroBex.Transport;
using evroBex.Reader;
using evroBex.Util;
using evroBex.Util.Diagnotics;

namespace evroBex
{
    internal class DetectDevice : BaseDisposable
    {
        private const string TAG = "DetectDevice";

        private BaseTransport _baseTransport;

        private UHFReader _reader;

        public EventHandler<DetectDeviceEventArgs> DetectDeviceEvent;
        public EventHandler<DetectDeviceEventArgs> DetectFinishedEvent;

        public DetectDevice(BaseTransport baseTransport)
        {
            _baseTransport = baseTransport.Copy();

            // UH66 transports get no reader, so StartDetect reports finished at once without
            // trying to connect.
            if (_baseTransport.DeviceType == DeviceType.UH66)
            {
                _reader = null;
                return;
            }

            try
            {
                _reader = new UHFReader(_baseTransport);
                _reader.DetectDevice = true;
                // The handler is attached before StartDetect calls Connect, so state changes
                // raised while connecting reach this object.
                _reader.ConnectStateChangedEvent += OnConnectStateChangedEvent;
            }
            catch (Exception e)
            {
                // A failed construction leaves _reader null, which StartDetect treats the same as
                // the UH66 case.
                _reader = null;
                uniLogger.E(TAG, string.Format("New reader for detect device exception {0}", e));
            }
        }

        ~DetectDevice()
        {
            Dispose(false);
        }

        public void StartDetect()
        {
            uniLogger.I(TAG, "Start detect");

            if (_reader == null)
            {
                TriggerDetectFinishedEvent();
                return;
            }

            // A false return from Connect ends the probe here; after a true return the outcome
            // arrives later through OnConnectStateChangedEvent.
            if (!_reader.Connect())
            {
                TriggerDetectFinishedEvent();
            }
        }

        private void OnConnectStateChangedEvent(object sender, ConnectStateEventArgs e)
        {
            uniLogger.I(TAG, string.Format("Connect State Changed Event - {0}", e.ConnectState));

            switch (e.ConnectState)
            {
                case ConnectState.Disconnected:
                    TriggerDetectFinishedEvent();
                    break;
                case ConnectState.Connected:
                    try
                    {
                        // Reports the identity read from the connected reader, then disconnects
                        // it. An exception from either step is only logged, so this branch never
                        // raises the finished event itself.
                        TriggerDetectDeviceEvent(e.Reader.DeviceType, e.Reader.DeviceName, e.Reader.SerialNumber, e.Reader.BaseTransport.MacAddress, e.Reader.BaseTransport.Address);
                        e.Reader.Disconnect();
                    }
                    catch (Exception ex)
                    {
                        uniLogger.E(TAG, string.Format("Get Connected event try to trigger event and disconnect exception {0}", ex));
                    }
                    break;
                default:
                    break;
            }
        }

        private void TriggerDetectDeviceEvent(DeviceType mode, string name, string serialNumber, string btMACAddress, string port)
        {
            uniLogger.I(TAG, "Trigger Detect Event: " + name + " : " + port);

            DetectDeviceEvent?.Invoke(this, new DetectDeviceEventArgs(mode, name, serialNumber, btMACAddress, port, ConnectType.Serial));
        }

        private void TriggerDetectFinishedEvent()
        {
            uniLogger.I(TAG, string.Format("Trigger Detect Finished Event: {0} : {1}", _baseTransport.DeviceType, _baseTransport.Address));

            // The finished event carries only the probed device type and address, with empty name,
            // serial and MAC strings and ConnectType.Unknown. A detection uses ConnectType.Serial
            // instead.
            DetectFinishedEvent?.Invoke(this, new DetectDeviceEventArgs(_baseTransport.DeviceType, "", "", "", _baseTransport.Address, ConnectType.Unknown));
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
                // Only an explicit Dispose detaches the handler and disposes the reader; the
                // finalizer path only marks the object disposed.
                if (disposing && _reader != null)
                {
                    _reader.ConnectStateChangedEvent -= OnConnectStateChangedEvent;
                    _reader.Dispose();
                }

                _disposed = true;
            }
        }
    }
}
