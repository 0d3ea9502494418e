/*
 * Finds readers on serial ports, and RP902 devices over Bluetooth, and reports them through
 * events. A serial scan lists the ports, opens a UHFReader on every port not in the skip list and
 * starts each reader's detection on the thread pool. Each found device is forwarded through
 * DetectDeviceEvent. When a reader finishes it is disposed and dropped from _detectReaders, and
 * SerialDeviceDetectFinished fires once the dictionary is empty. A Bluetooth scan runs discovery
 * on a background task and then raises BluetoothDeviceDetectFinished; StopDetect and Dispose end
 * both scans.
 */
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using RJCP.IO.Ports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using Microsoft.Win32;
using evroBex;
using evroBex.Params;
using evroBex.Reader;
using evroBex.Transport;
using evroBex.Util;
using static TagAccess.Utilities.Logger;

namespace TagAccess.Models
{
    public class DetectDevice : BaseDisposable
    {
        /// <summary>
        /// This is a plain delegate field rather than an event, so code outside the class can also
        /// assign or invoke it; devices found by both serial and Bluetooth scans arrive here.
        /// </summary>
        public EventHandler<DetectDeviceEventArgs> DetectDeviceEvent;
        public event EventHandler SerialDeviceDetectFinished;
        public event EventHandler BluetoothDeviceDetectFinished;
        public DateTime DetectFinishedTime { get; set; }
        public DateTime DetectBluetoothDeviceFinishedTime { get; set; }
        public bool IsDetectingSerialDevice { get; set; }
        public bool IsDetectingBluetoothDevice { get; set; }

        public bool IsSupportBluetooth { get; set; }

        /// <summary>
        /// Compares the reported OS version with 6.2, and is only written to the trace log.
        /// </summary>
        private bool IsWin10 => Environment.OSVersion.Version >= new Version(6, 2);

        /// <summary>
        /// Ports named here are left out of the next serial scan; the match is exact and
        /// case-sensitive.
        /// </summary>
        private List<string> SkipPorts = new List<string>();
        /// <summary>
        /// Maps each port name to the reader probing it. It is null when no scan is set up, and
        /// entries are removed as each reader finishes.
        /// </summary>
        private Dictionary<string, UHFReader> _detectReaders;

        public DetectDevice()
        {
            Info($"Windows version: {Environment.OSVersion.Version}");
            IsDetectingSerialDevice = false; IsDetectingBluetoothDevice = false;
            DetectFinishedTime = DateTime.Now;
            try
            {
                // Creating a client is the Bluetooth support probe: if it throws, Bluetooth scans
                // report finished at once without searching.
                new BluetoothClient();
                IsSupportBluetooth = true;
            }
            catch (Exception ex)
            {
                Info($"Initialize bluetooth exception: {ex}");
                IsSupportBluetooth = false;
            }
        }
        ~DetectDevice()
        {
            // Runs the same teardown as Dispose, stopping detection and releasing readers.
            Dispose(false);
        }

        public void StartDetectSerialDevice(int baudRate)
        {
            IsDetectingSerialDevice = true;
            DetectSerialDevice(baudRate);

        }
        public void StopDetect()
        {
            Info("Stop Detect Device");
            try
            {
                if (_detectReaders != null)
                {
                    // The combined task is not awaited, so readers are told to stop in the
                    // background and the serial finished event fires right after, without waiting
                    // for them.
                    Task.WhenAll(_detectReaders.Values.Select(reader => Task.Run(() => { reader.StopDetect(); })));

                    TriggerSerialDeviceDetectFinished();
                }
                // Runs even when there are no serial readers; a running Bluetooth search sees the
                // cleared flag and returns without reporting.
                TriggerBluetoothDeviceDetectFinished();
            }
            catch { }
        }

        private void DetectSerialDevice(int baudRate)
        {
            Info("Start Detect Serial Device");
            // Readers from an earlier scan are unsubscribed and disposed first, so their late
            // events cannot mix into this scan.
            ReleaseDetectReader();
            var ports = GetSerialPort();
            _detectReaders = new Dictionary<string, UHFReader>();
            if (ports != null && ports.Count > 0)
            {
                ports.ForEach(port =>
                {
                    if (!SkipPorts.Contains(port))
                    {
                        var transport = new TransportSerial(DeviceType.Unknown, port, baudRate);
                        var reader = new UHFReader(transport);
                        reader.DetectDeviceEvent += OnDetectDeviceEvent;
                        reader.DetectFinishedEvent += OnDetectFinishedEvent;
                        // Guards against a port name listed twice; only the first entry gets a
                        // reader.
                        if (!_detectReaders.ContainsKey(port))
                        {
                            _detectReaders.Add(port, reader);
                        }
                    }
                    else
                    {
                        Info("Skip detect : " + port);
                    }
                });
                if (_detectReaders.Count > 0)
                {
                    Trace("Trigger all readers to start detect");
                    // Each reader's StartDetect runs on its own thread-pool task and the result is
                    // not awaited, so this method returns while probing continues.
                    Task.WhenAll(_detectReaders.Values.Select(reader => Task.Run(() => { reader.StartDetect(); })));
                }
                else
                {
                    // There is no reader to wait for, so finished is raised synchronously, before
                    // this call returns.
                    TriggerSerialDeviceDetectFinished();
                }
            }
            else
            {
                // The same happens when no ports exist at all.
                TriggerSerialDeviceDetectFinished();
            }

        }

        private void OnDetectFinishedEvent(object sender, DetectDeviceEventArgs e)
        {
            Info("Detect Device Finished");
            if (_detectReaders != null)
            {
                try
                {
                    // The reader is found by the Port in the event args, so a report whose port is
                    // not a key leaves the dictionary as it is.
                    if (_detectReaders.ContainsKey(e.Port))
                    {
                        _detectReaders[e.Port].DetectDeviceEvent -= OnDetectDeviceEvent;
                        _detectReaders[e.Port].DetectFinishedEvent -= OnDetectFinishedEvent;
                        _detectReaders[e.Port].Dispose();
                        _detectReaders.Remove(e.Port);
                    }
                }
                catch (Exception ex)
                {
                    Error($"Remove reader in detect readers exception - {ex}");
                }
            }
            // Also fires when the dictionary was already set to null by ReleaseDetectReader.
            if (_detectReaders == null || _detectReaders.Count == 0)
                TriggerSerialDeviceDetectFinished();
        }

        private void OnDetectDeviceEvent(object sender, DetectDeviceEventArgs e)
        {
            TriggerDetectDevice(e);
        }
        private List<string> GetSerialPort()
        {
            var result = new List<string>();
            // Lists the names the runtime sees as serial ports; a WMI entry is kept only if its
            // registry PortName is among them.
            var portNames = RJCP.IO.Ports.SerialPortStream.GetPortNames();
            using (var mgmt = new ManagementClass("Win32_PnPEntity"))
            {
                foreach (ManagementObject obj in mgmt.GetInstances())
                {
                    var classGuid = obj.GetPropertyValue("ClassGuid");
                    // Only PnP entities of one fixed device class GUID are examined.
                    if (classGuid != null && classGuid.ToString().ToUpper() == "{4D36E978-E325-11CE-BFC1-08002BE10318}")
                    {
                        var descript = obj.GetPropertyValue("Caption").ToString();//設備完整名字 COM+數字
                        var manufacturer = obj.GetPropertyValue("Manufacturer")?.ToString();//設備製造商
                        var deviceId = obj.GetPropertyValue("PnpDeviceID").ToString();//設備ID
                        // Reads the port name, such as COM3, from the device's registry Device
                        // Parameters key.
                        var portName = Registry.GetValue(@"HKEY_LOCAL_MACHINE\System\CurrentControlSet\Enum\" + deviceId + @"\Device Parameters",
                            "PortName", "")
                            .ToString();
                        // Cuts the port suffix for the log only; "USB Serial Device (COM3)"
                        // becomes "USB Serial Device".
                        int index = descript.IndexOf(" (COM");
                        if (index > 0)
                            descript = descript.Substring(0, index);
                        Trace("-----------------------------------");
                        Trace("Port Name:    " + portName);
                        Trace("Description:  " + descript);
                        Trace("Manufacturer: " + manufacturer);
                        Trace("Device ID:    " + deviceId);
                        Trace("-----------------------------------");
                        // Drops entries whose device ID contains the Bluetooth SerialPort service
                        // GUID in upper case, which keeps Bluetooth virtual COM ports out of the
                        // serial scan.
                        if (portNames.Contains(portName) && !deviceId.Contains(BluetoothService.SerialPort.ToString().ToUpper()))
                        {
                            result.Add(portName);
                        }
                    }
                }
            }
            return result;
        }

        public void AddSkipPort(string port)
        {
            Trace("Add skip port - " + port);
            if (!SkipPorts.Contains(port))
                SkipPorts.Add(port);
        }
        public void RemoveSkipPort(string port)
        {
            Trace("Remove skip port - " + port);
            if (SkipPorts.Contains(port))
                SkipPorts.Remove(port);
        }

        private void TriggerSerialDeviceDetectFinished()
        {
            IsDetectingSerialDevice = false;
            DetectFinishedTime = DateTime.Now;
            // Raised with null EventArgs, so handlers get no data beyond the sender.
            SerialDeviceDetectFinished?.Invoke(this, null);
        }
        private void ReleaseDetectReader()
        {
            if (_detectReaders != null)
            {
                try
                {
                    // ToList takes a snapshot so that disposing readers cannot disturb the
                    // enumeration; the dictionary is cleared and set to null even if a dispose
                    // throws.
                    _detectReaders.Values.ToList().ForEach(reader =>
                    {
                        reader.DetectDeviceEvent -= OnDetectDeviceEvent;
                        reader.DetectFinishedEvent -= OnDetectFinishedEvent;
                        reader.Dispose();
                    });
                }
                catch (Exception ex)
                {
                    Error($"Release reader exception - {ex}");
                }
                _detectReaders.Clear();
                _detectReaders = null;
            }
        }
        public void StartDetectBluetoothDevice()
        {
            IsDetectingBluetoothDevice = true;
            DetectBluetoothDevice();
        }

        private void DetectBluetoothDevice()
        {
            if (!IsSupportBluetooth)
            {
                Info("Not support bluetooth");
                TriggerBluetoothDeviceDetectFinished();
                return;
            }
            Info("Start Detect Bluetooth Device");
            // DiscoverDevices blocks until the inquiry ends, so it runs off the caller's thread.
            Task.Run(() =>
            {
                Trace(" +++ Searching bluetooth device");

                var client = new BluetoothClient();
                var devices = client.DiscoverDevices();
                Trace($"Discover bluetooth devices finished, Is Windows 10: {IsWin10}");

                // Detect bluetooth device stoped
                if (!IsDetectingBluetoothDevice)
                {
                    // StopDetect has already raised the finished event, so returning here avoids
                    // reporting devices or finishing a second time.
                    Trace("Searching bluetooth device - Detect bluetooth device is stoped");
                    return;
                }

                foreach (var device in devices)
                {
                    // Only devices whose name starts with RP902 are reported, as RP902X_BT over
                    // Bluetooth.
                    if (device.DeviceName.StartsWith("RP902"))
                    {
                        Trace($"Find RP902: {(device.DeviceName)} - {device.DeviceAddress} - {(device.Authenticated)}");
                        if (!device.Authenticated)
                        {
                            TriggerDetectDevice(new DetectDeviceEventArgs(DeviceType.RP902X_BT, device.DeviceName, "", device.DeviceAddress.ToString(), "", ConnectType.Bluetooth));
                        }
                        else
                        {
                            var detectTime = 0; // InTheHand 4.2.5 keeps no last-seen time; its DiscoverDevices returns the devices in range.
                            // detectTime is always 0, so this skip branch is never taken and
                            // authenticated devices are reported the same way as unauthenticated
                            // ones.
                            if (detectTime > 60)
                            {
                                Trace($"Skip {device.DeviceName}");
                            }
                            else
                            {
                                TriggerDetectDevice(new DetectDeviceEventArgs(DeviceType.RP902X_BT, device.DeviceName, "", device.DeviceAddress.ToString(), "", ConnectType.Bluetooth));
                            }
                        }
                    }
                }
                Trace(" --- Searching bluetooth device");
                // Not reached when the search was stopped during discovery.
                TriggerBluetoothDeviceDetectFinished();
            });
        }
        private void TriggerBluetoothDeviceDetectFinished()
        {
            IsDetectingBluetoothDevice = false;
            DetectBluetoothDeviceFinishedTime = DateTime.Now;
            BluetoothDeviceDetectFinished?.Invoke(this, null);
        }
        private void TriggerDetectDevice(DetectDeviceEventArgs e)
        {
            Trace($"Detect device : {e}");
            DetectDeviceEvent?.Invoke(this, e);
        }
        public override void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running the teardown a second time.
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // The disposing flag is not consulted: the finalizer and Dispose both stop
                // detection and release readers, and _disposed makes any second call a no-op.
                StopDetect();
                ReleaseDetectReader();
                _disposed = true;
            }
        }
    }
}
