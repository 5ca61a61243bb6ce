/*
 * Keeps a local courseware package and its server copy in step, in both directions, and drives the
 * matching transfer tasks. ActionToDownSync downloads the server manifest and stores its path in
 * _dstMetadataFile. DownloadCoursewareMd5Task4DownloadSync_Completed and PrepareFileDifference
 * then match the local package against that file, so ActionToDownSync has to run first. Depending
 * on the match, the code rebuilds the local package, uploads a difference file, or falls back to a
 * full download. Completion and cancel handlers detach their event subscriptions, update the
 * LocalRes record through CoursewareManager, and refresh the view on the UI thread. ResSyncState
 * decides which of DownloadNetTask, ResSyncNetTask or SyncNetTask the start, pause and cancel
 * overrides act on.
 */
namespace TeacherAssistant.Modules.Beike
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Threading;
    using TeacherAssistant.Controls;
    using TeacherAssistant.Controls.BusyPromptControl;
    using TeacherAssistant.Controls.ProgressBarWithButton;
    using BusyPromptControl = TeacherAssistant.Controls.BusyPromptControl;
    using ProgressBarWithButton = TeacherAssistant.Controls.ProgressBarWithButton;
    using TeacherAssistant.Core;
    using TeacherAssistant.CoursewareEditor;
    using TeacherAssistant.Model;
    using TeacherAssistant.Models;
    using TeacherAssistant.Models.Beike;
    using TeacherAssistant.Modules.PreResource.InnerView;
    using TeacherAssistant.Services;
    using Quanevel.Common.Business.ViewModel;
    using Quanevel.Common.Controls;
    using Quanevel.Common.Utility;
    using Quanevel.Common.Utility.Logger;
    using Quanevel.Common.NetTask;
    using System.Threading;
    using System.Threading.Tasks;
    using Newtonsoft.Json;

    public partial class CoursewareModel : TransportViewModel
    {
        /// <summary>
        /// Runs the client-side difference preparation on a background task. The worker is stored
        /// in Parent.CourseManagerState under Id + "DiffUP", and it is created with the Working
        /// state. The continuation starts the sync only if that state is still Working when
        /// preparation ends. Any code that changes the stored worker's state before then stops
        /// SyncStart from being called. The boolean result of PrepareFileDifference is not read
        /// here.
        /// </summary>
        private void DownloadCoursewareMd5Task_Completed(INetTask obj)
        {
            CoursewareSyncWorker csw = new CoursewareSyncWorker();
            csw.State = SyncWorkerState.Working;
            this.Parent.CourseManagerState[Id + "DiffUP"] = csw;
            // Replaces the shared tokenSource field, so the token passed to the new task belongs
            // to this run only.
            tokenSource = new CancellationTokenSource();
            CancellationToken token = tokenSource.Token;
            Task<bool> task = new Task<Boolean>(new Func<object, bool>(PrepareFileDifference), csw, token);
            task.ContinueWith((t) =>
            {
                // A faulted preparation is only logged. ResSyncState and the progress fields keep
                // whatever values they had.
                if(t.IsFaulted)
                {
                    AggregateException aggregateException = t.Exception;
                    Log.Error("PrepareFileDifference", aggregateException);
                    
                }else
                   if (csw.State == SyncWorkerState.Working)
                       this.SyncStart();
            });
            task.Start();
        }


        /// <summary>
        /// Removes the pending "DiffUP" upload task and its serialized record. It then restarts the
        /// sync from the local file through ActionToSync with true.
        /// </summary>
        private void SyncNetTask_CourseExchanged(INetTask obj)
        {
            TransportManager<Uploader, UploadManager>.Instance.RemoveTask(this.Res.Id + "DiffUP");
            DeleteSerializeFile(obj);
            ActionToSync(LocalRes.FileFullPath, true);
        }

        /// <summary>
        /// Shared network-error handler for both upload and download tasks. It puts ResSyncState
        /// back to Default so CheckResSyncState accepts a new request, and shows a retry-later
        /// prompt.
        /// </summary>
        void SyncNetTask_NetError(INetTask obj)
        {
            this.ResSyncState = ResSyncState.Default;
            ShowSbErooInfo(BusyPromptControl.BusyPromptState.CustomErro, "网络发生异常,请稍后再试!");
        }

        /// <summary>
        /// Runs on a background thread. The argument must be a CoursewareSyncWorker, and
        /// _dstMetadataFile must already hold a downloaded manifest path. The result is true when
        /// MatchFromClient accepts the local file prepared from LocalRes.FileFullPath.
        /// </summary>
        public bool PrepareFileDifference(object o)
        {
            CoursewareSyncWorker csw = o as CoursewareSyncWorker;
            csw.PrepareSyncFromClient(LocalRes.FileFullPath);
            bool b = csw.MatchFromClient(_dstMetadataFile);
            return b;
        }
        /// <summary>
        /// Handles the end of a difference upload. It detaches the handlers that the upload used,
        /// including the DiffUP variant of StateChanged, and copies LocalRes.Md5 into Res.Md5.
        /// </summary>
        private void DifferenceSyncUploadCompleteHandler(INetTask Netask)
        {
            if (this.SyncNetTask != null)
            {
                this.SyncNetTask.Canceled -= this.SyncNetTaskCanceled;
                this.SyncNetTask.Completed -= this.DifferenceSyncUploadCompleteHandler;
                this.SyncNetTask.ProgressChanged -= this.DownloadNetTask_ProgressChanged;
                this.SyncNetTask.StateChanged -= this.DownloadNetTask_StateChangedDiffUP;
            }
            ICoursewareTaskInfo courseInfo = Netask.TaskInfo as ICoursewareTaskInfo;
            this.Res.Md5 = LocalRes.Md5;
            // The upload time is taken from CoursewareManager as a string, stored on LocalRes, and
            // parsed back with Convert.ToDateTime for Res.Timestamp. Both records therefore carry
            // the same instant.
            LocalRes.UploadTime = CoursewareManager.Instance.GetCoursewareCreateTime(Res.Id).ToString();
            this.Res.Timestamp = Convert.ToDateTime(LocalRes.UploadTime);
            // "0" clears the uploading flag before the record is persisted.
            LocalRes.IsUploading = "0";
            CoursewareManager.Instance.UpdateLocalCourseware(LocalRes);

            #region 上传完成后更新缩略图

            // Only fills a missing thumbnail. Res.ThumbnailId is set to the path of Thumbnail.jpg
            // next to the local file, and only when that file exists.
            if (string.IsNullOrEmpty(this.Res.ThumbnailId))
            {
                var thumb = Path.Combine(Path.GetDirectoryName(LocalRes.FileFullPath), "Thumbnail.jpg");
                if (File.Exists(thumb))
                {
                    this.Res.ThumbnailId = thumb;
                }
            }
            #endregion

            // Invoke blocks this worker thread until the UI thread has refreshed the model.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // 保证List界面的model的引用更新

                var model = this.Parent.CurrentObjectList.SingleOrDefault((f) => f.Res.Id == Res.Id);

                // The list may hold a different instance for the same Res.Id; that instance is
                // refreshed so the list shows the new state. SingleOrDefault throws if the list
                // holds more than one model with this Id.
                if (model != null && model != this)
                {
                    model.RefreshObjData();
                }

                else
                {
                    this.RefreshObjData();
                }
            }), new object[0]);
        }

        /// <summary>
        /// Marks the transfer as finished for the view: progress Completed, ResSyncState Default.
        /// It also raises change notifications for ProgressVis and ResFileState, whose values
        /// depend on those two fields.
        /// </summary>
        public void RefreshObjData()
        {
            OnRaisePropertyChanged();
            this.ProgressState = TaskState.Completed;
            ResSyncState = ResSyncState.Default;
            this.RaisePropertyChanged(r => r.ProgressVis);
            this.RaisePropertyChanged(r => r.ResFileState);
        }

        /// <summary>
        /// Handles completion of a load-side sync. It detaches handlers from SyncNetTask, using
        /// plain StateChanged rather than the DiffUP variant, then refreshes on the UI thread.
        /// </summary>
        private void DifferenceSyncUploadCompleteHandlerLoad(INetTask Netask)
        {
            if (this.SyncNetTask != null)
            {
                this.SyncNetTask.Canceled -= this.SyncNetTaskCanceled;
                this.SyncNetTask.Completed -= this.DifferenceSyncUploadCompleteHandler;
                this.SyncNetTask.ProgressChanged -= this.DownloadNetTask_ProgressChanged;
                this.SyncNetTask.StateChanged -= this.DownloadNetTask_StateChanged;
            }
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                RefreshObjData();
            }), new object[0]);
        }

        /// <summary>
        /// 上传以及下载后,更改序列化程序
        /// </summary>
        /// <param name="task"></param>
        private void DeleteSerializeFile(INetTask task)
        {
            // Uploads and downloads each keep a record under
            // BaseDirectory\Users\{UserId}\Task\Upload or Download, named {Id}.dat. For example, a
            // downloader with Id "abcDiffDown1" maps to
            // Users\{UserId}\Task\Download\abcDiffDown1.dat.
            if (task is Uploader)
            {
                Uploader uploader = task as Uploader;
                var current = AppDomain.CurrentDomain.BaseDirectory;
                string serFullPath = string.Format("Users\\{0}\\Task\\Upload\\{1}.dat", uploader.UserId, uploader.Id);
                string destaddr = Path.Combine(current, serFullPath);
                if (File.Exists(destaddr))
                {
                    try
                    {
                        // A failed delete is logged and swallowed, so the callers keep going.
                        File.Delete(destaddr);
                    }
                    catch (Exception ex)
                    {
                        Log.Error("删除上传记录序列化文件异常：", ex);
                    }
                }
            }
            else
            {
                // Any task that is not an Uploader is cast to Downloader; a task that is neither
                // leaves download null.
                var download = task as Downloader;
                var current = AppDomain.CurrentDomain.BaseDirectory;
                string serFullPath = string.Format("Users\\{0}\\Task\\Download\\{1}.dat", download.UserId, download.Id);
                string destaddr = Path.Combine(current, serFullPath);
                if (File.Exists(destaddr))
                {
                    try
                    {
                        File.Delete(destaddr);
                    }
                    catch (Exception ex)
                    {
                        Log.Error("删除序下载记录列化文件异常：", ex);
                    }
                }
            }
        }

        /// <summary>
        /// 对比 下载资源
        /// </summary>
        public void ActionToDownDiffNew()
        {
            // Every courseware gets its own folder,
            // BaseDirectory\Users\{UserId}\Courseware\{Res.Id}. It is created on demand because
            // the download will save into it.
            string coursewarePath = string.Format("Users\\{0}\\Courseware\\{1}", App.User.UserId, Res.Id);
            string cwPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, coursewarePath);
            if (!Directory.Exists(cwPath)) Directory.CreateDirectory(cwPath);

            string fileName = "dst-etadata.dat";
            string srcMetadataFile = Path.Combine(cwPath, fileName);

            // The empty string fills the first argument of Create, the same slot where the other
            // download calls pass a URL. The diff task info supplies the transfer details itself.
            string srcMetadataFile0 = string.Empty;
            this.NormalText = "云端课件下载中，请稍候...";
            this.PauseText = "下载已暂停";
            this.OkText = "课件下载成功！";
            var user = App.User;
            CoursewareDownloadTaskInfoDiff info = new CoursewareDownloadTaskInfoDiff().Create(srcMetadataFile0, fileName, srcMetadataFile, Res.Id + "DiffDown", Res, LocalRes, App.User, Parent.SelectedChapter, "1");
            info.DiffSaveFileName = srcMetadataFile;
            // Removes any earlier task with the same "DiffDown" key before adding the new one, so
            // only one difference download per courseware stays registered.
            TransportManager<Downloader, DownloadManager>.Instance.RemoveTask(Res.Id + "DiffDown");
            this.DownloadNetTask = TransportService.AddToDownload(info);
            // Removing before adding keeps DifferenceDownloadCompleteHandler attached once even if
            // this method runs again on the same task. The other handlers are attached with +=
            // only.
            this.DownloadNetTask.Completed -= DifferenceDownloadCompleteHandler;
            this.DownloadNetTask.Completed += DifferenceDownloadCompleteHandler;
            this.DownloadNetTask.Canceled += DownloadDifferenceNetTaskCanceled;
            this.DownloadNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
            this.DownloadNetTask.StateChanged += DownloadNetTask_StateChanged;
            this.DownloadNetTask.NetError += SyncNetTask_NetError;
            this.DownloadNetTask.CourseExchanged += DownloadNetTask_CourseExchanged;
            this.ResSyncState = ResSyncState.Downdowning;
            this.ProgressType = ProgressBarWithButton.ProgressType.Bar_Value_Button; ;
            this.ProgressTextType = ProgressTextType.DownLoad;

            this.ProgressValue = 0;
            this.ProgressState = TaskState.Downdowning;
        }
        private void DownloadNetTask_CourseExchanged(INetTask obj)
        {
            // Runs when a difference download reports that the whole courseware must be fetched
            // instead. It queues a full download of Res.ResId into the same per-courseware folder,
            // which is created on demand.
            string coursewarePath = string.Format("Users\\{0}\\Courseware\\{1}", App.User.UserId, Res.Id);
            string cwPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, coursewarePath);
            if (!Directory.Exists(cwPath)) Directory.CreateDirectory(cwPath);
            // courseType holds the trimmed title with ".edux" and is passed as the display file
            // name. The save path comes from FileHelper.FileFullName with the same title.
            var courseType = Res.Title.Trim() + ".edux";
            //文件路径
            var eduFilePath = FileHelper.FileFullName(Res.Title.Trim(), "edux");
            var saveFileName = Path.Combine(cwPath, eduFilePath);
            var downloadUrl = string.Format("{0}?fId={1}&userSessionId={2}&platformCode={3}",
                   AppConfig.DownCoursewareUrl, Res.ResId, App.User.USessionId, App.User.PlatformCode);

            TeachingChapter selectedChapter = Parent.SelectedChapter;
            var user = App.User;
            CoursewareDownloadTaskInfo info = new CoursewareDownloadTaskInfo().Create(downloadUrl, courseType, saveFileName, Res, App.User, Parent.SelectedChapter, "1");
            // DownloadNetTask now points at the full download, so SyncStart, SyncPause and
            // SyncCancel act on it from here on.
            this.DownloadNetTask = TransportService.AddToDownload(info);
            this.DownloadNetTask.Completed -= DownloadNetTaskCompleted;
            this.DownloadNetTask.Completed += DownloadNetTaskCompleted;
            this.DownloadNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
            this.DownloadNetTask.StateChanged += DownloadNetTask_StateChanged;
            this.DownloadNetTask.NetError += SyncNetTask_NetError;

            this.ProgressValue = 0;
            this.ProgressState = TaskState.Downdowning;
            this.DownloadNetTask.Canceled += DownloadNetTaskCanceled;
            this.ResSyncState = ResSyncState.Downdowning;
            this.ProgressType = ProgressBarWithButton.ProgressType.Bar_Value_Button; ;
            this.ProgressTextType = ProgressTextType.DownLoad;
        }

        public void ActionToDownSync()
        {
            try
            {
                // First step of the server-to-client sync: queue a download of the server manifest
                // for Res.ResId. The session and platform codes go in the query string.
                var downloadUrl = string.Format("{0}?fId={1}&userSessionId={2}&platformCode={3}",
                                 AppConfig.SyncDownLoadManiFestUrl, Res.ResId, App.User.USessionId, App.User.PlatformCode);
                string coursewarePath = string.Format("Users\\{0}\\Courseware\\{1}", App.User.UserId, Res.Id);
                string cwPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, coursewarePath);
                if (!Directory.Exists(cwPath)) Directory.CreateDirectory(cwPath);
                string fileName = "server-edux-new.manifest";
                string srcMetadataFile = Path.Combine(cwPath, fileName);

                // The manifest path is kept in _dstMetadataFile. Both MatchFromServer and
                // PrepareFileDifference read it later.
                _dstMetadataFile = srcMetadataFile;

                this.NormalText = "云端课件下载中，请稍候...";
                this.PauseText = "下载已暂停";
                this.OkText = "课件下载成功！";
                var downloadInfoFile = new DownloadInfo().Create(
                    downloadUrl,
                    fileName,
                    srcMetadataFile,
                    Res.Id + "DiffDown1",
                     App.User.UserId);
                downloadInfoFile.IsShowMyRecord = true;
                // The manifest task is held only in a local variable, not in DownloadNetTask.
                // SyncPause and SyncCancel therefore cannot reach it.
                var downloadNetTask = TransportService.AddToDownload(downloadInfoFile);
                downloadNetTask.Completed += DownloadCoursewareMd5Task4DownloadSync_Completed;
                downloadNetTask.NetError += SyncNetTask_NetError;
                this.ResSyncState = ResSyncState.Downdowning;
                this.ProgressType = ProgressBarWithButton.ProgressType.Bar_Value_Button; ;
                this.ProgressTextType = ProgressTextType.DownLoad;

                this.ProgressValue = 0;
                this.ProgressState = TaskState.Downdowning;

            }
            catch (Exception ex)
            {
                // Any failure while setting up the download is logged only; the progress fields
                // keep the values already assigned.
                Log.Error(ex);
            }
        }

        /// <summary>
        /// 下载服务器基础包完成后执行的回调
        /// </summary>
        /// <param name="obj"></param>
        private void DownloadCoursewareMd5Task4DownloadSync_Completed(INetTask obj)
        {
            // Drops the finished manifest download and its record, then compares the local package
            // with the manifest. The temp file name of the download is kept in _tempFileName for
            // the upload request below.
            TransportManager<Downloader, DownloadManager>.Instance.Remove(obj as Downloader);
            DeleteSerializeFile(obj);
            tokenSource = new CancellationTokenSource();
            CancellationToken token = tokenSource.Token;
            _tempFileName = (obj as Downloader).InnerInfo.DownloadFileInfo.TempFileName;
            CoursewareSyncWorker csw = new CoursewareSyncWorker();
            csw.PrepareSyncFromServer(LocalRes.FileFullPath);
            // A failed match falls through to DownloadForSync at the bottom of this method.
            if (csw.MatchFromServer(_dstMetadataFile))
            {
                string dstMetadataFile = null;
                var uploadNewFilePath = csw.GetDownloadInfoFile();
                // GetDownloadInfoFile has three outcomes. A null result re-downloads the manifest
                // through ActionToDownSync, which runs this handler again. An empty string takes
                // the deletion-only branch, and any other value is a local file to upload.
                if (uploadNewFilePath == null)
                {
                    ActionToDownSync();
                }
                else if (uploadNewFilePath == "")
                {
                    dstMetadataFile = csw.UpdateCourseware(null);
                    // Only deletions: the rebuilt package replaces the local one.
                    if (!string.IsNullOrEmpty(dstMetadataFile))
                    {
                        // Overwrites the local package with the rebuilt one. Md5 and the upload
                        // time are updated even when UpdateCourseware returns no path.
                        File.Copy(dstMetadataFile, LocalRes.FileFullPath, true);
                    }
                    LocalRes.Md5 = Res.Md5;
                    LocalRes.UploadTime =
                        CoursewareManager.Instance.GetCoursewareCreateTime(Res.Id).ToString();
                    CoursewareManager.Instance.UpdateLocalCourseware(LocalRes);
                    // Invoke runs DownloadCoursewareMd5Task4DownloadSync_Completed1 on the UI
                    // thread and waits for it to finish.
                    Application.Current.Dispatcher.Invoke(new Action(DownloadCoursewareMd5Task4DownloadSync_Completed1), new object[0]);
                }
                else
                {
                    Dictionary<string, string> PassParameter = new Dictionary<string, string>();
                    // Both keys are read by UploadDifferenceFileEvent, which checks "tempFileName"
                    // before it reads "tempuploadfile".
                    PassParameter.Add("tempFileName", _tempFileName);
                    PassParameter.Add("tempuploadfile", uploadNewFilePath);
                    var task = new Task<string>(new Func<object, string>(UploadDifferenceFileEvent), PassParameter, token);
                    task.ContinueWith((t) =>
                    {
                        // An empty server response counts as failure and leads to DownloadForSync.
                        // A non-empty response is passed to UpdateServerCourseware on a second
                        // background task.
                        if (!string.IsNullOrEmpty(t.Result))
                        {
                            // tokenSource is replaced again, so a later cancel targets the second
                            // task rather than the upload.
                            tokenSource = new CancellationTokenSource();
                            CancellationToken token1 = tokenSource.Token;
                            var task1 = new Task<string>(new Func<object, string>(UpdateServerCourseware), t.Result, token1);
                            task1.Start();
                            task1.ContinueWith((tResult) =>
                            {
                                var downloadResult = tResult.Result;
                                // When UpdateServerCourseware returns an empty string, nothing
                                // further happens. The local record is not updated and Completed1
                                // is not called.
                                if (!string.IsNullOrEmpty(downloadResult))
                                {
                                    LocalRes.Md5 = Res.Md5;
                                    LocalRes.UploadTime =
                                        CoursewareManager.Instance.GetCoursewareCreateTime(Res.Id).ToString();
                                    CoursewareManager.Instance.UpdateLocalCourseware(LocalRes);
                                    Application.Current.Dispatcher.Invoke(new Action(DownloadCoursewareMd5Task4DownloadSync_Completed1), new object[0]);
                                }
                            });
                        }
                        else
                        {
                            DownloadForSync();
                        }
                    });
                    task.Start();
                }

            }
            else
            {
                DownloadForSync();
            }
            // Close runs as soon as the chosen branch returns, without waiting for the background
            // tasks started in the upload branch.
            csw.Close();
        }

        //云端比较上传
        public string UploadDifferenceFileEvent(object o)
        {
            // The argument must be the dictionary built in
            // DownloadCoursewareMd5Task4DownloadSync_Completed. Without the "tempFileName" key,
            // tempuploadfile stays empty.
            Dictionary<string, string> dic = o as Dictionary<string, string>;
            string result = string.Empty;
            string tempuploadfile = string.Empty;
            if (dic.ContainsKey("tempFileName"))
            {
                tempuploadfile = dic["tempuploadfile"];
            }
            string orgUrl = AppConfig.DownwardSyncPreparationUrlNew;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("fId", Res.ResId);
            nvc.Add("userSessionId", App.User.USessionId);
            nvc.Add("platformCode", App.User.PlatformCode);
            // Posts the difference file as multipart form field "upload", together with fId,
            // userSessionId and platformCode. The response body is returned as is, and the caller
            // treats an empty result as failure.
            result = HttpHelper.HttpUploadFile(orgUrl, tempuploadfile, "upload", "multipart/form-data", nvc);
            return result;
        }

        /// <summary>
        /// Cancel handler for the difference download. It detaches handlers from DownloadNetTask
        /// and then resets the view through RefreshObjData on the UI thread.
        /// </summary>
        private void DownloadDifferenceNetTaskCanceled(INetTask Netask)
        {
            if (this.DownloadNetTask != null)
            {
                this.DownloadNetTask.Canceled -= this.DownloadDifferenceNetTaskCanceled;
                this.DownloadNetTask.Completed -= this.DifferenceSyncUploadCompleteHandler;
                this.DownloadNetTask.ProgressChanged -= this.DownloadNetTask_ProgressChanged;
                this.DownloadNetTask.StateChanged -= this.DownloadNetTask_StateChanged;
            }
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                RefreshObjData();
            }), new object[0]);
        }

        /// <summary>
        /// Detaches the six handlers that ActionToDownDiffNew attached, so a later task that reuses
        /// these handlers is not called twice.
        /// </summary>
        private void DifferenceDownloadCompleteHandler(INetTask Netask)
        {
            if (Netask != null)
            {
                Netask.Canceled -= DownloadDifferenceNetTaskCanceled;
                Netask.Completed -= DifferenceDownloadCompleteHandler;
                Netask.ProgressChanged -= DownloadNetTask_ProgressChanged;
                Netask.StateChanged -= DownloadNetTask_StateChanged;
                Netask.NetError -= SyncNetTask_NetError;
                Netask.CourseExchanged -= DownloadNetTask_CourseExchanged;
            }
            string tempFilename = string.Empty;
            string saveFilename = string.Empty;
            CoursewareSyncWorker csw = null;
            // The temp name, save name and sync worker are read from whichever of the two
            // task-info types the task carries. With any other type, csw stays null.
            if (Netask.TaskInfo is CoursewareDownloadTaskInfoDiff)
            {
                CoursewareDownloadTaskInfoDiff taskinfo = Netask.TaskInfo as CoursewareDownloadTaskInfoDiff;
                tempFilename = taskinfo.DiffTempFileName;
                saveFilename = taskinfo.DiffSaveFileName;
                csw = taskinfo.csw;
            }
            else if (Netask.TaskInfo is CoursewareDownloadTaskInfo)
            {
                CoursewareDownloadTaskInfo taskinfo = Netask.TaskInfo as CoursewareDownloadTaskInfo;
                tempFilename = taskinfo.DiffTempFileName;
                saveFilename = taskinfo.DiffSaveFileName;
                csw = taskinfo.csw;
            }
            // Asks the server to delete its temporary difference file, identified by the temp name
            // and the user's session and platform codes.
            DeleteDifferenceFileClass del_Obj = new DeleteDifferenceFileClass();
            del_Obj.newFilePath = tempFilename;
            del_Obj.platformCode = App.User.PlatformCode;
            del_Obj.userSessionId = App.User.USessionId;
            del_Obj.loginPlatformCode = App.User.LoginPlatformCode;
            string json_del_Obj = JsonHelper.Serialize(del_Obj, false);
            string json_del_Result = Quanevel.Common.Network.HttpHelperEx.HttpPostNew(AppConfig.DeleteServerTempUrl, json_del_Obj, 0, "application/json;charset=utf-8");
            // The response has to be a JSON object with a "result" member; the indexer returns
            // null otherwise and ToString then throws.
            Newtonsoft.Json.Linq.JObject json_del = (Newtonsoft.Json.Linq.JObject)JsonConvert.DeserializeObject(json_del_Result);
            string itemCountString_del = json_del["result"].ToString();

            // Applies the downloaded difference in saveFilename to produce a rebuilt package. The
            // record is updated, and the rebuilt file is copied over the local file on the copy
            // thread, only when a path comes back.
            string dstMetadataFile = csw.UpdateCourseware(saveFilename);
            if (!string.IsNullOrEmpty(dstMetadataFile))
            {
                LocalRes.Md5 = Res.Md5;
                LocalRes.UploadTime = CoursewareManager.Instance.GetCoursewareCreateTime(Res.Id).ToString();
                CoursewareManager.Instance.UpdateLocalCourseware(LocalRes);
                this.CopyFileState.ExcuteCopyThread(dstMetadataFile, LocalRes.FileFullPath);
            }
            // The empty action does nothing. Invoke only blocks until the UI thread has run it.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
            }), new object[0]);
        }

        /// <summary>
        /// Load-side completion handler. It detaches itself and the other handlers, then stamps
        /// LocalRes with the server Md5 and creation time.
        /// </summary>
        private void DifferenceDownloadCompleteHandlerLoad(INetTask Netask)
        {
            if (Netask != null)
            {
                Netask.Canceled -= DownloadDifferenceNetTaskCanceled;
                Netask.Completed -= DifferenceDownloadCompleteHandlerLoad;
                Netask.ProgressChanged -= DownloadNetTask_ProgressChanged;
                Netask.StateChanged -= DownloadNetTask_StateChanged;
                Netask.NetError -= SyncNetTask_NetError;
                Netask.CourseExchanged -= DownloadNetTask_CourseExchanged;
            }
            try
            {
                LocalRes.Md5 = Res.Md5;
                LocalRes.UploadTime = CoursewareManager.Instance.GetCoursewareCreateTime(Res.Id).ToString();
                CoursewareManager.Instance.UpdateLocalCourseware(LocalRes);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; the handler continues to the dispatcher
                // call.
                Log.Error(ex.Message);
            }
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
            }), new object[0]);
        }

        /// <summary>
        /// Queues an upload of the package at eduPath. A courseware with an empty Id is built from
        /// the file name, the chapter and the user.
        /// </summary>
        public void ActionToCreateCourseware(string eduPath, TeachingChapter selectedChapter, LocalCourseware localRes)
        {
            var finalPath = eduPath;
            var eduName = System.IO.Path.GetFileNameWithoutExtension(finalPath);
            var courseware = new Courseware()
            {
                Id = string.Empty,
                AreaId = App.User.AreaId,
                Title = eduName.Trim(),
                ChapterId = selectedChapter.ChapterId,
                ChapterName = selectedChapter.ObjectName,
                CreatorName = App.User.RealName,
                Intro = eduName,
                OrgId = App.User.OrgId,
                OrgName = App.User.OrgName,
                SectionId = selectedChapter.SectionId,
                SubjectId = selectedChapter.SubjectId,
                SectionName = selectedChapter.SectionName,
                SubjectName = selectedChapter.SubjectName,
                TextbookId = selectedChapter.TextbookId,
                TextbookName = selectedChapter.TextbookName
            };

            Courseware res = null;

            try
            {
                // The freshly built courseware is used only for a file that exists only locally;
                // otherwise the existing Res is uploaded.
                if (ResFileState == ResFileState.Local)
                {
                    res = courseware;
                }
                else
                {
                    res = Res;
                }
                var info = new CoursewareAddOrEditTaskInfo().Create(finalPath, res, localRes, App.User, selectedChapter, false);
                if (coursetype == CourseTypeStatus.ppt)
                {
                    // Contains matches "ppt" anywhere in the full path and is case-sensitive. A
                    // path such as C:\ppt\lesson.edux takes this branch as well.
                    if (LocalRes.FileFullPath.Contains("ppt"))
                    {
                        info.PPTMD5 = SerializableHelper.GetMD5HashFromFile(LocalRes.FileFullPath);
                        info.coursetype = System.IO.Path.GetExtension(localRes.FileFullPath);
                    }
                    else
                    {
                        var dir = Path.GetDirectoryName(LocalRes.FileFullPath);
                        // The recursive search takes the first match; an empty result makes
                        // pptpath[0] throw, and the exception is logged below. The "*.ppt" pattern
                        // also matches ".pptx" files, because a three-character extension pattern
                        // matches longer extensions.
                        var pptpath = Directory.GetFiles(dir, "*.ppt", SearchOption.AllDirectories);
                        info.PPTMD5 = SerializableHelper.GetMD5HashFromFile(pptpath[0]);
                        info.coursetype = System.IO.Path.GetExtension(pptpath[0]);
                        // Removes any pending upload task keyed by the bare Res.Id before the new
                        // upload is added.
                        TransportManager<Uploader, UploadManager>.Instance.RemoveTask(Res.Id);
                    }
                }
                else
                {
                    info.coursetype = "edux";
                }

                if (this.ResFileState == ResFileState.Local)
                {
                    // Local-only files set IsDeleteTemp on the task info.
                    info.IsDeleteTemp = true;
                }

                this.SyncNetTask = TransportService.AddToUpload(info);
                // Removing before adding keeps SyncNetTaskCompleted attached once on this task.
                this.SyncNetTask.Completed -= SyncNetTaskCompleted;
                this.SyncNetTask.Completed += SyncNetTaskCompleted;
                this.SyncNetTask.Canceled += SyncNetTaskCanceled;
                this.SyncNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
                this.SyncNetTask.StateChanged += DownloadNetTask_StateChanged;
                this.SyncNetTask.NetError += SyncNetTask_NetError;
                this.ProgressValue = 0;
                this.ProgressState = TaskState.Downdowning;
                this.ResSyncState = Models.ResSyncState.UpLoading;
                this.ProgressType = ProgressBarWithButton.ProgressType.Bar_Value_Button;
            }
            catch (Exception ex)
            {
                Log.Error("上传课件出错", ex);
            }
        }

        /// <summary>
        /// Returns true only when the courseware is not being copied and no download, edit or sync
        /// is in progress, TempEditing included. Otherwise it shows the first matching reason and
        /// returns false. The copy check runs first, so its message wins when several conditions
        /// hold.
        /// </summary>
        public bool CheckResSyncState()
        {
            if (Parent.CheckCourseIsCopying(this.Res.Id))
            {
                ShowSbErooInfo(BusyPromptControl.BusyPromptState.CustomErro, "课件正在压缩...，请稍后");
            }
            else if (ResSyncState == Models.ResSyncState.Downdowning)
            {
                Msg.ShowInfo("有课件正在下载，请稍后再重试");
            }
            else
                if (ResSyncState == Models.ResSyncState.Editing || TempEditing)
                {
                    Msg.ShowInfo("有课件正在编辑，请关闭后再重试");
                }
                else
                    if (ResSyncState == Models.ResSyncState.Syncing)
                    {
                        Msg.ShowInfo("有课件正在同步，请稍后再重试");
                    }
                    else
                    {
                        return true;
                    }
            return false;
        }
        /// <summary>
        /// Resumes the task that matches ResSyncState. Downloads and exports use DownloadNetTask,
        /// TeacherDoc uses ResSyncNetTask, and every other state uses SyncNetTask. A missing task
        /// is ignored.
        /// </summary>
        protected override void SyncStart()
        {
            if (ResSyncState == ResSyncState.Downdowning || ResSyncState == ResSyncState.Export)
            {
                if (this.DownloadNetTask != null)
                {
                    this.DownloadNetTask.Start();
                }
            }
            else if (ResSyncState == ResSyncState.TeacherDoc)
            {
                if (this.ResSyncNetTask != null)
                {
                    this.ResSyncNetTask.Start();
                }
            }
            else
            {
                if (this.SyncNetTask != null)
                {
                    this.SyncNetTask.Start();
                }
            }
        }
        protected override void SyncPause()
        {
            // Unlike SyncStart, Export is not routed to DownloadNetTask here, so in the Export
            // state the pause goes to SyncNetTask.
            if (ResSyncState == ResSyncState.Downdowning)
            {
                if (this.DownloadNetTask != null)
                {
                    this.DownloadNetTask.Pause();
                }
            }
            else if (ResSyncState == ResSyncState.TeacherDoc)
            {
                if (this.ResSyncNetTask != null)
                {
                    this.ResSyncNetTask.Pause();
                }
            }
            else
            {
                if (this.SyncNetTask != null)
                {
                    this.SyncNetTask.Pause();
                }
            }
        }
        protected override void SyncCancel()
        {
            // For downloads and uploads, the task is cancelled if present; otherwise CancerState
            // runs. The field is then cleared so a later start or pause finds no task. In the
            // TeacherDoc case, ResSyncNetTask is cancelled but kept in its field.
            if (ResSyncState == ResSyncState.Downdowning)
            {
                if (this.DownloadNetTask != null)
                {
                    this.DownloadNetTask.Cancel();
                }
                else
                {
                    this.CancerState();
                }
                this.DownloadNetTask = null;
            }
            else if (ResSyncState == ResSyncState.TeacherDoc)
            {
                if (this.ResSyncNetTask != null)
                {
                    this.ResSyncNetTask.Cancel();
                }
            }
            else
            {
                if (this.SyncNetTask != null)
                {
                    this.SyncNetTask.Cancel();
                }
                else
                {
                    this.CancerState();
                }
                this.SyncNetTask = null;
            }
        }

    }
}
