/*
 * Creates upload and download tasks and hands them to the two shared TransportManager singletons,
 * one for uploads and one for downloads. Each add method builds a task from an info object with
 * CreateTask, optionally attaches the caller's callback to Completed, queues the task with
 * Add(task, true) and returns it for tracking. Demo-course downloads, marked by IsShowMyRecord,
 * are resumed rather than queued twice, stopped through IsCloseThread and restarted later. The
 * lookups return the most recently created task with a given Id.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Quanevel.Common.NetTask;
using TeacherAssistant.Modules.Beike.InnerView;
using Quanevel.Common.Utility;
using TeacherAssistant.Services;
namespace TeacherAssistant.Core
{
    public static class TransportService
    {
        [Obsolete]
        public static Uploader AddToUpload(string displayName, string filepath, Action<UploaderInfo> completedAction, string id = "")
        {
            var info = new UploaderInfo();
            info.Create(filepath, id, App.User.UserId, displayName, "", "", completedAction);
            var task = info.CreateTask() as Uploader;
            TransportManager<Uploader, UploadManager>.Instance.Add(task, true);
            return task;
        }

        [Obsolete]
        public static Uploader AddToUploadSimple(string displayName, string filepath, string url, NameValueCollection nvc, Action<UploaderSimple> completedAction, string id = "")
        {
            var uploadInfo = new UploaderInfo();
            uploadInfo.Create(filepath, id, App.User.UserId, displayName, null, "", null);
            UploaderSimple task = new UploaderSimple(uploadInfo, url, nvc);
            // The callback receives the task itself, not the event argument, and a null callback
            // is only checked when the event fires.
            task.Completed += (ss) =>
            {
                if (completedAction != null)
                    completedAction(task);
            };
            TransportManager<Uploader, UploadManager>.Instance.Add(task, true);
            return task;
        }

        public static Uploader AddToUpload(UploaderInfo info, Action<INetTask> completedAction = null)
        {
            var task = info.CreateTask() as Uploader;
            task.Completed += (ss) =>
            {
                if (completedAction != null)
                    completedAction(task);
            };
            TransportManager<Uploader, UploadManager>.Instance.Add(task, true);
            return task;
        }

        public static Downloader AddToDownload(DownloadInfo info, Action<INetTask> completedAction = null)
        {
            var task = info.CreateTask() as Downloader;
            // The task's own flag is what the demo-course lookups below filter on, so it is copied
            // from the info here.
            task.IsShowMyRecord = info.IsShowMyRecord;
            task.Completed += (ss) =>
            {
                if (completedAction != null)
                    completedAction(task);
            };
            TransportManager<Downloader, DownloadManager>.Instance.Add(task, true);
            return task;
        }

        public static Downloader AddDemoCourseToDownload(DownloadInfo info, Action<INetTask> completedAction = null)
        {
            // Both the info and the task are flagged, so this task is found later by the resume,
            // recovery and pending checks.
            info.IsShowMyRecord = true;
            var task = info.CreateTask() as Downloader;
            task.IsShowMyRecord = true;
            // Looks for the newest unfinished demo-course task with the same Id; when one exists,
            // the fresh task is used only for its Id and is never queued.
            var downloader = TransportManager<Downloader, DownloadManager>.Instance.TaskList.OrderByDescending(r => r.CreatedDateTime).FirstOrDefault(r => r.Progress != 100 && r.IsShowMyRecord && r.Id == task.Id);
            if (downloader != null)
            {
                var downloadInfo = NetTaskStore.ReadDemoDownload(App.User.UserId, info.Id);
                if (downloadInfo != null)
                {
                    // Stored progress wins only when it is higher: a stored 60 over an in-memory
                    // 40 gives 60, while a stored 30 leaves 40.
                    if (downloadInfo.Progress > downloader.Progress)
                    {
                        downloader.Progress = downloadInfo.Progress;
                    }
                }

                // A restart happens only when no worker thread exists or the last one has ended;
                // IsCloseThread is reset first, undoing what CloseDownloadTask set.
                if (downloader.mainThread == null || !downloader.mainThread.IsAlive)
                {
                    downloader.IsCloseThread = false;
                    downloader.Start();
                }
            }
            else
            {
                TransportManager<Downloader, DownloadManager>.Instance.Add(task, true);
            }
            return downloader == null ? task : downloader;
        }

        /// <summary>
        /// Closes the current PPT document, clears the Word transcode list and sets IsCloseThread
        /// on every task in the Downloading state; tasks stay in the list so
        /// RecoverDownloadDemoCourse can restart them.
        /// </summary>
        public static void CloseDownloadTask()
        {
            PPTCourseWareManager.Instance.CloseCurrentPPTDocument();
            WordCourseWareManager.TransCodeList.Clear();
            // ToList takes a snapshot before the loop changes task flags.
            foreach (var downloader in TransportManager<Downloader, DownloadManager>.Instance.TaskList.Where(f => f.State == TaskState.Downloading).ToList())
            {
                downloader.IsCloseThread = true;
            }
        }

        public static void RecoverDownloadDemoCourse()
        {
            // Progress 100 means finished, so every unfinished demo-course task without a live thread is started.
            var currDownloader = TransportManager<Downloader, DownloadManager>.Instance.TaskList.Where(r => r.Progress != 100 && r.IsShowMyRecord).ToList();
            foreach (var downloader in currDownloader)
            {
                if (downloader.mainThread == null || !downloader.mainThread.IsAlive)
                {
                    downloader.IsCloseThread = false;
                    downloader.Start();
                }
            }
        }

        /// <summary>
        /// Returns true when at least one unfinished demo-course task with this Id is in the list.
        /// </summary>
        public static bool IsHaveNoEndDownloadingCourse(string ID)
        {
            var count = TransportManager<Downloader, DownloadManager>.Instance.TaskList.Count(r => r.Progress != 100 && r.IsShowMyRecord && r.Id == ID);
            if (count > 0) return true;
            return false;
        }

        /// <summary>
        /// Deletes the Users\Courseware folder under the executable's directory with all its
        /// contents; any exception is swallowed, so a failed delete can leave part of the folder
        /// behind.
        /// </summary>
        public static void ClearCache()
        {
            try
            {
                string QueuePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"Users\Courseware");
                if(Directory.Exists(QueuePath))
                {
                    Directory.Delete(QueuePath,true);
                }
            }
            catch(Exception)
            {
            }
        }

        public static Downloader AddToDownload(string url, string displayName, string savefilepath, Action<DownloadInfo> completedAction, string id = "", bool isReference = false)
        {
            try
            {
                
                // The reference count is raised on a background task, and only for references that
                // have an Id; this catch covers only scheduling that task, not exceptions thrown
                // inside it.
                if (isReference && !string.IsNullOrEmpty(id))
                {
                    Task.Factory.StartNew(() =>
                    {
                        PreResourceManager.Instance.AddResourceReferenceCount(id);
                    });
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error("添加引用次数失败", ex);
            }
            // Unlike the info-based overload, this one passes completedAction into the info rather
            // than wrapping the task's Completed event.
            DownloadInfo info = new DownloadInfo();
            info.Create(url, displayName, savefilepath, id, App.User.UserId, completedAction);
            var task = info.CreateTask() as Downloader;
            TransportManager<Downloader, DownloadManager>.Instance.Add(task, true);
            return task;
        }

        /// <summary>
        /// Returns the newest task with this Id, or null when there is none.
        /// </summary>
        public static Downloader GetDownloader(string key)
        {
            return TransportManager<Downloader, DownloadManager>.Instance.TaskList.OrderByDescending(r => r.CreatedDateTime).FirstOrDefault(r => r.Id == key);
        }

        public static Uploader GetUploader(string id)
        {
            return TransportManager<Uploader, UploadManager>.Instance.TaskList.OrderByDescending(r => r.CreatedDateTime).FirstOrDefault(r => r.Id == id);
        }
    }
}
