/*
 * A full-screen video surface that mirrors and drives the VideoDisplayer passed to its
 * constructor. The constructor binds the time and volume elements to the player's
 * videoDisplayerData and hooks up the mouse, wheel and key handlers. Most button, slider and key
 * handlers pass the action to a matching ...Do method on the player, then redraw local state such
 * as the play glyph and the mute icon. Two 3-second DispatcherTimers run side by side: one hides
 * the control bar and cursor once the mouse rests, the other collapses the volume readout after a
 * volume change. Public methods such as InitWhenShow, SwitchPlayStatus, the ChangePlayBtnTo pair
 * and the busy-indicator pair let outside code refresh the display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls.ViewModel;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows.Threading;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls.View;


namespace TeacherAssistant.CoursewareEditor.BasicElements.FileControls
{
    /// <summary>
    /// VideoFullScreen.xaml 的交互逻辑
    /// </summary>
    public partial class VideoFullScreen : UserControl
    {
        /// <summary>
        /// The player owns playback and its bound data; this control only forwards input to it and
        /// reflects its state.
        /// </summary>
        private VideoDisplayer mPlayer;//播放插件

        double ForwordBackwordStep = 60.0;//即按一下快进或者快退,视频前进或者后退60s

        /// <summary>
        /// Restarted by mouse activity; when it fires, the control bar and cursor are hidden.
        /// </summary>
        private DispatcherTimer _hideMouseTimer;
        /// <summary>
        /// Restarted by any volume or mute change; when it fires, the VolumeShow area is collapsed.
        /// </summary>
        private DispatcherTimer _hideVolumeShowTimer;

        public double CurrentScreenWidth;//视频截取时用到的视频播放宽度
        public double CurrentScreenHeight;//视频截取时用到的视频播放高度

        public VideoFullScreen(VideoDisplayer player)
        {
            InitializeComponent();
            mPlayer = player;
            // Runs before any handler is attached, so the bound elements already point at the
            // player's data when they first render.
            SetDataBinding();

            this.Loaded += new RoutedEventHandler(VideoFullScreen_Loaded);
            this.Unloaded += new RoutedEventHandler(VideoFullScreen_Unloaded);

            _hideMouseTimer = new DispatcherTimer();
            _hideMouseTimer.Interval = TimeSpan.FromSeconds(3);
            _hideMouseTimer.Tick += new EventHandler(_hideMouseTimer_Tick);

            _hideVolumeShowTimer = new DispatcherTimer();
            _hideVolumeShowTimer.Interval = TimeSpan.FromSeconds(3);
            _hideVolumeShowTimer.Tick += new EventHandler(_hideVolumeShowTimer_Tick);

            this.MouseMove += new MouseEventHandler(VideoFullScreen_MouseMove);
            this.MouseWheel += new MouseWheelEventHandler(VideoFullScreen_MouseWheel);
            this.KeyDown += new KeyEventHandler(VideoFullScreen_KeyDown);
            this.KeyUp += new KeyEventHandler(VideoFullScreen_KeyUp);
        }//----------------------------end constructor function ---------------------


        #region 数据绑定
        //绑定数据到播放插件的界面元素
        //0912
        private void SetDataBinding()
        {
            // All four elements share the same data object, so the slider, the time text and the
            // volume readouts stay in step with the player.
            timeShower.DataContext = mPlayer.videoDisplayerData;
            timeSlider.DataContext = mPlayer.videoDisplayerData;
            VolumeShowText.DataContext = mPlayer.videoDisplayerData;
            VolumeValue.DataContext = mPlayer.videoDisplayerData;
        }
        #endregion

        private void VideoFullScreen_Loaded(object sender, RoutedEventArgs e)
        {
            // Syncs the play glyph and the mute icon with the player's current state, then removes
            // the opening busy indicator.
            InitPlayStatus();
            initVolumeStatus();
            HideBusyIndicator();
        }

        private void VideoFullScreen_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        #region 初始化界面
        /// <summary>
        /// Call this each time the control is shown again; it re-reads play and mute state and
        /// flashes the volume area for one timer interval.
        /// </summary>
        public void InitWhenShow()
        {
            InitPlayStatus();
            initVolumeStatus();

            //开关机和音量显示会被保持一秒钟
            if (_hideVolumeShowTimer != null)
            {
                VolumeShow.Visibility = Visibility.Visible;
                // Stop followed by Start restarts the 3-second countdown instead of leaving an
                // earlier tick pending.
                _hideVolumeShowTimer.Stop();
                _hideVolumeShowTimer.Start();
            }
        }
        #endregion

        #region 初始化播放状态--开始or暂停
        //1219
        private void InitPlayStatus()
        {
            if (mPlayer != null)
            {
                PlayerStatus curPlayerStatus = mPlayer.playerStatus;

                if (curPlayerStatus == PlayerStatus.Playing)
                {
                    // The button's Content acts as a glyph: ";" means the button now offers pause,
                    // "4" means it offers play. SwitchPlayStatus compares against "4", so these
                    // strings must match there.
                    btnPlay.Content = ";";//暂停标识
                    btnPlay.ToolTip = "暂停";
                }
                else
                {
                    btnPlay.Content = "4";//开始播放标识
                    btnPlay.ToolTip = "播放";
                }
            }
        }
        #endregion

        #region 初始化音量状态
        //1219
        private void initVolumeStatus()
        {
            // Reads the mute flag from the player rather than keeping a local copy, so the icon
            // follows mutes made elsewhere.
            SetSilenceIcon(mPlayer.IsSilence);
        }
        #endregion

        #region 静音按键
        //1219--
        private void btnSound_Click(object sender, RoutedEventArgs e)
        {
            if (mPlayer != null)
            {
                // The player toggles mute first; the icon is then redrawn from the player's
                // updated flag.
                mPlayer.btnSilent_ClickDo();
                SetSilenceIcon(mPlayer.IsSilence);
            }
        }
        #endregion

        #region 音量改变事件
        //当音量大于零,就不是静音状态

        //1219
        private void VolumeValue_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            VolumeValue_ValueChangedDo(e.NewValue);
        }

        /// <summary>
        /// The first ValueChanged the slider raises is dropped without reaching the player. Later
        /// changes set the volume and refresh the mute icon.
        /// </summary>
        private bool isFirstInVolumeChange = true;
        private void VolumeValue_ValueChangedDo(double newVal)
        {
            if (isFirstInVolumeChange)
            {
                isFirstInVolumeChange = false;
                return;
            }

            if (mPlayer != null)
            {
                // The player decides from the new value whether it is muted, so the icon is read
                // back from it afterwards instead of being computed here.
                mPlayer.VolumeSlider_ValueChangedDo(newVal);
                SetSilenceIcon(mPlayer.IsSilence);

                if (_hideVolumeShowTimer != null)
                {
                    VolumeShow.Visibility = Visibility.Visible;
                    _hideVolumeShowTimer.Stop();
                    _hideVolumeShowTimer.Start();
                }
            }
        }

        //1219
        private void VolumeValue_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (mPlayer != null)
            {
                mPlayer.VolumeSlider_PreviewMouseDownDo();
            }
        }

        //1219
        private void VolumeValue_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (mPlayer != null)
            {
                mPlayer.VolumeSlider_PreviewMouseUpDo();
            }
        }
        #endregion

        #region 是否静音   设置静音的状态
        //1217
        private void SetSilenceIcon(bool isSilence)
        {
            // The crossed-out speaker and its alternate text show only while muted; the normal
            // volume text shows only while not muted.
            btnSoundForbid.Visibility = isSilence ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            VolumeShowText1.Visibility = isSilence ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            VolumeShowText.Visibility = isSilence ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;

            {
                // Any mute-state redraw also flashes the volume area, including the one made when
                // the control loads.
                if (_hideVolumeShowTimer != null)
                {
                    VolumeShow.Visibility = Visibility.Visible;
                    _hideVolumeShowTimer.Stop();
                    _hideVolumeShowTimer.Start();
                }
            }
        }
        #endregion

        #region 音量鼠标滑动事件
        //1219
        private void VideoFullScreen_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Each wheel notch moves the volume by 2, clamped to [0, VolumeValue.Maximum]. For
            // example, with a maximum of 100, a value of 99 plus 2 gives 101, which is clamped to
            // 100; a value of 1 minus 2 gives -1, which is clamped to 0.
            bool isUp = e.Delta > 0 ? true : false;

            double curValue = mPlayer.videoDisplayerData.CurrentVolumeValue;
            double maxValue = VolumeValue.Maximum;
            if (isUp)//up
            {
                curValue = curValue + 2;
                curValue = curValue > maxValue ? maxValue : curValue;
            }
            else
            {
                curValue = curValue - 2;
                curValue = curValue < 0 ? 0 : curValue;
            }

            // Writes the bound data directly, then replays a press, change and release sequence so
            // the player handles the wheel step as if the slider had been dragged.
            mPlayer.videoDisplayerData.CurrentVolumeValue = curValue;

            if (mPlayer != null)
            {
                mPlayer.VolumeSlider_PreviewMouseDownDo();
                // If no slider change has been seen yet, this call only clears the first-change
                // flag and does not set the player's volume.
                VolumeValue_ValueChangedDo(curValue);
                mPlayer.VolumeSlider_PreviewMouseUpDo();
            }

            if (_hideVolumeShowTimer != null)
            {
                VolumeShow.Visibility = Visibility.Visible;
                _hideVolumeShowTimer.Stop();
                _hideVolumeShowTimer.Start();
            }
        }
        #endregion

        #region 音量区域停留一段时间
        //当小喇叭显示和音量显示停留一段时间以后,隐藏起来
        private void _hideVolumeShowTimer_Tick(object sender, System.EventArgs e)
        {
            if (_hideVolumeShowTimer != null)
            {
                _hideVolumeShowTimer.Stop();
                VolumeShow.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        #endregion

        #region 快进操作
        private void btnForward_Click(object sender, RoutedEventArgs e)
        {
            // Seeking is ignored while stopped, so the buttons do nothing after playback has
            // ended.
            if (mPlayer == null || mPlayer.playerStatus == PlayerStatus.Stopped)
            {
                return;
            }

            // Jumps ForwordBackwordStep ahead, in the units of CurrentTimeValue. For example, at
            // 100 of 150 the target is 160, which is not below 150, so playback stops instead of
            // seeking.
            double curPosition = mPlayer.videoDisplayerData.CurrentTimeValue + ForwordBackwordStep;	//前进60秒
            double Totaltime = mPlayer.videoDisplayerData.TotalTimeValue;

            if (curPosition < Totaltime)
            {
                mPlayer.wmSetPosition(curPosition);
            }
            else//直接到达视频末尾
            {
                // At or past the end, the player is stopped, the button is set back to the play
                // glyph, and the control bar is kept visible.
                mPlayer.wmStop();

                //播放结束
                ChangePlayBtnToStopedStatus();

                //停止鼠标定时器,  设置控制条一直显示,设置鼠标手势为默认状态
                StopHideMouseTimerAtPlayStop();
            }

        }
        #endregion

        #region 回退操作

        private void btnBackward_Click(object sender, RoutedEventArgs e)
        {
            if (mPlayer == null || mPlayer.playerStatus == PlayerStatus.Stopped)
            {
                return;
            }

            // Clamped at 0, then truncated to a whole number. For example, 90.7 minus 60 gives
            // 30.7, and the seek goes to 30; at 20, the result -40 becomes 0.
            double curPosition = mPlayer.videoDisplayerData.CurrentTimeValue - ForwordBackwordStep;	//回退60秒
            curPosition = curPosition < 0 ? 0 : curPosition;

            mPlayer.wmSetPosition((int)curPosition);
        }
        #endregion

        #region 播放or暂停
        //1219
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            if (mPlayer != null)
            {
                mPlayer.btnPlay_ClickDo();
            }
        }
        #endregion

        #region 播放结束后再次播放
        //播放结束以后,点击再次播放
        private void btnRePlay_Click(object sender, RoutedEventArgs e)
        {
            mPlayer.btnRePlay_ClickDo();
        }
        #endregion

        #region 播放滑块的值
        //拖动播放滑块  时间跳跃设置 + 视频播放时间变化 处理
        private void timeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mPlayer == null)
            {
                return;
            }

            // The player handles both user drags and the slider's own position updates, so a
            // stopped player is the only case skipped here.
            mPlayer.timeSlider_ValueChangedDo(e.NewValue);
        }

        /// <summary>
        /// The pointer position recorded on slider press, compared with the release position in
        /// timeSlider_MouseUp.
        /// </summary>
        private Point oldPoi;

        //播放滑块擦下事件注册
        private void timeSlider_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (mPlayer == null)
            {
                return;
            }

            // Must run before the matching MouseUp; otherwise the release is compared against the
            // previous press or the default (0,0).
            oldPoi = e.GetPosition(sender as IInputElement);//添加一个老的坐标点
            mPlayer.timeSlider_MouseDownDo();
        }

        //播放滑块擦上事件
        private void timeSlider_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (mPlayer == null)
            {
                return;
            }

            Point curPoi = e.GetPosition(sender as IInputElement);
            // The player receives both points and the slider itself and decides from them whether
            // to seek.
            mPlayer.timeSlider_MouseUpDo(curPoi, oldPoi, sender as System.Windows.Controls.Slider);
        }
        #endregion

        #region 切换播放状态
        //1219
        public void SwitchPlayStatus()
        {
            // Toggles from the glyph currently shown, not from the player's status, so this stays
            // correct only if the button was in sync beforehand.
            if (btnPlay.Content.ToString() == "4")
            {
                btnPlay.Content = ";";//暂停标识
                btnPlay.ToolTip = "暂停";
            }
            else
            {
                btnPlay.Content = "4";//开始播放标识
                btnPlay.ToolTip = "播放";
            }
        }

        //暂停changed to 播放
        //1219
        public void ChangePlayBtnToPlayingStatus()
        {
            btnPlay.Content = ";";
            btnPlay.ToolTip = "暂停";
        }

        //播放changed to 暂停
        //1219
        public void ChangePlayBtnToStopedStatus()
        {
            btnPlay.Content = "4";
            btnPlay.ToolTip = "播放";
        }

        #endregion

        #region 点击暂停\开始   鼠标点击
        //1219
        private void MainGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A click anywhere on the video toggles play or pause and also brings back the control
            // bar and cursor.
            if (mPlayer != null)
            {
                mPlayer.btnPlay_ClickDo();
            }

            ResetHideMouseTimer();
        }
        #endregion

        #region 退出全屏
        //1219
        private void btnRevert_Click(object sender, RoutedEventArgs e)
        {
            ExitFullScreen();
        }

        //1219
        public void ExitFullScreen()
        {
            if (mPlayer == null)
            {
                return;
            }

            // The player performs the actual exit; stopping the hide timer keeps it from later
            // changing the bar or cursor while full screen is no longer in use.
            mPlayer.ExitFullScreen();

            if (_hideMouseTimer != null)
            {
                _hideMouseTimer.Stop();
            }
        }
        #endregion

        #region 缓冲页面处理
        //去除缓冲页面
        public void HideBusyIndicator()
        {
            if (OpenTip != null)
            {
                OpenTip.Visibility = System.Windows.Visibility.Hidden;
                // Besides hiding the indicator, this takes it out of BodyGrid; ShowBusyIndicator
                // puts it back. The Contains checks keep it from being removed or added twice.
                if (BodyGrid != null && BodyGrid.Children.Contains(OpenTip))
                {
                    BodyGrid.Children.Remove(OpenTip);
                }
            }
        }

        //正在加入
        public void ShowBusyIndicator() 
        {
            if (OpenTip != null)
            {
                OpenTip.Visibility = System.Windows.Visibility.Visible;
                if (BodyGrid != null && (!BodyGrid.Children.Contains(OpenTip)))
                {
                    BodyGrid.Children.Add(OpenTip);
                }
            }
        }
        #endregion

        #region 按键操作
        //按下esc键,表示退出全屏   按下空格键,表示播放或者暂停
        private void VideoFullScreen_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Escape leaves full screen and Space toggles play or pause, the same action as
                // the play button and a click on the video.
                case Key.Escape:
                    ExitFullScreen();
                    break;

                case Key.Space:
                    if (mPlayer != null)
                    {
                        mPlayer.btnPlay_ClickDo();
                    }
                    break;

                default:
                    break;
            }
        }

        private void VideoFullScreen_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
            }
        }
        #endregion

        #region 定时消失
        //1219
        private void _hideMouseTimer_Tick(object sender, EventArgs e)
        {
            // Runs 3 seconds after the last restart, when the mouse has stayed still, and hides
            // the bar and cursor.
            StopHideMouseTimer();
        }

        //持续显示控制条和显示手型
        //1219
        public void ResetHideMouseTimer()
        {
            if (_hideMouseTimer != null)
            {
                // Restarting the timer pushes the next hide 3 seconds past the latest activity.
                _hideMouseTimer.Stop();
                _hideMouseTimer.Start();
                ControlBar.Visibility = System.Windows.Visibility.Visible;//控制条显示
                this.Cursor = System.Windows.Input.Cursors.Arrow;//鼠标箭头显示
            }
        }

        //过一段时间隐藏控制栏
        //1219
        public void StopHideMouseTimer()
        {
            if (_hideMouseTimer != null)
            {
                _hideMouseTimer.Stop();

                ControlBar.Visibility = System.Windows.Visibility.Collapsed;//控制条隐藏
                this.Cursor = System.Windows.Input.Cursors.None;//鼠标箭头隐藏
            }
        }

        //播放结束后显示控制条
        //1219
        public void StopHideMouseTimerAtPlayStop()
        {
            if (_hideMouseTimer != null)
            {
                // Unlike StopHideMouseTimer, this stops the countdown but keeps the bar and arrow
                // visible, so controls remain usable after playback ends.
                _hideMouseTimer.Stop();

                ControlBar.Visibility = System.Windows.Visibility.Visible;//控制条显示
                this.Cursor = System.Windows.Input.Cursors.Arrow;//鼠标箭头显示
            }
        }

        //1219
        private void VideoFullScreen_MouseMove(object sender, MouseEventArgs e)
        {
            // Mouse movement re-arms the hide timer only while the player is not stopped. After a
            // stop, the bar therefore stays shown instead of auto-hiding.
            if (mPlayer.playerStatus!= PlayerStatus.Stopped)
            {
                ResetHideMouseTimer();
            }
        }

        #endregion

        #region 缩放
        //1219
        private void ControlBar_Loaded(object sender, RoutedEventArgs e)
        {
            // The same factor from Utils.GetScale is applied to both axes, and only to the
            // exit-full-screen button.
            double scale = Utils.GetScale();

            ScaleTransform scaleTransform = new ScaleTransform(scale, scale);
            btnRevert.RenderTransform = scaleTransform;
        }
        #endregion
    }
}
