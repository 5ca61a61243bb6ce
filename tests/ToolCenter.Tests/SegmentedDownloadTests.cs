using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Quanevel.Common.NetTaskCore;
using Xunit;

namespace ToolCenter.Tests
{
    /// <summary>
    /// The segmented downloader (NetTaskCore) against a file served on 127.0.0.1.
    /// </summary>
    public class SegmentedDownloadTests
    {
        static readonly byte[] Content = Enumerable.Range(0, 100000).Select(i => (byte)(i * 7 % 251)).ToArray();

        static void Serve(HttpListenerContext ctx, bool ranges)
        {
            if (ctx.Request.Url.AbsolutePath != "/tool.zip")
            {
                ctx.Response.StatusCode = 404;
                return;
            }
            long from = 0, to = Content.Length - 1;
            string range = ctx.Request.Headers["Range"];
            if (ranges)
            {
                ctx.Response.AddHeader("Accept-Ranges", "bytes");
                if (range != null)
                {
                    var parts = range.Substring("bytes=".Length).Split('-');
                    from = long.Parse(parts[0]);
                    to = long.Parse(parts[1]);
                    ctx.Response.StatusCode = 206;
                    ctx.Response.AddHeader("Content-Range", "bytes " + from + "-" + to + "/" + Content.Length);
                }
            }
            ctx.Response.ContentLength64 = to - from + 1;
            if (ctx.Request.HttpMethod != "HEAD")
            {
                ctx.Response.OutputStream.Write(Content, (int)from, (int)(to - from + 1));
            }
        }

        static Downloader Download(LocalServer server, string path, DownloaderState until)
        {
            var file = Path.Combine(Path.GetTempPath(), "toolcenter-" + Guid.NewGuid().ToString("N"), "tool.zip");
            var downloader = new Downloader(ResourceLocation.FromURL(server.Url + path), null, file, 3, "-1", "", 0);
            var done = new ManualResetEventSlim();
            downloader.StateChanged += (s, e) =>
            {
                if (downloader.State == DownloaderState.Ended || downloader.State == DownloaderState.Error) done.Set();
            };
            downloader.Start();
            Assert.True(done.Wait(20000));
            Assert.Equal(until, downloader.State);
            return downloader;
        }

        [Fact]
        public void FileComesInThreeRanges()
        {
            using (var server = new LocalServer(ctx => Serve(ctx, true)))
            {
                var downloader = Download(server, "tool.zip", DownloaderState.Ended);

                Assert.Equal(Content, File.ReadAllBytes(downloader.LocalFile));
                Assert.Equal(100d, downloader.Progress);
                var ranges = server.Requests.Where(r => r.HttpMethod == "GET").Select(r => r.Headers["Range"]).OrderBy(r => r);
                Assert.Equal(new[] { "bytes=0-33332", "bytes=33333-66665", "bytes=66666-99999" }, ranges);
            }
        }

        [Fact]
        public void ServerWithoutRangesGivesOneWholeRequest()
        {
            using (var server = new LocalServer(ctx => Serve(ctx, false)))
            {
                var downloader = Download(server, "tool.zip", DownloaderState.Ended);

                Assert.Equal(Content, File.ReadAllBytes(downloader.LocalFile));
                Assert.Single(downloader.Segments);
            }
        }

        [Fact]
        public void MissingFileEndsInError()
        {
            using (var server = new LocalServer(ctx => Serve(ctx, true)))
            {
                Download(server, "none.zip", DownloaderState.Error);
            }
        }
    }
}
