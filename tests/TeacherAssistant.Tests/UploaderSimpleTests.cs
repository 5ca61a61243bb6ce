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
    }
}
