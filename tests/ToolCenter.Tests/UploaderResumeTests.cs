using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Quanevel.Common.NetTask;
using Xunit;

namespace ToolCenter.Tests
{
    /// <summary>
    /// The plain upload task (resources, homework) sending its file in parts to a server on 127.0.0.1.
    /// </summary>
    public class UploaderResumeTests
    {
        class TestUploader : Uploader
        {
            readonly string url;
            public TestUploader(UploaderInfo info, string url) : base(info) { this.url = url; }
            protected override string UploadFileUrl { get { return url; } }
        }

        [Fact]
        public void UploadGoesOnFromServersPosition_AndCompletesWithServersFileId()
        {
            var content = Enumerable.Range(0, 150000).Select(i => (byte)(i % 253)).ToArray();
            var received = new MemoryStream();
            received.Write(content, 0, 65536); // the server already holds the first part
            using (var server = new LocalServer(ctx =>
            {
                var body = new MemoryStream();
                ctx.Request.InputStream.CopyTo(body);
                var raw = body.ToArray();
                var text = Encoding.GetEncoding("ISO-8859-1").GetString(raw);
                int start = text.IndexOf("\r\n\r\n", text.IndexOf("name=\"part\"")) + 4;
                int end = text.LastIndexOf("\r\n--");
                lock (received) received.Write(raw, start, end - start);
                var reply = "{\"data\":{\"fileid\":\"F1\",\"filePos\":" + received.Length + "}}";
                var bytes = Encoding.UTF8.GetBytes(reply);
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }))
            {
                var file = Path.Combine(Path.GetTempPath(), "upload-" + Guid.NewGuid().ToString("N") + ".docx");
                File.WriteAllBytes(file, content);
                UploaderInfo finished = null;
                var info = new UploaderInfo().Create(file, "r1", "u1", taskAction: i => finished = i);
                info.UploadFileInfo.FId = "F1";
                info.UploadFileInfo.FilePos = 65536;
                var task = new TestUploader(info, server.Url + "upload");
                var done = new ManualResetEventSlim();
                task.Completed += t => done.Set();
                task.Start();

                Assert.True(done.Wait(20000));
                Assert.Equal(2, server.Requests.Count);
                Assert.Equal(content, received.ToArray());
                Assert.Same(info, finished);
                Assert.Equal(TaskState.Ended, task.State);
                Assert.Equal("F1", info.UploadFileInfo.FId);
                Assert.Equal("docx", info.UploadFileInfo.FileExt);
                Assert.Equal(150000L, info.UploadFileInfo.FileLength);
            }
        }
    }
}
