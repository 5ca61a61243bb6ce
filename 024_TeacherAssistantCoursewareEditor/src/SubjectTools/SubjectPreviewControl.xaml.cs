/*
 * Shows a resource preview in its own window. The constructor builds a SubjectPreviewViewModel.
 * When it yields a preview file path, the window waits for Loaded, makes itself layered, and
 * starts the preview control with an H5 player URL built from configuration and the resource's
 * Fid. Without a path it shows a message, sets IsCanShow to false and closes itself. Clicking
 * drags the window after a short hold, the close button logs an operation code chosen by
 * SourceType, and Closed disposes the preview control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Quanevel.Common.Tool.Preview;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.ViewModel.SubjectTools;
using System.Threading;
using System.Windows.Threading;
using TeacherAssistant.CoursewareEditor.UIBaseLib;
using System.Security.Cryptography;
using System.Reflection;
using System.Windows.Resources;
using TeacherAssistant.CoursewareEditor.Model.CallResource;
using System.Runtime.InteropServices;
using System.Configuration;
using TeacherAssistant.CoursewareEditor.CommonUtils.Forms;
using Quanevel.Common.ManageUserBehavior;
using TeacherAssistant.CoursewareEditor.ViewModel;
using TeacherAssistant.CoursewareEditor.Model.SubjectTools;

namespace TeacherAssistant.CoursewareEditor.SubjectTools
{
    /// <summary>
    /// SubjectPreviewControl.xaml 的交互逻辑
    /// </summary>
    public partial class SubjectPreviewControl : Window
    {
        private PageManager.Courseware Course;
        [DllImport("wininet.dll", SetLastError = true)]
        private static extern long DeleteUrlCacheEntry(string lpszUrlName);
        /// <summary>
        /// False when construction found nothing to preview and the window was already closed.
        /// Stays true otherwise.
        /// </summary>
        public bool IsCanShow;
        public SubjectPreviewControl(
            PageManager.Courseware course, string coursewareid,
            CallbackResultEnum previewtype, string ext = null, NetworkResourceModel ctm = null)
        {
            this.Course = course;
            InitializeComponent();
            spv = new SubjectPreviewViewModel(Course, coursewareid, previewtype, ctm);
            // Scoring is turned off only for a network resource whose ResourceType is "0". A null
            // ctm or any other type keeps it on.
            spv.SubPreviewModel.IsNeedScore = ctm != null && ctm.ResourceType == "0" ? false : true;

            this.DataContext = spv;
            IsCanShow = true;
            if (spv.SubPreviewModel.PreviewFilePath != null)
            {
                // Lower-cased so the PreviewType lookups see "MP4" as "mp4". FileFormat must be
                // non-null whenever a preview path exists.
                format = spv.SubPreviewModel.FileFormat.ToLower();
                this.Loaded += SubjectPreviewControl_Loaded;
            }
            else
            {
                LocalMessageBoxShow.Show("提示", "该资源暂时无法预览，请稍后重试！");
                IsCanShow = false;
                // Closes before the window is shown. Loaded is not hooked in this branch, so no
                // preview is started.
                this.Close();
            }
        }

        /// <summary>
        /// Reads the WebBrowser's non-public ActiveX field by reflection and sets its Silent
        /// property to Hide. It returns quietly if that field or its value is absent.
        /// </summary>
        public void SuppressScriptErrors(System.Windows.Controls.WebBrowser webBrowser, bool Hide)
        {
            System.Reflection.FieldInfo fiComWebBrowser = typeof(System.Windows.Controls.WebBrowser).GetField("_axIWebBrowser2", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (fiComWebBrowser == null)
                return;
            object objComWebBrowser = fiComWebBrowser.GetValue(webBrowser);
            if (objComWebBrowser == null)
                return;
            objComWebBrowser.GetType().InvokeMember("Silent", System.Reflection.BindingFlags.SetProperty, null, objComWebBrowser, new object[] { Hide });
        }

        void SubjectPreviewControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The window handle only exists once the window has a native source, which is why this
            // work runs on Loaded rather than in the constructor.
            IntPtr hWnd = new WindowInteropHelper(this).Handle;
            const int GWL_EXSTYLE = (-20);

            const int WS_EX_LAYERED = 0x80000;

            int oldGWL_EXSTYLE = WPFFormHelper.GetWindowLong(hWnd, GWL_EXSTYLE);

            // ORs WS_EX_LAYERED into the existing extended style so the other style bits are kept,
            // then applies layered attributes through WPFFormHelper.
            WPFFormHelper.SetWindowLong(hWnd, GWL_EXSTYLE, oldGWL_EXSTYLE | WS_EX_LAYERED);

            WPFFormHelper.SetLayeredWindowAttributes(hWnd, 0xFF, 0, 1);
            // Plain concatenation of two app settings. A missing key contributes an empty string,
            // since AppSettings returns null for it.
            var h5url = ConfigurationManager.AppSettings["CMSDomain"] + ConfigurationManager.AppSettings["ResourceH5PlayUrl"];

            // Fid is appended directly after the configured URL, followed by the content border's
            // size. For example, Fid abc at 800 by 600 ends in
            // "abc&playWidth=800&playHeight=600&hideFullBtn=1".
            var url = string.Format(h5url + "{0}&playWidth={1}&playHeight={2}&hideFullBtn=1", this.spv.SubPreviewModel.Fid, this.brdContentCtrl.Width, this.brdContentCtrl.Height);
            // Preview kind comes from the lower-cased format, and the play mode from current
            // network connectivity.
            this.previewControl.InitPreviewBaseControl(PreviewType.GetPreviewType(format), PreviewType.CheckPlayType(IsNetWorking.IsConectNet, "", false), url, "", format, this.spv.SubPreviewModel.Fid, false, spv.SubPreviewModel.H5Data, true);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Only SourceType 0, 1 and 2 map to a log code. Any other value closes without
            // logging.
            var preview = this.DataContext as SubjectPreviewViewModel;
            string moduleCode = "";
            if (preview.SourceType == 0)
            {
                //日志,关闭预览图片
                moduleCode = "DYZY-PC010";
            }
            else if (preview.SourceType == 1)
            {
                //日志,关闭预览图片
                moduleCode = "DYZY-PC017";
            }
            else if (preview.SourceType == 2)
            {
                //日志,关闭预览图片
                moduleCode = "DYZY-PC024";
            }
            if (!string.IsNullOrEmpty(moduleCode))
                ViewModel.CommMethod.AddOperatorLog(moduleCode);

            this.Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private delegate void BigSizeImageLoadCompleteHandler();
        private event BigSizeImageLoadCompleteHandler OnBigSizeImageLoadCompleted;

        private string format;

        private SubjectPreviewViewModel spv;

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Waits 100 ms on a pool thread, then on the UI thread calls DragMove only if the left
            // button is still held. A quick click is left alone, and DragMove throws when the
            // button is not pressed.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                Thread.Sleep(100);
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (Mouse.LeftButton == MouseButtonState.Pressed)
                    {
                        DragMove();
                    }
                }));
            });
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Disposes the preview control when the window closes, whichever button closed it.
            previewControl.Dispose();
        }
    }
}
