/*
 * Builds the in-editor preview pane for a courseware resource. The constructor picks a XAML
 * resource grid by file extension and fills it with an image, video, audio, browser or Flash
 * element, then places it in ResourceControl. A SubjectPreviewViewModel created in the constructor
 * supplies the file or HTML path, and it is also the DataContext that the Flash builder reads.
 * Arrow images step a list selection and swap their enabled or disabled artwork. Close hides the
 * pane by clearing it from the parent's EditorWindowViewModel.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;
using TeacherAssistant.CoursewareEditor.Core.Common;
using TeacherAssistant.CoursewareEditor.UIBaseLib;
using TeacherAssistant.CoursewareEditor.ViewModel;
using TeacherAssistant.CoursewareEditor.ViewModel.SubjectTools;
using TeacherAssistant.CoursewareEditor.Model.SubjectTools;
using System.Windows.Interop;
using System.Security.Cryptography;
using System.IO;
using TeacherAssistant.CoursewareEditor.PageManager;
using Quanevel.Common.ManageUserBehavior;
using TeacherAssistant.CoursewareEditor.CommonUtils;

using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
namespace TeacherAssistant.CoursewareEditor.SubjectTools
{
    /// <summary>
    /// 新分被课的预览
    /// </summary>
    public partial class PreviewControl : UserControl
    {
        /// <summary>
        /// Relative arrow image paths. GetApplicationImagePath prefixes them with "/", and the "-1"
        /// variants are applied whenever an arrow is set to disabled.
        /// </summary>
        const string ImgLeftEnable = "Images/SubjectTools/left.png";
        const string ImgLeftDisable = "Images/SubjectTools/left-1.png";
        const string ImgRightEnable = "Images/SubjectTools/right.png";
        const string ImgRightDisable = "Images/SubjectTools/right-1.png";

        /// <summary>
        /// The content grid currently being built. Each Get...Control method replaces it, and the
        /// constructor then assigns it to ResourceControl.Content.
        /// </summary>
        System.Windows.Controls.Grid grid;
        private ListBox lstView;
        private System.Windows.Controls.Image imgRight;
        private System.Windows.Controls.Image imgLeft;
        private System.Windows.Controls.Image imgShow;

        /// <summary>
        /// Course passed to every displayer created here (video, audio and Flash).
        /// </summary>
        private PageManager.Courseware CourseOfPreview;

        VideoDisplayer sd;
        System.Windows.Controls.TextBlock tb;
        System.Windows.Controls.Image image;
        System.Windows.Controls.WebBrowser browser;

        /// <summary>
        /// Only CheckResource and CheckTMPreFile are handled. Any other previewtype leaves the
        /// control with no DataContext and no content.
        /// </summary>
        public PreviewControl(PageManager.Courseware Course, string coursewareid, CallbackResultEnum previewtype, string ext = null)
        {
            this.CourseOfPreview = Course;
            this.InitializeComponent();

            switch (previewtype)
            {
                case CallbackResultEnum.CheckResource:
                    {
                        // First pass builds the grid before the view model exists, so the second
                        // switch can fill it. doc, ppt and swf build nothing here because their
                        // content is created after the view model. ext is matched
                        // case-sensitively, so "JPG" or a null ext falls to default and gets
                        // gridOther.
                        switch (ext)
                        {
                            case "jpg":
                            case "bmp":
                                GetImageUseControl();
                                break;
                            case "flv":
                            case "wmv":
                            case "avi":
                                GetMediaUseControl();
                                break;
                            case "mp3":
                            case "wma":
                            case "wav":
                            case "m4a":
                                GetAudioUseControl();
                                break;
                            case "doc":
                                break;
                            case "ppt":
                                break;
                            case "swf":
                                break;
                            default:
                                GetOtherUseControl();
                                break;
                        }
                        // The view model resolves the file paths used below. ResourceControl first
                        // gets the grid built above, which the doc/ppt and swf cases replace.
                        SubjectPreviewViewModel spv = new SubjectPreviewViewModel(Course, coursewareid, previewtype);
                        this.DataContext = spv;
                        this.ResourceControl.Content = this.grid;

                        // Second pass loads the resolved path into the element placed in the grid
                        // by the first pass. A null path shows an error message instead.
                        switch (ext)
                        {
                            case "doc":
                            case "ppt":
                                {
                                    if (spv.SubPreviewModel.DocPreviewHtml != null)
                                    {
                                        // doc and ppt are shown as the HTML rendition the view
                                        // model supplies, hosted in the WebBrowser inside gridDoc.
                                        this.ResourceControl.Content = null;
                                        GetBrowserUseControl();
                                        browser.Source = new Uri(spv.SubPreviewModel.DocPreviewHtml);
                                    }
                                    else
                                        LocalMessageBoxShow.Show("系统提示", "资源路径错误!", false);
                                    break;
                                }
                            case "jpg":
                            case "bmp":
                                {
                                    if (spv.SubPreviewModel.FileSavePath != null)
                                    {
                                        image.Source = new BitmapImage(new Uri(spv.SubPreviewModel.FileSavePath));
                                    }
                                    else
                                        LocalMessageBoxShow.Show("系统提示", "资源路径错误!", false);
                                    break;
                                }
                            case "flv":
                            case "wmv":
                            case "avi":
                                {
                                    if (spv.SubPreviewModel.FileSavePath != null)
                                    {
                                        // Children[0] is taken as the VideoDisplayer added by
                                        // GetMediaUseControl. A blank or whitespace path skips
                                        // opening without any message, unlike a null path.
                                        VideoDisplayer vm = this.grid.Children[0] as VideoDisplayer;
                                        if (!string.IsNullOrWhiteSpace(spv.SubPreviewModel.FileSavePath))
                                        {
                                            vm.OpenMedia(new Uri(spv.SubPreviewModel.FileSavePath, UriKind.RelativeOrAbsolute));
                                            // Video starts playing at once by calling the
                                            // displayer's play-button logic.
                                            vm.btnPlay_ClickDo();
                                        }
                                    }
                                    else
                                        LocalMessageBoxShow.Show("系统提示", "资源路径错误!", false);
                                    break;
                                }
                            case "mp3":
                            case "wma":
                            case "wav":
                            case "m4a":
                                {
                                    if (spv.SubPreviewModel.FileSavePath != null)
                                    {
                                        // Audio is only opened, not started, unlike the video case
                                        // above.
                                        SoundDisplayer sd = this.grid.Children[0] as SoundDisplayer;
                                        sd.OpenMedia(new Uri(spv.SubPreviewModel.FileSavePath, UriKind.RelativeOrAbsolute));
                                    }
                                    else
                                        LocalMessageBoxShow.Show("系统提示", "资源路径错误!", false);
                                    break;
                                }
                            case "swf":
                                {
                                    // Replaces the grid with a new one hosting a FlashDisplayer.
                                    // This needs the DataContext set just above.
                                    GetSwfUsedControl();
                                    this.Loaded += SubjectPreviewControl_Loaded;
                                    break;
                                }
                            default:
                                break;
                        }
                        break;
                    }
                case CallbackResultEnum.CheckTMPreFile:
                    {
                        // The template preview always uses the Flash element. DataContext must be
                        // assigned before GetSwfUsedControl, because that method reads the view
                        // model from it.
                        this.DataContext = new SubjectPreviewViewModel(Course, coursewareid, previewtype);
                        GetSwfUsedControl();
                        this.Loaded += SubjectPreviewControl_Loaded;
                        this.ResourceControl.Content = this.grid;

                        break;
                    }
            }
        }

        /// <summary>
        /// Creates a fresh Grid rather than using a XAML resource, adds a FlashDisplayer with the
        /// view model's file path and the course, and shows it at once. With no
        /// SubjectPreviewViewModel in DataContext, grid and content stay as they were.
        /// </summary>
        private void GetSwfUsedControl()
        {
            SubjectPreviewViewModel spv = this.DataContext as SubjectPreviewViewModel;
            if (spv != null)
            {
                grid = new System.Windows.Controls.Grid();
                grid.Children.Add(new FlashDisplayer() { MediaSource = spv.SubPreviewModel.FileSavePath, CourseInFlash = CourseOfPreview });
                this.ResourceControl.Content = this.grid;
            }

        }

        private void GetMediaUseControl()
        {
            // FindResource throws when the key is missing. Unlike GetBrowserUseControl, this
            // method does not catch that.
            this.grid = (Grid)this.FindResource("gridMedia");
            // Named previewVideo and kept in sd so the buffering handlers can toggle its
            // visibility.
            sd = new VideoDisplayer(CourseOfPreview, MediaType.Video, null);
            sd.Name = "previewVideo";
            grid.Children.Add(sd);
        }

        /// <summary>
        /// Once buffering ends, the video element is hidden and the text block is shown. The
        /// BufferingStarted handler below does the reverse.
        /// </summary>
        void mediaPlayerMain_BufferingEnded(object sender, EventArgs e)
        {
            this.sd.Visibility = Visibility.Hidden;
            this.tb.Visibility = Visibility.Visible;
        }

        void mediaPlayerMain_BufferingStarted(object sender, EventArgs e)
        {
            this.tb.Visibility = Visibility.Collapsed;
            this.sd.Visibility = Visibility.Visible;

        }

        private void GetAudioUseControl()
        {
            this.grid = (Grid)this.FindResource("gridAudio");
            // Created with IsPreview set. The constructor later reaches it as grid.Children[0] to
            // open the file.
            var item = new SoundDisplayer(CourseOfPreview, null) { IsPreview = true };
            grid.Children.Add(item);
        }

        private void GetImageUseControl()
        {
            this.grid = (Grid)this.FindResource("gridImg");
            // First Image in gridImg, or null if there is none. The constructor's second switch
            // sets its Source.
            this.image = grid.Children.OfType<System.Windows.Controls.Image>().FirstOrDefault();
        }

        private void GetBrowserUseControl()
        {
            // Lookup failures here are caught and logged, which leaves grid and browser unchanged.
            try
            {
                this.grid = (Grid)this.FindResource("gridDoc");
                ResourceControl.Content = null;
                this.ResourceControl.Content = grid;
                this.browser = grid.Children.OfType<System.Windows.Controls.WebBrowser>().FirstOrDefault();
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }

        private void GetOtherUseControl()
        {
            this.grid = (Grid)this.FindResource("gridOther");
            // Fallback for unknown extensions. The constructor's second switch leaves this Image
            // as defined in XAML.
            this.image = grid.Children.OfType<System.Windows.Controls.Image>().FirstOrDefault();
        }

        void SubjectPreviewControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #region 预览控制点击事件
        /// <summary>
        /// 左移
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Steps the selection back one item, re-enabling both arrows first. After the move,
            // index 0 or below greys out the left arrow. Example: at index 1 a click selects 0,
            // and the second check disables the left arrow.
            if (lstView.SelectedIndex > 0)
            {
                if (!imgLeft.IsEnabled)
                {
                    ChangeImgSourceToEnable(imgLeft, ImgLeftEnable, true);
                }
                if (!imgRight.IsEnabled)
                {
                    ChangeImgSourceToEnable(imgRight, ImgRightEnable, true);
                }
                lstView.SelectedIndex -= 1;
            }

            if (lstView.SelectedIndex <= 0)
            {
                if (imgLeft.IsEnabled)
                {
                    ChangeImgSourceToEnable(imgLeft, ImgLeftDisable, false);
                }
            }
        }
        /// <summary>
        /// 右移
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Image_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            // Mirror of the left handler. With 5 items at index 3, a click selects 4, which equals
            // Count - 1, so the right arrow is disabled. Re-enabling the opposite arrow undoes any
            // earlier disable.
            if (lstView.SelectedIndex < lstView.Items.Count - 1)
            {
                if (!imgRight.IsEnabled)
                {
                    ChangeImgSourceToEnable(imgRight, ImgRightEnable, true);
                }
                if (!imgLeft.IsEnabled)
                {
                    ChangeImgSourceToEnable(imgLeft, ImgLeftEnable, true);
                }
                lstView.SelectedIndex += 1;
            }
            if (lstView.SelectedIndex >= lstView.Items.Count - 1)
            {
                if (imgRight.IsEnabled)
                {
                    ChangeImgSourceToEnable(imgRight, ImgRightDisable, false);
                }
            }
        }

        /// <summary>
        /// Artwork and IsEnabled always change together, so the navigation handlers test IsEnabled
        /// to know which image is currently showing.
        /// </summary>
        private void ChangeImgSourceToEnable(System.Windows.Controls.Image img, string path, bool isable)
        {
            img.Source = new BitmapImage(new Uri(GetApplicationImagePath(path), UriKind.RelativeOrAbsolute));
            img.IsEnabled = isable;
        }

        private string GetApplicationImagePath(string imgPath)
        {
            // Makes the URI application-rooted, e.g. "Images/SubjectTools/left.png" becomes
            // "/Images/SubjectTools/left.png".
            return "/" + imgPath;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }


        /// <summary>
        /// Hides the preview by clearing it from the parent's view model rather than removing
        /// itself. Parent must be a Control whose DataContext is an EditorWindowViewModel, or this
        /// throws.
        /// </summary>
        public void Close()
        {
            var vm = ((System.Windows.Controls.Control)this.Parent).DataContext as ViewModel.EditorWindowViewModel;
            vm.PreviewControl = null;
            vm.PreviewControlVisiable = false;
        }

        #endregion
    }

    public class RecentUseItem
    {
        public string Key { get; set; }
        public string Path { get; set; }
    }
}
