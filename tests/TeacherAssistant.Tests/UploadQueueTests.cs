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
        private class PreparedInfo : UploaderInfo<PreparedInfo>
        {
            public bool Prepared;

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
            var info = new PreparedInfo();
            info.Create(file, "up-1", "teacher-1", "lesson", "", "", i => done.Set());
            var task = (Uploader)info.CreateTask();

            TransportManager<Uploader, UploadManager>.Instance.Add(task, true);

            Assert.True(done.WaitOne(5000));
            Assert.True(info.Prepared);
            Assert.True(info.IsFinished);
            Assert.Equal(6, task.FileSize);
            Assert.Same(task, UploadManager.Instance.TaskList[0]);
            UploadManager.Instance.RemoveTask("up-1");
            Assert.Empty(UploadManager.Instance.TaskList);
        }
    }
}
