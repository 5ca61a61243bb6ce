using System;
using Quanevel.Common.NetTask;

namespace TeacherAssistant.CoursewareEditor.CallResource
{
    /// <summary>
    /// The editor's entry point for resource downloads: queues them in the same download manager as
    /// the main program's TransportService, so they run and show in one list.
    /// </summary>
    public static class TransportService
    {
        public static Downloader AddToDownload(DownloadInfo info, Action<INetTask> completedAction = null)
        {
            var task = info.CreateTask() as Downloader;
            task.IsShowMyRecord = info.IsShowMyRecord;
            task.Completed += (ss) =>
            {
                if (completedAction != null)
                    completedAction(task);
            };
            TransportManager<Downloader, DownloadManager>.Instance.Add(task, true);
            return task;
        }
    }
}
