/*
 * Checks rules that need no RP902 on a port, so the class stays outside the "readers" collection.
 * ByteQueue must grow rather than drop bytes once full. A tag privilege error must not map to
 * NoError. A module must report its action states through the reader it was built with, even after
 * another module is built on another reader.
 */
using System.Collections.Generic;
using System.Linq;
using evroBex.Params;
using evroBex.Reader;
using evroBex.Transport;
using evroBex.UHF.Module;
using evroBex.UHF.Params;
using evroBex.Util.Collection;
using evroBex.Util.Diagnotics;
using STUHFL_cs;
using Xunit;

namespace evroBex.Tests
{
    /// <summary>
    /// Rules the reader jobs rest on: the transports' receive queue, the RP902 result codes and each
    /// module reporting through its own reader.
    /// </summary>
    public class SdkRuleTests
    {
        [Fact]
        public void FullReceiveQueueGrowsForMoreBytes()
        {
            var queue = new ByteQueue();
            // With capacity N, N-1 bytes fit, and the two more bytes make N+1, so the queue must
            // grow; each Enqueue returns the count now held.
            byte[] first = Enumerable.Range(0, queue.QueueSize() - 1).Select(i => (byte)i).ToArray();
            Assert.Equal(first.Length, queue.Enqueue(first));
            Assert.Equal(first.Length + 2, queue.Enqueue(new byte[] { 0xAA, 0xBB }));

            var all = new byte[first.Length + 2];
            // Dequeue must return every byte in the order it was enqueued.
            Assert.Equal(all.Length, queue.Dequeue(all));
            Assert.Equal(first.Concat(new byte[] { 0xAA, 0xBB }), all);
        }

        [Fact]
        public void TagPrivilegeErrorIsNotSuccess()
        {
            Assert.NotEqual(ResultCode.NoError, ResultCodeConvert.ValueOf(STUHFL_ERR.GEN2_ERRORCODE_PRIVILEGES));
        }

        [Fact]
        public void EachModuleReportsThroughItsOwnReader()
        {
            var first = new UHFReader(new TransportSerial(DeviceType.RP902, "COM97", Rp902StandIn.BaudRate));
            var second = new UHFReader(new TransportSerial(DeviceType.RP902, "COM98", Rp902StandIn.BaudRate));
            var states = new List<ActionStateEventArgs>();
            first.ActionStateChangedEvent += (s, e) => states.Add(e);
            var module = new ModuleUHFST25RU3993(first, first.Protocol);
            // Building this second module must not redirect the first module's reports to the
            // second reader.
            new ModuleUHFST25RU3993(second, second.Protocol);

            // "not hex" cannot be parsed as data, so the read fails, and exactly one state change
            // must reach the first reader's handler.
            Assert.NotEqual(ResultCode.NoError, module.ReadMemory(BankType.User, 0, 1, "not hex"));
            Assert.Single(states);
        }
    }
}
