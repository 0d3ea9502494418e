/*
 * Checks whether one known device answers on its stored serial port. A single UHFReader probes
 * that port, and each detected device is matched against the stored model and against either the
 * Bluetooth MAC or the serial number. When probing ends, the reader is disposed and
 * DetectHomeDeviceResult reports true or false.
 */
using System;
using System.Threading.Tasks;
using evroBex;
using evroBex.Params;
using evroBex.Reader;
using evroBex.Transport;

namespace TagAccess.Models
{
    public class DetectHomeDevice
    {
        private Device _homeDevice;
        private bool _detectedDevice = false;
        private UHFReader _detectReader;
        public EventHandler<bool> DetectHomeDeviceResult;
        public DetectHomeDevice(Device homeDevice)
        {
            _homeDevice = homeDevice;
        }

        public void StartDetect(int baudRate)
        {
            // Reset so that a match from an earlier run cannot carry over.
            _detectedDevice = false;
            DetectSerialDevice(baudRate);
        }
        private void TriggerResult(bool result)
        {
            DetectHomeDeviceResult?.Invoke(this, result);
        }
        private void DetectSerialDevice(int baudRate)
        {
            Utilities.Logger.Info("Start Detect Serial Device");
            var transport = new TransportSerial(DeviceType.Unknown, _homeDevice.Port, baudRate);
            _detectReader = new UHFReader(transport);
            _detectReader.DetectDeviceEvent += OnDetectDeviceEvent;
            _detectReader.DetectFinishedEvent += OnDetectFinishedEvent;
            Task.Run(() =>
            {
                _detectReader.StartDetect();
            });
        }

        private void OnDetectFinishedEvent(object sender, DetectDeviceEventArgs e)
        {
            Utilities.Logger.Info("Auto Detect Home Device Finished");
            _detectReader.DetectDeviceEvent -= OnDetectDeviceEvent;
            _detectReader.DetectFinishedEvent -= OnDetectFinishedEvent;
            _detectReader.Dispose();
            _detectReader = null;
            TriggerResult(_detectedDevice);
        }
        private void OnDetectDeviceEvent(object sender, DetectDeviceEventArgs e)
        {
            if (e.DeviceType == _homeDevice.Model)
            {
                // Empty MAC or serial number values never match, so a device is recognized only by
                // an identifier it actually reported.
                if ((e.BTMACAddress.Length > 0 && e.BTMACAddress == _homeDevice.BTMACAddress) || (e.SerialNumber.Length > 0 && e.SerialNumber == _homeDevice.SerialNumber))
                {
                    _detectedDevice = true;
                    return;
                }
            }
            // Each report overwrites the flag, so the result reflects the last device reported: a
            // matching device followed by a non-matching one gives false.
            _detectedDevice = false;
        }
    }
}
