using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;

namespace evroBex.Tests
{
    /// <summary>
    /// An RP902 on a serial port, made of the stand-ins: socat joins two pseudo-terminals, one
    /// linked as COM41 in the working directory (what TransportSerial opens), the other served by
    /// the RP902 stand-in program; the STUHFL.dll stand-in loads the tag file named by
    /// TAGACCESS_STANDIN_TAGS each time a reader connects.
    /// </summary>
    public sealed class Rp902StandIn : IDisposable
    {
        public const string Port = "COM41";
        public const int BaudRate = 115200;
        public const string SerialNumber = "RP902SA0041";
        public const string BluetoothMac = "0011223344AB";

        public static readonly string[] Epcs =
        {
            "E28011700000020A1B2C0001",
            "E28011700000020A1B2C0002",
            "E28011700000020A1B2C0003",
        };

        public const string UserOfFirstTag = "00112233445566778899AABBCCDDEEFF";
        public static readonly string UserOfSecondTag = string.Concat(System.Linq.Enumerable.Repeat(UserOfFirstTag, 5));

        private readonly string _dir;
        private readonly string _link;
        private readonly Process _socat;
        private readonly Process _rp902;

        // The native library reads the process environment, which Environment.SetEnvironmentVariable
        // does not change on Unix.
        [DllImport("libc", SetLastError = true)]
        private static extern int setenv(string name, string value, int overwrite);

        public Rp902StandIn()
        {
            _dir = Directory.CreateTempSubdirectory("rp902-").FullName;
            string tagFile = Path.Combine(_dir, "tags.txt");
            File.WriteAllLines(tagFile, new[]
            {
                Epcs[0] + ",E2801170200012345678ABCD," + UserOfFirstTag,
                Epcs[1] + ",E2801170200012345678ABCE," + UserOfSecondTag,
                Epcs[2],
            });
            setenv("TAGACCESS_STANDIN_TAGS", tagFile, 1);

            _link = Path.Combine(Directory.GetCurrentDirectory(), Port);
            string device = Path.Combine(_dir, "rp902");
            _socat = Start("socat", "pty,raw,echo=0,link=" + _link, "pty,raw,echo=0,link=" + device);
            WaitFor(_link);
            WaitFor(device);
            _rp902 = Start(Path.Combine(AppContext.BaseDirectory, "rp902-standin"), device, SerialNumber, BluetoothMac);
        }

        internal static Process Start(string file, params string[] args)
        {
            var info = new ProcessStartInfo(file) { UseShellExecute = false };
            foreach (string arg in args)
                info.ArgumentList.Add(arg);
            return Process.Start(info);
        }

        internal static void WaitFor(string path)
        {
            for (int i = 0; i < 100 && !File.Exists(path); i++)
                Thread.Sleep(50);
            Assert.True(File.Exists(path), path + " did not appear");
        }

        public void Dispose()
        {
            foreach (Process p in new[] { _rp902, _socat })
            {
                p.Kill();
                p.WaitForExit();
                p.Dispose();
            }
            File.Delete(_link);
            Directory.Delete(_dir, true);
        }
    }

    [CollectionDefinition("readers")]
    public class ReadersCollection : ICollectionFixture<Rp902StandIn>
    {
    }
}
