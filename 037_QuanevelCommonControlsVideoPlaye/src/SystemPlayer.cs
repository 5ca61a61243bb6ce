/*
 * Wraps a WPF MediaPlayer and polls it with a DispatcherTimer to publish the playback position and
 * length as properties and events. CreatePlayer must run before any playback call, since only it
 * creates the player; the constructors just store a path and build the timer. When media opens,
 * playback starts at once and OpenedNotify reports the duration and natural size. Play, Pause,
 * Stop, Seek and RePlay share CurrentTimeValue and IsNotPlaying, and because Play repositions to
 * CurrentTimeValue, the other calls decide where it resumes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Quanevel.Common.Business.ViewModel;
using System.Linq.Expressions;

namespace Quanevel.Common.Controls.VideoPlayer
{
    /// <summary>
    /// 系统播放控件
    /// </summary>
    public class SystemPlayer : NotifyBase
    {
        /// <summary>
        /// Ticks update CurrentTimeValue and raise CurrentTimeNotify while playing; stopped on
        /// pause, seek and stop.
        /// </summary>
        private DispatcherTimer videoTime;//定时器
        /// <summary>
        /// Position in milliseconds, taken from the player on each tick or set by Seek, Stop or
        /// RePlay; Play seeks to it, so it is also the resume point.
        /// </summary>
        private double _currentTimeValue;//当前播放时间值
        private TimeSpan _totalTimeSpan = new TimeSpan(0, 0, 0, 0);//总长度
        /// <summary>
        /// Starts at 1, not 0, and keeps that value until SetTime reads a known duration.
        /// </summary>
        private double _totalTimeValue = 1;//总长度值
        private int totalMilliseconds;//影片时间总长

        /// <summary>
        /// Filled from the player's natural size only when media opens and OpenedNotify has a
        /// subscriber; otherwise both stay 0.
        /// </summary>
        public int VideoWidth = 0;//视频宽度
        public int VideoHeight = 0;//视频高度

        private MediaPlayer player;//播放器
        private string filePath;//存放文件的路径
        /// <summary>
        /// False by default; Stop and Pause set it true, Play and RePlay set it false, and Stop
        /// reads it to decide whether to call player.Stop.
        /// </summary>
        public bool IsNotPlaying;//是否是暂停状态
        /// <summary>
        /// 当前播放时间
        /// </summary>
        public double CurrentTimeValue
        {
            get { return _currentTimeValue; }
            set
            {
                _currentTimeValue = value;
                this.RaisePropertyChanged(r => this.CurrentTimeValue);
            }
        }
        /// <summary>
        /// 当前播放总时间
        /// </summary>
        public TimeSpan TotalTimeSpan
        {

            get { return _totalTimeSpan; }
            set
            {
                _totalTimeSpan = value;
                this.RaisePropertyChanged(r => this.TotalTimeSpan);
            }
        }
        /// <summary>
        /// 总长度数值
        /// </summary>
        public double TotalTimeValue
        {
            get { return _totalTimeValue; }
            set
            {
                _totalTimeValue = value;
                this.RaisePropertyChanged(r => this.TotalTimeValue);
            }
        }
        /// <summary>
        /// 当前播放时间 通知
        /// </summary>
        public event Action<int> CurrentTimeNotify;
        /// <summary>
        /// 打开成功 通知，
        /// </summary>
        public event Action<TimeSpan, int, int> OpenedNotify;
        /// <summary>
        /// 打开播放失败
        /// </summary>
        public event Action OpenFailed;
        /// <summary>
        /// 系统播放器
        /// </summary>
        public SystemPlayer()
        {
            CreateTimer();
        }

        /// <summary>
        /// 系统播放器
        /// </summary>
        /// <param name="path">播放本地路径</param>
        public SystemPlayer(string path)
        {
            filePath = path;
            CreateTimer();
        }

        /// <summary>
        /// 播放当前路径下的视频
        /// </summary>
        /// <param name="path"></param>
        public void PlayFile(string path)
        {
            filePath = path;
            // Needs CreatePlayer to have run first. The path becomes a Uri, so it must be
            // absolute; a relative path throws here instead of raising OpenFailed.
            player.Open(new Uri(filePath));
        }
        /// <summary>
        /// 创建播放器，初始化播放器
        /// </summary>
        public MediaPlayer CreatePlayer()
        {
            // Each call builds a new instance and overwrites the field.
            player = new MediaPlayer();
            if (!string.IsNullOrEmpty(filePath))
            {
                player.Open(new Uri(filePath));
            }
            player.Volume = 1;

            player.MediaFailed -= new EventHandler<ExceptionEventArgs>(player_MediaFailed);
            player.MediaOpened -= new EventHandler(player_MediaOpened);
            player.MediaFailed += new EventHandler<ExceptionEventArgs>(player_MediaFailed);
            player.MediaOpened += new EventHandler(player_MediaOpened);

            return player;
        }

        void player_MediaFailed(object sender, ExceptionEventArgs e)
        {
            if (OpenFailed != null) OpenFailed();
        }

        void player_MediaOpened(object sender, EventArgs e)
        {
            // Play also calls SetTime, so TotalTimeSpan already holds the duration when it is
            // reported below if the player knows it by then.
            Play();
            //打开视频成功后调用
            if (OpenedNotify != null)
                OpenedNotify(TotalTimeSpan, VideoWidth = player.NaturalVideoWidth, VideoHeight = player.NaturalVideoHeight);
        }

        /// <summary>
        /// 创建定时器
        /// </summary>
        public void CreateTimer()
        {
            // Guarded so Tick is attached once; after Dispose nulls the field, a call builds a
            // fresh timer.
            if (videoTime == null)
            {
                videoTime = new DispatcherTimer();
                videoTime.Interval = TimeSpan.FromMilliseconds(0.1);
                videoTime.Tick += new EventHandler(Player_TimeChanged);
            }
        }
        /// <summary>
        /// 定时器事件
        /// </summary>
        private void Player_TimeChanged(object sender, EventArgs e)
        {
         
            // Exceptions are logged and caught so the handler returns normally and the timer keeps
            // ticking.
            try
            {
                if (player != null)//实例化
                {
                    SetTime();
                    // The value is truncated for the event: 1234.9 ms is reported as 1234.
                    if (CurrentTimeNotify != null)
                        CurrentTimeNotify((int)CurrentTimeValue);
                }
            }
            catch (Exception ex)
            {
                Quanevel.Common.Utility.Logger.Log.Error(ex);
            }
        }
        /// <summary>
        /// 设置时间
        /// </summary>
        public void SetTime()
        {
            CurrentTimeValue = player.Position.TotalMilliseconds;//当前播放总时间点
            // While NaturalDuration has no time span, both totals keep their previous values; for
            // a 90-second clip TotalTimeValue becomes 90000.
            if (player.NaturalDuration.HasTimeSpan)
            {
                TotalTimeSpan = player.NaturalDuration.TimeSpan;//播放全长
                TotalTimeValue = TotalTimeSpan.TotalMilliseconds;//视频的播放全长
            }

        }
        /// <summary>
        /// 释放播放器
        /// </summary>
        public void StopMedia()
        {
            if (player != null)
            {
                // Unlike Stop, this closes the media and leaves the timer, CurrentTimeValue and
                // IsNotPlaying unchanged.
                player.Stop();
                player.Close();
            }

        }
        /// <summary>
        /// 停止播放器
        /// </summary>
        public void Stop()
        {
            // The playback methods test videoTime, which Dispose clears, so after Dispose they
            // return without touching the player.
            if (videoTime != null)
            {
                // Only a playing player is stopped; the media stays open so Play can restart it.
                if (!IsNotPlaying)
                {
                    player.Stop();
                }

                videoTime.Stop();
                // Resetting to 0 makes the next Play start from the beginning.
                CurrentTimeValue = 0;//当前播放时间点
                IsNotPlaying = true;
            }
        }
        /// <summary>
        /// 播放
        /// </summary>
        public void Play()
        {
            if (videoTime != null)
            {
                // Play resumes after Pause at the last polled position, after Stop at 0, and after
                // Seek(1000) at 1000 ms.
                player.Position = TimeSpan.FromMilliseconds(CurrentTimeValue); ;
                player.Play();
                videoTime.Start();
                // Samples position and duration at once instead of waiting for the first tick.
                SetTime();
                IsNotPlaying = false;
            }

        }
        /// <summary>
        /// 暂停
        /// </summary>
        public void Pause()
        {
            if (videoTime != null)
            {
                // With the timer stopped, CurrentTimeValue keeps the last polled position until
                // the next Play.
                videoTime.Stop();
                player.Pause();
                IsNotPlaying = true;
            }
        }
        /// <summary>
        /// 拖动当前播放点
        /// </summary>
        public void Seek(int milliseconds)
        {
            if (videoTime != null)
            {
                videoTime.Stop();
                // Seek always leaves playback paused; a later Play resumes from the new point.
                player.Pause();
                CurrentTimeValue = milliseconds;
                // The player moves 50 ms past the requested point while CurrentTimeValue keeps the
                // exact value: Seek(1000) reports 1000 and sets Position to 1050.
                player.Position = TimeSpan.FromMilliseconds(CurrentTimeValue + 50);
                if (CurrentTimeNotify != null)
                    CurrentTimeNotify((int)CurrentTimeValue);
            }
        }
        /// <summary>
        /// 重播
        /// </summary>
        public void RePlay()
        {
            // Restarts the media from the beginning, reports 0 and keeps the timer following playback.
            if (videoTime != null)
            {
                player.Position = TimeSpan.Zero;
                player.Play();
                videoTime.Start();
                CurrentTimeValue = 0;//当前播放时间点
                if (CurrentTimeNotify != null)
                    CurrentTimeNotify((int)CurrentTimeValue);
                IsNotPlaying = false;
            }
        }
        /// <summary>
        /// 释放播放器
        /// </summary>
        public void Dispose()
        {
            if (player != null)
            {

                // Handlers are removed first so no open or failure callback reaches this object
                // once it is torn down.
                player.MediaFailed -= new EventHandler<ExceptionEventArgs>(player_MediaFailed);
                player.MediaOpened -= new EventHandler(player_MediaOpened);
                player.Stop();
                player.Close();
                player = null;
            }
            if (videoTime != null)
                videoTime.Stop();
            // After this, the playback methods do nothing until CreateTimer and CreatePlayer run
            // again.
            videoTime = null;
            CurrentTimeNotify = null;
            OpenedNotify = null;
            OpenFailed = null;
        }
    }
}
