/*
 * Shows a preview window for one resource. InitView stores the resource id, extension, share URL
 * and flags, and locks the collect button when needed. InitData then disposes any earlier preview,
 * rebuilds it through FileDetailView_Loaded and runs the caller's callback. The preview gets
 * either the office share URL or a play URL built from the configured H5 base, the resource id and
 * the size of leftGrid. Closing the window disposes the preview, clears DataContext and collapses
 * the three scroll viewers. InitView must run before InitData, since the preview reads the
 * properties InitView sets.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Tool.Preview;

namespace TeacherAssistant.Controls
{
    public partial class ResourcePreviewSecondaryView
    {
        /// <summary>
        /// Callback stored by InitView and run at the end of each InitData, after the preview has
        /// been rebuilt.
        /// </summary>
        public Action InitDataAction;

        public string ResId { get; private set; }

        public string OfficeShareUrl { get; private set; }

        public bool isEduCloud { get; private set; }

        public string isUseH5 { get; private set; }

        /// <summary>
        /// Returns null or empty unchanged; otherwise trims spaces, then dots at both ends, then
        /// lowercases, so " .MP4 " becomes "mp4".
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

        private string _fileExt = "";

        public ResourcePreviewSecondaryView()
        {
            InitializeComponent();
            Closed += ResourcePreviewSecondaryView_Closed;
        }

        /// <summary>
        /// Keeps leftGrid at a 4:3 ratio, so width 800 gives height 600. Setting Height raises
        /// SizeChanged again, and the inequality check ends that loop once the height matches; the
        /// width check skips layouts that have no width yet.
        /// </summary>
        private void leftGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double height = e.NewSize.Width * 0.75;
            if (e.NewSize.Width > 0d && height != e.NewSize.Height)
            {
                leftGrid.Height = height;
            }
        }

        public void InitView(string resId, string fileExt, string officeShareUrl, bool isEduCloudResource, string isUseH5Preview, bool isCollected = false, string createrId = "", Action ac = null)
        {
            InitDataAction = ac;
            ResId = resId;
            FileExt = fileExt;
            OfficeShareUrl = officeShareUrl;
            isEduCloud = isEduCloudResource;
            isUseH5 = isUseH5Preview;
            // Disables collecting and shows an overlay whose tooltip says the resource is already
            // collected.
            if (isCollected)
            {
                collectBt.IsEnabled = false;
                tpCollect1.Visibility = Visibility.Visible;
                tpCollect1.ToolTip = "该资源已收藏";
            }
            // With the default empty createrId this matches only if the current user id is also
            // empty. When this case and the collected case both apply, this tooltip replaces the
            // earlier one.
            if (createrId == App.User.UserId)
            {
                collectBt.IsEnabled = false;
                tpCollect1.Visibility = Visibility.Visible;
                tpCollect1.ToolTip = "不能收藏自己分享的资源";
            }
        }

        public override void InitData()
        {
            // Disposes the previous preview before building a new one, so each InitData call
            // starts from a released control.
            previewControl.Dispose();
            FileDetailView_Loaded();
            if (InitDataAction != null) InitDataAction();
        }

        private void ResourcePreviewSecondaryView_Closed(object sender, EventArgs e)
        {
            previewControl.Dispose();
            DataContext = null;
            sviewer_detail.Visibility = Visibility.Collapsed;
            sviewer_iLike.Visibility = Visibility.Collapsed;
            sviewer_rate.Visibility = Visibility.Collapsed;
        }

        public void ShowDialog(DependencyObject owner = null, bool isNeedOwner = true)
        {
            base.ShowDialog();
        }

        public void FileDetailView_Loaded()
        {
            try
            {
                string playUrl = TeacherAssistant.Core.AppConfig.ResourceH5PlayUrl;
                // Width and height are truncated to int before the multiply; an ActualWidth of
                // 800.7 becomes 800 and is then scaled by the rate for this extension. If leftGrid
                // has not been laid out yet, both values are 0.
                string url = string.Format(playUrl + "{0}&playWidth={1}&playHeight={2}&hideFullBtn=1", ResId, (int)leftGrid.ActualWidth * PreviewType.GetFormatUrlRate(FileExt, App.Rate), (int)leftGrid.ActualHeight * PreviewType.GetFormatUrlRate(FileExt, App.Rate));
                // A non-empty OfficeShareUrl replaces the built play URL, and CheckPlayType is
                // told a share URL is present.
                previewControl.InitPreviewBaseControl(PreviewType.GetPreviewType(FileExt), PreviewType.CheckPlayType(App.IsOnline, "", !string.IsNullOrEmpty(OfficeShareUrl)), string.IsNullOrEmpty(OfficeShareUrl) ? url : OfficeShareUrl, "", FileExt, ResId, isEduCloud, isUseH5, true);
            }
            catch (Exception ex)
            {
                // Failures are logged as warnings and not rethrown, so the window stays open
                // without a preview.
                Quanevel.Common.Utility.Logger.Log.Warn(ex);
            }
        }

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

        /// <summary>
        /// Marks touch boundary feedback handled so that panning past the end of the detail, like
        /// or rate lists does not move the window.
        /// </summary>
        private void ScrollViewer_OnManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
