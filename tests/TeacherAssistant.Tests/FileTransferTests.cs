using System;
using System.IO;
using System.Threading;
using Quanevel.Common.NetTask;
using TeacherAssistantServer;
using System.Collections.Specialized;
using System.Net;
using TeacherAssistant.Core;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// File transfers against the stand-in platform: a file sent by the program's uploader (in
    /// 64 KB parts, each from the position the server holds) comes back equal through the resource
    /// download address by the fid the upload got; an unknown fid gives no file.
    /// </summary>
    public class FileTransferTests
    {
        // The program's uploader, sent to the stand-in on its free port instead of the configured one.
        private class StandInUploader : Uploader
        {
            private readonly string url;
            public StandInUploader(UploaderInfo info, string url) : base(info) { this.url = url; }
            protected override string UploadFileUrl { get { return url; } }
        }

        [Fact]
        public void UploadedFileDownloadsBackEqualAndUnknownFidGivesNoFile()
        {
            var store = StandIn.Store();
            string session = store.OpenSession(store.UserById("U1001"));
            var file = Path.GetTempFileName();
            var bytes = new byte[150000];
            new Random(7).NextBytes(bytes);
            File.WriteAllBytes(file, bytes);
            using (var host = new PlatformHost(store, StandIn.FreePort()))
            {
                host.Start();
                var done = new ManualResetEvent(false);
                var upload = new UploaderInfo().Create(file, "up-file", "U1001", "lesson", "", "", i => done.Set());
                new StandInUploader(upload, host.BaseAddress + "UploadFileUrl").Start();
                Assert.True(done.WaitOne(10000));
                Assert.Equal(bytes.Length, upload.UploadFileInfo.FilePos);

                string address = host.BaseAddress + "DownResourceUrl?userSessionId=" + session + "&platformCode=p1&downType=1&fId=";
                var download = new DownloadInfo().Create(address + upload.UploadFileInfo.FId, "lesson", file + ".back", "down-file", "U1001");
                var task = (Downloader)download.CreateTask();
                task.Download();
                Assert.Equal(TaskState.Ended, task.State);
                Assert.Equal(bytes, File.ReadAllBytes(file + ".back"));

                var unknown = new DownloadInfo().Create(address + "no-such-file", "lesson", file + ".none", "down-none", "U1001");
                var failed = (Downloader)unknown.CreateTask();
                failed.Download();
                Assert.NotEqual(TaskState.Ended, failed.State);
                Assert.False(unknown.IsFinished);
                Assert.Equal(0, new FileInfo(file + ".none").Length);
            }
        }

        [Fact]
        public void CoursewarePartSentToNoServerLeavesTheFileFree()
        {
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, new byte[1000]);
            try
            {
                var uploader = new CoursewareUploader(new UploaderInfo().Create(file, "up-none", "U1001"), new CoursewareUploadFileInfo());
                // Nothing listens on the port, so the request stream cannot be had.
                Assert.ThrowsAny<WebException>(() => uploader.HttpResumeUpload2("http://127.0.0.1:" + StandIn.FreePort() + "/", file, "part", "application/octet-stream", new NameValueCollection(), 5000));
                using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
