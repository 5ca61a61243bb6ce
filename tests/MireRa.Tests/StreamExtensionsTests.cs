using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace MireRa.Tests
{
    public class StreamExtensionsTests
    {
        /// <summary>A stream that hands out one byte per read, as a socket or pipe may.</summary>
        class TrickleStream : MemoryStream
        {
            public TrickleStream(byte[] bytes) : base(bytes) { }
            public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 1));
            public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken token) => base.ReadAsync(buffer, offset, Math.Min(count, 1), token);
        }

        static byte[] Message()
        {
            var ms = new MemoryStream();
            ms.WriteString2("Tests/cmd");
            ms.WriteBytes4(new byte[] { 1, 2, 3 });
            return ms.ToArray();
        }

        [Fact]
        public void ReadGathersFieldsDeliveredInPieces()
        {
            var stream = new TrickleStream(Message());
            Assert.Equal("Tests/cmd", stream.ReadString2());
            Assert.Equal(new byte[] { 1, 2, 3 }, stream.ReadBytes4());
        }

        [Fact]
        public async Task ReadAsyncGathersFieldsDeliveredInPieces()
        {
            var stream = new TrickleStream(Message());
            Assert.Equal("Tests/cmd", await stream.ReadString2Async());
            Assert.Equal(new byte[] { 1, 2, 3 }, await stream.ReadBytes4Async());
        }
    }
}
