using System.Collections.Concurrent;
using System.Threading;
using evroBex.Params;
using evroBex.Reader;
using evroBex.Transport;
using Xunit;

namespace evroBex.Tests
{
    /// <summary>
    /// Detection as TagAccess runs it on a serial port whose reader type is not known.
    /// </summary>
    [Collection("readers")]
    public class DetectionTests
    {
        [Fact]
        public void Detect_FindsTheRp902OnThePort()
        {
            var found = new ConcurrentQueue<DetectDeviceEventArgs>();
            var finished = new ManualResetEventSlim();
            var reader = new UHFReader(new TransportSerial(DeviceType.Unknown, Rp902StandIn.Port, Rp902StandIn.BaudRate));
            reader.DetectDeviceEvent += (s, e) => found.Enqueue(e);
            reader.DetectFinishedEvent += (s, e) => finished.Set();

            reader.StartDetect();
            Assert.True(finished.Wait(ConnectedReader.Wait), "detection did not finish");
            reader.Dispose();

            DetectDeviceEventArgs device = Assert.Single(found);
            Assert.Equal(DeviceType.RP902, device.DeviceType);
            Assert.Equal(Rp902StandIn.Port, device.Port);
            Assert.Equal(Rp902StandIn.SerialNumber, device.SerialNumber);
            Assert.Equal(Rp902StandIn.BluetoothMac, device.BTMACAddress);
            Assert.Equal("RP902_44AB", device.Name);
        }
    }
}
