/*
 * A preview window for a single resource. Each constructor picks which toolbar panels show and
 * records the id, extension, H5 flag and local path. The first constructor also disables the share
 * and collect buttons, with tooltips, from its collected, shared, source and creator arguments. On
 * Loaded it builds an H5 play URL from the configured base, ResId and the preview area's size,
 * then hands everything to previewControl. Closing disposes previewControl and clears DataContext.
 * The toolbar handlers only queue behavior codes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quanevel.Common.Controls;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Tool.Preview;
using Quanevel.Common.Utility;
using TeacherAssistant.Core;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// ResourcePreviewView.xaml 的交互逻辑
    /// </summary>
    public partial class ResourcePreviewView : TWindow
    {
        public string ResId { get; private set; }

        private string _fileExt = "";
        /// <summary>
        /// The getter normalizes the stored value, so " .PDF " reads as "pdf"; a null or empty
        /// value comes back unchanged.
        /// </summary>
        public string FileExt
        {
            get
            {
                if (String.IsNullOrEmpty(_fileExt))
                {
                    return _fileExt;
                }
                return _fileExt.Trim().Trim('.').ToLower();
            }
            private set { _fileExt = value; }
        }

        /// <summary>
        /// The detail constructor sets this to null; in every case it is passed straight through to
        /// InitPreviewBaseControl.
        /// </summary>
        public string isUseH5 { get; private set; }

        private string Url;

        private bool isMyResourceView;

        /// <summary>
        /// Only the detail constructor turns the download tip off.
        /// </summary>
        private bool showDownloadTip = true;


        string LocalFileUrl = "";
        
        public ResourcePreviewView(string resId, string fileExt,string isUseH5Preview, string url = "", bool isMy = true,
            bool isShared = false, bool isCollected = false, string localfileurl = "", string source = "", string createrId = "", string ShareType ="")
        {
            InitializeComponent();
            // For the user's own resources the "my" panel shows and the share and star panels
            // hide; for other resources it is the reverse.
            shareAndClassical.Visibility = isMy ? Visibility.Collapsed : Visibility.Visible;
            star.Visibility = isMy ? Visibility.Collapsed : Visibility.Visible;
            my.Visibility = isMy ? Visibility.Visible : Visibility.Collapsed;
            isMyResourceView = isMy;
            // Already-shared resources lose the share button up front; the source rules below can
            // also disable it.
            shareBt.IsEnabled = !isShared;

            Url = url;
            LocalFileUrl = localfileurl;

            ResId = resId;
            FileExt = fileExt;
            isUseH5 = isUseH5Preview;
            // The preview is started on Loaded because LoadedInitView reads webGrid's actual size,
            // which is zero before layout.
            Loaded += FileDetailView_Loaded;
            Closing += ResourcePreviewView_Closing;

            if (isCollected)
            {
                collectBt.IsEnabled = false;
                tpCollect1.Visibility = Visibility.Visible;
                tpCollect1.ToolTip = "该资源已收藏";
                tpCollect1.ToolTip = "该资源已收藏";
            }
            // This runs after the collected check, so when both apply the own-resource tooltip is
            // the one left.
            if (createrId == App.User.UserId)
            {
                collectBt.IsEnabled = false;
                tpCollect1.Visibility = Visibility.Visible;
                tpCollect1.ToolTip = "不能收藏自己分享的资源";
                tpCollect1.ToolTip = "不能收藏自己分享的资源";
            }

            // With source "0" and a shared resource, the tooltip depends on ShareType: "1" has its
            // own text and every other value shares one. Any other source disables sharing
            // whatever isShared is. Source "0" with an unshared resource keeps the state set
            // above.
            if (source == "0" && isShared)
            {
                shareBt.IsEnabled = false;
                tpShare.Visibility = Visibility.Visible;
                switch (ShareType)
                {
                    case "1":
                        tpShare.ToolTip = "已分享至集备资源";
                        break;
                    case "2":
                        tpShare.ToolTip = "已分享至共享资源";
                        break;
                    case "3":
                        tpShare.ToolTip = "已分享至共享资源";
                        break;
                    default:
                        tpShare.ToolTip = "已分享至共享资源";
                        break;

                }
            }
            else if (source != "0")
            {
                shareBt.IsEnabled = false;
                tpShare.Visibility = Visibility.Visible;
                tpShare.ToolTip = "收藏的资源暂不支持分享";
            }
        }

        /// <summary>
        /// 详情界面
        /// </summary>
        /// <param name="isMy">是否是自己的资源</param>
        public ResourcePreviewView(string resId, string fileExt, bool isMy)
        {
            InitializeComponent();
            ResId = resId;
            FileExt = fileExt;
            // A null H5 flag is forwarded as is to the preview control.
            isUseH5 = null;
            Loaded += FileDetailView_Loaded;
            Closing += ResourcePreviewView_Closing;
            isMyResourceView = isMy;
            showDownloadTip = false;
            star.Visibility = Visibility.Collapsed;
            shareAndClassical.Visibility = Visibility.Collapsed;
            my.Visibility = Visibility.Collapsed;
            myRecord.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The caller's content replaces the info grid, and the toolbar panels keep their XAML
        /// visibility.
        /// </summary>
        public ResourcePreviewView(Object content, string resId, string fileExt,string isUseH5Preview,string localUrl = "")
        {
            InitializeComponent();
            ResId = resId;
            FileExt = fileExt;
            LocalFileUrl = localUrl;
            isUseH5 = isUseH5Preview;
            Loaded += FileDetailView_Loaded;
            Closing += ResourcePreviewView_Closing;
            InfoGrid.Visibility = Visibility.Collapsed;
            InfoCustonConten.Visibility = Visibility.Visible;
            InfoCustonConten.Content = content;
        }

        public void SetTittle(string t)
        {
            tbkTittle.Text = t;
        }
        private void ResourcePreviewView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on every close path, so the preview control is released whichever button closed
            // the window.
            previewControl.Dispose();
            this.DataContext = null;
        }

        /// <summary>
        /// Hides the base ShowDialog with the same parameters and forwards to it.
        /// </summary>
        public void ShowDialog(DependencyObject owner = null, bool isNeedOwner = true)
        {
            base.ShowDialog(owner, isNeedOwner);
        }

        private void FileDetailView_Loaded(object sender, RoutedEventArgs e)
        {
            LoadedInitView();
        }

        private void LoadedInitView()
        {
            try
            {
                string h5Url = Core.AppConfig.ResourceH5PlayUrl;
                // The id is appended directly after the configured URL, so that URL must end where
                // the id value belongs; ResId "r1" at 800x450 gives base +
                // "r1&playWidth=800&playHeight=450&hideFullBtn=1".
                string h5PreviewUrl = string.Format(h5Url + "{0}&playWidth={1}&playHeight={2}&hideFullBtn=1", ResId, webGrid.ActualWidth, webGrid.ActualHeight);
                if (showDownloadTip)
                {
                    previewControl.showDownTip = true;
                }
                // The play type comes from App.IsOnline and whether LocalFileUrl is set; the
                // preview kind comes from the normalized extension.
                previewControl.InitPreviewBaseControl(PreviewType.GetPreviewType(FileExt),
                  PreviewType.CheckPlayType(App.IsOnline, LocalFileUrl, false), h5PreviewUrl, LocalFileUrl, FileExt, ResId, false, isUseH5, false);
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the window stays open with its preview not set up.
                Logger.Log.Warn(ex);
            }
        }

        private void PART_BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ShareBt_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a behavior code is queued here; the same holds for the edit and collect
            // handlers below.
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

        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
