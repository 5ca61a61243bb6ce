/*
 * Bindable state for one tool entry: its info and config, button text, operation status, progress,
 * task state, whether a download is needed, selection index and file size. Each setter stores the
 * value and then raises a change notification for that property through NotifyBase.
 */
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.NetTask;
using Quanevel.Common.ToolCenter.Models;

namespace Quanevel.Common.ToolCenter.ViewModel
{
    public class ToolViewModel : NotifyBase
    {
        /// <summary>
        /// FileSize is a display string that starts as "0" rather than null.
        /// </summary>
        private string fileSize="0";
        public ToolViewModel()
        {
        }

        private ToolInfo toolInfo;
        public ToolInfo ToolInfo
        {
            get { return toolInfo; }
            set { toolInfo = value; this.RaisePropertyChanged(r => r.ToolInfo); }
        }
        private ToolConfig toolConfig;
        public ToolConfig ToolConfig
        {
            get { return toolConfig; }
            set { toolConfig = value; this.RaisePropertyChanged(r => r.ToolConfig); }
        }
        private string bottonContent;
        public string BottonContent
        {
            get { return bottonContent; }
            set { bottonContent = value; this.RaisePropertyChanged(r => r.BottonContent); }
        }

        private string operateStatus;
        public string OperateStatus
        {
            get { return operateStatus; }
            set
            {
                operateStatus = value;
                this.RaisePropertyChanged(r => r.OperateStatus);
                // IsDownloading has no field of its own and is computed from OperateStatus, so its
                // notification must be raised here or bound views would keep a stale value.
                this.RaisePropertyChanged(r => r.IsDownloading);
            }
        }
        private double progressValue;
        public double ProgressValue
        {
            get { return progressValue; }
            set { progressValue = value; this.RaisePropertyChanged(r => r.ProgressValue); }
        }

        private TaskState state;
        public TaskState State
        {
            get { return state; }
            set { state = value; this.RaisePropertyChanged(r => r.State); }
        }

        private bool isNeedDownload;
        public bool IsNeedDownload
        {
            get { return isNeedDownload; }
            set { isNeedDownload = value; this.RaisePropertyChanged(r => r.IsNeedDownload); }
        }

        /// <summary>
        /// True only when OperateStatus equals "Download" exactly, compared ordinally and
        /// case-sensitively; null or any other text gives false.
        /// </summary>
        public bool IsDownloading { get { return OperateStatus == "Download"; } }

        private int selectIndex;
        public int SelectIndex
        {
            get { return selectIndex; }
            set { selectIndex = value; this.RaisePropertyChanged(r => r.SelectIndex); }
        }

        public string FileSize
        {
            get { return fileSize; }
            set { fileSize = value;this.RaisePropertyChanged(r => r.FileSize); }
        }
    }
}
