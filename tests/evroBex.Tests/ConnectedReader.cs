/*
 * Wraps a reader on a serial port and turns its event callbacks into blocking queues that a test
 * can wait on for a limited time. The constructor connects and waits for Connected, then
 * subscribes to tag reads and access results. Inventory and Read empty their queues before sending
 * a command, so they see only that command's events.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using evroBex.Params;
using evroBex.Reader;
using evroBex.Transport;
using evroBex.UHF.Params;
using Xunit;

namespace evroBex.Tests
{
    /// <summary>
    /// A UHFReader connected the way TagAccess connects it (TransportSerial on a COM address), with
    /// the events TagAccess listens to gathered for the test.
    /// </summary>
    internal sealed class ConnectedReader : IDisposable
    {
        /// <summary>
        /// Limits every wait in the class, so a silent reader fails the test after 10 seconds
        /// instead of hanging it.
        /// </summary>
        public static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        public UHFReader Reader { get; }
        /// <summary>
        /// Reader callbacks add to these queues while the test thread takes from them with a
        /// timeout.
        /// </summary>
        public BlockingCollection<TagReadEventArgs> TagReads { get; } = new BlockingCollection<TagReadEventArgs>();
        public BlockingCollection<AccessResultEventArgs> AccessResults { get; } = new BlockingCollection<AccessResultEventArgs>();
        public BlockingCollection<ActionStateEventArgs> ActionStates { get; } = new BlockingCollection<ActionStateEventArgs>();

        private readonly ManualResetEventSlim _connected = new ManualResetEventSlim();
        private readonly ManualResetEventSlim _disconnected = new ManualResetEventSlim();

        public ConnectedReader()
        {
            Reader = new UHFReader(new TransportSerial(DeviceType.RP902, Rp902StandIn.Port, Rp902StandIn.BaudRate));
            Reader.ConnectStateChangedEvent += (s, e) =>
            {
                if (e.ConnectState == ConnectState.Connected)
                    _connected.Set();
                else if (e.ConnectState == ConnectState.Disconnected)
                    _disconnected.Set();
            };
            Reader.ActionStateChangedEvent += (s, e) => ActionStates.Add(e);

            // The test needs both a true result from Connect and the Connected event before it
            // goes on.
            Assert.True(Reader.Connect());
            Assert.True(_connected.Wait(Wait), "the reader did not report Connected");
            Reader.BaseUHF.TagReadEvent += (s, e) => TagReads.Add(e);
            Reader.BaseUHF.AccessResultEvent += (s, e) => AccessResults.Add(e);
        }

        /// <summary>Selects the tag by its EPC, as TagAccess does before each tag operation.</summary>
        public void SelectTag(string epc)
        {
            DeselectTag();
            // The mask length is in bits, four per hex digit of the EPC, so a 24-digit EPC gives
            // 96.
            Reader.BaseUHF.SetSelectMask6c(0, new SelectMask6cParam(true, Mask6cTarget.SL, Mask6cAction.Action0, BankType.EPC, 0, epc, epc.Length * 4));
        }

        public void DeselectTag()
        {
            // Mask slots 0 and 1 are both turned off, so a mask set earlier cannot still filter.
            for (int i = 0; i < 2; i++)
                Reader.BaseUHF.SetSelectMask6cEnabled(i, false);
        }

        /// <summary>Runs one inventory and returns the EPCs read, once the reader reports its end.</summary>
        public string[] Inventory()
        {
            // Leftover events from earlier commands are dropped, so only this inventory's events
            // count.
            while (TagReads.TryTake(out _)) { }
            while (ActionStates.TryTake(out _)) { }
            Assert.Equal(ResultCode.NoError, Reader.BaseUHF.Inventory6c());
            ActionStateEventArgs state;
            // States that come before Stop are skipped, and each one must arrive within Wait.
            do
                Assert.True(ActionStates.TryTake(out state, Wait), "the inventory did not end");
            while (state.ActionState != ActionState.Stop);

            var epcs = new System.Collections.Generic.List<string>();
            // Only tags already queued when Stop is seen are returned.
            while (TagReads.TryTake(out TagReadEventArgs tag))
                epcs.Add(tag.EPC);
            return epcs.ToArray();
        }

        public AccessResultEventArgs Read(BankType bank, int offset, int length, string password = "")
        {
            while (AccessResults.TryTake(out _)) { }
            Reader.BaseUHF.ReadMemory6c(bank, offset, length, password);
            // The command's own return value is not checked; the first access result that arrives
            // within Wait is returned.
            Assert.True(AccessResults.TryTake(out AccessResultEventArgs result, Wait), "no access result");
            return result;
        }

        public ResultCode Write(BankType bank, int offset, string data, string password = "")
        {
            // Unlike Read, this waits for no access event and returns the result code as it is.
            return Reader.BaseUHF.WriteMemory6c(bank, offset, data, password);
        }

        public void Dispose()
        {
            Reader.Disconnect();
            // The outcome of this wait is not checked, so Dispose goes on after Wait even if
            // Disconnected never arrives.
            _disconnected.Wait(Wait);
            Reader.Dispose();
        }
    }
}
