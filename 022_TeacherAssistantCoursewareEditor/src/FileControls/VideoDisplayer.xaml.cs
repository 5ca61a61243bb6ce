using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls.ViewModel;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.BasicElements.FileControls
{
    public enum MediaType
    {
        Video,
        Audio
    }

    public enum PlayerStatus
    {
        Stopped,
        Playing,
        Paused
    }

    /// <summary>
    /// Video and audio element: a MediaElement with play, seek, volume and full-screen controls.
    /// Times in videoDisplayerData are seconds.
    /// </summary>
    public partial class VideoDisplayer : UserControl, IElementControl, IDeleteRelease, IPlayStop, ILoadControl, IParentControl, IGetResourceXml
    {
        private readonly Courseware course;
        private readonly DispatcherTimer positionTimer;
        private Uri source;
        private double volumeBeforeSilence = 50;
        private bool isSeeking;

        public MediaType mediaType;
        public VideoDisplayerViewModel videoDisplayerData = new VideoDisplayerViewModel();
        public PlayerStatus playerStatus = PlayerStatus.Stopped;

        public event Action PlayEndNotify;
        public event Action OnPlay;
        public event Action OnPause;
        public event Action<UserControl> OnVideoFullScreen;
        public event Action<UserControl> OnExitVideoFullScreen;
        public event Action<UserControl> OnResetFileForVideoFullScreen;
        public event Action<TimeSpan> ExitFullScreenNotify;

        public VideoDisplayer(Courseware course, MediaType mediaType, Uri source)
        {
            InitializeComponent();
            this.course = course;
            this.mediaType = mediaType;
            DataContext = videoDisplayerData;
            videoDisplayerData.CurrentVolumeValue = 50;
            mp.Volume = 0.5;
            mp.MediaOpened += mp_MediaOpened;
            mp.MediaEnded += mp_MediaEnded;
            mp.MediaFailed += (s, e) => Log.Error("媒体打开失败", e.ErrorException);
            positionTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };
            positionTimer.Tick += (s, e) =>
            {
                if (!isSeeking)
                {
                    videoDisplayerData.CurrentTimeValue = mp.Position.TotalSeconds;
                }
            };
            if (mediaType == MediaType.Audio)
            {
                PlayerBody.Visibility = Visibility.Collapsed;
                btnFullScreen.Visibility = Visibility.Collapsed;
            }
            if (source != null)
            {
                OpenMedia(source);
            }
        }

        public bool IsAddAudioByAddFile { get; set; }

        /// <summary>True while the player may still try to open its file.</summary>
        public bool IsTryopen { get; set; } = true;

        /// <summary>The player sits inside a test question.</summary>
        public bool IsQuestion { get; set; }

        public bool IsSilence { get; private set; }

        public bool CanDelete
        {
            get { return true; }
        }

        public FrameworkElement ParentDesignerItem { get; set; }

        public FrameworkElement ParentDesignerCanvas { get; set; }

        public string ResourceName
        {
            get { return "Resources"; }
        }

        public void OpenMedia(Uri uri)
        {
            source = uri;
            playerStatus = PlayerStatus.Stopped;
            mp.Source = uri;
            // Opening happens on the first Play/Pause of a manual MediaElement; pausing right away
            // loads the file so the duration and first frame are known.
            mp.Pause();
        }

        private void mp_MediaOpened(object sender, RoutedEventArgs e)
        {
            if (mp.NaturalDuration.HasTimeSpan)
            {
                videoDisplayerData.TotalTimeValue = mp.NaturalDuration.TimeSpan.TotalSeconds;
            }
        }

        private void mp_MediaEnded(object sender, RoutedEventArgs e)
        {
            wmStop();
            PlayEndNotify?.Invoke();
        }

        #region 播放控制
        public void btnPlay_ClickDo()
        {
            if (playerStatus == PlayerStatus.Playing)
            {
                wmPause();
            }
            else
            {
                mp.Play();
                playerStatus = PlayerStatus.Playing;
                btnPlay.Content = "暂停";
                positionTimer.Start();
                OnPlay?.Invoke();
            }
        }

        public void btnRePlay_ClickDo()
        {
            wmStop();
            btnPlay_ClickDo();
        }

        public void wmPause()
        {
            if (playerStatus != PlayerStatus.Playing)
            {
                return;
            }
            mp.Pause();
            playerStatus = PlayerStatus.Paused;
            btnPlay.Content = "播放";
            positionTimer.Stop();
            OnPause?.Invoke();
        }

        public void wmStop()
        {
            mp.Stop();
            playerStatus = PlayerStatus.Stopped;
            btnPlay.Content = "播放";
            positionTimer.Stop();
            videoDisplayerData.CurrentTimeValue = 0;
        }

        public void wmSetPosition(double seconds)
        {
            mp.Position = TimeSpan.FromSeconds(seconds);
            videoDisplayerData.CurrentTimeValue = seconds;
        }

        public void StopAtPlayMode()
        {
            wmStop();
        }

        public void StopAtChangeShowModel()
        {
            wmStop();
        }

        public void btnSilent_ClickDo()
        {
            if (IsSilence)
            {
                IsSilence = false;
                VolumeSlider_ValueChangedDo(volumeBeforeSilence);
            }
            else
            {
                volumeBeforeSilence = videoDisplayerData.CurrentVolumeValue;
                VolumeSlider_ValueChangedDo(0);
                IsSilence = true;
            }
        }

        public void VolumeSlider_ValueChangedDo(double value)
        {
            videoDisplayerData.CurrentVolumeValue = value;
            mp.Volume = value / 100;
            IsSilence = value <= 0;
        }

        public void VolumeSlider_PreviewMouseDownDo()
        {
            positionTimer.Stop();
        }

        public void VolumeSlider_PreviewMouseUpDo()
        {
            if (playerStatus == PlayerStatus.Playing)
            {
                positionTimer.Start();
            }
        }

        public void timeSlider_ValueChangedDo(double value)
        {
            if (isSeeking)
            {
                videoDisplayerData.CurrentTimeValue = value;
            }
        }

        public void timeSlider_MouseDownDo()
        {
            isSeeking = true;
        }

        /// <summary>
        /// Ends a seek: a click without a drag (same point) jumps to the clicked place of the
        /// slider, a drag to the slider's value.
        /// </summary>
        public void timeSlider_MouseUpDo(Point curPoi, Point oldPoi, Slider slider)
        {
            isSeeking = false;
            double value = slider.Value;
            if (curPoi == oldPoi && slider.ActualWidth > 0)
            {
                value = slider.Minimum + (slider.Maximum - slider.Minimum) * curPoi.X / slider.ActualWidth;
            }
            wmSetPosition(Math.Max(slider.Minimum, Math.Min(value, slider.Maximum)));
        }
        #endregion

        #region 全屏
        public void FullScreen()
        {
            videoDisplayerData.isFullScreen = true;
            OnVideoFullScreen?.Invoke(new VideoFullScreen(this));
        }

        public void ExitFullScreen()
        {
            videoDisplayerData.isFullScreen = false;
            OnExitVideoFullScreen?.Invoke(this);
            ExitFullScreenNotify?.Invoke(mp.Position);
        }

        /// <summary>Takes the picture back from a full-screen view that showed it.</summary>
        public void RemoveViewForVlc()
        {
            if (mp.Parent == null)
            {
                PlayerBody.Children.Add(mp);
            }
        }
        #endregion

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            btnPlay_ClickDo();
        }

        private void btnSilent_Click(object sender, RoutedEventArgs e)
        {
            btnSilent_ClickDo();
        }

        private void VolumeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (IsLoaded)
            {
                VolumeSlider_ValueChangedDo(e.NewValue);
            }
        }

        private Point seekStart;

        private void timeSlider_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            seekStart = e.GetPosition(timeSlider);
            timeSlider_MouseDownDo();
        }

        private void timeSlider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            timeSlider_MouseUpDo(e.GetPosition(timeSlider), seekStart, timeSlider);
        }

        private void VisualThumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            Core.DesignerItem desItem = ParentDesignerItem as Core.DesignerItem;
            // Moves the designer item only while its drag decorator is shown.
            if (desItem != null && desItem.ShowDragDecorator)
            {
                desItem.SetControlLocation(desItem, e);
            }
        }

        private void VisualThumb_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btnPlay_ClickDo();
        }

        private void btnFullScreen_Click(object sender, RoutedEventArgs e)
        {
            FullScreen();
        }

        public XElement Save(XElement rawitem)
        {
            return FileControlFactory.SaveFileControl(this, course);
        }

        public IElementControl Load(XElement item, bool isEdited = false)
        {
            throw new NotSupportedException();
        }

        public void LoadResource()
        {
            FileControlFactory.LoadResource(this);
        }

        public List<string> GetResourceXml()
        {
            List<string> list = new List<string>();
            if (source != null)
            {
                list.Add(Path.GetFileName(source.IsAbsoluteUri ? source.LocalPath : source.OriginalString));
            }
            return list;
        }

        public void ReleaseObject()
        {
            positionTimer.Stop();
            mp.Stop();
            mp.Close();
            mp.Source = null;
            playerStatus = PlayerStatus.Stopped;
        }
    }
}
