/*
 * Hosts an audio player for a test question. On first load it builds a VideoDisplayer in audio
 * mode from Source and places it in the videoDisplayer content host; outside preview mode it also
 * registers the file in the courseware's file list. The displayer's play, pause and end callbacks
 * switch the play/pause button between a pause picture and a play picture, while a click on that
 * button is handed to the displayer. Pause, Stop and ReleaseObject reach that same displayer, so
 * they do nothing until the control has loaded. IsEnabledEx toggles only the main image, and
 * clicks on that image are re-raised as MouseDownMain.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;
using PageManager = TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.CommonUtils;
namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls
{
    /// <summary>
    /// AudioControl.xaml 的交互逻辑
    /// </summary>
    public partial class AudioControl : UserControl
    {
        /// <summary>
        /// Path or URI of the audio file; it is read once, on first load, when the displayer is
        /// created.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(string), typeof(AudioControl), null);

        /// <summary>
        /// Changing this runs the callback below, which enables or disables the main image; the
        /// default is false, and the callback runs only when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty IsEnabledExProperty = DependencyProperty.Register(
        "IsEnabledEx", typeof(bool), typeof(AudioControl),
        new PropertyMetadata(IsEnabledExPropertyChangedCallback));
        private PageManager.Courseware _course;
        /// <summary>
        /// Relative paths to the two button pictures. While audio plays the button shows the pause
        /// picture, and in every paused or ended state it shows the play picture.
        /// </summary>
        string playImage = "../../../TestQuestions/Images/audioplay.png";
        string pauseImage = "../../../TestQuestions/Images/audiopause.png";
        public AudioControl(PageManager.Courseware course)
        {
             InitializeComponent();           
            this.Loaded += new RoutedEventHandler(AudioControl_Loaded);
            this.SizeChanged+= new SizeChangedEventHandler(AudioControl_SizeChanged);
            playPauseButton.MouseLeftButtonDown += new MouseButtonEventHandler(playPauseButton_MouseLeftButtonDown);
            _course = course;
        }
        void AudioControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The empty-content check makes the setup run once per control, even though Loaded
            // fires again each time the control re-enters the visual tree.
            if (videoDisplayer.Content == null)
            {
                // The one-argument Uri constructor needs an absolute path or URI, so a relative or
                // null Source throws here.
                vp = new VideoDisplayer(_course, MediaType.Audio, new Uri(this.Source));  
                vp.IsTryopen = false;
                if (!_course.IsPreviewModel)
                {
                    // The file list is keyed by the pair of path and displayer, so the same path
                    // hosted by another control gets its own entry; the value stored is only the
                    // file name.
                    KeyValuePair<string, UserControl> fileKey = new KeyValuePair<string, UserControl>(this.Source, vp);
                    if (!_course.CoursewareStaticList.FileList.ContainsKey(fileKey))
                    {
                        _course.CoursewareStaticList.FileList.Add(fileKey, System.IO.Path.GetFileName(this.Source));//资源
                    }
                }
                
                if (vp != null)
                {
                    // Removing before adding keeps each handler attached exactly once, so one
                    // callback never swaps the picture twice.
                    vp.PlayEndNotify -= new Action(vp_PlayEndNotify);
                    vp.PlayEndNotify += new Action(vp_PlayEndNotify);
                    vp.OnPause -= new Action(vp_OnPause);
                    vp.OnPlay -= new Action(vp_OnPlay);
                    vp.OnPause += new Action(vp_OnPause);
                    vp.OnPlay += new Action(vp_OnPlay);
                    this.videoDisplayer.Content = vp;
                }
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
            // Uses the hosted content rather than vp. This handler leaves the picture alone; the
            // picture then follows the displayer's OnPlay and OnPause callbacks.
            var displayer = this.videoDisplayer.Content as VideoDisplayer;
            if (displayer != null)
            {
                displayer.btnPlay_ClickDo();
            }
        }
        private VideoDisplayer vp;
        /// <summary>
        /// Releases whatever displayer is hosted. vp itself is not cleared, so Pause and Stop still
        /// call into the same object afterwards.
        /// </summary>
        public void ReleaseObject()
        {
            if (videoDisplayer != null)
            {
                if (videoDisplayer.Content != null)
                {
                    VideoDisplayer vd = videoDisplayer.Content as VideoDisplayer;
                    if (vd != null)
                    {
                        vd.ReleaseObject();
                    }
                }
            }
        }
        public void Pause()
        {
            if (vp != null)
                vp.wmPause();
        }

        public void Stop()
        {
            if (vp != null)
                vp.wmStop();
        }
        /// <summary>
        /// Copies the laid-out size into explicit Height and Width, so the control keeps that size
        /// in later layout passes.
        /// </summary>
        void AudioControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Height = e.NewSize.Height;
            Width = e.NewSize.Width;
        }

        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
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
        /// d is an AudioControl because the property is registered on this type; the new value is
        /// read back through the property rather than taken from e.
        /// </summary>
        private static void IsEnabledExPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AudioControl ctrl = d as AudioControl;
            ctrl.SetIsEnabled(ctrl.IsEnabledEx);
        }

        public void SetIsEnabled(bool isEnabled)
        {
            this.mainImage.IsEnabled = isEnabled;
        }

        public event MouseButtonEventHandler MouseDownMain;

        /// <summary>
        /// 转发事件
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Passes on the original sender, the image, not this control; nothing happens when no
            // handler is attached.
            if (this.MouseDownMain != null)
            {
                this.MouseDownMain(sender, e);
            }
        }
    }
}
