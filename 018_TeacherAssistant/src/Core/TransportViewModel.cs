using System.Collections.ObjectModel;
using System.Windows;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.NetTask;
using TeacherAssistant.Models;

namespace TeacherAssistant.Core
{
    /// <summary>
    /// Base of a list item that is downloaded or uploaded: its menu (CbxSource, built by
    /// InitCbxSource, refreshed by InitCbxOpend when opened, CbxChange on a choice) and the state of
    /// its transfer (task, progress and the texts shown).
    /// </summary>
    public class TransportViewModel : NotifyBase
    {
        public ObservableCollection<CbxMainItem> CbxSource { get; } = new ObservableCollection<CbxMainItem>();

        protected virtual void InitCbxSource()
        {
        }

        protected virtual void InitCbxOpend()
        {
        }

        protected virtual void CbxChange(CbxMainItem item)
        {
        }

        protected virtual void SyncStart()
        {
        }

        protected virtual void SyncPause()
        {
        }

        protected virtual void SyncCancel()
        {
        }

        private INetTask _DownloadNetTask;
        public INetTask DownloadNetTask
        {
            get { return _DownloadNetTask; }
            set { _DownloadNetTask = value; this.RaisePropertyChanged(r => r.DownloadNetTask); }
        }

        private TaskState _ProgressState;
        public TaskState ProgressState
        {
            get { return _ProgressState; }
            set { _ProgressState = value; this.RaisePropertyChanged(r => r.ProgressState); }
        }

        private Visibility _ProgressVis = Visibility.Collapsed;
        public Visibility ProgressVis
        {
            get { return _ProgressVis; }
            set { _ProgressVis = value; this.RaisePropertyChanged(r => r.ProgressVis); }
        }

        private Visibility _BusyPrompyVis = Visibility.Collapsed;
        public Visibility BusyPrompyVis
        {
            get { return _BusyPrompyVis; }
            set { _BusyPrompyVis = value; this.RaisePropertyChanged(r => r.BusyPrompyVis); }
        }

        /// <summary>
        /// True while a transfer is shown on the item (its busy prompt): the page takes no clicks
        /// on it then. Raised by name after the flags are set.
        /// </summary>
        public bool IsNotHitTest
        {
            get { return BusyPrompyVis == Visibility.Visible; }
        }

        private string _NormalText;
        /// <summary>正常状态的文字</summary>
        public string NormalText
        {
            get { return _NormalText; }
            set { _NormalText = value; this.RaisePropertyChanged(r => r.NormalText); }
        }

        private string _PauseText;
        /// <summary>下载暂停文字</summary>
        public string PauseText
        {
            get { return _PauseText; }
            set { _PauseText = value; this.RaisePropertyChanged(r => r.PauseText); }
        }

        private string _OkText;
        /// <summary>下载结束文字</summary>
        public string OkText
        {
            get { return _OkText; }
            set { _OkText = value; this.RaisePropertyChanged(r => r.OkText); }
        }

        private string _ErroText;
        /// <summary>下载出错文字</summary>
        public string ErroText
        {
            get { return _ErroText; }
            set { _ErroText = value; this.RaisePropertyChanged(r => r.ErroText); }
        }
        /// <summary>The element the fly-to-menu animation starts from (MainWindowSbUtility).</summary>
        public object ImageControl { get; set; }

        private bool _PopupIsOpen;
        public bool PopupIsOpen
        {
            get { return _PopupIsOpen; }
            set { _PopupIsOpen = value; this.RaisePropertyChanged(r => r.PopupIsOpen); }
        }

        private bool _SbErroShow;
        public bool SbErroShow
        {
            get { return _SbErroShow; }
            set { _SbErroShow = value; this.RaisePropertyChanged(r => r.SbErroShow); }
        }

        private bool _IsTipsHitTest;
        public bool IsTipsHitTest
        {
            get { return _IsTipsHitTest; }
            set { _IsTipsHitTest = value; this.RaisePropertyChanged(r => r.IsTipsHitTest); }
        }

        private string _TipsText;
        /// <summary>The text of the tip shown over the item while an action runs and after it.</summary>
        public string TipsText
        {
            get { return _TipsText; }
            set { _TipsText = value; this.RaisePropertyChanged(r => r.TipsText); }
        }

        private bool _IsTipsWorking;
        public bool IsTipsWorking
        {
            get { return _IsTipsWorking; }
            set { _IsTipsWorking = value; this.RaisePropertyChanged(r => r.IsTipsWorking); }
        }

        private bool? _IsTipsSucceed;
        /// <summary>null while working, then whether the action succeeded.</summary>
        public bool? IsTipsSucceed
        {
            get { return _IsTipsSucceed; }
            set { _IsTipsSucceed = value; this.RaisePropertyChanged(r => r.IsTipsSucceed); }
        }

        public void ShowAsyncTipsWorking(string text)
        {
            TipsText = text;
            IsTipsSucceed = null;
            IsTipsWorking = true;
        }

        public void ShowAsyncTipsCallback(string text, bool succeed)
        {
            TipsText = text;
            IsTipsSucceed = succeed;
            IsTipsWorking = false;
        }
    }
}
