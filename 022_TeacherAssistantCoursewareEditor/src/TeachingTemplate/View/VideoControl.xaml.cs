/*
 * Hosts one video player inside a user control. Setting Source releases the current player and
 * asks FileControlFactory for a displayer for that path under the current courseware. If the
 * result is a VideoDisplayer, its full-screen events go to the optional DesignerCanvas and its
 * left-click is raised as MouseDownMain. IsEnabledEx is copied onto the player body when it
 * changes, on Loaded and after each load. The current player is not kept in a field but read back
 * from videoDisplayer.Content, and SetCourseware must come before Source for Load to use that
 * courseware.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View
{
    /// <summary>
    /// VideoControl.xaml 的交互逻辑
    /// </summary>
    public partial class VideoControl : UserControl
    {
        #region Source属性
        /// <summary>
        /// Every change of Source, including to null or empty, runs Load through the callback.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
              DependencyProperty.Register("Source", typeof(string), typeof(VideoControl), new PropertyMetadata(TextPropertyChangedCallback));
        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        /// 属性变化事件 
        /// </summary>
        private static void TextPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VideoControl lockControl = d as VideoControl;
            lockControl.Load();
        }
               
        #endregion

        #region private  _course 
        /// <summary>
        /// Holds the courseware handed to the factory in Load; a new Courseware until SetCourseware
        /// replaces it.
        /// </summary>
        private Courseware _course;
        #endregion

        #region public Canvas
        /// <summary>
        /// 传递Canvas至组件内
        /// </summary>
        public DesignerCanvas Canvas;
        #endregion
        //定义整个控件MouseDown事件  
        /// <summary>
        /// 定义整个控件MouseDown事件  
        /// </summary>
        public event MouseButtonEventHandler MouseDownMain;

        #region IsEnabledEx
        public static readonly DependencyProperty IsEnabledExProperty =
            DependencyProperty.Register("IsEnabledEx", typeof(bool), typeof(VideoControl), new PropertyMetadata(IsEnabledExPropertyChangedCallback));
        public bool IsEnabledEx
        {
            get { return (bool)GetValue(IsEnabledExProperty); }
            set { SetValue(IsEnabledExProperty, value); }
        }

        /// <summary>
        /// 属性变化事件 
        /// </summary>
        private static void IsEnabledExPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VideoControl desiger = d as VideoControl;
            // Reads the property back instead of e.NewValue; after the change both hold the same
            // value.
            desiger.SetIsEnabled(desiger.IsEnabledEx);
        }
        private void SetIsEnabled(bool isEnabled)
        {
            if (videoPlayer != null)
            {
                // Only the player body is toggled, so this host control itself stays enabled.
                videoPlayer.PlayerBody.IsEnabled = isEnabled;
            }
        }
        private void AudioControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Re-applies the flag once the control is loaded, in case the property was set before
            // any player existed.
            SetIsEnabled(IsEnabledEx);
        }
        //创建MouseDown事件  
        void PlayerBody_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Forwards the player-body click with its original sender and arguments; with no
            // subscribers the click is dropped.
            if (MouseDownMain != null)
                MouseDownMain(sender, e);
        }
        #endregion
        public VideoControl()
        {
            InitializeComponent();
            this.Loaded += AudioControl_Loaded;
            this.SizeChanged += AudioControl_SizeChanged;
            // Gives Load a non-null courseware if Source is set before SetCourseware is called.
            _course = new Courseware();
        }

        public void SetCourseware(Courseware course)
        {
            _course = course;
        }
        /// <summary>
        /// 停止播放
        /// </summary>
        public void StopPlay()
        {
            if (videoPlayer != null)
            {
                videoPlayer.StopAtPlayMode();
            }
        }
        /// <summary>
        /// 释放对象
        /// </summary> 
        public void ClosePlay()
        {
            if (videoPlayer != null)
            {
                videoPlayer.ReleaseObject();
            }
        }
        /// <summary>
        /// 加载视频
        /// </summary>
        private void Load()
        {
            // Releases the previous player before its content is replaced or cleared below.
            ClosePlay();
            if ( ! string.IsNullOrEmpty(Source))
            {
                // Passed by ref so the factory may change it; the value after the call is not used
                // here.
                var type = DesignerItemType.WinFormMvieBox;
                var control = FileControlFactory.SelectDisplayer(_course, Source, ref type);
                if (control is VideoDisplayer)
                {
                    VideoDisplayer player = control as VideoDisplayer;
                    // Removing before adding keeps this handler attached only once to this player.
                    player.OnVideoFullScreen -= player_OnVideoFullScreen;
                    player.OnVideoFullScreen += player_OnVideoFullScreen;
                    player.OnExitVideoFullScreen += player_OnExitVideoFullScreen;
                    player.OnResetFileForVideoFullScreen+=player_OnResetFileForVideoFullScreen;
                    
                    // Hides the thumbnail and marks the body as click-to-replace; the click
                    // reaches MouseDownMain.
                    player.VisualThumb.Visibility = System.Windows.Visibility.Collapsed;
                    player.PlayerBody.ToolTip = "点击替换";
                    player.PlayerBody.MouseLeftButtonDown += PlayerBody_MouseLeftButtonDown;

                    // Once this is set, videoPlayer returns this player, so the SetIsEnabled call
                    // after it reaches it.
                    videoDisplayer.Content = control;

                    SetIsEnabled(IsEnabledEx);
                }
                else
                    videoDisplayer.Content = null;
            }
            else
                videoDisplayer.Content = null;
        }
        //双击全屏时渲染
        private void player_OnVideoFullScreen(UserControl obj)
        {
            // Canvas is optional; without it, full-screen requests have no effect.
            if (Canvas != null)
            {
                Canvas.NotifyVideoFullScreen(obj);
            }
        }
        /// <summary>
        /// Recomputed on each access and null for empty or non-video content, which is why every
        /// caller checks it.
        /// </summary>
        private VideoDisplayer videoPlayer
        {
            get { return videoDisplayer.Content as VideoDisplayer; }
        }
        private void player_OnExitVideoFullScreen(UserControl obj)
        {
            if (Canvas != null)
            {
                Canvas.NotifyExitVideoFullScreen(obj);
            }
        }

        private void player_OnResetFileForVideoFullScreen(UserControl obj)
        {
            if (Canvas != null)
            {
                Canvas.NotifyResetFileForVideoFullScreen(obj);
            }
        }

        private void AudioControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Copies the rendered size into explicit Height and Width, so later layout uses these
            // fixed values.
            this.Height = e.NewSize.Height;
            this.Width = e.NewSize.Width;
        }
    }
}
