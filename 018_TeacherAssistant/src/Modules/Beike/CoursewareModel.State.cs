using System;
using System.Threading;
using System.Windows;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.NetTask;
using TeacherAssistant.Controls.BusyPromptControl;
using TeacherAssistant.Controls.ProgressBarWithButton;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using TeacherAssistant.Models.Beike;
using TestApp.EduxView.ViewModel;

namespace TeacherAssistant.Modules.Beike
{
    /// <summary>
    /// The state the other CoursewareModel parts share: the courseware (net and local copy), the
    /// list it belongs to, its sync/transfer state and the progress shown.
    /// </summary>
    public partial class CoursewareModel
    {
        public Courseware Res { get; private set; }

        private LocalCourseware _LocalRes;
        public LocalCourseware LocalRes
        {
            get { return _LocalRes; }
            set { _LocalRes = value; this.RaisePropertyChanged(r => r.LocalRes); }
        }

        public MyCoursewareViewListModel Parent { get; private set; }

        public LocalViewModel View { get; set; }

        /// <summary>An edux package or a PowerPoint file, as the courseware's file extension says.</summary>
        public CourseTypeStatus coursetype
        {
            get
            {
                string ext = Res == null ? null : Res.FileExt;
                return ext != null && ext.IndexOf("ppt", StringComparison.OrdinalIgnoreCase) >= 0
                    ? CourseTypeStatus.ppt : CourseTypeStatus.edux;
            }
        }

        private ResFileState _ResFileState;
        public ResFileState ResFileState
        {
            get { return _ResFileState; }
            set { _ResFileState = value; OnRaisePropertyChanged(); }
        }

        private ResSyncState _ResSyncState;
        public ResSyncState ResSyncState
        {
            get { return _ResSyncState; }
            set { _ResSyncState = value; this.RaisePropertyChanged(r => r.ResSyncState); this.RaisePropertyChanged(r => r.CourseActionDes); }
        }

        /// <summary>Set while the editor holds the courseware before ResSyncState says Editing.</summary>
        public bool TempEditing { get; set; }

        public bool IsUpLoading { get; set; }

        public bool CoverUploadFinish { get; set; }

        public string CourseCount { get; set; }

        public string TeacherPath { get; set; }

        private double _ProgressValue;
        public double ProgressValue
        {
            get { return _ProgressValue; }
            set { _ProgressValue = value; this.RaisePropertyChanged(r => r.ProgressValue); }
        }

        private ProgressType _ProgressType;
        public ProgressType ProgressType
        {
            get { return _ProgressType; }
            set { _ProgressType = value; this.RaisePropertyChanged(r => r.ProgressType); }
        }

        private ProgressTextType _ProgressTextType;
        public ProgressTextType ProgressTextType
        {
            get { return _ProgressTextType; }
            set { _ProgressTextType = value; this.RaisePropertyChanged(r => r.ProgressTextType); }
        }

        public INetTask SyncNetTask { get; set; }

        public INetTask ResSyncNetTask { get; set; }

        public Quanevel.Common.NetTask.CopyFile.CopyFileInfo CopyFileState { get; private set; }

        private CancellationTokenSource tokenSource;

        public event Action<CoursewareModel, string> UploadTeacherDocEvent;

        public event EventHandler UpLoadCompleted;

        private BusyPromptState _SbErooState;
        public BusyPromptState SbErooState
        {
            get { return _SbErooState; }
            set { _SbErooState = value; this.RaisePropertyChanged(r => r.SbErooState); }
        }

        /// <summary>Shows the item's error bar with its state and text.</summary>
        public void ShowSbErooInfo(BusyPromptState state, string text)
        {
            SbErooState = state;
            ErroText = text;
            SbErroShow = true;
        }

        /// <summary>Upload is offered while the local copy is newer than the net one.</summary>
        public Visibility SyncUpVis
        {
            get { return ResFileState == ResFileState.Local || ResFileState == ResFileState.LocalNew ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>Sync is possible while no transfer or edit runs.</summary>
        public Visibility SyncEnableVis
        {
            get { return ResSyncState == ResSyncState.Default && ResFileState != ResFileState.Same ? Visibility.Visible : Visibility.Collapsed; }
        }

        public string SyncEnableTP
        {
            get { return SyncEnableVis == Visibility.Visible ? null : CourseActionDes; }
        }

        public string CourseActionDes
        {
            get
            {
                switch (ResSyncState)
                {
                    case ResSyncState.Downdowning: return "下载中";
                    case ResSyncState.Editing: return "编辑中";
                    case ResSyncState.Syncing: return "同步中";
                    case ResSyncState.UpLoading: return "上传中";
                    case ResSyncState.Export: return "导出中";
                    case ResSyncState.Import: return "导入中";
                }
                switch (ResFileState)
                {
                    case ResFileState.Net: return "云端";
                    case ResFileState.NetNew: return "云端有更新";
                    case ResFileState.Local: return "本地";
                    case ResFileState.LocalNew: return "本地有更新";
                    default: return "已同步";
                }
            }
        }

        public string CourseActionDesToolTip
        {
            get { return CourseActionDes; }
        }
    
        #region 状态栏项
        CbxMainItem Cbx_Edit = null;
        CbxMainItem Cbx_NewPreLearning = null;
        CbxMainItem Cbx_Share = null;
        CbxMainItem Cbx_CancelShare = null;
        CbxMainItem Cbx_CancelCollect = null;
        CbxMainItem Cbx_Move = null;
        CbxMainItem Cbx_Export = null;
        CbxMainItem Cbx_Delete = null;

        /// <summary>
        /// The item's menu; InitCbxOpend decides which entries show when it opens.
        /// </summary>
        protected override void InitCbxSource()
        {
            Cbx_Edit = new CbxMainItem { Name = "编辑", Key = "0" };
            Cbx_NewPreLearning = new CbxMainItem { Name = "新建预习", Key = "1" };
            Cbx_Share = new CbxMainItem { Name = "分享", NameEnable = "分享中", Key = "2" };
            Cbx_CancelShare = new CbxMainItem { Name = "取消分享", Key = "3" };
            Cbx_CancelCollect = new CbxMainItem { Name = "取消收藏", Key = "4" };
            Cbx_Move = new CbxMainItem { Name = "移动", Key = "5" };
            Cbx_Export = new CbxMainItem { Name = "导出", Key = "6" };
            Cbx_Delete = new CbxMainItem { Name = "删除", Key = "7" };
            CbxSource.Clear();
            CbxSource.Add(Cbx_Edit);
            CbxSource.Add(Cbx_NewPreLearning);
            CbxSource.Add(Cbx_Share);
            CbxSource.Add(Cbx_CancelShare);
            CbxSource.Add(Cbx_CancelCollect);
            CbxSource.Add(Cbx_Move);
            CbxSource.Add(Cbx_Export);
            CbxSource.Add(Cbx_Delete);
        }

        protected override void CbxChange(CbxMainItem item)
        {
            if (item == null)
                return;
            if (item == Cbx_Edit) Edit();
            else if (item == Cbx_NewPreLearning) NewPreLearningCommand.Execute(null);
            else if (item == Cbx_Share) ShareCommand.Execute(null);
            else if (item == Cbx_CancelShare) CancelShare();
            else if (item == Cbx_CancelCollect) CancelCollect();
            else if (item == Cbx_Move) MoveCommand.Execute(null);
            else if (item == Cbx_Export) Export();
            else if (item == Cbx_Delete) DeleteCommand.Execute(null);
        }
        #endregion
    }
}
