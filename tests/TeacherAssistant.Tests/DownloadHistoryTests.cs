using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Quanevel.Common.NetTask;
using TeacherAssistant.Core;
using TeacherAssistant.Models.Classroom;
using TeacherAssistant.Services;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// The transfer list (DownloadHistory): a download queued through TransportService runs in the
    /// download queue and ends finished with the file in place; a refused one stays in the list,
    /// paused, not finished. Cancelling a classroom upload there removes its local record
    /// (ClassroomManager's given SQL, also by lists of ids).
    /// </summary>
    [Collection("TransportManager")]
    public class DownloadHistoryTests
    {
        private static HttpListener Serve(byte[] file, out string url)
        {
            return StandIn.Serve(ctx =>
            {
                if (ctx.Request.Url.AbsolutePath == "/lesson.mp4")
                {
                    ctx.Response.ContentLength64 = file.Length;
                    ctx.Response.OutputStream.Write(file, 0, file.Length);
                }
                else
                {
                    ctx.Response.StatusCode = 404;
                }
            }, out url);
        }

        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(100);
        }

        [Fact]
        public void QueuedDownloadFinishesAndARefusedOneStaysPaused()
        {
            var content = new byte[64 * 1024];
            new Random(7).NextBytes(content);
            string url;
            var server = Serve(content, out url);
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                var completed = new ManualResetEvent(false);
                var info = new DownloadInfo().Create(url + "lesson.mp4", "lesson", Path.Combine(dir, "lesson.mp4"), "dh-1", "teacher-dh");
                var task = TransportService.AddToDownload(info, t => completed.Set());

                Assert.Contains(task, DownloadManager.Instance.TaskList);
                Assert.True(completed.WaitOne(10000));
                WaitFor(() => task.State == TaskState.Finished);
                Assert.Equal(TaskState.Finished, task.State);
                Assert.Equal(content, File.ReadAllBytes(Path.Combine(dir, "lesson.mp4")));

                bool missingCompleted = false;
                var missing = TransportService.AddToDownload(new DownloadInfo().Create(url + "gone.mp4", "gone", Path.Combine(dir, "gone.mp4"), "dh-2", "teacher-dh"), t => missingCompleted = true);
                WaitFor(() => missing.State != TaskState.Working);
                Assert.Equal(TaskState.Paused, missing.State);
                Assert.False(missingCompleted);
                Assert.False(missing.InnerInfo.IsFinished);

                DownloadManager.Instance.Remove(task);
                DownloadManager.Instance.Remove(missing);
                Assert.DoesNotContain(DownloadManager.Instance.TaskList, t => t.Id.StartsWith("dh-"));
            }
            finally
            {
                server.Close();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void LocalClassroomRecordsAreMovedAndDeletedByIdLists()
        {
            var manager = ClassroomManager.Instance;
            string user = "cr-" + Guid.NewGuid().ToString("N");
            foreach (var id in new[] { "k1", "k2", "k3" })
            {
                manager.AddLocalClassroom(new LocalClassroom { Id = user + id, UserId = user, TextbookId = "b1", ChapterId = "ch1", IsUploading = "1", LoginPlantFormCode = "p1", FilePath = id });
            }

            Assert.True(manager.UpdateChapterId(new[] { user + "k1", user + "k2" }.ToList(), "ch2"));
            Assert.Equal(new[] { "k1", "k2" }, manager.GetLocalClassroomList(user, "b1", "ch2", "1", "p1").Select(c => c.FilePath).OrderBy(p => p));
            Assert.False(manager.UpdateChapterId(new System.Collections.Generic.List<string>(), "ch3"));

            // What cancelling a classroom upload in the transfer list does.
            Assert.True(manager.ExistLocalClassroom(user, user + "k3", "p1"));
            manager.DeleteLocalClassroom(new LocalClassroom { Id = user + "k3" });
            Assert.False(manager.ExistLocalClassroom(user, user + "k3", "p1"));

            Assert.True(manager.DeleteLocalClassroom(new[] { user + "k1", user + "k2" }.ToList()));
            Assert.Empty(manager.GetLocalClassroomList(user, "b1", "ch2", "1", "p1"));
        }
    }
}
