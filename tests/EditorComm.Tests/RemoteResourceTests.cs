using System;
using System.IO;
using Quanevel.Common.NetTaskCore;
using TeacherAssistant.CoursewareEditor.ViewModel;
using Xunit;

namespace EditorComm.Tests
{
    /// <summary>
    /// The editor's per-file download wrapper over the shared DownloadManager.
    /// </summary>
    public class RemoteResourceTests
    {
        [Fact]
        public void DeleteRemovesTheFilesDownloadFromTheManager()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            var resource = new RemoteResource("http://127.0.0.1:1/res.png", file);
            Assert.Contains(DownloadManager.Instance.Downloads, d => d.LocalFile == file);

            resource.Delete();

            Assert.DoesNotContain(DownloadManager.Instance.Downloads, d => d.LocalFile == file);
        }
    }
}
