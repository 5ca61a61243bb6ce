/*
 * Drives one courseware item in the list: it shows the item's transfer progress, its menu choices
 * and its copy and export results. The constructor looks up unfinished transfer tasks in
 * TransportService using keys built from the item's Id. Plain Id keys are used for full transfers,
 * and keys with "DiffUP", "DiffDown", "DiffDown1" or "DiffDown2" appended are used for
 * differential ones. The constructor then subscribes handlers that move task events onto the UI
 * dispatcher and update ResSyncState, ProgressValue, ProgressState and ProgressTextType. Some
 * LoadDiff methods poll Parent.CourseManagerState on a background thread before they attach to a
 * second-stage task. The CopyFileState callbacks finish a copy: they build a thumbnail, write or
 * update the local record and refresh the parent list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.Modules.PreResource.InnerView;
using System.Collections.ObjectModel;
using TeacherAssistant.Models;
using Quanevel.Common.Utility.Commands;
using System.Windows.Input;
using System.Windows;
using TeacherAssistant.Controls;
using BusyPromptControl = TeacherAssistant.Controls.BusyPromptControl;
using System.Threading;
using Quanevel.Common.NetTask;
using TeacherAssistant.Models.Beike;
using Quanevel.Common.Utility.Logger;
using Quanevel.Common.Controls;
using TeacherAssistant.Services;
using System.IO;
using System.Data.SqlClient;
using TeacherAssistant.Beike.View;
using TeacherAssistant.Core;
using Quanevel.Common.Events;
using System.Windows.Threading;
using System.Collections.Concurrent;
using ICSharpCode.SharpZipLib.Zip;
using Quanevel.Common.Utility;
using Xceed.Wpf.Toolkit;
using System.Security;
using TeacherAssistant.Controls.ProgressBarWithButton;

namespace TeacherAssistant.Modules.Beike
{
    public partial class CoursewareModel : TransportViewModel
    {
        private bool _IsTipsHitTest = true;

        private BusyPromptControl.BusyPromptState _BusyPromptState = BusyPromptControl.BusyPromptState.Nomal;

        #region 云课件refresh
        private Visibility _busyPrompyVis = Visibility.Collapsed;
        #endregion

        /// <summary>
        /// Sets which context-menu entries are visible from Res and ResFileState. When Res is null
        /// it returns early and leaves the previous visibilities in place. For example, IsShare
        /// "0", Source "0", a non-null Timestamp and a non-local state show Cbx_Share. A Source
        /// other than "0" shows Cbx_CancelCollect.
        /// </summary>
        private void InitCbxOpend()
        {
            if (Res == null)
                return;
            // 新建预习
            Cbx_NewPreLearning.IsVisibile =  ResFileState == ResFileState.Same ? Visibility.Collapsed : Visibility.Visible;
            // 公开
            Cbx_Share.IsVisibile = (Res.IsShare != "1" && Res.Source == "0" && Res.Timestamp != null) ? Visibility.Visible : Visibility.Collapsed; ;
            // This runs after Cbx_Share is computed on purpose, so local-only states hide sharing
            // whatever the Res flags say. If it were moved above that assignment, the assignment
            // would overwrite it.
            if (ResFileState == ResFileState.Local || ResFileState == ResFileState.LocalNew)
            {
                Cbx_Share.IsVisibile = Visibility.Collapsed;
            }
            // 取消公开
            Cbx_CancelShare.IsVisibile = (Res.IsShared && Res.Source == "0") ? Visibility.Visible : Visibility.Collapsed;
            // 取消收藏
            Cbx_CancelCollect.IsVisibile = Res.Source != "0" ? Visibility.Visible : Visibility.Collapsed;
        }
        private ObservableCollection<CbxMainItem> _cbxSource = new ObservableCollection<CbxMainItem>();
        private bool _isCbxOpen = false;

        #region 命令
        /// <summary>
        /// 预览的命令
        /// </summary>
        public DelegateCommand<string> PreviewCommand { get; private set; }
        /// <summary>
        /// 同步的命令
        /// </summary>
        public DelegateCommand SyncCommand { get; private set; }
        /// <summary>
        /// 演示的命令
        /// </summary>
        public DelegateCommand DemoCommand { get; private set; }
        /// <summary>
        /// 公开的命令
        /// </summary>
        public DelegateCommand ShareCommand { get; private set; }
        /// <summary>
        /// 移动命令
        /// </summary>
        public DelegateCommand MoveCommand { get; private set; }
        /// <summary>
        /// 删除的命令
        /// </summary>
        public DelegateCommand DeleteCommand { get; private set; }
        /// <summary>
        /// 新建预习
        /// </summary>
        public DelegateCommand NewPreLearningCommand { get; private set; }

        /// <summary>
        /// 修课件名字
        /// </summary>
        public DelegateCommand UpdateTitleCommand { get; private set; }

        public ICommand ImageLoadCommand { get; private set; }
        public object ImageControl { get; private set; }

        /// <summary>
        /// Reads Res.Id on every access, so Res must be set before Id is used. Every
        /// TransportService key in this class starts with this value.
        /// </summary>
        protected string Id
        {
            get { return Res.Id; }
        }

        public CoursewareModel(Courseware res, MyCoursewareViewListModel parent)
        {
            // Parent and Res are assigned first because the GetDownloader call below reads Id, and
            // Id reads Res.
            Parent = parent;
            Res = res;
            DownloadNetTask = TransportService.GetDownloader(Id);

            // Starts from Default so the item shows no transfer when no unfinished task is found,
            // unless LoadDiffDownStateNew or LoadDiffUpStateNew change it.
            ResSyncState = ResSyncState.Default;
            // Handlers attach only to a full download that has not finished. A finished or missing
            // task sends control to the differential download lookup instead.
            if (DownloadNetTask != null && DownloadNetTask.State != TaskState.Finished)
            {
                DownloadNetTask.Completed += DownloadNetTaskCompleted;
                DownloadNetTask.Canceled += DownloadNetTaskCanceled;
                DownloadNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
                DownloadNetTask.StateChanged += DownloadNetTask_StateChanged;

                // The Tag picks the messages. Tag "0" uses the export texts and the Export state.
                // Tags "1" and "2", any other value and a null Tag all get the same download texts
                // and the Downdowning state.
                if (DownloadNetTask.Tag != null)
                {
                    if (DownloadNetTask.Tag.ToString() == "0")
                    {
                        NormalText = "本地无此课件，正在导出云端课件...";
                        OkText = "课件导出成功！";
                        ResSyncState = ResSyncState.Export;
                    }
                    else if (DownloadNetTask.Tag.ToString() == "1" || DownloadNetTask.Tag.ToString() == "2")
                    {
                        NormalText = "云端课件下载中，请稍候...";
                        OkText = "课件下载成功！";
                        ResSyncState = ResSyncState.Downdowning;
                    }
                    else
                    {
                        NormalText = "云端课件下载中，请稍候...";
                        OkText = "课件下载成功！";
                        ResSyncState = ResSyncState.Downdowning;
                    }

                }
                else
                {
                    NormalText = "云端课件下载中，请稍候...";
                    OkText = "课件下载成功！";
                    ResSyncState = ResSyncState.Downdowning;
                }

                // Copies the task's current progress and state, because the events subscribed
                // above report only later changes.
                ProgressValue = DownloadNetTask.Progress;
                ProgressState = DownloadNetTask.State;
            }
            else
            {
                LoadDiffDownStateNew();
            }

            //传阅增量修改
            SyncNetTask = TransportService.GetUploader(Id);
            // The upload check runs after the download check. When both tasks are active, this
            // branch's UpLoading state and progress overwrite the values the download branch set.
            if (SyncNetTask != null && SyncNetTask.State != TaskState.Finished)
            {
                ProgressValue = SyncNetTask.Progress;
                // A full upload found at construction completes through SyncNetTaskCompletedLoad.
                // The error fallbacks in LoadDiffUpState use SyncNetTaskCompleted instead.
                SyncNetTask.Completed += SyncNetTaskCompletedLoad;
                SyncNetTask.Canceled += SyncNetTaskCanceled;
                // Downloads and uploads share these progress and state handlers. The handlers tell
                // the two apart by checking whether the task is a Downloader or an Uploader.
                SyncNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
                SyncNetTask.StateChanged += DownloadNetTask_StateChanged;

                ResSyncState = ResSyncState.UpLoading;
                ProgressValue = SyncNetTask.Progress;
                ProgressState = SyncNetTask.State;
            }
            else
            {
                // Only when no unfinished full upload exists does the differential upload get a
                // chance to attach.
                LoadDiffUpStateNew();
            }


            // Keeps whatever object the view passes as the command parameter, so later code can
            // reach the loaded image element through ImageControl.
            ImageLoadCommand = new DelegateCommand<Object>((o) => { ImageControl = o; });
            SyncCommand = new DelegateCommand(Sync);

            ShareCommand = new DelegateCommand(Share);
            MoveCommand = new DelegateCommand(Move);
            DeleteCommand = new DelegateCommand(Delete);
            PreviewCommand = new DelegateCommand<string>(Preview);
            UpdateTitleCommand = new DelegateCommand(UpdateTitle);
            NewPreLearningCommand = new DelegateCommand(() => { NewPreLearning(); });
            InitCbxSource();
            CheckEditing();
            OnRaisePropertyChanged();

            // Copy progress is multiplied by 100 before it is shown, so a CopyProgress of 0.35
            // becomes a ProgressValue of 35.
            CopyFileState = new Quanevel.Common.NetTask.CopyFile.CopyFileInfo();
            CopyFileState.CopyFile = () =>
            {
                ProgressValue = CopyFileState.CopyProgress * 100;
            };
            // Dispatcher.Invoke blocks the calling thread until Parent.QueryData has run on the UI
            // thread.
            CopyFileState.RefreshData = () =>
            {
                Application.Current.Dispatcher.Invoke(new Action(() => this.Parent.QueryData()));
            };
            // On a copy error this clears the parent's copy flag for this Id, returns the item to
            // Default and shows the export-failure prompt.
            CopyFileState.ErrorEvent = () =>
            {
                Parent.SetCourseCopyStatus(Res.Id, false);
                ResSyncState = ResSyncState.Default;
                ShowSbErooInfo(BusyPromptControl.BusyPromptState.CustomErro, "课件导出失败,请稍后再试!");
            };

            // Runs when the copy has finished. In export mode it drops this model from the manager
            // cache and restores the default progress. The return inside the try also skips the
            // RefreshData call at the end.
            CopyFileState.CopyFileComplete = () =>
            {
                try
                {
                    if (IsFileExport)
                    {
                        if (CoursewareManager.Instance.CoursewareModelsCache.Contains(this))
                        {
                            CoursewareManager.Instance.CoursewareModelsCache.Remove(this);
                        }

                        RecoverCourseDefault();
                        IsFileExport = false;
                        return;
                    }

                    string tempPath = string.Format(@"Users\{0}\Courseware\{1}", App.User.UserId, Res.Id);
                    string distalFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, tempPath);

                    if (!Directory.Exists(distalFolder) || CloseCopyFileComplete)
                    {
                        return;
                    }
                    //生成课件封面

                    string thumbnailId = string.Empty;
                    // Only edux and ppt items get a thumbnail. For any other type thumbnailId
                    // stays empty.
                    if (coursetype == CourseTypeStatus.edux)
                    {
                        thumbnailId = CreateThumbnailId();
                    }
                    else if (coursetype == CourseTypeStatus.ppt)
                    {
                        // Prefers Res.LocalPath and falls back to LocalRes.FileFullPath when
                        // LocalPath is null or empty.
                        string tempFilePath = string.IsNullOrEmpty(Res.LocalPath) ? LocalRes.FileFullPath : Res.LocalPath;
                        // Holding objLock means PPT thumbnail creation never runs at the same time
                        // as any other code holding objLock.
                        lock (objLock)
                        {
                            thumbnailId = CreatePPTThumbnail(tempFilePath, false);
                        }
                    }
                    // While uploading, a fresh LocalCourseware record is built with IsUploading
                    // "1" and the local time formatted as "yyyy-MM-dd HH:mm:ss". It replaces
                    // whatever LocalRes held before.
                    if (IsUpLoading)
                    {
                        LocalRes = new LocalCourseware()
                        {
                            Id = Res.Id,
                            FilePath = Res.LocalPath,
                            Md5 = Res.Md5,
                            ChapterId = Res.ChapterId,
                            TextbookId = Res.TextbookId,
                            UserId = App.User.UserId,
                            UploadTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                            LoginPlantFormCode = App.User.PlatformData.LoginPlantFormCode,
                            IsUploading = "1"
                        };
                        // ThumbnailPath is set only when a thumbnail was produced. Otherwise the
                        // record keeps its default.
                        if (!string.IsNullOrEmpty(thumbnailId))
                        {
                            LocalRes.ThumbnailPath = Path.Combine(thumbnailId,"Thumbnail.jpg");
                        }

                        // Upserts the record: it updates when a local entry for this user, Id and
                        // platform exists, and inserts otherwise.
                        bool isExixtCourse = CoursewareManager.Instance.ExistLocalRes(App.User.UserId, LocalRes.Id, App.User.LoginPlatformCode);

                        if (isExixtCourse)
                        {
                            CoursewareManager.Instance.UpdateLocalCourseware(LocalRes);
                        }
                        else
                        {
                            CoursewareManager.Instance.InsertLocalCourseware(LocalRes);
                        }

                    }
                    else
                    {
                        // With an empty thumbnailId, Path.Combine returns just "Thumbnail.jpg".
                        Res.ThumbnailId = Path.Combine(thumbnailId, "Thumbnail.jpg");
                    }
                }
                catch (Exception ex)
                {
                    // After an exception, the parent list is queried here and then again through
                    // RefreshData below, because control falls through the catch to the final
                    // Invoke.
                    Logger.Log.Error(ex.ToString());
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        Msg.ShowInfo("你导入的不是标准课件文件");
                        Parent.QueryData();
                    }));
                }
                // Reached after the thumbnail and record steps, whether they succeeded or were
                // caught. The early returns above never reach it.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    CopyFileState.RefreshData();
                }));
            };
        }


        private string _dstMetadataFile = null;
        private string _tempFileName = null;
        private string _matchResultFile = null;

        private string SourcePath = null;
        private string TempPath = null;
        private string PathTxt = null;
        private string NewFilePath = null;
        private EduxPreviewSecondaryWindowForMy eduxPreviewWindow = null;
        /// <summary>
        /// Set by callers before a copy so that CopyFileComplete takes the export branch. That
        /// branch clears it again.
        /// </summary>
        public bool IsFileExport = false;
        public string ExportFilePath = string.Empty;
        #endregion

        private Downloader DownloadCoursewareManiFestTask = null;

        /// <summary>
        /// Uses a synchronous Invoke so a worker thread can call it. It marks the transfer finished
        /// at 100, returns the state to Default and clears the parent's copy flag for this Id.
        /// </summary>
        public void RecoverCourseDefault()
        {
            
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ProgressValue = 100;
                ProgressState = TaskState.Finished;
                ResSyncState = ResSyncState.Default;
                Parent.SetCourseCopyStatus(Res.Id, false);
            }));
        }
        /// <summary>
        /// Attaches to a two-stage differential upload. The first stage is a Downloader under
        /// Id+"DiffUP" and the second is an Uploader under the same key. If the first stage is
        /// still running, a background thread polls Parent.CourseManagerState until that stage
        /// stops working.
        /// </summary>
        public void LoadDiffUpState()
        {
            // 增量同步课件内容:
            //  1. 当发起同步的时候,该课件已经增量同步结束(已经结束的同步需要)
            //  2. 该课件同步过程没有结束,重新加载界面的时候
            Downloader taskdiffup1 = TransportService.GetDownloader(Id + "DiffUP");
            SyncNetTask = TransportService.GetUploader(Id + "DiffUP");
            // The sync counts as active when the first stage is neither finished nor failed, or
            // when the upload stage has not finished.
            if ((taskdiffup1 != null && taskdiffup1.State != TaskState.Finished && taskdiffup1.State != TaskState.Failed) ||
               (SyncNetTask != null && SyncNetTask.State != TaskState.Finished))
            {
                if (taskdiffup1 != null && taskdiffup1.State == TaskState.Running)
                {
                    ResSyncState = ResSyncState.UpLoading;
                    Thread thread = new Thread(() =>
                {
                    bool isRunning = true;
                    SyncWorkerState state = SyncWorkerState.Working;
                    while (isRunning)
                    {
                        // Polls once a second. The loop ends only when the parent's worker state
                        // for this key leaves Working.
                        Thread.Sleep(1000);
                        state = this.Parent.CourseManagerState[Id + "DiffUP"].State;
                        if (state != SyncWorkerState.Working)
                        {
                            isRunning = false;
                        }
                    }
                    // End means the first stage succeeded, so the DiffUP uploader is attached on
                    // the UI thread. The state is re-checked there because the task may have
                    // finished in the meantime.
                    if (state == SyncWorkerState.End)
                    {
                        SyncNetTask = TransportService.GetUploader(Id + "DiffUP");
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (SyncNetTask != null && SyncNetTask.State != TaskState.Finished)
                            {
                                ResSyncState = ResSyncState.UpLoading;
                                ProgressState = SyncNetTask.State;
                                ProgressValue = SyncNetTask.Progress;

                                SyncNetTask.Completed += DifferenceSyncUploadCompleteHandler;
                                SyncNetTask.Canceled += SyncNetTaskCanceled;
                                SyncNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
                                SyncNetTask.StateChanged += DownloadNetTask_StateChanged;
                            }
                        }));
                    }
                    else if (state == SyncWorkerState.Error)
                    {
                        // Error falls back to the full upload under the plain Id, using the same
                        // handlers as a normal sync.
                        SyncNetTask = TransportService.GetUploader(Id);
                        if (SyncNetTask != null && SyncNetTask.State != TaskState.Finished)
                        {
                            ProgressValue = SyncNetTask.Progress;

                            SyncNetTask.Completed += SyncNetTaskCompleted;
                            SyncNetTask.Canceled += SyncNetTaskCanceled;
                            SyncNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
                            SyncNetTask.StateChanged += DownloadNetTask_StateChanged;

                            ResSyncState = ResSyncState.UpLoading;
                            ProgressValue = SyncNetTask.Progress;
                            ProgressState = SyncNetTask.State;
                        }
                    }
                }); thread.Start();
                }
                else if (taskdiffup1 == null || taskdiffup1.State == TaskState.Finished)
                {
                    SyncNetTask = TransportService.GetUploader(Id + "DiffUP");
                    if (SyncNetTask != null)
                    {
                        ResSyncState = ResSyncState.UpLoading;
                        ProgressState = SyncNetTask.State;
                        ProgressValue = SyncNetTask.Progress;

                        SyncNetTask.Completed += DifferenceSyncUploadCompleteHandler;
                        // Removing the handler before adding it keeps this model at one
                        // SyncNetTaskCanceled subscription on the task, even if this branch runs
                        // twice.
                        SyncNetTask.Canceled -= SyncNetTaskCanceled;
                        SyncNetTask.Canceled += SyncNetTaskCanceled;
                        SyncNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
                        SyncNetTask.StateChanged += DownloadNetTask_StateChanged;
                    }
                }
                
            }
            else
            {
                // No task is active in TransportService, but the parent still reports the worker
                // as Working, so this waits the same way as the running branch.
                if (Parent.CourseManagerState.ContainsKey(Id + "DiffUP") && this.Parent.CourseManagerState[Id + "DiffUP"].State == SyncWorkerState.Working)
                {
                    ResSyncState = ResSyncState.UpLoading;
                    Thread thread = new Thread(() =>
                {
                    bool isRunning = true;
                    SyncWorkerState state = SyncWorkerState.Working;
                    while (isRunning)
                    {
                        Thread.Sleep(1000);
                        state = this.Parent.CourseManagerState[Id + "DiffUP"].State;
                        if (state != SyncWorkerState.Working)
                        {
                            isRunning = false;
                        }
                    }
                    if (state == SyncWorkerState.End)
                    {
                        SyncNetTask = TransportService.GetUploader(Id + "DiffUP");
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (SyncNetTask != null && SyncNetTask.State != TaskState.Finished)
                            {
                                ResSyncState = ResSyncState.UpLoading;
                                ProgressState = SyncNetTask.State;
                                ProgressValue = SyncNetTask.Progress;

                                SyncNetTask.Completed += DifferenceSyncUploadCompleteHandler;
                                SyncNetTask.Canceled += SyncNetTaskCanceled;
                                SyncNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
                                SyncNetTask.StateChanged += DownloadNetTask_StateChanged;
                            }
                        }));
                    }
                    else if (state == SyncWorkerState.Error)
                    {
                        SyncNetTask = TransportService.GetUploader(Id);
                        if (SyncNetTask != null && SyncNetTask.State != TaskState.Finished)
                        {
                            ProgressValue = SyncNetTask.Progress;

                            SyncNetTask.Completed += SyncNetTaskCompleted;
                            SyncNetTask.Canceled += SyncNetTaskCanceled;
                            SyncNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
                            SyncNetTask.StateChanged += DownloadNetTask_StateChanged;

                            ResSyncState = ResSyncState.UpLoading;
                            ProgressValue = SyncNetTask.Progress;
                            ProgressState = SyncNetTask.State;
                        }
                    }
                }); thread.Start();
                }

            }
        }
        /// <summary>
        /// 传阅同步上传
        /// </summary>
        public void LoadDiffUpStateNew()
        {
            SyncNetTask = TransportService.GetUploader(Id + "DiffUP");
            if (SyncNetTask != null && SyncNetTask.State != TaskState.Finished)
            {
                ProgressValue = SyncNetTask.Progress;
                ResSyncState = ResSyncState.UpLoading;
                ProgressState = SyncNetTask.State;

                ProgressTextType = ProgressTextType.Upload;
                SyncNetTask.Completed += DifferenceSyncUploadCompleteHandler;
                SyncNetTask.CourseExchanged += SyncNetTask_CourseExchanged;

                SyncNetTask.Canceled += SyncNetTaskCanceled;
                SyncNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
                SyncNetTask.StateChanged += DownloadNetTask_StateChangedDiffUP;
                SyncNetTask.NetError += SyncNetTask_NetError;


            }
        }

        /// <summary>
        /// Differential download in two stages: DiffDown1 must finish before DiffDown2 starts. If
        /// DiffDown1 fails, control falls back to the full download under the plain Id.
        /// </summary>
        public void LoadDiffDownState()
        {
            //增量下载时先保证manFest下载成功
            Downloader DownloadNetTask1 = TransportService.GetDownloader(Id + "DiffDown1");
            Downloader DownloadNetTask2 = TransportService.GetDownloader(Id + "DiffDown2");
            if ((DownloadNetTask1 != null && DownloadNetTask1.State != TaskState.Finished && DownloadNetTask1.State != TaskState.Failed) ||
                (DownloadNetTask2 != null && DownloadNetTask2.State != TaskState.Finished))
            {
                // While stage one runs, the UI already shows a running download bar so the item
                // does not look idle during the wait.
                if (DownloadNetTask1 != null && DownloadNetTask1.State == TaskState.Running)
                {
                    ResSyncState = ResSyncState.Downdowning;
                    ProgressType = ProgressType.Bar_Value_Button;
                        ProgressTextType = ProgressTextType.DownLoad;
                    ProgressState = TaskState.Running;
                    Thread thread = new Thread(() =>
                {
                    bool isRunning = true;
                    SyncWorkerState state = SyncWorkerState.Working;
                    while (isRunning)
                    {
                        Thread.Sleep(1000);
                        state = this.Parent.CourseManagerState[Id + "DiffDown1"].State;
                        if (state != SyncWorkerState.Working)
                        {
                            isRunning = false;
                        }
                    }
                    // Once stage one ends, stage two is fetched and wired on the UI thread, so the
                    // handlers and bound properties change on the dispatcher.
                    if (state == SyncWorkerState.End)
                    {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                                DownloadNetTask = TransportService.GetDownloader(Id + "DiffDown2");
                                if (DownloadNetTask != null)
                                {
                                    DownloadNetTask.Completed += DifferenceDownloadCompleteHandlerLoad;
                                    DownloadNetTask.Canceled += DownloadDifferenceNetTaskCanceled;
                                    DownloadNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
                                    DownloadNetTask.StateChanged += DownloadNetTask_StateChanged;

                                    ResSyncState = ResSyncState.Downdowning;
                                    ProgressType = ProgressType.Bar_Value_Button;
                                        ProgressTextType = ProgressTextType.DownLoad;
                                    ProgressValue = DownloadNetTask.Progress;
                                    ProgressState = DownloadNetTask.State;
                                }
                            }));
                    }
                    else if (state == SyncWorkerState.Error)
                    {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                                DownloadNetTask = TransportService.GetDownloader(Id);
                                if (DownloadNetTask != null && DownloadNetTask.State != TaskState.Finished)
                                {
                                    DownloadNetTask.Completed += DownloadNetTaskCompleted;
                                    DownloadNetTask.Canceled += DownloadNetTaskCanceled;
                                    DownloadNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
                                    DownloadNetTask.StateChanged += DownloadNetTask_StateChanged;

                                    ResSyncState = ResSyncState.Downdowning;
                                        ProgressType = ProgressType.Bar_Value_Button;
                                        ProgressTextType = ProgressTextType.DownLoad;
                                    ProgressValue = DownloadNetTask.Progress;
                                    ProgressState = DownloadNetTask.State;
                                }
                            }));
                    }
                });thread.Start();

                }
                else
                {
                    // Stage one is not running, which can mean it is absent or not yet started.
                    // The bar is shown as running before the DiffDown2 lookup, so the UI stays
                    // busy during the wait below.
                    ResSyncState = ResSyncState.Downdowning;
                    ProgressType = ProgressType.Bar_Value_Button;
                    ProgressTextType = ProgressTextType.DownLoad;
                    ProgressState = TaskState.Running;
                    DownloadNetTask = TransportService.GetDownloader(Id + "DiffDown2");
                    if (DownloadNetTask != null)
                    {
                        DownloadNetTask.Completed += DifferenceDownloadCompleteHandlerLoad;
                        DownloadNetTask.Canceled += DownloadDifferenceNetTaskCanceled;
                        DownloadNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
                        DownloadNetTask.StateChanged += DownloadNetTask_StateChanged;

                        ResSyncState = ResSyncState.Downdowning;
                        ProgressType = ProgressType.Bar_Value_Button;
                            ProgressTextType = ProgressTextType.DownLoad;
                        ProgressValue = DownloadNetTask.Progress;
                        ProgressState = DownloadNetTask.State;

                    }
                    else
                    {
                        // Waits for DiffDown2 to be registered. After the first one-second sleep,
                        // each null lookup raises count and sleeps again. The 61st null lookup
                        // pushes count to 61 and breaks, so the wait gives up after roughly 61
                        // seconds.
                        Thread thread = new Thread(() =>
                        {
                            int count = 0;
                            Thread.Sleep(1000);
                            DownloadNetTask = TransportService.GetDownloader(Id + "DiffDown2");

                            while(DownloadNetTask==null)
                            {
                                count++;
                                if(count > 60)
                                {
                                    break;
                                }
                                else
                                {
                                    Thread.Sleep(1000);
                                    DownloadNetTask = TransportService.GetDownloader(Id + "DiffDown2");
                                }
                               
                            }
                            // On timeout the bar is cleared by returning to Default and Finished,
                            // and no handlers are attached.
                            if(count>60)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    ResSyncState = ResSyncState.Default;
                                    ProgressState = TaskState.Finished;
                                }));
                            }
                            else
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                                    DownloadNetTask.Completed += DifferenceDownloadCompleteHandlerLoad;
                                    DownloadNetTask.Canceled += DownloadDifferenceNetTaskCanceled;
                                    DownloadNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
                                    DownloadNetTask.StateChanged += DownloadNetTask_StateChanged;

                                    ResSyncState = ResSyncState.Downdowning;
                                    ProgressType = ProgressType.Bar_Value_Button;
                                    ProgressTextType = ProgressTextType.DownLoad;
                                    ProgressValue = DownloadNetTask.Progress;
                                    ProgressState = DownloadNetTask.State;

                                }));
                            }
                            
                        });
                        thread.Start();
                    }
                }
              
            }
        }

        /// <summary>
        /// 传阅同步下载
        /// </summary>
        public void LoadDiffDownStateNew()
        {
            DownloadNetTask = TransportService.GetDownloader(Id + "DiffDown");
            if (DownloadNetTask != null && DownloadNetTask.State != TaskState.Finished)
            {
                DownloadNetTask.Completed -= DifferenceDownloadCompleteHandlerLoad;
                DownloadNetTask.Completed += DifferenceDownloadCompleteHandlerLoad;
                DownloadNetTask.Canceled += DownloadDifferenceNetTaskCanceled;
                DownloadNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
                DownloadNetTask.StateChanged += DownloadNetTask_StateChanged;
                DownloadNetTask.NetError += SyncNetTask_NetError;
                DownloadNetTask.CourseExchanged += DownloadNetTask_CourseExchanged;
                ResSyncState = ResSyncState.Downdowning;
                ProgressTextType = ProgressTextType.DownLoad;
                ProgressValue = DownloadNetTask.Progress;
                ProgressState = DownloadNetTask.State;
            }
        }

        #region



        /// <summary>
        /// Runs on the task's thread and blocks until the UI update is done. A Default state is
        /// switched to Downdowning whatever the task type. The text type changes to download only
        /// for a Downloader, and an upload keeps its current text type.
        /// </summary>
        private void DownloadNetTask_ProgressChanged(INetTask Netask, double progressNum)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ProgressValue = progressNum;
                if(ResSyncState==ResSyncState.Default)
                {
                    ResSyncState = ResSyncState.Downdowning;
                }
                
                if (Netask is Downloader)
                {
                    ProgressTextType = ProgressTextType.DownLoad;
                  
                }

            }));


        }

      
        /// <summary>
        /// Finished, Failed and Canceled all return the item to Default, and Paused maps to Paused.
        /// For other states ResSyncState is left as it is, while ProgressState always takes the new
        /// value.
        /// </summary>
        private void DownloadNetTask_StateChanged(INetTask arg1, TaskState arg2)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (arg2 == TaskState.Finished || arg2 == TaskState.Failed || arg2 == TaskState.Canceled)
                {
                    ResSyncState = ResSyncState.Default;
                }
                else if (arg2 == TaskState.Paused)
                {
                    ResSyncState = ResSyncState.Paused;
                }
                ProgressState = arg2;
                if (arg1 is Downloader)
                {
                    ProgressTextType = ProgressTextType.DownLoad;
                   
                }
                else if (arg1 is Uploader)
                {
                    ProgressTextType = ProgressTextType.Upload;
                  
                }

            }));
        }

        /// <summary>
        /// Same as the shared handler, but it has no Paused case. It also stops forcing the upload
        /// text type once CoverUploadFinish is set.
        /// </summary>
        private void DownloadNetTask_StateChangedDiffUP(INetTask arg1, TaskState arg2)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (arg2 == TaskState.Finished || arg2 == TaskState.Failed || arg2 == TaskState.Canceled)
                {
                    ResSyncState = ResSyncState.Default;
                }
                ProgressState = arg2;
                if (!CoverUploadFinish)
                {
                    ProgressTextType = ProgressTextType.Upload;
                }

            }));
        }

        #endregion


        /// <summary>
        /// CheckResSyncState gates the whole action. A cloud-only item is downloaded first when
        /// online, or the offline prompt is shown otherwise. A local item starts pre-learning
        /// directly from its file.
        /// </summary>
        private void NewPreLearning()
        {
            if (!CheckResSyncState()) { return; }

            if (ResFileState == ResFileState.Net)
            {
                if (App.IsOnline)
                {
                    DownloadForNewPreLearning();
                }
                else
                {
                    App.ShowUnOnlineSb();
                }
            }
            else
            {
                if (LocalRes!=null)
                {
                    // The chosen path goes into a static field on the classroom list model, and
                    // StartNewPreLearning below runs after it is set.
                    TeacherAssistant.Modules.Classroom.MyClassroomViewListModel.CoursewarePath = LocalRes.FileFullPath;
                    if (coursetype == CourseTypeStatus.ppt)
                    {
                        // The check matches "edux" anywhere in the path. When it matches, the
                        // first .ppt found anywhere under the item's folder is used. GetFiles
                        // returns an empty array when nothing matches, so file[0] requires at
                        // least one .ppt to be present.
                        if (LocalRes.FileFullPath.Contains("edux"))
                        {
                            string distalFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format(@"Users\{0}\Courseware\{1}", App.User.UserId, Res.Id));
                            string[] file = Directory.GetFiles(distalFolder, "*.ppt", SearchOption.AllDirectories);
                            TeacherAssistant.Modules.Classroom.MyClassroomViewListModel.CoursewarePath = file[0];
                        }
                    }
                   
                }
                


                // Clears the static dialog owner before it starts, then queues the classroom list
                // type for a refresh so the new pre-learning appears there.
                Classroom.MyClassroomViewListModel.ShowDialogOnwer = null;
                Classroom.MyClassroomViewListModel.StartNewPreLearning(Parent.SelectedChapter, null, true, false);
                RefreshManager.AddToRefresh(typeof(Classroom.MyClassroomViewListModel));
            }

        }
    }
}
