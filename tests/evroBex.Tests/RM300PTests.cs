using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using evroBex;
using evroBex.Device.Params;
using evroBex.Params;
using evroBex.Reader;
using evroBex.Transport;
using evroBex.UHF.Params;
using Xunit;

namespace evroBex.Tests
{
    /// <summary>
    /// Each reader job of the RM300P as TagAccess calls it, through UHFReader on a serial transport,
    /// against the rfid_cs stand-in and a tag field written for each test.
    /// </summary>
    [Collection("readers")]
    public class RM300PTests : IDisposable
    {
        /// <summary>
        /// Hex strings of tag fields and results; 24 hex digits are 96 bits, six 16-bit words,
        /// which is why reads of six words return one of them whole.
        /// </summary>
        const string Epc1 = "E20000000000000000000001";
        const string Epc2 = "300833B2DDD9014000000002";
        const string Tid1 = "E2801105200000000000AAAA";
        const string NoPassword = "00000000";

        /// <summary>
        /// Created empty by GetTempFileName and rewritten by Connect; Dispose deletes it.
        /// </summary>
        readonly string _tagFile = Path.GetTempFileName();
        /// <summary>
        /// Concurrent queues, because the reader raises these events on its own threads while the
        /// test thread reads them.
        /// </summary>
        readonly ConcurrentQueue<TagReadEventArgs> _reads = new ConcurrentQueue<TagReadEventArgs>();
        readonly ConcurrentQueue<AccessResultEventArgs> _results = new ConcurrentQueue<AccessResultEventArgs>();
        readonly ConcurrentQueue<double> _progress = new ConcurrentQueue<double>();
        /// <summary>
        /// Count of InventoryDone events, raised atomically by the handler; Inventory compares
        /// against a snapshot of it.
        /// </summary>
        int _done;
        UHFReader _reader;

        /// <summary>
        /// Connects as TagAccess does and waits for the Connected event; tag events of the reader's
        /// UHF part are collected.
        /// </summary>
        UHFReader Connect(params string[] tags)
        {
            File.WriteAllLines(_tagFile, tags);
            Environment.SetEnvironmentVariable("TAGACCESS_STANDIN_TAGS", _tagFile);
            _reader = new UHFReader(new TransportSerial(DeviceType.RM300P, "COM1", 115200));
            var connected = new ManualResetEventSlim();
            _reader.ConnectStateChangedEvent += (s, e) => { if (e.ConnectState == ConnectState.Connected) connected.Set(); };
            Assert.True(_reader.Connect());
            // Connect returning true is not enough; the state only reaches Connected later,
            // through the event.
            Assert.True(connected.Wait(5000));
            // Handlers go on BaseUHF after connecting; they are not attached until Connect has
            // succeeded.
            _reader.BaseUHF.TagReadEvent += (s, e) => _reads.Enqueue(e);
            _reader.BaseUHF.AccessResultEvent += (s, e) => _results.Enqueue(e);
            _reader.BaseUHF.InventoryDoneEvent += (s, e) => Interlocked.Increment(ref _done);
            _reader.BaseUHF.ProgressRateEvent += (s, e) => _progress.Enqueue(e);
            return _reader;
        }

        /// <summary>
        /// Fails the test after 5000 ms instead of hanging when an expected event never comes.
        /// </summary>
        static void Until(Func<bool> condition) => Assert.True(SpinWait.SpinUntil(condition, 5000));

        /// <summary>
        /// One inventory round; the EPCs read before InventoryDone.
        /// </summary>
        string[] Inventory()
        {
            // Clears reads of earlier rounds so the result holds only this round's EPCs.
            _reads.Clear();
            // Snapshot taken before starting, so an InventoryDone from an earlier round cannot
            // satisfy the wait.
            int done = _done;
            Assert.Equal(ResultCode.NoError, _reader.BaseUHF.Inventory6c());
            Until(() => _done > done);
            // Waits for the reader to go idle as well, so the next call in the test does not find
            // it still running.
            Until(() => _reader.ActionState == ActionState.Stop);
            return _reads.Select(r => r.EPC).ToArray();
        }

        /// <summary>
        /// Starts a tag access and waits for its result event.
        /// </summary>
        AccessResultEventArgs Access(Func<ResultCode> start)
        {
            // Drops stale results so the wait below sees only the event of this access.
            _results.Clear();
            Assert.Equal(ResultCode.NoError, start());
            Until(() => !_results.IsEmpty);
            // The wait guarantees an item, so TryDequeue succeeds here.
            _results.TryDequeue(out AccessResultEventArgs result);
            return result;
        }

        public void Dispose()
        {
            _reader?.Dispose();
            File.Delete(_tagFile);
        }

        [Fact]
        public void ConnectIdentifiesTheModule()
        {
            var reader = Connect();
            Assert.Equal("RM300P", reader.ModelName);
            Assert.Equal("RM300P00000001", reader.SerialNumber);
            Assert.Equal("1.0.0", reader.Version);
            // The enum renders as its name, giving "RM300P_0001".
            Assert.Equal(DeviceType.RM300P + "_0001", reader.DeviceName);

            reader.Disconnect();
            // Disconnect also completes by event, so the state is polled.
            Until(() => reader.ConnectState == ConnectState.Disconnected);
        }

        [Fact]
        public void InventoryReportsTheFieldThenDone()
        {
            Connect(Epc1 + "," + Tid1, Epc2);
            Assert.Equal(new[] { Epc1, Epc2 }, Inventory());
            // Without FastId the read carries no TID, though the tag has one.
            Assert.Null(_reads.First().RawTID);

            _reader.FastId = FastIdSetting.On;
            Inventory();
            Assert.Equal(Tid1, _reads.First().TID);

            // A password that is not hex is refused at once, and the reader stays free.
            Assert.Equal(ResultCode.UnknownError, _reader.BaseUHF.Inventory6c(BankType.TID, 0, 6, "PASSWORD"));
            // The refused call left no job running; a normal round still returns both tags.
            Assert.Equal(new[] { Epc1, Epc2 }, Inventory());
        }

        [Fact]
        public void ReadWriteAndBlockWriteReachTheTag()
        {
            // User memory of 32 hex digits, eight words, all zero.
            Connect(Epc1 + "," + Tid1 + ",00000000000000000000000000000000");
            var read = Access(() => _reader.BaseUHF.ReadMemory6c(BankType.TID, 0, 6, NoPassword));
            Assert.Equal((ResultCode.NoError, Epc1, Tid1), (read.ResultCode, read.EPC, read.Data));

            // Writes words 1 and 2 of user memory.
            Assert.Equal(ResultCode.NoError, Access(() => _reader.BaseUHF.WriteMemory6c(BankType.User, 1, 2, "12345678", NoPassword)).ResultCode);
            var block = Access(() => _reader.BaseUHF.WriteBlockMemory6c(BankType.User, 4, 2, "CAFEBABE", NoPassword));
            Assert.Equal((ResultCode.NoError, ActionState.BlockWrite), (block.ResultCode, block.ActionState));
            // Words 0 to 5 after both writes: 0000, 1234, 5678, 0000, CAFE, BABE; word 3 was never
            // written.
            Assert.Equal("0000123456780000CAFEBABE", Access(() => _reader.BaseUHF.ReadMemory6c(BankType.User, 0, 6, NoPassword)).Data);
        }

        [Fact]
        public void LockedBankRefusesAWriteWithoutPassword()
        {
            Connect(Epc1 + "," + Tid1 + ",0000000000000000");
            // Words 2 and 3 of the reserved bank hold the Gen2 access password, here set to
            // 11223344.
            Assert.Equal(ResultCode.NoError, Access(() => _reader.BaseUHF.WriteMemory6c(BankType.Reserved, 2, 2, "11223344", NoPassword)).ResultCode);
            // Only the last state is Lock; the writes below show it is the one that guards user
            // memory.
            var lockParam = new Lock6cIncPermaParam(LockStateIncPerma.NoChanged, LockStateIncPerma.NoChanged, LockStateIncPerma.NoChanged, LockStateIncPerma.NoChanged, LockStateIncPerma.Lock);
            Assert.Equal(ResultCode.NoError, Access(() => _reader.BaseUHF.Lock6cIncPerma(lockParam, "11223344")).ResultCode);

            // Without the access password the locked bank answers MemoryLocked; with it the same
            // write succeeds.
            Assert.Equal(ResultCode.MemoryLocked, Access(() => _reader.BaseUHF.WriteMemory6c(BankType.User, 0, 1, "FFFF", NoPassword)).ResultCode);
            Assert.Equal(ResultCode.NoError, Access(() => _reader.BaseUHF.WriteMemory6c(BankType.User, 0, 1, "FFFF", "11223344")).ResultCode);
        }

        [Fact]
        public void KilledTagLeavesTheField()
        {
            Connect(Epc1, Epc2);
            // Words 0 and 1 of the reserved bank hold the Gen2 kill password; a killed tag no
            // longer answers inventory.
            Assert.Equal(ResultCode.NoError, Access(() => _reader.BaseUHF.WriteMemory6c(BankType.Reserved, 0, 2, "0000BEEF", NoPassword)).ResultCode);
            Assert.Equal(ResultCode.NoError, Access(() => _reader.BaseUHF.Kill6c("0000BEEF")).ResultCode);
            Assert.Equal(new[] { Epc2 }, Inventory());
        }

        [Fact]
        public void SelectMaskLimitsTheInventory()
        {
            Connect(Epc1, Epc2);
            // The mask starts at bit 32 of the EPC bank, past CRC and PC, and is 24 × 4 = 96 bits
            // long, the whole of Epc2.
            Assert.Equal(ResultCode.Success, _reader.BaseUHF.SetSelectMask6c(TagSelectMode.ToNotOnPersistence, Mask6cTarget.SL, Mask6cAction.Action0, TagSelectTruncate.Disable, BankType.EPC, 32, (byte)(Epc2.Length * 4), Epc2));
            Assert.Equal(new[] { Epc2 }, Inventory());

            // Disabling the mask with length 0 restores the full field of two tags.
            _reader.BaseUHF.SetSelectMask6c(TagSelectMode.Disable, Mask6cTarget.SL, Mask6cAction.Action0, TagSelectTruncate.Disable, BankType.EPC, 0, 0, "");
            Assert.Equal(2, Inventory().Length);
        }

        [Fact]
        public void SettingsRoundTrip()
        {
            Connect();
            _reader.Region = Region.ETSI;
            _reader.RfMode = RfMode.PR_ASK_Miller4_250KHz;
            _reader.SetAntennaSetting(new AntennaSetting(2, 500, 2700));
            _reader.QueryGroup = new QueryGroup(QueryGroupSelected.Asserted, Session.S2, Target.B);

            Assert.Equal(Region.ETSI, _reader.Region);
            Assert.Equal(RfMode.PR_ASK_Miller4_250KHz, _reader.RfMode);
            var antenna = _reader.GetAntennaSetting(2);
            // Antenna 2 reads back exactly as set, so the values reached the module and not only a
            // local cache.
            Assert.Equal((2, 500, 2700), (antenna.AntennaId, antenna.DwellTime, antenna.PowerLevel));
            var group = _reader.QueryGroup;
            Assert.Equal((QueryGroupSelected.Asserted, Session.S2, Target.B), (group.Selected, group.Session, group.Target));
        }

        [Fact]
        public void GpioConfigAndState()
        {
            Connect();
            _reader.SetGpioPinsConfig(GpioPinID.GPIO3, GpioPinDirection.Output);
            _reader.SetGpioPinsState(GpioPinID.GPIO3, GpioPinState.High);
            Assert.Equal(GpioPinDirection.Output, _reader.GetGpioPinsConfig(GpioPinID.GPIO3));
            Assert.Equal(GpioPinState.High, _reader.GetGpioPinsState(GpioPinID.GPIO3));
            // GPIO2 was never configured and stays an input; the setting on GPIO3 touched only
            // that pin.
            Assert.Equal(GpioPinDirection.Input, _reader.GetGpioPinsConfig(GpioPinID.GPIO2));
        }

        [Fact]
        public void CarrierWaveHoldsTheRadioUntilOff()
        {
            Connect(Epc1);
            Assert.Equal(ResultCode.Success, _reader.CWOn(new CarrierWave(1, 3000, 920250)));
            // While the carrier is on, a read is refused synchronously with BusyDevice, raising no
            // result event.
            Assert.Equal(ResultCode.BusyDevice, _reader.BaseUHF.ReadMemory6c(BankType.EPC, 2, 6, NoPassword));

            Assert.Equal(ResultCode.Success, _reader.CWOff());
            // After CWOff the same read runs and returns the EPC, six words from word 2 of the EPC
            // bank.
            Assert.Equal(Epc1, Access(() => _reader.BaseUHF.ReadMemory6c(BankType.EPC, 2, 6, NoPassword)).Data);
        }

        [Fact]
        public void FirmwareUpdateReportsProgressToTheEnd()
        {
            Connect();
            string image = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(image, new byte[4096]);
                Assert.Equal(ResultCode.NoError, _reader.FirmwareUpdate(image));
                // The last progress report is 100, so the update ran to its end.
                Assert.Equal(100, _progress.Last());
                // TagAccess cancels after every attempt; the next update still runs to the end.
                _reader.FirmwareUpdateCancel();
                _progress.Clear();
                Assert.Equal(ResultCode.NoError, _reader.FirmwareUpdate(image));
                Assert.Equal(100, _progress.Last());
            }
            finally
            {
                File.Delete(image);
            }
        }

        [Fact]
        public void WriteOfOddLengthDataIsRefused()
        {
            Connect(Epc1 + "," + Tid1 + ",0000000000000000");
            _results.Clear();
            // Three hex digits are not a whole 16-bit word, so the call is rejected before
            // anything starts.
            Assert.Equal(ResultCode.InvalidParameter, _reader.BaseUHF.WriteMemory6c(BankType.User, 0, 1, "ABC", NoPassword));
            // The reader stays idle, so the following valid write is accepted at once.
            Assert.Equal(ActionState.Stop, _reader.ActionState);
            Assert.Equal(ResultCode.NoError, Access(() => _reader.BaseUHF.WriteMemory6c(BankType.User, 0, 1, "ABCD", NoPassword)).ResultCode);
        }
    }
}
