/*
 * A WPF user control that plays one audio source through a VideoDisplayer hosted as the content of
 * videoDisplayer. Setting Source triggers Load, which closes any earlier player, builds a new one
 * for the current courseware and wires its play, pause and end events to swap the button image.
 * Clicks on the button are forwarded to the hosted player, and Pause, Stop, StopPlay and ClosePlay
 * act on the vp field. IsEnabledEx is mirrored into mainImage both on load and on every change.
 * SetCourseware must come before Source is set, because Load reads _course only at that moment.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;
using TeacherAssistant.CoursewareEditor.UIBaseLib;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View
{
    /// <summary>
    /// AudioControl.xaml 的交互逻辑
    /// </summary>
    public partial class AudioControl : UserControl
    {
        /// <summary>
        /// Starts as an empty Courseware from the constructor and is read only when Load builds a
        /// player.
        /// </summary>
        private Courseware _course;//当前课件内容信息
        /// <summary>
        /// Player built by Load, or null when Source is empty; Pause, Stop, StopPlay and ClosePlay
        /// do nothing while it is null.
        /// </summary>
        private VideoDisplayer vp;
        /// <summary>
        /// Image shown while paused or ended; pauseImage is shown while playing.
        /// </summary>
        private string playImage = "../Image/音频iconStart.png";
        private string pauseImage = "../Image/音频iconPause.png";
        public AudioControl()
        {
            InitializeComponent();
            // Re-applies IsEnabledEx on load, which covers a value never changed from its default:
            // the callback then never fires, and the default false disables mainImage here.
            this.Loaded += new RoutedEventHandler(AudioControl_Loaded);
            this.SizeChanged += new SizeChangedEventHandler(AudioControl_SizeChanged);
            playPauseButton.MouseLeftButtonDown += new MouseButtonEventHandler(playPauseButton_MouseLeftButtonDown);
            _course = new Courseware();

        }

        void AudioControl_Loaded(object sender, RoutedEventArgs e)
        {
            mainImage.IsEnabled = IsEnabledEx;
        }

        /// <summary>
        /// 设置课件信息
        /// </summary>
        /// <param name="course"></param>
        public void SetCourseware(Courseware course)
        {
            // Does not rebuild the current player; only a later Source change uses the new
            // courseware.
            _course = course;
        }

        private void Load()
        {

            // Stops and releases the old player first, so changing Source does not leave the
            // previous audio running.
            ClosePlay();
            if (!String.IsNullOrEmpty(Source))
            {
                vp = new VideoDisplayer(_course, MediaType.Audio, new Uri(Source));
                vp.IsTryopen = false;
                if (vp != null)
                {
                    // Removing each handler before adding it keeps it attached at most once.
                    vp.PlayEndNotify -= vp_PlayEndNotify;
                    vp.PlayEndNotify += vp_PlayEndNotify;
                    vp.OnPause -= vp_OnPause;
                    vp.OnPlay -= vp_OnPlay;

                    vp.OnPause += vp_OnPause;
                    vp.OnPlay += vp_OnPlay;
                    // The button handler and ReleaseObject find the player through this Content,
                    // not through vp.
                    videoDisplayer.Content = vp;
                }
            }
            else
            {
                // A null or empty Source clears both the field and the displayed player.
                vp = null;
                videoDisplayer.Content = null;
            }


        }

        void vp_OnPlay()
        {
            playPauseButton.Source = new BitmapImage(new Uri(pauseImage, UriKind.RelativeOrAbsolute));
        }

        void vp_OnPause()
        {
            playPauseButton.Source = new BitmapImage(new Uri(playImage, UriKind.RelativeOrAbsolute));
        }

        void vp_PlayEndNotify()
        {
            playPauseButton.Source = new BitmapImage(new Uri(playImage, UriKind.RelativeOrAbsolute));
        }

        private void mediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            playPauseButton.Source = new BitmapImage(new Uri(playImage, UriKind.RelativeOrAbsolute));
        }

        private void playPauseButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This local shadows the vp field and reads the player from the hosted content; a
            // click does nothing when none is hosted.
            VideoDisplayer vp = videoDisplayer.Content as VideoDisplayer;
            if (vp != null)
            {
                vp.btnPlay_ClickDo();
            }
        }

        public void ReleaseObject()
        {
            // Releases the hosted player without stopping it first and without clearing vp, unlike
            // ClosePlay, which stops and then releases.
            if (videoDisplayer != null && videoDisplayer.Content != null)
            {
                if (videoDisplayer.Content is VideoDisplayer)
                {
                    (videoDisplayer.Content as VideoDisplayer).ReleaseObject();
                }
            }
        }

        public void Pause()
        {
            if (vp != null)
            {
                vp.wmPause();
            }
        }

        public void Stop()
        {
            if (vp != null)
            {
                vp.wmStop();
            }
        }

        private void AudioControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Copies the new size into explicit Height and Width, so the control keeps its last
            // measured size.
            this.Height = e.NewSize.Height;
            this.Width = e.NewSize.Width;
        }

        /// <summary>
        ///音频资源
        /// </summary>
        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Source.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register(
            "Source",
            typeof(string),
            typeof(AudioControl),
            new PropertyMetadata(TextPropertyChangedCallback));

        private static void TextPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AudioControl ctrl = d as AudioControl;
            // Every change of Source rebuilds the player; the cast assumes the owner is an
            // AudioControl.
            ctrl.Load();
        }
        /// <summary>
        ///是否可用
        /// </summary>
        public bool IsEnabledEx
        {
            get { return (bool)GetValue(IsEnabledExProperty); }
            set { SetValue(IsEnabledExProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsEnabledEx.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsEnabledExProperty =
            DependencyProperty.Register(
            "IsEnabledEx",
            typeof(bool),
            typeof(AudioControl),
            new PropertyMetadata(IsEnabledExPropertyChangedCallback));

        private static void IsEnabledExPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AudioControl ctrl = d as AudioControl;
            ctrl.SetIsEnabled(ctrl.IsEnabledEx);
        }

        private void SetIsEnabled(bool isEnabled)
        {
            mainImage.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Private delegate behind MouseDownMain; the custom add and remove only route
        /// subscriptions to this field.
        /// </summary>
        MouseButtonEventHandler mp;
        public event MouseButtonEventHandler MouseDownMain
        {
            add
            {
                mp += value;
            }
            remove
            {
                mp -= value;
            }
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (mp != null)
            {
                // Passes on the image's own sender and arguments, so subscribers see the image
                // rather than the control as sender.
                mp(sender, e);
            }
        }

        /// <summary>
        /// 停止播放
        /// </summary>
        public void StopPlay()
        {
            if (vp != null)
            {
                vp.StopAtPlayMode();
            }
        }
        /// <summary>
        /// 关闭播放，会释放资源，不可恢复
        /// </summary>
        public void ClosePlay()
        {
            if (vp != null)
            {
                // Load calls this before each rebuild; vp still points at the released player
                // until Load assigns a new one.
                vp.StopAtPlayMode();
                vp.ReleaseObject();
            }
        }
    }
}
