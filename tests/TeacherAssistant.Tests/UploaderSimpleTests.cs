using System.Collections.Specialized;
using System.IO;
using System.Threading;
using Quanevel.Common.NetTask;
using TeacherAssistant.Core;
using Xunit;

namespace TeacherAssistant.Tests
{
    public class UploaderSimpleTests
    {
        [Fact]
        public void CompletedHandlerSeesTheUploadFinished()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "lesson");
            string url;
            var server = StandIn.Serve(ctx => { ctx.Request.InputStream.CopyTo(Stream.Null); ctx.Response.ContentLength64 = 2; StandIn.Write(ctx.Response, "ok"); }, out url);
            var task = new UploaderSimple(new UploaderInfo().Create(file, "up-simple", "U1001"), url, new NameValueCollection());
            var done = new ManualResetEvent(false);
            TaskState state = TaskState.None;
            bool finished = false;
            task.Completed += t => { state = t.State; finished = t.InnerInfo.IsFinished; done.Set(); };
            task.Start();
            Assert.True(done.WaitOne(10000));
            server.Close();
            Assert.Equal(TaskState.Ended, state);
            Assert.True(finished);
            Assert.Equal("ok", task.Result);
        }

        [Fact]
        public void PausedUploadStopsAndUploadsAgainOnStart()
        {
            var file = Path.GetTempFileName();
            File.WriteAllBytes(file, new byte[1 << 20]);
            string url;
            var server = StandIn.Serve(ctx => { ctx.Request.InputStream.CopyTo(Stream.Null); ctx.Response.ContentLength64 = 2; StandIn.Write(ctx.Response, "ok"); }, out url);
            var task = new UploaderSimple(new UploaderInfo().Create(file, "up-paused", "U1001"), url, new NameValueCollection());
            var done = new ManualResetEvent(false);
            bool paused = false;
            task.Completed += t => done.Set();
            task.ProgressChanged += (t, p) => { if (!paused) { paused = true; task.Pause(); } };
            task.Start();
            Assert.False(done.WaitOne(1000));
            Assert.Equal(TaskState.Paused, task.State);
            task.Start();
            Assert.True(done.WaitOne(10000));
            server.Close();
            Assert.Equal(TaskState.Ended, task.State);
        }
    }
}
