using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Quanevel.Common.NetTask;
using Xunit;

namespace ToolCenter.Tests
{
    /// <summary>
    /// The plain download task (NetTask) resuming a partly downloaded file from a server on 127.0.0.1.
    /// </summary>
    public class ResumeDownloadTests
    {
        static readonly byte[] Content = Enumerable.Range(0, 100000).Select(i => (byte)(i * 7 % 251)).ToArray();

        static Downloader PartlyDownloaded(LocalServer server, long done, long fileSize)
        {
            var dir = Path.Combine(Path.GetTempPath(), "netresume-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, "tool.zip");
            File.WriteAllBytes(file, Content.Take((int)Math.Min(done, Content.Length)).ToArray());
            var info = new DownloadInfo().Create(server.Url + "tool.zip", "tool.zip", file, "t1", "u1");
            info.FileSize = fileSize;
            info.DownloadFileInfo = new DownloadFileInfo { FileSize = fileSize, LastFileLength = done };
            return new Downloader(info);
        }

        // Answers a "bytes=N-" request with 206 and the rest of the file.
        static void ServeRest(HttpListenerContext ctx)
        {
            string range = ctx.Request.Headers["Range"];
            long from = long.Parse(range.Substring("bytes=".Length).TrimEnd('-'));
            ctx.Response.StatusCode = 206;
            ctx.Response.AddHeader("Content-Range", "bytes " + from + "-" + (Content.Length - 1) + "/" + Content.Length);
            ctx.Response.ContentLength64 = Content.Length - from;
            ctx.Response.OutputStream.Write(Content, (int)from, (int)(Content.Length - from));
        }

        [Fact]
        public void ResumedDownloadKeepsTheWholeFileSize()
        {
            using (var server = new LocalServer(ServeRest))
            {
                var downloader = PartlyDownloaded(server, 40000, Content.Length);
                double highest = 0;
                downloader.ProgressChanged += (t, p) => highest = Math.Max(highest, p);

                downloader.Download();

                Assert.Equal("bytes=40000-", server.Requests.Single().Headers["Range"]);
                Assert.Equal(TaskState.Ended, downloader.State);
                Assert.Equal(Content.Length, downloader.InnerInfo.DownloadFileInfo.FileSize);
                Assert.Equal(Content.Length, downloader.FileSize);
                Assert.True(highest <= 100, "progress went to " + highest);
                Assert.Equal(Content, File.ReadAllBytes(downloader.FileName));
            }
        }

        [Fact]
        public void ResumeBeyondTwoGigabytesAsksFromTheRightByte()
        {
            // The server refuses, so nothing is written at that offset.
            using (var server = new LocalServer(ctx => ctx.Response.StatusCode = 416))
            {
                var downloader = PartlyDownloaded(server, 3000000000L, 3000000100L);

                downloader.Download();

                Assert.Equal("bytes=3000000000-", server.Requests.Single().Headers["Range"]);
            }
        }

        [Fact]
        public void AnswerEndingEarlyStopsTheTask()
        {
            // The answer carries no length and ends after the first part of the known file size.
            using (var server = new LocalServer(ctx =>
            {
                ctx.Response.SendChunked = true;
                ctx.Response.OutputStream.Write(Content, 0, 30000);
            }))
            {
                var downloader = PartlyDownloaded(server, 0, Content.Length);
                var thread = new Thread(downloader.Download) { IsBackground = true };
                thread.Start();

                bool ended = thread.Join(10000);
                if (!ended) thread.Abort();
                Assert.True(ended, "the download thread never returned");
                Assert.NotEqual(TaskState.Ended, downloader.State);
                Assert.True(downloader.Progress < 100);
            }
        }
    }
}
