using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Quanevel.Common.NetTask;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.Beike
{
    /// <summary>
    /// The steps of the sync the other CoursewareModel parts call: the PPT upload task, the
    /// difference match with the server and the down-sync's update of the local courseware.
    /// </summary>
    public partial class CoursewareModel
    {
        /// <summary>
        /// Set while the copied courseware must not be imported (thumbnail, local record) when
        /// the copy completes.
        /// </summary>
        public bool CloseCopyFileComplete { get; set; }

        /// <summary>
        /// Uploads the .edux that CreatePPTCourse packed from the slides. A courseware already on
        /// the server (LocalNew) is replaced (its id goes as UpdateCourseID), else one is added.
        /// </summary>
        private void CreatePPTNetDiskTask(string newFile, CancellationToken token)
        {
            tokenSource = null;
            if (token.IsCancellationRequested || string.IsNullOrEmpty(newFile) || !File.Exists(newFile))
            {
                ResSyncState = ResSyncState.Default;
                ProgressState = TaskState.None;
                return;
            }
            string updateCourseId = ResFileState == ResFileState.LocalNew ? Res.Id : string.Empty;
            PPTCourseAddTaskInfo info = new PPTCourseAddTaskInfo().Create(newFile, Res, LocalRes, "jl01", App.User, Parent.SelectedChapter, updateCourseId);
            SyncNetTask = TransportService.AddToUpload(info);
            SyncNetTask.Completed -= PPTSyncNetTaskCompleted;
            SyncNetTask.Completed += PPTSyncNetTaskCompleted;
            SyncNetTask.Canceled += SyncNetTaskCanceled;
            SyncNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
            SyncNetTask.StateChanged += DownloadNetTask_StateChanged;
            SyncNetTask.NetError += SyncNetTask_NetError;
        }

        /// <summary>
        /// Fetches the server's manifest of the courseware and matches the local copy against it
        /// (the worker then holds the files to upload). False when the request or the match fails.
        /// </summary>
        private Task<bool> sendDifferenceMsg(CoursewareSyncWorker csw)
        {
            return Task.Run(() => csw.MatchWithServer(AppConfig.SyncDownLoadManiFestUrl));
        }

        /// <summary>
        /// o: the server's answer to the list of files the local courseware needs
        /// (UploadDifferenceFileEvent); data.syncZip names the difference package, data.tempPath
        /// the server's temporary file. Downloads the package, applies it to the local courseware
        /// and copies the result over the local file. Returns the rebuilt file, null on failure.
        /// </summary>
        private string UpdateServerCourseware(object o)
        {
            string tempPath = null;
            try
            {
                JObject answer = JObject.Parse(o as string);
                if ((string)answer["result"] != "000000")
                {
                    Log.Error("课件同步差异包请求失败:" + o);
                    return null;
                }
                string syncZip = (string)answer["data"]["syncZip"];
                tempPath = (string)answer["data"]["tempPath"];

                string cwPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("Users\\{0}\\Courseware\\{1}", App.User.UserId, Res.Id));
                Directory.CreateDirectory(cwPath);
                string package = Path.Combine(cwPath, "dst-etadata.dat");
                string downloadUrl = string.Format("{0}?pathTxt={1}&userSessionId={2}&platformCode={3}", AppConfig.DownloadDifferenceUrl, syncZip, App.User.USessionId, App.User.PlatformCode);
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(downloadUrl, package);
                }

                CoursewareSyncWorker csw = new CoursewareSyncWorker();
                csw.PrepareSyncFromServer(LocalRes.FileFullPath);
                string newFile = csw.MatchFromServer(_dstMetadataFile) ? csw.UpdateCourseware(package) : null;
                csw.Close();
                if (!string.IsNullOrEmpty(newFile))
                {
                    File.Copy(newFile, LocalRes.FileFullPath, true);
                }
                return newFile;
            }
            catch (Exception ex)
            {
                Log.Error("课件同步更新失败", ex);
                return null;
            }
            finally
            {
                if (!string.IsNullOrEmpty(tempPath))
                {
                    DeleteDifferenceFileClass del_Obj = new DeleteDifferenceFileClass();
                    del_Obj.newFilePath = tempPath;
                    del_Obj.platformCode = App.User.PlatformCode;
                    del_Obj.userSessionId = App.User.USessionId;
                    del_Obj.loginPlatformCode = App.User.LoginPlatformCode;
                    Quanevel.Common.Network.HttpHelperEx.HttpPostNew(AppConfig.DeleteServerTempUrl, Newtonsoft.Json.JsonConvert.SerializeObject(del_Obj), 0, "application/json;charset=utf-8");
                }
            }
        }

        /// <summary>
        /// On the UI thread once the down-sync has updated the local courseware: back to idle.
        /// </summary>
        private void DownloadCoursewareMd5Task4DownloadSync_Completed1()
        {
            RefreshObjData();
            this.Res.UpdateDate = File.GetLastWriteTime(LocalRes.FileFullPath);
            this.Res.FileSize = new FileInfo(LocalRes.FileFullPath).Length;
            this.Res.UpdateCoursewareShowTimeAndSize();
        }
    }
}
