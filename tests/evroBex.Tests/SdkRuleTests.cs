using System.Linq;
using evroBex.Util.Collection;
using Xunit;

namespace evroBex.Tests
{
    /// <summary>
    /// Rules the reader jobs rest on: the transports' receive queue.
    /// </summary>
    public class SdkRuleTests
    {
        [Fact]
        public void FullReceiveQueueGrowsForMoreBytes()
        {
            var queue = new ByteQueue();
            byte[] first = Enumerable.Range(0, queue.QueueSize() - 1).Select(i => (byte)i).ToArray();
            Assert.Equal(first.Length, queue.Enqueue(first));
            Assert.Equal(first.Length + 2, queue.Enqueue(new byte[] { 0xAA, 0xBB }));

            var all = new byte[first.Length + 2];
            Assert.Equal(all.Length, queue.Dequeue(all));
            Assert.Equal(first.Concat(new byte[] { 0xAA, 0xBB }), all);
        }
    }
}
