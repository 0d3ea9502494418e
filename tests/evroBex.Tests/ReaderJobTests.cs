/*
 * Runs the TagAccess reader jobs against the RP902 on Rp902StandIn.Port, which the "readers"
 * collection fixture serves to every test. Each test opens its own ConnectedReader and disposes it
 * on exit. A tag is selected by EPC before Read, Write, Lock or Kill, and deselected before
 * Inventory so that every tag answers. Tests change the tags (a new EPC on the first, a lock on
 * the second, a kill on the third), so each test relies on connecting to a fresh tag set.
 */
using System.Linq;
using Xunit;

namespace evroBex.Tests
{
    /// <summary>
    /// The reader jobs of TagAccess, through UHFReader on an RP902 over a serial port.
    /// </summary>
    [Collection("readers")]
    public class ReaderJobTests
    {
        /// <summary>
        /// Eight hex characters fill two 16-bit words, as Gen2 passwords need; this one goes to
        /// Reserved words 2-3, the kill password to words 0-1.
        /// </summary>
        private const string AccessPassword = "1234ABCD";
        private const string KillPassword = "CAFE0001";

        [Fact]
        public void Connect_ReportsTheReadersIdentity()
        {
            using var reader = new ConnectedReader();

            Assert.Equal(Rp902StandIn.SerialNumber, reader.Reader.SerialNumber);
            Assert.Equal("RP902_44AB", reader.Reader.DeviceName);
            Assert.Equal(DeviceType.RP902, reader.Reader.DeviceType);
        }

        [Fact]
        public void Inventory_ReportsEveryTagThenEnds()
        {
            using var reader = new ConnectedReader();

            // Sorting both sides makes the check independent of the order in which tags answer,
            // while a missing or repeated EPC still fails it.
            Assert.Equal(Rp902StandIn.Epcs.OrderBy(e => e), reader.Inventory().OrderBy(e => e));
        }

        [Fact]
        public void ReadAndWrite_ChangeTheSelectedTag()
        {
            using var reader = new ConnectedReader();
            string epc = Rp902StandIn.Epcs[0];
            reader.SelectTag(epc);

            // Counts are in 16-bit words: 8 words are 32 hex characters, the length of
            // UserOfFirstTag.
            var user = reader.Read(BankType.User, 0, 8);
            Assert.Equal(ResultCode.NoError, user.ResultCode);
            Assert.Equal(Rp902StandIn.UserOfFirstTag, user.Data);
            reader.SelectTag(Rp902StandIn.Epcs[1]);
            // 40 words give 160 hex characters, the five copies of UserOfFirstTag that make
            // UserOfSecondTag.
            Assert.Equal(Rp902StandIn.UserOfSecondTag, reader.Read(BankType.User, 0, 40).Data);
            reader.SelectTag(epc);

            const string newEpc = "300833B2DDD9014000000001";
            // EPC bank data starts at word 2, after the CRC and PC words; the 24 hex characters
            // here are 6 words, so the read-back asks for 6.
            Assert.Equal(ResultCode.NoError, reader.Write(BankType.EPC, 2, newEpc));
            Assert.Equal(newEpc, reader.Read(BankType.EPC, 2, 6).Data);

            // Inventory after a deselect is not limited to the selected tag, so the rewritten EPC
            // must be among the answers.
            reader.DeselectTag();
            Assert.Contains(newEpc, reader.Inventory());
        }

        [Fact]
        public void Lock_RefusesALaterWriteWithoutThePassword()
        {
            using var reader = new ConnectedReader();
            reader.SelectTag(Rp902StandIn.Epcs[1]);
            // The tag must hold a nonzero access password before the lock, or there is nothing to
            // check later writes against.
            Assert.Equal(ResultCode.NoError, reader.Write(BankType.Reserved, 2, AccessPassword));

            var lockEpc = new evroBex.UHF.Params.Lock6cParam { EPC = LockState.Lock };
            Assert.Equal(ResultCode.NoError, reader.Reader.BaseUHF.Lock6c(lockEpc, AccessPassword));

            // The first write without a password must fail with MemoryLocked; the same write with
            // it must succeed.
            Assert.Equal(ResultCode.MemoryLocked, reader.Write(BankType.EPC, 2, "1111"));
            Assert.Equal(ResultCode.NoError, reader.Write(BankType.EPC, 2, "1111", AccessPassword));
        }

        [Fact]
        public void Kill_RemovesTheTagFromLaterInventories()
        {
            using var reader = new ConnectedReader();
            string epc = Rp902StandIn.Epcs[2];
            reader.SelectTag(epc);
            Assert.Equal(ResultCode.NoError, reader.Write(BankType.Reserved, 0, KillPassword));

            Assert.Equal(ResultCode.NoError, reader.Reader.BaseUHF.Kill6c(KillPassword));

            reader.DeselectTag();
            string[] epcs = reader.Inventory();
            Assert.DoesNotContain(epc, epcs);
            // Exactly one tag fewer than the three in the tag file.
            Assert.Equal(Rp902StandIn.Epcs.Length - 1, epcs.Length);
        }

        [Fact]
        public void Settings_ReadBackWhatWasSet()
        {
            using var reader = new ConnectedReader();
            var uhf = reader.Reader.BaseUHF;

            uhf.GlobalBand = GlobalBandType.Taiwan;
            uhf.Power = 20;
            uhf.Session = Session.S2;
            reader.Reader.Beeper = BeeperState.Off;

            Assert.Equal(GlobalBandType.Taiwan, uhf.GlobalBand);
            Assert.Equal(20, uhf.Power);
            Assert.Equal(Session.S2, uhf.Session);
            Assert.Equal(BeeperState.Off, reader.Reader.Beeper);
        }

        [Fact]
        public void Write_OfAPartWord_IsRefusedAndLeavesTheTag()
        {
            using var reader = new ConnectedReader();
            reader.SelectTag(Rp902StandIn.Epcs[0]);

            // "ABC" is three hex characters, not a whole 16-bit word, so the write is refused and
            // the read after it shows the User bank unchanged.
            Assert.Equal(ResultCode.ParamError, reader.Write(BankType.User, 0, "ABC"));
            Assert.Equal(Rp902StandIn.UserOfFirstTag, reader.Read(BankType.User, 0, 8).Data);
        }
    }
}
