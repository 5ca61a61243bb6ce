/*
 * Shows the preview window for a resource from the user's own list. The constructor stores the
 * resource id, extension, H5 flag and local file path. It also sets the share button and its
 * overlay from the online state, the source and the share status. InitData builds the preview from
 * a play URL made of the configured H5 base, the resource id and the size of leftGrid, and passes
 * the local path so the play type can use it. Closing collapses the layout, disposes the preview
 * and clears DataContext.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Tool.Preview;

namespace TeacherAssistant.Controls
{
    public partial class ResourcePreviewSecondaryViewForMy
    {
        /// <summary>
        /// Holds the url constructor argument; the public url field below is a separate value that
        /// FileDetailView_Loaded overwrites with the built play URL.
        /// </summary>
        private string Url;
        private string LocalFileUrl;
        public string isUseH5Preview;
        private string canPreivewUrl;
        private string previewUrl;

        public string ResId { get; private set; }

        /// <summary>
        /// Same normalization as the other preview window: "..Docx" becomes "docx", and null or
        /// empty comes back unchanged.
        /// </summary>
        public string FileExt
        {
            get
            {
                if (string.IsNullOrEmpty(_fileExt))
                {
                    return _fileExt;
                }
                return _fileExt.Trim().Trim('.').ToLower();
            }
            private set
            {
                _fileExt = value;
            }
        }

        public bool IsEduCloud
        {
            get { return isEduCloud; }
            set { isEduCloud = value; }
        }

        public string CanPreviewUrl
        {
            get { return canPreivewUrl; }
            set { canPreivewUrl = value; }
        }

        public string PreviewUrl
        {
            get { return previewUrl; }
            set { previewUrl = value; }
        }

        private string _fileExt = "";
        public string url = "";
        private bool isEduCloud = false;

        public ResourcePreviewSecondaryViewForMy(string resId, string fileExt, string isUseH5, string url = "", bool isMy = true, bool isShared = false, bool isCollected = false, string localfileurl = "", string source = "", string createrId = "", string ShareType = "")
        {
            InitializeComponent();
            // Starting state: sharing is enabled only for resources not yet shared; the branches
            // below may disable it further.
            shareBt.IsEnabled = !isShared;
            Url = url;
            LocalFileUrl = localfileurl;
            ResId = resId;
            FileExt = fileExt;
            isUseH5Preview = isUseH5;
            // Removing before adding keeps exactly one Closed subscription.
            Closed -= ResourcePreviewSecondaryView_Closed;
            Closed += ResourcePreviewSecondaryView_Closed;
            // When offline, the whole button column is hidden, so the share state set above does
            // not show.
            if (!App.IsOnline)
            {
                buttonCol.Visibility = Visibility.Collapsed;
            }
            else if (source == "0" && isShared)
            {
                // Reached when online for source "0" resources that are already shared; ShareType
                // "1" picks one tooltip and any other value picks the other.
                shareBt.IsEnabled = false;
                tpShare.Visibility = Visibility.Visible;
                switch (ShareType)
                {
                    case "1":
                        tpShare.ToolTip = "已分享至集备资源";
                        break;
                    default:
                        tpShare.ToolTip = "已分享至共享资源";
                        break;
                }
            }
            else if (source != "0")
            {
                // Reached when online for any source other than "0", including the default empty
                // source, so a window built without a source argument shows sharing disabled.
                shareBt.IsEnabled = false;
                tpShare.Visibility = Visibility.Visible;
                tpShare.ToolTip = "收藏的资源暂不支持分享";
            }
        }

        public override void InitData()
        {
            // Calls the loaded handler directly with null arguments; the handler does not read
            // them.
            FileDetailView_Loaded(null, null);
        }

        private void ResourcePreviewSecondaryView_Closed(object sender, EventArgs e)
        {
            // Collapses the layout before disposing the preview and dropping the DataContext.
            rootGrid.Visibility = Visibility.Collapsed;
            previewControl.Dispose();
            DataContext = null;
        }

        public void ShowDialog(DependencyObject owner = null, bool isNeedOwner = true)
        {
            base.ShowDialog();
        }

        private void FileDetailView_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                string playUrl = TeacherAssistant.Core.AppConfig.ResourceH5PlayUrl;
                // Unlike the other preview window, width and height are not truncated, so the
                // query can carry fractional values such as playWidth=800.5.
                url = string.Format(playUrl + "{0}&playWidth={1}&playHeight={2}&hideFullBtn=1", ResId, leftGrid.ActualWidth * PreviewType.GetFormatUrlRate(FileExt, App.Rate), leftGrid.ActualHeight * PreviewType.GetFormatUrlRate(FileExt, App.Rate));
                previewControl.showDownTip = true;
                // The local file path feeds both CheckPlayType and the preview, and the share-URL
                // flag is always false here.
                previewControl.InitPreviewBaseControl(PreviewType.GetPreviewType(FileExt), PreviewType.CheckPlayType(App.IsOnline, LocalFileUrl, false), url, LocalFileUrl, FileExt, ResId, false, isUseH5Preview, true);
            }
            catch (Exception ex)
            {
                // Errors are only logged, leaving the window open with no preview.
                Quanevel.Common.Utility.Logger.Log.Warn(ex);
            }
        }

        /// <summary>
        /// Each button handler only enqueues a fixed code through MessageQueueManage; the other
        /// preview windows use the same codes.
        /// </summary>
        private void ShareBt_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MessageQueueManage.MessageQueue("JCZY-PC058");
        }

        private void EditBt_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MessageQueueManage.MessageQueue("JCZY-PC059");
        }

        private void CollectBt_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MessageQueueManage.MessageQueue("JCZY-PC115");
        }
    }
}
