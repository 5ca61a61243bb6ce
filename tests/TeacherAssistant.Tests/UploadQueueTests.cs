using System;
using System.IO;
using System.Threading;
using Quanevel.Common.NetTask;
using Xunit;

namespace TeacherAssistant.Tests
{
    [Collection("TransportManager")]
    public class UploadQueueTests
    {
        // The task sends its file to a server on 127.0.0.1 that takes it in one part.
        private class LocalUploader : Uploader
        {
            public string Url;
            public LocalUploader(UploaderInfo info) : base(info) { }
            protected override string UploadFileUrl { get { return Url; } }
        }

        private class PreparedInfo : UploaderInfo<PreparedInfo>
        {
            public bool Prepared;
            public string Url;

            public override INetTask CreateTask()
            {
                return new LocalUploader(this) { Url = Url };
            }

            public override void Prepare()
            {
                Prepared = true;
            }
        }

        [Fact]
        public void QueuedUploadRunsPrepareThenCompletedAndCanBeRemoved()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "lesson");
            var done = new ManualResetEvent(false);
            var server = new System.Net.HttpListener();
            var url = "http://127.0.0.1:" + StandIn.FreePort() + "/";
            server.Prefixes.Add(url);
            server.Start();
            server.BeginGetContext(ar =>
            {
                var ctx = server.EndGetContext(ar);
                var reply = System.Text.Encoding.UTF8.GetBytes("{\"data\":{\"fileid\":\"f-1\",\"filePos\":6}}");
                ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                ctx.Response.Close();
            }, null);
            var info = new PreparedInfo { Url = url + "upload" };
            info.Create(file, "up-1", "teacher-1", "lesson", "", "", i => done.Set());
            var task = (Uploader)info.CreateTask();

            TransportManager<Uploader, UploadManager>.Instance.Add(task, true);

            Assert.True(done.WaitOne(5000));
            Assert.True(info.Prepared);
            Assert.True(info.IsFinished);
            Assert.Equal("f-1", info.UploadFileInfo.FId);
            server.Close();
            Assert.Equal(6, task.FileSize);
            Assert.Same(task, UploadManager.Instance.TaskList[0]);
            UploadManager.Instance.RemoveTask("up-1");
            Assert.Empty(UploadManager.Instance.TaskList);
        }
    }
}
