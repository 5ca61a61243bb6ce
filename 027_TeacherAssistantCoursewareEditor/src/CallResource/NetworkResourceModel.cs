/*
 * Holds one network resource entry for WPF binding and runs its download through a transfer task.
 * Most setters store a value and raise a change notification. ResSyncState, ProgressValue and the
 * task events feed ProgressType, ProgressState and the two visibility getters. AddDownLoad checks
 * that the save path stays under the temp PPTResources folder, then ActionToDownload queues the
 * task and attaches handlers that report progress and state on the dispatcher and detach
 * themselves on completion or cancel. DownStart, DownPause and DownCancel send the request to the
 * download task or to SyncNetTask, depending on ResSyncState.
 */
using System;
using System.Windows;
using Quanevel.Common.Utility.Commands;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.NetTask;
using TeacherAssistant.CoursewareEditor.CallResource;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.Model.CallResource
{
    public class NetworkResourceModel : NotifyBase
    {
        public string ResourceType { set; get; }

        private string _resourceName = string.Empty; 

        private string _resourceUri;
        /// <summary>
        /// Starts empty, so IsLink reads false until a value is set; IsLink still checks for null
        /// because the setter accepts null.
        /// </summary>
        private string _fileExt = "";

        private string _subFileExt = "";

        private string _fid;
        private string _h5Data;

        private string _fileSize;

        public Visibility RscRedPointVisibile { get; set; }

        public string ResourceUri
        {
            set
            {
                _resourceUri = value;

                this.RaisePropertyChanged<NetworkResourceModel, string>(r => r.ResourceUri);
            }

            get { return _resourceUri; }
        }

        /// <summary>
        /// 文件id
        /// </summary>
        public string Fid
        {
            set
            {
                _fid = value;

                this.RaisePropertyChanged<NetworkResourceModel, string>(r => r.Fid);
            }

            get { return _fid; }
        }
        /// <summary>
        /// H5资源文本
        /// </summary>
        public string H5Data
        {
            set
            {
                _h5Data = value;

                this.RaisePropertyChanged<NetworkResourceModel, string>(r => r.H5Data);
            }

            get { return _h5Data; }
        }

        public string FileSize
        {
            set
            {
                _fileSize = value;

                this.RaisePropertyChanged<NetworkResourceModel, string>(r => r.FileSize);
            }

            get { return _fileSize; }
        }
        /// <summary>
        /// 文件大小
        /// </summary>
        public long FileLength { set; get; }

        private CallResourcesType _callResourcesType;

        public CallResourcesType callResourcesType
        {
            set
            {
                _callResourcesType = value;

                this.RaisePropertyChanged<NetworkResourceModel, CallResourcesType>(r => r.callResourcesType);
            }

            get { return _callResourcesType; }
        }

        private bool _isMouseIn;

        public bool IsMouseIn
        {
            set
            {
                _isMouseIn = value;

                this.RaisePropertyChanged<NetworkResourceModel, bool>(r => r.IsMouseIn);
            }

            get { return _isMouseIn; }
        }

        
        public string ResourceName
        {
            set
            {
                _resourceName = value;

                this.RaisePropertyChanged<NetworkResourceModel, string>(r => r.ResourceName);
            }

            get { return _resourceName; }
        }

        public string ShowName { set; get; }

        private Uri _resourceIco;

        public Uri ResourceIco
        {
            set
            {
                _resourceIco = value;

                this.RaisePropertyChanged<NetworkResourceModel, Uri>(r => r.ResourceIco);
            }

            get { return _resourceIco; }
        }

        /// <summary>
        /// Takes the text after the last dot and lowercases it: "a/b.PNG" gives "png". If there is
        /// no dot, LastIndexOf returns -1, so Substring(0, Length) returns the whole string
        /// lowercased. Null or empty input gives "".
        /// </summary>
        private string getExtension(string uri)
        {
            if (!string.IsNullOrEmpty(uri))
            {
                return uri.Substring(uri.LastIndexOf('.') + 1,
                                     uri.Length - uri.LastIndexOf('.') - 1).ToLower();
            }
            return "";
        }

        public string ResourceId { set; get; }

        public int TotalCount { set; get; }
        public string ResourceDescrible { set; get; }

        public bool IsRsNameToolTipEnable { set; get; }

        public string CourseId { set; get; }

        public string showSpaceUrl { set; get; }
        /// <summary>
        /// 作者id
        /// </summary>
        public string UserId { set; get; }
        /// <summary>
        /// 题目（和sourceResId相对应）
        /// </summary>
        public string Title { set; get; }
        /// <summary>
        /// 作者姓名
        /// </summary>
        public string UserName { set; get; }

        public string ChapterId { set; get; }
        /// <summary>
        /// 资源被查看或使用的次数 （下载次数）
        /// </summary>
        public int ViewCount { set; get; }
        /// <summary>
        /// 收藏次数 
        /// </summary>
        public int CollectedCount { set; get; }
        /// <summary>
        /// 下载次数
        /// </summary>
        public int DownCount { set; get; }

        /// <summary>
        /// 文件类型
        /// </summary>
        public string FileExt
        {
            set
            {
                _fileExt = value;

                this.RaisePropertyChanged<NetworkResourceModel, string>(r => r.FileExt);
            }
            get { return _fileExt; }
        }

        public string SubFileExt
        {
            set {
                _subFileExt = value;

                this.RaisePropertyChanged<NetworkResourceModel, string>(r => r.SubFileExt);
            }
            get { return _subFileExt; }
        }
        /// <summary>
        /// 题目（和title相对应）
        /// </summary>
        public string SourceResId { set; get; }
        /// <summary>
        /// 资源包id
        /// </summary>
        public string SourcePackageId { set; get; }
        /// <summary>
        /// 作者姓名或组织名称
        /// </summary>
        public string AuthorName { set; get; }
        /// <summary>
        /// 创建者Id，平台Id
        /// </summary>
        public string CreatorId { set; get; }

        /// <summary>
        /// 创建者姓名
        /// </summary>
        public string CreatorName { set; get; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime { set; get; }

        public string ModifyTime { set; get; }
        /// <summary>
        /// 缩略图地址
        /// </summary>
        public string ThumbnailUrl { set; get; }
        /// <summary>
        /// 分类id
        /// </summary>
        public string ClassfiitonId { set; get; }
        /// <summary>
        /// 评分
        /// </summary>
        public double Score { set; get; }
        /// <summary>
        /// 评论数
        /// </summary>
        public int CommentCount { set; get; }
        /// <summary>
        /// 下载路径(一个文件)
        /// </summary>
        public string DownUrl { set; get; }
        /// <summary>
        /// 预览路径
        /// </summary>
        public string PreviewUrl { set; get; }
        /// <summary>
        /// 来源 学科网= 4  学友网= 5 
        /// </summary>
        public string Source { set; get; }

        /// <summary>
        /// True when Source is "4" and the user lacks the first authorization flag, or Source is
        /// "5" and the user lacks the second. It reads CommonData.User on every get and raises no
        /// change notification, so bindings only see a new value when they re-read.
        /// </summary>
        public bool NoXkwAuthor
        {
            get
            {
                if (!CommonData.User.HasXuekeWangAuthorized && Source == "4")
                {
                    return true;
                }
                if (!CommonData.User.HasXueyouWangAuthorized && Source == "5")
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The comparison ignores case, so "LINK" and "Link" both count; a null FileExt gives
        /// false.
        /// </summary>
        public bool IsLink
        {
            get { return this.FileExt != null && this.FileExt.ToLower() == "link";  }
        }

        /// <summary>
        /// Returns tip text for sources "4" and "5" whatever the authorization state, and an empty
        /// string otherwise, so callers decide whether to show it by checking NoXkwAuthor.
        /// </summary>
        public string NoAuthorTip
        {
            get
            {
                if (Source == "4")
                {
                    return "学科网资源未授权";
                }

                if (Source == "5")
                {
                    return "学友网资源未授权";
                }

                return "";
            }
        }
        /// <summary>
        /// 平台code
        /// </summary>
        public string PlatformCode { set; get; }
        /// <summary>
        /// 学科网ID
        /// </summary>
        public string LoginPlatformCode { set; get; }
        #region 进度条信息
        private ProgressType _ProgressType;
        public ProgressType ProgressType
        {
            get { return this._ProgressType; }
            set
            {
                _ProgressType = value;
                this.RaisePropertyChanged(r => r.ProgressType);
            }
        }

        private ResSyncState _ResSyncState;
        public ResSyncState ResSyncState
        {
            get { return this._ResSyncState; }
            set
            {
                _ResSyncState = value;

                // Any state other than Default shows the bar with value and buttons, and Default
                // shows nothing. ProgressValue reaching 100 later narrows this to Bar_Value.
                this.ProgressType = ProgressType.Bar_Value_Button;
                if (value == ResSyncState.Default)
                {
                    this.ProgressType = ProgressType.None;
                }

                // ProgressVis and VisProgressReverse have no setters and are computed from
                // ResSyncState, so they are raised here so that bindings re-read them.
                this.RaisePropertyChanged(r => r.ResSyncState);
                this.RaisePropertyChanged(r => r.ProgressVis);
                this.RaisePropertyChanged(r => r.VisProgressReverse);
            }
        }

        /// <summary>
        /// 正在下载或正在上传的任务
        /// </summary>
        private INetTask _SyncNetTask;

        public INetTask SyncNetTask 
        {
            get { return this._SyncNetTask; }
            set
            {
                _SyncNetTask = value;
                this.RaisePropertyChanged(r => r.SyncNetTask);
            }
        }


        private ProgressState _progressState;

        public ProgressState ProgressState
        {
            set
            {
                _progressState = value;

                this.RaisePropertyChanged(r => r.ProgressState);
            }

            get { return _progressState; }
        }


        private double _progressValue;

        public double ProgressValue
        {
            set
            {
                _progressValue = value;

                // This is an exact comparison, so only a value of exactly 100 switches the type;
                // 99.9 keeps Bar_Value_Button.
                if (_progressValue == 100)
                {
                    this.ProgressType = ProgressType.Bar_Value;
                }

                this.RaisePropertyChanged(r => r.ProgressValue);
            }

            get { return _progressValue; }
        }


        public Visibility ProgressVis
        {
            get
            {
                // Default and Editing hide the progress area, and every other state shows it.
                if (this.ResSyncState == ResSyncState.Default || this.ResSyncState == ResSyncState.Editing)
                {
                    return Visibility.Collapsed;
                }
               
                return Visibility.Visible;
            }
        }
        public Visibility VisProgressReverse
        {
            get
            {
                // Always the opposite of ProgressVis, for elements that show while the progress
                // area is hidden.
                return this.ProgressVis == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public DelegateCommand DownPauseCommand { get; private set; }
        public DelegateCommand DownStartCommand { get; private set; }
        public DelegateCommand DownCancelCommand { get; private set; }

        /// <summary>
        /// Downloads use DownloadNetTask and uploads use SyncNetTask. In any other ResSyncState the
        /// call does nothing, and DownPause follows the same routing.
        /// </summary>
        protected virtual void DownStart()
        {
            if (this.ResSyncState == ResSyncState.Downdowning)
            {
                if (this.DownloadNetTask != null)
                {
                    this.DownloadNetTask.Start();
                }
            }
            else if (this.ResSyncState == ResSyncState.UpLoading)
            {
                if (this.SyncNetTask != null)
                {
                    this.SyncNetTask.Start();
                }
            }
        }

        protected virtual void DownPause()
        {
            if (this.ResSyncState == ResSyncState.Downdowning)
            {
                if (this.DownloadNetTask != null)
                {
                    this.DownloadNetTask.Pause();
                }
            }
            else if (this.ResSyncState == ResSyncState.UpLoading)
            {
                if (this.SyncNetTask != null)
                {
                    this.SyncNetTask.Pause();
                }
            }
        }

        /// <summary>
        /// Cancelling also drops the task reference. On the download side it is cleared even when
        /// it was already null; on the upload side it is cleared only when a task existed.
        /// </summary>
        protected virtual void DownCancel()
        {
            if (this.ResSyncState == ResSyncState.Downdowning)
            {
                if (this.DownloadNetTask != null)
                {
                    this.DownloadNetTask.Cancel();
                }
                DownloadNetTask = null;
            }
            else if (this.ResSyncState == ResSyncState.UpLoading)
            {
                if (this.SyncNetTask != null)
                {
                    this.SyncNetTask.Cancel();
                    this.SyncNetTask = null;
                }
            }
        }
        /// <summary>
        /// 下载资源
        /// </summary>
        public void AddDownLoad(PPTApplyPage page, Action<string> Completetion)
        {
            // The folder is resolved and given exactly one trailing separator, so the prefix check
            // below cannot match a sibling folder such as "PPTResourcesX".
            string baseFolder = System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "PPTResources"))
                .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
                + System.IO.Path.DirectorySeparatorChar;
            // Fid and ResourceName go into Path.Combine unchecked. A null in either throws
            // ArgumentNullException, and a rooted ResourceName replaces the parts before it.
            string saveFielName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "PPTResources", Fid, ResourceName);
            string fullSavePath = System.IO.Path.GetFullPath(saveFielName);
            // GetFullPath collapses ".." segments, so a Fid or name that resolves outside the base
            // folder fails this case-insensitive check and throws before any task is queued.
            if (!fullSavePath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("资源保存路径无效");
            }
            // Passes the combined path, not fullSavePath, so completedAction receives the path in
            // that unresolved form.
            ActionToDownload(page,saveFielName, Completetion);
        }
        public void ActionToDownload(PPTApplyPage page, string saveFielName, Action<string> completedAction)
        {
            // Create returns the same instance, so the record is built and filled in one
            // expression.
            ResourceDownloadTaskInfo resDownloadInfo = new ResourceDownloadTaskInfo()
                .Create(this.DownUrl, this.ResourceName, saveFielName, this, page);

            // The expected size comes from FileLength, not from the FileSize display string.
            resDownloadInfo.FileSize = this.FileLength;
            DownloadNetTask = TransportService.AddToDownload(resDownloadInfo);
           
            //取消上次的订阅关系
            DownloadNetTask.Completed -= DownloadNetTaskCompleted;
            DownloadNetTask.Completed += DownloadNetTaskCompleted;
            DownloadNetTask.ProgressChanged -= DownloadNetTask_ProgressChanged;
            DownloadNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;

            DownloadNetTask.StateChanged -= DownloadNetTask_StateChanged;
            DownloadNetTask.StateChanged += DownloadNetTask_StateChanged;
            // This anonymous handler cannot be removed by the -= lines above, and the completion
            // and cancel handlers do not detach it, so every call to ActionToDownload adds another
            // one to the returned task.
            DownloadNetTask.Completed += (s) =>
                {
                    if (completedAction != null)
                    {
                        completedAction(saveFielName);
                    }
                };

            DownloadNetTask.Canceled -= DownloadNetTaskCanceled;
            DownloadNetTask.Canceled += DownloadNetTaskCanceled;

            // ResSyncState is set first because its setter resets ProgressType; setting
            // ProgressValue to 0 afterwards leaves ProgressType at Bar_Value_Button.
            this.ResSyncState = Model.CallResource.ResSyncState.Downdowning;
            this.ProgressValue = 0;
            this.ProgressState = ProgressState.Working;
            // Paused and Failed both report an empty string to completedAction. A paused download
            // that later resumes and completes also triggers the path callback above.
            DownloadNetTask.StateChanged += (arg1, arg2) =>
            {
                if (arg2 == TaskState.Paused
                    || arg2 == TaskState.Failed)
                {
                    if (completedAction != null)
                    {
                        completedAction("");
                    }
                }
            };
        }
        void DownloadNetTask_ProgressChanged(INetTask Netask, double progressNum)
        {
            try
            {
                // Invoke blocks until the dispatcher runs the update, so bound properties change
                // on the UI thread. Any exception, including a missing Application.Current, is
                // logged and not rethrown.
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
                {
                    ProgressValue = progressNum;
                }));
            }
            catch (Exception ex)
            {
                Logger.Log.Error("下载进度出错", ex);
            }
        }
        void DownloadNetTask_StateChanged(INetTask arg1, TaskState arg2)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
                {
                    // The cast converts by numeric value, so TaskState and ProgressState must keep
                    // matching underlying values.
                    this.ProgressState = (ProgressState)arg2;
                }));
            }
            catch (Exception ex)
            {
                Logger.Log.Error("下载状态切换出错", ex);
            }
        }
        void DownloadNetTaskCompleted(INetTask Netask)
        {
            // The named handlers are detached from the current DownloadNetTask property, not from
            // the Netask argument, so they stay on the argument if the property already points to
            // another task.
            if (this.DownloadNetTask != null)
            {
                this.DownloadNetTask.Canceled -= DownloadNetTaskCanceled;
                this.DownloadNetTask.Completed -= DownloadNetTaskCompleted;
                this.DownloadNetTask.ProgressChanged -= DownloadNetTask_ProgressChanged;
                this.DownloadNetTask.StateChanged -= DownloadNetTask_StateChanged;
            }

            try
            {
                
                // If the finished task is not a Downloader, d is null and the next line throws.
                // That exception is caught and logged below.
                Quanevel.Common.NetTask.Downloader d = Netask as Downloader;
                string fileName = d.FileName;
                // Trims, lowercases, then strips dots: " .MP4 " becomes ".MP4", then ".mp4", then
                // "mp4".
                string ext = d.Ext.Trim().ToLower().Trim(new char[] { '.' });  
                
            }
            catch (Exception ex)
            {
                Logger.Log.Error("下载完成出错", ex);
            }
        }
        void DownloadNetTaskCanceled(INetTask Netask)
        {
            if (this.DownloadNetTask != null)
            {
                this.DownloadNetTask.Canceled -= DownloadNetTaskCanceled;
                this.DownloadNetTask.Completed -= DownloadNetTaskCompleted;
                this.DownloadNetTask.ProgressChanged -= DownloadNetTask_ProgressChanged;
                this.DownloadNetTask.StateChanged -= DownloadNetTask_StateChanged;
            }
            try
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
                {
                    // Returning to Default sets ProgressType to None and collapses the progress
                    // area through the ResSyncState setter.
                    this.ResSyncState = ResSyncState.Default;
                }));
            }
            catch (Exception ex)
            {
                Logger.Log.Error("取消下载出错",ex);
            } 
        }


        INetTask _DownloadNetTask;
        public INetTask DownloadNetTask
        {
            get { return _DownloadNetTask; }
            set
            {
                _DownloadNetTask = value;
                // Uses the property name as a literal string, so it must be kept in step if the
                // property is renamed.
                RaisePropertyChanged("DownloadNetTask");
            }
        }
        #endregion

        public NetworkResourceModel()
        { 
        }
    }
}
