using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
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
        /// <summary>One scan of the port, as TagAccess's scan loop runs it; the devices found.</summary>
        private static ConcurrentQueue<DetectDeviceEventArgs> Detect(string port)
        {
            var found = new ConcurrentQueue<DetectDeviceEventArgs>();
            var finished = new ManualResetEventSlim();
            var reader = new UHFReader(new TransportSerial(DeviceType.Unknown, port, Rp902StandIn.BaudRate));
            reader.DetectDeviceEvent += (s, e) => found.Enqueue(e);
            reader.DetectFinishedEvent += (s, e) => finished.Set();

            reader.StartDetect();
            Assert.True(finished.Wait(ConnectedReader.Wait), "detection did not finish");
            reader.Dispose();
            return found;
        }

        [Fact]
        public void Detect_FindsTheRp902OnThePort()
        {
            DetectDeviceEventArgs device = Assert.Single(Detect(Rp902StandIn.Port));
            Assert.Equal(DeviceType.RP902, device.DeviceType);
            Assert.Equal(Rp902StandIn.Port, device.Port);
            Assert.Equal(Rp902StandIn.SerialNumber, device.SerialNumber);
            Assert.Equal(Rp902StandIn.BluetoothMac, device.BTMACAddress);
            Assert.Equal("RP902_44AB", device.Name);
        }

        /// <summary>
        /// A port that opens with no RP902 behind it: the RP902 probe gets no answer and the RM300P
        /// probe reaches the rfid_cs stand-in. Later scans of the same port find it again.
        /// </summary>
        [Fact]
        public void Detect_FindsTheRm300POnEveryScan()
        {
            const string port = "COM1";
            string dir = Directory.CreateTempSubdirectory("rm300p-").FullName;
            string link = Path.Combine(Directory.GetCurrentDirectory(), port);
            Process socat = Rp902StandIn.Start("socat", "pty,raw,echo=0,link=" + link, "pty,raw,echo=0,link=" + Path.Combine(dir, "module"));
            try
            {
                Rp902StandIn.WaitFor(link);
                for (int scan = 0; scan < 3; scan++)
                    Assert.Equal(DeviceType.RM300P, Assert.Single(Detect(port)).DeviceType);
            }
            finally
            {
                socat.Kill();
                socat.WaitForExit();
                File.Delete(link);
                Directory.Delete(dir, true);
            }
        }
    }
}
