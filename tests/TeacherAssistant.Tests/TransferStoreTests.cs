using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Quanevel.Common.NetTask;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// The transfer records of a user (NetTaskStore): at the next login (PluginsBusiness) the
    /// unfinished ones are queued again, paused; finished ones are not.
    /// </summary>
    [Collection("TransportManager")]
    public class TransferStoreTests
    {
        [Fact]
        public void UnfinishedTransfersComeBackAfterLoginFinishedOnesDoNot()
        {
            var user = "store-" + Guid.NewGuid().ToString("N");
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "lesson");
            var open = new UploaderInfo().Create(file, "up-open", user, "lesson", "", "");
            var done = new UploaderInfo().Create(file, "up-done", user, "lesson", "", "");
            done.IsFinished = true;
            var download = new DownloadInfo().Create("http://127.0.0.1:1/f", "f", file + ".edux", "down-open", user);
            download.Progress = 40;
            NetTaskStore.SaveSingleUpload(user, open.Id, open);
            NetTaskStore.SaveSingleUpload(user, done.Id, done);
            NetTaskStore.SaveSingleDownload(user, download.Id, download);
            try
            {
                NetTaskStore.Restore(user);

                var uploads = UploadManager.Instance.TaskList.Where(t => t.Id.StartsWith("up-")).ToList();
                Assert.Equal(new[] { "up-open" }, uploads.Select(t => t.Id));
                Assert.NotEqual(TaskState.Working, uploads[0].State);
                var restored = DownloadManager.Instance.TaskList.Single(t => t.Id == "down-open");
                Assert.Equal(40, NetTaskStore.ReadDemoDownload(user, "down-open").Progress);
                Assert.Equal(file, NetTaskStore.GetUploaderInfo(user, "up-open").FileName);
                Assert.Null(NetTaskStore.GetUploaderInfo(user, "missing"));
                UploadManager.Instance.Remove(uploads[0]);
                DownloadManager.Instance.Remove(restored);
            }
            finally
            {
                var dir = Path.Combine(Path.GetDirectoryName(typeof(NetTaskStore).Assembly.Location), "Users", user);
                Directory.Delete(dir, true);
            }
        }
    }
}
