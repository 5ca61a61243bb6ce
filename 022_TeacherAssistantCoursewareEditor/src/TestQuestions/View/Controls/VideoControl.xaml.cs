/*
 * Hosts a video for a test question as an image with a play button. On first load it creates a
 * VideoDisplayer in video mode, marks it as a question and subscribes to its full-screen events. A
 * click on the button starts playback if needed and switches the displayer to full screen; leaving
 * full screen stops playback. The displayer's enter, exit and reset full-screen events are passed
 * on to the DesignerCanvas above this control, or to the current page's canvas when none is found.
 * Pause, Stop and ReleaseObject act on that displayer and do nothing before the first load.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;
using PageManager = TeacherAssistant.CoursewareEditor.PageManager;
namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls
{
    /// <summary>
    /// VideoControl.xaml 的交互逻辑
    /// </summary>
    public partial class VideoControl : UserControl
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(string), typeof(VideoControl), null);

        public static readonly DependencyProperty IsEnabledExProperty = DependencyProperty.Register("IsEnabledEx", typeof(bool), typeof(VideoControl), new PropertyMetadata(IsEnabledExPropertyChangedCallback));

        private PageManager.Courseware _course;

        public VideoControl(PageManager.Courseware course)
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(VideoControl_Loaded);
            this.Unloaded += new RoutedEventHandler(VideoControl_Unloaded);

            // Removing first keeps exactly one subscription to the button click.
            this.playPauseButton.MouseLeftButtonDown -= new MouseButtonEventHandler(playPauseButton_MouseLeftButtonDown);
            this.playPauseButton.MouseLeftButtonDown += new MouseButtonEventHandler(playPauseButton_MouseLeftButtonDown);
            _course = course;
        }
        /// <summary>
        /// Public, and null until the first Loaded; it is then created once and kept for the life
        /// of the control.
        /// </summary>
        public VideoDisplayer videoDisplayer;

        void VideoControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (videoDisplayer == null)
            {
                // RelativeOrAbsolute accepts a relative Source as well, unlike the audio control's
                // one-argument Uri.
                videoDisplayer = new VideoDisplayer(_course, MediaType.Video, new Uri(this.Source,UriKind.RelativeOrAbsolute));
                videoDisplayer.IsQuestion = true;
                // Added without a prior removal; it still ends up attached only once, because this
                // block runs only while the field is null.
                videoDisplayer.ExitFullScreenNotify += new Action<TimeSpan>(ExitFullScreen);
                videoDisplayer.OnVideoFullScreen -= new Action<System.Windows.Controls.UserControl>(vp_OnVideoFullScreen);
                videoDisplayer.OnVideoFullScreen += new Action<System.Windows.Controls.UserControl>(vp_OnVideoFullScreen);
                videoDisplayer.OnExitVideoFullScreen -= new Action<System.Windows.Controls.UserControl>(vp_OnExitVideoFullScreen);
                videoDisplayer.OnExitVideoFullScreen += new Action<System.Windows.Controls.UserControl>(vp_OnExitVideoFullScreen);
                videoDisplayer.OnResetFileForVideoFullScreen -= new Action<System.Windows.Controls.UserControl>(vp_OnResetFileForVideoFullScreen);
                videoDisplayer.OnResetFileForVideoFullScreen += new Action<System.Windows.Controls.UserControl>(vp_OnResetFileForVideoFullScreen);
            }
        }

        void vp_OnResetFileForVideoFullScreen(System.Windows.Controls.UserControl obj)
        {
            // Looks for the canvas up the visual tree first. When the control is not under one,
            // the course's current page canvas is used instead; with neither, the notification is
            // dropped.
            Core.DesignerCanvas designerCanvas = CommonUtils.Utils.FindVisualParent<Core.DesignerCanvas>(this);
            if (designerCanvas == null && _course != null)
            {
                designerCanvas = _course.CurrentPage.DesingerCanvas;
            }
            if (designerCanvas != null)
            {
                designerCanvas.NotifyResetFileForVideoFullScreen(obj);
            }
        }

        void vp_OnExitVideoFullScreen(System.Windows.Controls.UserControl obj)
        {
            // Same canvas lookup and fallback as the reset handler, here forwarding the exit
            // notification.
            Core.DesignerCanvas designerCanvas = CommonUtils.Utils.FindVisualParent<Core.DesignerCanvas>(this);
            if (designerCanvas == null && _course != null)
            {
                designerCanvas = _course.CurrentPage.DesingerCanvas;
            }
            if (designerCanvas != null)
            {
                designerCanvas.NotifyExitVideoFullScreen(obj);
            }
        }

        void vp_OnVideoFullScreen(System.Windows.Controls.UserControl obj)
        {
            // Same canvas lookup and fallback again, here forwarding the enter notification.
            Core.DesignerCanvas designerCanvas = CommonUtils.Utils.FindVisualParent<Core.DesignerCanvas>(this);
            if (designerCanvas == null && _course != null)
            {
                designerCanvas = _course.CurrentPage.DesingerCanvas;
            }
            if (designerCanvas != null)
            {
                designerCanvas.NotifyVideoFullScreen(obj);
            }
        }

        void VideoControl_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        private void playPauseButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var displayer = this.videoDisplayer;
            if (displayer != null)
            {
                // btnPlay_ClickDo is called only when the status is not Playing, so a running
                // video is not given a second play click. Either way the video then goes to full
                // screen.
                if (displayer.playerStatus != PlayerStatus.Playing)
                {
                    displayer.btnPlay_ClickDo();
                }
                displayer.FullScreen();
            }
        }

        /// <summary>
        /// Copies the laid-out size into explicit Height and Width, as in the audio and image
        /// controls.
        /// </summary>
        void VideoControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Height = e.NewSize.Height;
            Width = e.NewSize.Width;
        }

        public string Source
        {
            get
            {
                return (string)GetValue(SourceProperty);
            }
            set
            {
                SetValue(SourceProperty, value);
            }
        }

        /// <summary>
        /// Pause and Stop are no-ops until the first Loaded has created the displayer.
        /// </summary>
        public void Pause()
        {
            if (videoDisplayer != null)
            {
                videoDisplayer.wmPause();
            }
        }
        /// <summary>
        /// Delegates cleanup to the displayer; the field keeps its reference afterwards.
        /// </summary>
        public void ReleaseObject()
        {
            if (videoDisplayer != null)
            {
                videoDisplayer.ReleaseObject();
            }
        }
        public void Stop()
        {
            if (videoDisplayer != null)
            {
                videoDisplayer.wmStop();
            }
        }

        /// <summary>
        /// Wired to ExitFullScreenNotify. The TimeSpan it receives is ignored, and playback is
        /// stopped rather than paused.
        /// </summary>
        private void ExitFullScreen(TimeSpan ts)  //退出全屏时关闭video
        {
            Stop();
        }

        public bool IsEnabledEx
        {
            get
            {
                return (bool)this.GetValue(IsEnabledExProperty);
            }
            set
            {
                this.SetValue(IsEnabledExProperty, value);
            }
        }

        /// <summary>
        /// d is a VideoControl because the property is registered on this type; the value is read
        /// back through the property rather than taken from e.
        /// </summary>
        private static void IsEnabledExPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VideoControl ctrl = d as VideoControl;
            ctrl.SetIsEnabled(ctrl.IsEnabledEx);
        }

        public void SetIsEnabled(bool isEnabled)
        {
            // Only mainImage is toggled, the same as in the audio control.
            this.mainImage.IsEnabled = isEnabled;
        }

        public event MouseButtonEventHandler MouseDownMain;

        /// <summary>
        /// 转发事件
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Passes on the original sender and arguments unchanged; nothing happens when no
            // handler is attached.
            if (this.MouseDownMain != null)
            {
                this.MouseDownMain(sender, e);
            }
        }
    }
}
