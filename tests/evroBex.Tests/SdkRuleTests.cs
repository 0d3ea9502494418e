using System.Linq;
using evroBex.Util.Collection;
using evroBex.Util.Diagnotics;
using STUHFL_cs;
using Xunit;

namespace evroBex.Tests
{
    /// <summary>
    /// Rules the reader jobs rest on: the transports' receive queue and the RP902 result codes.
    /// </summary>
    public class SdkRuleTests
    {
        [Fact]
        public void FullReceiveQueueGrowsForMoreBytes()
        {
            var queue = new ByteQueue();
            // Fills the queue to one byte short of its reported size.
            byte[] first = Enumerable.Range(0, queue.QueueSize() - 1).Select(i => (byte)i).ToArray();
            Assert.Equal(first.Length, queue.Enqueue(first));
            // The return value is the count held afterwards; it passes the initial size, so the
            // queue grew instead of dropping bytes.
            Assert.Equal(first.Length + 2, queue.Enqueue(new byte[] { 0xAA, 0xBB }));

            var all = new byte[first.Length + 2];
            Assert.Equal(all.Length, queue.Dequeue(all));
            // Bytes come out in the order they went in, across the growth.
            Assert.Equal(first.Concat(new byte[] { 0xAA, 0xBB }), all);
        }

        [Fact]
        public void TagPrivilegeErrorIsNotSuccess()
        {
            // A tag privilege error must never map to NoError.
            Assert.NotEqual(ResultCode.NoError, ResultCodeConvert.ValueOf(STUHFL_ERR.GEN2_ERRORCODE_PRIVILEGES));
        }
    }
}
