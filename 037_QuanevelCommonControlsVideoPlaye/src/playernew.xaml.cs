/*
 * Hosts a media file in a WPF user control: a SystemPlayer supplies a MediaPlayer that is painted
 * into a rectangle, and the user can mark a range and write it to a new file with ffmpeg.exe.
 * InitPlayerNew must run first. It stores the path, chooses between the play toolbar and the cut
 * toolbar, and hooks Loaded, whose handler creates the player and wires the buttons and sliders.
 * Slider positions are turned into milliseconds by dividing by 1000 and multiplying by duration,
 * which is known only after the player reports that it has opened. playerCut_Click turns the marks
 * into start and length strings and a target path. Cut then passes them to ffmpeg, either at once
 * or later from the caller, and records the outcome in isCut.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Media;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Shapes;
using Quanevel.Common.Utility;
using Update;

namespace Quanevel.Common.Controls.VideoPlayer
{
    /// <summary>
    /// PlayerNew.xaml 的交互逻辑
    /// </summary>
    public partial class PlayerNew : UserControl
    {
        /// <summary>
        /// Overlay text shown in txtInfo while the media loads; it stays until sPlayer_OpenedNotify
        /// collapses cacheGrid.
        /// </summary>
        const string LOADINFO = "正在加载，请稍候...";
        /// <summary>
        /// Overlay text shown by Cut while ffmpeg runs; Cut clears it when the process exits.
        /// </summary>
        const string CUTINFO = "正在剪切，请稍候...";

        public string filePath = "";        // 视频的源文件
        public string dstPath = "";         // 视频的目标文件

        /// <summary>
        /// Length of the opened media in milliseconds. It stays 0 until sPlayer_OpenedNotify runs,
        /// and sPlayer_CurrentTimeNotify skips slider updates while it is 0.
        /// </summary>
        private int duration = 0;            // 文件的播放时长

        #region 字段
        /// <summary>
        /// 系统播放器
        /// </summary>
        public SystemPlayer sPlayer;
        private bool isDrag = false;        // 移动时间指针时 是否开始拖动
        /// <summary>
        /// Target position on the 1000-per-duration slider scale; SeekToPlay converts it to
        /// milliseconds. It is written by mouse moves, by drag-time mark changes and by the double
        /// slider callbacks.
        /// </summary>
        private int sliderVlaue = 0;
        /// <summary>
        /// Chooses which toolbar Player_Loaded shows: the cut tool when true, the play tool
        /// otherwise. It also chooses which slider the time callback moves.
        /// </summary>
        private bool canCut = false;

        /// <summary>
        /// Video size as reported when the player opens, or as read by RefreashPlayerInfo; used to
        /// fit the video rectangle.
        /// </summary>
        int width = 0;
        int height = 0;

        /// <summary>
        /// Base name for the clip file built in playerCut_Click; when it is null or empty, the
        /// source file name is used instead.
        /// </summary>
        public string Title { get; set; }
        private bool isNet = false;
        /// <summary>
        /// Set for audio extensions. Cut then hides imgMusic instead of the video area and omits
        /// the stream-copy options from the ffmpeg command.
        /// </summary>
        private bool isMusic = false;
        #endregion
        #region 事件

        /// <summary>
        /// 截取完成时发生
        /// </summary>
        public event EventHandler CutOkHandler;

        /// <summary>
        /// 截取错误时
        /// </summary>
        public event EventHandler CutErroHandle;


        /// <summary>
        /// 截取取消时发生
        /// </summary>
        public event EventHandler CutCloseHandle;

        /// <summary>
        /// 打开媒体失败
        /// </summary>
        public event Action OpenMediaFailed;

        #endregion

        /// <summary>
        /// 是否已截取
        /// </summary>
        public bool isCut = false;

        /// <summary>
        /// 是否第一次加载
        /// </summary>
        public bool reload = true;

        /// <summary>
        /// 标识符,根据变量IsImmediatelyCut的值来标识
        /// </summary>
        private bool _isImmediatelyCut = true;
        /// <summary>
        /// 是否立即截取,就不用所到界面上按截图按钮
        /// </summary>
        public bool IsImmediatelyCut
        {
            get { return _isImmediatelyCut; }
            set { _isImmediatelyCut = value; }
        }

        /// <summary>
        /// 标识符,根据变量是否加载播放的值来标识
        /// </summary>
        private bool _isLoadPlay = true;
        /// <summary>
        /// 是否加载播放,加载播放会影响性能
        /// </summary>
        public bool IsLoadPlay
        {
            get { return _isLoadPlay; }
            set { _isLoadPlay = value; }
        }

        /// <summary>
        /// Registered without metadata, so the property starts as false, the default of bool.
        /// </summary>
        private static readonly System.Windows.DependencyProperty IsCutErroProperty = System.Windows.DependencyProperty.Register("IsCutErro", typeof(bool), typeof(PlayerNew));
        /// <summary>
        /// 是否取消截取
        /// </summary>
        public bool IsCutErro
        {
            get
            {
                return (bool)GetValue(IsCutErroProperty);
            }
            set
            {
                SetValue(IsCutErroProperty, value);
            }
        }

        private string _startTime = string.Empty;
        private string _duration = string.Empty;

        /// <summary>
        /// 视频显示区域
        /// </summary>
        private Rectangle border;

        /// <summary>
        /// 媒体播放器
        /// </summary>
        private MediaPlayer mediaPlayer;

        public CutToolNew CutTool 
        {
            get { return this.cutTool; }
        }

        public PlayTool PlayTool 
        {
            get { return this.playTool; }
        }

        public Grid CacheGrid 
        {
            get { return this.cacheGrid; }
        }

       
        /// <summary>
        /// 截取视频
        /// </summary>
        /// <param name="dstFile">截取后保存的新文件</param>
        /// <param name="srcFile">要截取的文件</param>
        /// <param name="start">开始时间 单位：毫秒</param>
        /// <param name="limit">截取时长 单位：毫秒</param>
        /// <returns>如果成功返回0,否则返回一个错误代码</returns>
        [DllImport("ffmpegwrapper.dll", EntryPoint = "VideoCut")]
        public static extern int VideoCut(string dstFile, string srcFile, int start, int limit);

        /// <summary>
        /// 初始化播放器
        /// </summary>
        public PlayerNew()
        {
            // Errors reported by the inner double slider are routed through
            // doubleSliderControl_CutErroHandle, which copies the flag into IsCutErro and
            // re-raises the error to this control's subscribers.
            InitializeComponent();
            cutTool.doubleSliderControl.CutErroHandle += new EventHandler(doubleSliderControl_CutErroHandle);
        }

        void doubleSliderControl_CutErroHandle(object sender, EventArgs e)
        {
            // The inner control passes the error flag as the sender, so the sender must be a boxed
            // bool or this cast throws.
            IsCutErro = (bool)sender;
            if (CutErroHandle != null)
            {
                CutErroHandle(sender, e);
            }
        }
        /// <summary>
        /// 静音前的音量
        /// </summary>
        private double tempVolume = 5;
        /// <summary>
        /// Sets a fixed local file and enables cutting. Each handler is removed before it is added,
        /// so calling this more than once still leaves one subscription each.
        /// </summary>
        public void InitPlayerNew()
        {
            filePath = "D:\\TempDownload\\t2.mp4";
            canCut = true;
            this.Loaded -= Player_Loaded;
            this.Loaded += new RoutedEventHandler(Player_Loaded);
            this.Unloaded -= PlayerNew_Unloaded;
            this.Unloaded += new RoutedEventHandler(PlayerNew_Unloaded);
        }

        /// <summary>
        /// 初始化播放器
        /// </summary>
        /// <param name="path">要播放的文件</param>
        /// <param name="canCut">是否可以截取</param>
        public void InitPlayerNew(String path, bool canCut = false)
        {
            // The loading text stays visible until the player reports it has opened; the version
            // warning below replaces it but does not stop initialization.
            this.txtInfo.Text = LOADINFO;
            if (!IsWMPVersionOK())
            {
                this.txtInfo.Text = "您的windows media player版本较低\n请升级至windows media player10版本及以上后重试！";
            }
            // The parameter shadows the field, so this.canCut is needed to store the caller's
            // choice.
            this.canCut = canCut;
            filePath = path;
            this.Loaded -= Player_Loaded;
            this.Unloaded -= PlayerNew_Unloaded;
            this.Unloaded += new RoutedEventHandler(PlayerNew_Unloaded);
            this.Loaded += new RoutedEventHandler(Player_Loaded);

            // The check is a plain substring match on the raw path.
            isNet = path.Contains("http://");
            // The cleaned path is used only for the extension test below; filePath keeps the value
            // assigned above.
            path = path.Replace("\\r\\n", "");
            String ext = System.IO.Path.GetExtension(path);//文件扩展名
            // The match is exact and case-sensitive, so an extension such as ".MP3" falls to the
            // default branch and is treated as video.
            switch (ext)
            {
                case ".wma":
                case ".mp3":
                case ".wav":
                case ".aac":
                case ".m4a":
                    isMusic = true;
                    break;
                default:
                    // For video the music image is hidden; for audio it stays visible in place of
                    // the video rectangle.
                    imgMusic.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Stops and disposes the player when the control leaves the tree, but only while reload is
        /// true. When a host clears reload, the player is kept alive.
        /// </summary>
        void PlayerNew_Unloaded(object sender, RoutedEventArgs e)
        {
            // 卸载时释放正在运行的播放器。
            if (sPlayer != null && reload)
            {
                sPlayer.Stop();
                sPlayer.Dispose();
            }
        }

        /// <summary>
        /// Only stores the flag; the toolbar choice is applied the next time Player_Loaded runs.
        /// </summary>
        public void SetCanCut(bool isCanCut)
        {
            canCut = isCanCut;
        }

        /// <summary>
        /// 检查WMP是否OK
        /// </summary>
        /// <returns>true on OK, false on not OK</returns>
        public bool IsWMPVersionOK()
        {
            //WMP 10 is necessary
            if (Environment.OSVersion.Version.Major < 6)
            {
                // This local shadows the filePath field; it points to wmplayer.exe under Program
                // Files.
                string filePath = System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), 
                    "Windows Media Player", 
                    "wmplayer.exe");
                FileVersionInfo versionInfo = null;

                // Only a missing file is caught and reported as false; any other exception from
                // reading the version propagates.
                try
                {
                    versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(filePath);
                }
                catch (FileNotFoundException)
                {
                    return false;
                }

                // Takes the digits before the first dot of ProductVersion: "9.00.00.4503" gives 9
                // and fails, while "10.00.00.3646" gives 10 and passes.
                int mainVersion = int.Parse(versionInfo.ProductVersion.Substring(
                    0, 
                    versionInfo.ProductVersion.IndexOf('.')));

                if (mainVersion < 10)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// 播放器加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Player_Loaded(object sender, RoutedEventArgs e)
        {
            // All setup runs only while reload is true, so a host that clears reload stops later
            // Loaded events from rebuilding the player.
            if (reload)
            {
                if (isNet)
                {
                    playTool.sliderCurrent.ToolTip = "网络预览不能拖动";
                }
                if (canCut)
                {
                    cutTool.Visibility = Visibility.Visible;
                    playTool.Visibility = Visibility.Collapsed;
                }
                else
                {
                    playTool.Visibility = Visibility.Visible;
                    cutTool.Visibility = Visibility.Collapsed;
                }

                // A new rectangle is built on each load. It is filled with a DrawingBrush over a
                // VideoDrawing that is bound to the MediaPlayer, and it is placed in orgin.
                // sPlayer_OpenedNotify later sizes it to the video's aspect ratio.
                border = new Rectangle();
                VideoDrawing myVideoDrawing = new VideoDrawing();
                if (filePath != null)
                {
                    if (_isLoadPlay)
                    {
                        // A new SystemPlayer is created for filePath on each load. Its MediaPlayer
                        // is kept in mediaPlayer for volume control and for the video drawing.
                        mediaPlayer = null;
                        sPlayer = new SystemPlayer(filePath);
                        mediaPlayer = sPlayer.CreatePlayer();
                        // This adds whatever handlers OpenMediaFailed holds at this moment.
                        // Handlers added to OpenMediaFailed after Loaded has run are not
                        // forwarded.
                        sPlayer.OpenFailed -= OpenMediaFailed;
                        sPlayer.OpenFailed += OpenMediaFailed;
                    }

                        // The drawing rect is only a nominal 100 by 100; the brush stretches it to
                        // the rectangle's size, which is set when the media opens.
                        myVideoDrawing.Rect = new Rect(0, 0, 100, 100);
                        myVideoDrawing.Player = mediaPlayer;
                        border.Fill = new DrawingBrush(myVideoDrawing);
                        orgin.Child = border;

                    sPlayer.OpenedNotify -= sPlayer_OpenedNotify;
                    sPlayer.OpenedNotify += new Action<TimeSpan, int, int>(sPlayer_OpenedNotify);

                    
                    
                }

                // Each handler is removed before it is added, so a second Loaded event while
                // reload is still true does not attach duplicates.
                cutTool.btnPlay.Click -= btnPlay_Click;
                cutTool.btnPlay.Click += new RoutedEventHandler(btnPlay_Click);
                cutTool.btnPause.Click -= btnPause_Click;
                cutTool.btnPause.Click += new RoutedEventHandler(btnPause_Click);
                var doubleSlider = cutTool.doubleSliderControl;
                Slider dstSlider = doubleSlider.dstSlider;
                dstSlider.PreviewMouseDown -= dstSlider_PreviewMouseDown;
                dstSlider.PreviewMouseDown += new MouseButtonEventHandler(dstSlider_PreviewMouseDown);//截取滚动条鼠标点击事件,播放时鼠标点击滚动条暂停播放
                dstSlider.PreviewMouseMove -= dstSlider_PreviewMouseMove; 
                dstSlider.PreviewMouseMove += new MouseEventHandler(dstSlider_PreviewMouseMove);
                dstSlider.PreviewMouseUp -= dstSlider_PreviewMouseUp; 
                dstSlider.PreviewMouseUp += new MouseButtonEventHandler(dstSlider_PreviewMouseUp);
                dstSlider.ValueChanged -= dstSlider_ValueChanged;
                dstSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(dstSlider_ValueChanged);

                // These callbacks are cleared before adding, so only the handler attached here
                // stays active after repeated loads.
                doubleSlider.DoubleSliderMouseDown = null;
                doubleSlider.DoubleSliderMouseDown += (o, b) => 
                    {
                        isDrag = true;
                        sPlayer.Pause();
                        cutTool.btnPause.Visibility = Visibility.Visible;
                        cutTool.btnPlay.Visibility = Visibility.Collapsed;
                    };
                doubleSlider.DoubleSliderMouseMove = null;
                doubleSlider.DoubleSliderMouseMove += (o, b) =>
                    {
                        if (b.LeftButton == MouseButtonState.Pressed && isDrag)
                        {
                            sPlayer.Pause();
                            cutTool.btnPause.Visibility = Visibility.Collapsed;
                            cutTool.btnPlay.Visibility = Visibility.Visible;
                        }
                    };
                doubleSlider.DoubleSliderMouseUp = null;
                doubleSlider.DoubleSliderMouseUp += (o, b) =>
                    {
                        isDrag = false;
                        // When the user releases the double slider, its current DstValue becomes
                        // the seek target, and playback resumes there through SeekToPlay.
                        sliderVlaue = cutTool.doubleSliderControl.DstValue;
                        SeekToPlay();
                    };
                doubleSlider.DoubleSliderValueChanged = null;
                doubleSlider.DoubleSliderValueChanged += () =>
                    {
                        isDrag = false;
                        sliderVlaue = cutTool.doubleSliderControl.DstValue;
                        SeekToPlay();  
                    };

                // 右下音量控值
                cutTool.SliderVolume.ValueChanged -= SliderVolume_ValueChanged;
                cutTool.SliderVolume.ValueChanged += new RoutedPropertyChangedEventHandler<double>(SliderVolume_ValueChanged);

                // 静音
                cutTool.btnSilent.Click -= btnSilent_Click;
                cutTool.btnSilent.Click += new RoutedEventHandler(btnSilent_Click);

                // 剪辑
                cutTool.btnCut.Click -= btnCut_Click;
                cutTool.btnCut.Click += new RoutedEventHandler(btnCut_Click);

                // Network sources get a disabled play slider; their mouse handlers also check
                // isNet.
                if (isNet)
                {
                    playTool.sliderCurrent.IsEnabled = false;
                }
                playTool.btnPlay.Click -= btnPlay_Click;
                playTool.btnPlay.Click += new RoutedEventHandler(btnPlay_Click);
                playTool.btnPause.Click -= btnPause_Click;
                playTool.btnPause.Click += new RoutedEventHandler(btnPause_Click);
                playTool.sliderCurrent.PreviewMouseDown -= sliderCurrent_PreviewMouseDown;
                playTool.sliderCurrent.PreviewMouseDown += new MouseButtonEventHandler(sliderCurrent_PreviewMouseDown);//播放滚动条鼠标点击事件
                playTool.sliderCurrent.PreviewMouseMove -= sliderCurrent_PreviewMouseMove;
                playTool.sliderCurrent.PreviewMouseMove += new MouseEventHandler(sliderCurrent_PreviewMouseMove);//播放滚动条鼠标移动事件
                playTool.sliderCurrent.PreviewMouseUp -= sliderCurrent_PreviewMouseUp;
                playTool.sliderCurrent.PreviewMouseUp += new MouseButtonEventHandler(sliderCurrent_PreviewMouseUp);//播放滚动条鼠标抬起事件
                playTool.sliderCurrent.ValueChanged -= sliderCurrent_ValueChanged;
                playTool.sliderCurrent.ValueChanged += new RoutedPropertyChangedEventHandler<double>(sliderCurrent_ValueChanged);
                playTool.SliderVolume.ValueChanged -= SliderVolume_ValueChanged;
                playTool.SliderVolume.ValueChanged += new RoutedPropertyChangedEventHandler<double>(SliderVolume_ValueChanged);
                playTool.btnSilent.Click -= btnSilent_Click;
                playTool.btnSilent.Click += new RoutedEventHandler(btnSilent_Click);//音量静音
                cutTool.btnCut.Click -= playerCut_Click;
                cutTool.btnCut.Click += new RoutedEventHandler(playerCut_Click);//剪切按钮
                // Every player time tick drives the slider and time label of whichever toolbar is
                // active.
                sPlayer.CurrentTimeNotify -= sPlayer_CurrentTimeNotify;
                sPlayer.CurrentTimeNotify += new Action<int>(sPlayer_CurrentTimeNotify);//系统播放器当前播放时间回调
            }
        }

        /// <summary>
        /// 系统播放器当前播放时间回调
        /// </summary>
        /// <param name="current"></param>
        void sPlayer_CurrentTimeNotify(int current)
        {
            var dstSlider = cutTool.doubleSliderControl.dstSlider;

            // Skips updates before the duration is known and while the user drags, so the timer
            // does not fight the pointer. Example: current 30000 ms of a 120000 ms file sets the
            // slider to 250.
            if (duration > 0 && !isDrag)
            {
                if (canCut)
                {
                    var value = (double)current / duration * 1000;
                    dstSlider.Value = value;
                    // Formats the milliseconds as hours, minutes and seconds; 3723000 ms shows as
                    // 01:02:03. The hh part counts hours within a day, so whole days are dropped.
                    cutTool.tbCurrent.Text = new TimeSpan(0, 0, 0, 0, current).ToString("hh\\:mm\\:ss");
                }
                else
                {
                    playTool.sliderCurrent.Value = (double)current / duration * 1000;
                    playTool.tbCurrent.Text = new TimeSpan(0, 0, 0, 0, current).ToString("hh\\:mm\\:ss");
                }
            }
        }

        /// <summary>
        /// 剪切按钮
        /// </summary>
        private void btnCut_Click(object sender, RoutedEventArgs e)
        {
            // Leaves the cut tool visible and pauses playback before playerCut_Click, which is
            // attached to the same button, runs.
            cutTool.Visibility = Visibility.Collapsed;
            cutTool.Visibility = Visibility.Visible;
            sPlayer.Pause();           
        }

        /// <summary>
        /// 右下音量静音。
        /// </summary>
        private void btnSilent_Click(object sender, RoutedEventArgs e)
        {
            // Muting is ignored when the play tool's volume slider is already at zero, because
            // there is nothing to save and restore.
            if (this.playTool.SliderVolume.Value == 0)
            {
                return;
            }
            IsSilence = !IsSilence;
            if (IsSilence)
            {
                // The current volume is saved so unmuting restores it. The sliders are not moved,
                // so SliderVolume_ValueChanged does not fire and undo the mute.
                tempVolume = mediaPlayer.Volume;
                mediaPlayer.Volume = 0;
                // Both tools use a pack path into this assembly, so they show the same images
                // whichever assembly started the program.
                cutTool.imgSound.Source = new BitmapImage(new Uri("/Quanevel.Common.Controls.VideoPlayer;component/Image/NewImage/PlayTool/NoSound.png", UriKind.Relative));
                playTool.imgSound.Source = new BitmapImage(new Uri("/Quanevel.Common.Controls.VideoPlayer;component/Image/NewImage/PlayTool/NoSound.png", UriKind.Relative));
            }
            else
            {
                mediaPlayer.Volume = tempVolume;
                cutTool.imgSound.Source = new BitmapImage(new Uri("/Quanevel.Common.Controls.VideoPlayer;component/Image/NewImage/PlayTool/Sound.png", UriKind.Relative));
                playTool.imgSound.Source = new BitmapImage(new Uri("/Quanevel.Common.Controls.VideoPlayer;component/Image/NewImage/PlayTool/Sound.png", UriKind.Relative));
            }
        }

        /// <summary>
        /// 是否静音
        /// </summary>
        private bool IsSilence = false;        
        /// <summary>
        /// 音量滚动条值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SliderVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider value is divided by 10 to give MediaPlayer's 0–1 volume, so a slider
            // value of 5 sets the volume to 0.5. Moving either volume slider also clears or sets
            // the mute flag and updates both icons.
            mediaPlayer.Volume = e.NewValue / 10;
            if (e.NewValue == 0)
            {
                IsSilence = true;
                cutTool.imgSound.Source = new BitmapImage(new Uri("/Quanevel.Common.Controls.VideoPlayer;component/Image/NewImage/PlayTool/NoSound.png", UriKind.Relative));
                playTool.imgSound.Source = new BitmapImage(new Uri("/Quanevel.Common.Controls.VideoPlayer;component/Image/NewImage/PlayTool/NoSound.png", UriKind.Relative));
            }
            else
            {
                IsSilence = false;
                cutTool.imgSound.Source = new BitmapImage(new Uri("/Quanevel.Common.Controls.VideoPlayer;component/Image/NewImage/PlayTool/Sound.png", UriKind.Relative));
                playTool.imgSound.Source = new BitmapImage(new Uri("/Quanevel.Common.Controls.VideoPlayer;component/Image/NewImage/PlayTool/Sound.png", UriKind.Relative));
            }
        }

        /// <summary>
        /// 截取滚动条值属性
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dstSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Both branches compare integer-truncated slider values with the start and end marks
            // of the double slider.
            var dstSlider = cutTool.doubleSliderControl.dstSlider;
            if (isDrag)
            {
                // While the user drags, the range grows to include the pointer. Dragging past the
                // end mark moves the end mark, and dragging before the start mark moves the start
                // mark. The new mark also becomes the seek target.
                if ((int)dstSlider.Value > cutTool.doubleSliderControl.EndValue)
                {
                    sliderVlaue =  cutTool.doubleSliderControl.EndValue = (int)dstSlider.Value;
                }
                else if ((int)dstSlider.Value < cutTool.doubleSliderControl.StartValue)
                {
                    sliderVlaue = cutTool.doubleSliderControl.StartValue = (int)dstSlider.Value;
                }
            }
            else
            {
                // 播放
                var currentS = (int)(cutTool.doubleSliderControl.StartValue / 1000.0 * duration);
                // At or before the start mark, the playhead snaps to the start mark and the player
                // seeks there. Play is called and a Pause is queued on the dispatcher, so the
                // player ends up paused at the mark. Setting Value raises this handler again only
                // if the value changed; the second pass lands in this same branch and then finds
                // Value unchanged.
                if ((int)dstSlider.Value <= cutTool.doubleSliderControl.StartValue)
                {
                    cutTool.doubleSliderControl.DstValue = cutTool.doubleSliderControl.StartValue;
                    dstSlider.Value = cutTool.doubleSliderControl.StartValue;
                    sPlayer.Seek(currentS);
                    sPlayer.Play();
                    Dispatcher.BeginInvoke(new Action(() => {
                        sPlayer.Pause();
                    }));
                    cutTool.btnPause.Visibility = Visibility.Collapsed;
                    cutTool.btnPlay.Visibility = Visibility.Visible;
                }
                else if ((int)dstSlider.Value >= cutTool.doubleSliderControl.EndValue)
                {
                    // Reaching the end mark sends the playhead back to the start. Setting Value to
                    // the start mark raises this handler again, and that pass takes the branch
                    // above.
                    cutTool.doubleSliderControl.DstValue = cutTool.doubleSliderControl.StartValue;
                    dstSlider.Value = cutTool.doubleSliderControl.StartValue;
                    sPlayer.Seek(currentS);
                    sPlayer.Play();
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        sPlayer.Pause();
                    }));
                    cutTool.btnPause.Visibility = Visibility.Collapsed;
                    cutTool.btnPlay.Visibility = Visibility.Visible;
                }
                else
                {
                    // 当前播放的时间向前滚动时，由暂停 切换为 播放
                    cutTool.btnPause.Visibility = Visibility.Visible;
                    cutTool.btnPlay.Visibility = Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// 截取滚动条鼠标抬起事件
        /// </summary>
        private void dstSlider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // SeekToPlay seeks to the last stored sliderVlaue and resumes playback.
            isDrag = false;
            SeekToPlay();
            cutTool.btnPlay.Visibility = Visibility.Collapsed;
            cutTool.btnPause.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// 截取滚动条鼠标移动事件
        /// </summary>
        private void dstSlider_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && isDrag)
            {
                sPlayer.Pause();
                var dstSlider = cutTool.doubleSliderControl.dstSlider;
                Point p = e.GetPosition(this);
                double sliderWidth = dstSlider.ActualWidth;
                // The pointer's x position relative to this control, less a 106-pixel offset and
                // floored at 0, is scaled by the slider width. Example: x 306 on a 400-pixel
                // slider with Maximum 1000 gives (306-106)/400*1000 = 500. WPF clamps Value to
                // Maximum when the pointer goes past the right end.
                double sliderX = p.X - 106 > 0 ? p.X - 106 : 0;
                sliderVlaue = (int)(sliderX / sliderWidth * dstSlider.Maximum);
                dstSlider.Value = sliderVlaue;                
            }
        }

        /// <summary>
        /// 截取滚动条鼠标按下事件
        /// </summary>
        private void dstSlider_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing the mouse marks the start of a drag, so the time callback stops moving the
            // slider and ValueChanged takes its drag branch.
            isDrag = true;
            sPlayer.Pause();
            cutTool.btnPause.Visibility = Visibility.Collapsed;
            cutTool.btnPlay.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 暂停按钮事件
        /// </summary>
        public void btnPause_Click(object sender, RoutedEventArgs e)
        {

            // Pauses the player and shows the play button on both toolbars, whichever one is
            // visible.
            sPlayer.Pause();
            cutTool.btnPause.Visibility = Visibility.Collapsed;
            cutTool.btnPlay.Visibility = Visibility.Visible;

            playTool.btnPause.Visibility = Visibility.Collapsed;
            playTool.btnPlay.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 播放按钮事件
        /// </summary>
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            // Resumes the player and shows the pause button on both toolbars, so they stay in
            // step.
            sPlayer.Play();

            cutTool.btnPlay.Visibility = Visibility.Collapsed;
            cutTool.btnPause.Visibility = Visibility.Visible;

            playTool.btnPlay.Visibility = Visibility.Collapsed;
            playTool.btnPause.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 系统播放器打开时的初始化
        /// </summary>
        /// <param name="ts"></param>
        void sPlayer_OpenedNotify(TimeSpan ts, int width, int height)
        {
            // Hides the loading overlay and enables both toolbars; until now no slider position
            // can be turned into milliseconds.
            cacheGrid.Visibility = Visibility.Collapsed;
            playTool.IsEnabled = true;
            cutTool.IsEnabled = true;
            this.width = width;
            this.height = height;
            // From here on, slider values convert to milliseconds as value / 1000 * duration.
            this.duration = (int)ts.TotalMilliseconds;
           
            // The smaller of the two ratios fits the video inside orgin and keeps its aspect
            // ratio. Example: orgin 800 by 600 and video 1920 by 1080 give ratios 0.556 and 0.417,
            // so the rectangle becomes 800 by 450.
            double heightratio = orgin.ActualHeight / height; //规定高宽比
            double widthratio = orgin.ActualWidth / width;    //规定的宽高比
            double ratio = heightratio < widthratio ? heightratio : widthratio;
            border.Width = width * ratio;
            border.Height = height * ratio;
            cutTool.tbDuration.Text = ts.ToString("hh\\:mm\\:ss");
            playTool.tbDuration.Text = ts.ToString("hh\\:mm\\:ss");
            cutTool.doubleSliderControl.TotalDuration = ts;
            // The end label stores the full length including hundredths, while the duration text
            // boxes show only whole seconds.
            cutTool.doubleSliderControl.SL_Bat2.Tag = ts.ToString("hh\\:mm\\:ss\\.ff");
            cutTool.doubleSliderControl.DstValue = 0;
        }

        public void RefreashPlayerInfo() 
        {
            // Reads the size from the player again and redoes the same fit as
            // sPlayer_OpenedNotify. It calls WpfApplication.DoEvents before reading orgin's actual
            // size.
            width = sPlayer.VideoWidth;
            height = sPlayer.VideoHeight;

            WpfApplication.DoEvents();
            double heightratio = orgin.ActualHeight / sPlayer.VideoHeight; //规定高宽比
            double widthratio = orgin.ActualWidth / sPlayer.VideoWidth;    //规定的宽高比
            double ratio = heightratio < widthratio ? heightratio : widthratio;
            border.Width = width * ratio;
            border.Height = height * ratio;
        }

        /// <summary>
        /// 开始截取视频
        /// </summary>
        private void playerCut_Click(object sender, RoutedEventArgs e)
        {
            // With immediate cutting, playback is stopped before the clip is written; otherwise
            // the player keeps its state and the caller runs Cut later.
            if (_isImmediatelyCut)
            {
                sPlayer.Stop();
            }

            // The whole file, where the start mark is 0 and the end mark equals Maximum, and an
            // empty range, where the two marks are equal, are both refused with a message, and no
            // events are raised.
            if ((cutTool.doubleSliderControl.StartValue == 0 && cutTool.doubleSliderControl.EndValue == cutTool.doubleSliderControl.Maximum)
                || cutTool.doubleSliderControl.StartValue == cutTool.doubleSliderControl.EndValue)
            {
                Update.LocalMessageBoxShow.Show("提示", "选择的截取位置无效，\n请重新选择!", false);
                return;
            }
            // Marks become milliseconds. Marks 250 and 500 on a 120000 ms file give a start of
            // 30000 and a length of 30000. Any length below 5000 ms is raised to 5010, so a 1200
            // ms selection becomes 5010 ms.
            var startTime = (int)(cutTool.doubleSliderControl.StartValue / 1000.0 * duration);
            var durationTime = (int)((cutTool.doubleSliderControl.EndValue - cutTool.doubleSliderControl.StartValue) / 1000.0 * duration);
            if (durationTime < 5 * 1000)
            {
                durationTime = 5 * 1000 + 10; //测试发现，要加上10，否则会差10毫秒
            }

            string fixedName = "剪辑片段-";
            string curext = System.IO.Path.GetExtension(filePath);
            string toSaveFileName = Title;
            if (string.IsNullOrEmpty(toSaveFileName))
            {
                toSaveFileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
            }
            if (string.IsNullOrEmpty(toSaveFileName))
            {
                toSaveFileName = "视频";
            }
            // Cutting a clip whose name already holds the clip marker keeps only the text before
            // the marker, so markers do not stack. Otherwise the name is cut at the first
            // occurrence of the extension.
            int p = toSaveFileName.IndexOf(fixedName);
            if (p >= 0)
            {
                toSaveFileName = toSaveFileName.Substring(0, p);
            }
            else
            {
                p = toSaveFileName.IndexOf(curext);
                if (p >= 0)
                {
                    toSaveFileName = toSaveFileName.Substring(0, p);
                }
            }
            // The base is capped at 13 characters, then the marker, a 14-digit timestamp and the
            // source extension are appended.
            if (toSaveFileName.Length > 13)
            {
                toSaveFileName = toSaveFileName.Substring(0, 13);
            }
            string saveFilename = toSaveFileName + fixedName + DateTime.Now.ToString("yyyyMMddHHmmss") + curext;

            // The clip is written next to the source file; dstPath is public, so callers can read
            // where it went.
            dstPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(filePath), saveFilename);
            // Start and length are stored as hh:mm:ss.ff strings for ffmpeg's -ss and -t options.
            // Cut reads them, so this method must run before a deferred call to Cut.
            _startTime = new TimeSpan(0, 0, 0, 0, startTime).ToString("hh\\:mm\\:ss\\.ff");
            _duration = new TimeSpan(0, 0, 0, 0, durationTime).ToString("hh\\:mm\\:ss\\.ff");
            if (_isImmediatelyCut)
            {
                Cut();
            }
            // Both events are raised with null sender and arguments whenever the range passed the
            // check, whether or not Cut ran; isCut holds the outcome.
            if (CutOkHandler != null)
            {
                CutOkHandler(null, null);
            }
            if (CutCloseHandle != null)
            {
                CutCloseHandle(null, null);
            }
        }


        // 播放器拖动事件
        #region 播放滚动条
        private void sliderCurrent_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // For network sources, pressing on the play slider does nothing because seeking is not
            // offered.
            if (!isNet)
            {
                isDrag = true;
                sPlayer.Pause();
                playTool.btnPause.Visibility = Visibility.Collapsed;
                playTool.btnPlay.Visibility = Visibility.Visible;
            }
        }

        private void sliderCurrent_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!isNet)
            {
                // Keeps the player paused while the button is held during a drag, since each value
                // change in the drag seeks and plays.
                if (e.LeftButton == MouseButtonState.Pressed && isDrag)
                {
                    sPlayer.Pause();
                }
            }
        }

        private void sliderCurrent_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!isNet)
            {
                var dstSlider = playTool.sliderCurrent;
                Point p = e.GetPosition(this);
                double sliderWidth = dstSlider.ActualWidth;
                // Same pointer mapping as the cut slider: 106 pixels are subtracted and the
                // remainder is scaled by the slider width. Value is set while isDrag is still
                // true, so sliderCurrent_ValueChanged seeks to the new spot before the drag flag
                // is cleared.
                double sliderX = p.X - 106 > 0 ? p.X - 106 : 0;
                dstSlider.Value = (int)(sliderX / sliderWidth * dstSlider.Maximum);

                isDrag = false;
                sPlayer.Play();
                playTool.btnPlay.Visibility = Visibility.Collapsed;
                playTool.btnPause.Visibility = Visibility.Visible;
            }
        }

        private void sliderCurrent_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            
            // During a drag, each value change seeks to value / 1000 * duration and plays; 400 of
            // a 90000 ms file seeks to 36000 ms.
            if (isDrag)
            {
                //滚动右下角的进度条
                var value = (int)(playTool.sliderCurrent.Value / 1000 * duration);
                sPlayer.Seek(value);
                sPlayer.Play();
            }
            else
            {
                //没有拖动时视频播放自动滚动右下角的进度条
                var value = (int)(playTool.sliderCurrent.Value / 1000 * duration);
                // During normal playback, reaching TotalTimeValue rewinds to the start. Play is
                // followed by a queued pause, so the player ends up paused at zero. Setting Value
                // to 0 raises this handler again, which then finds 0 below the total and does
                // nothing.
                if (value >= (int)sPlayer.TotalTimeValue)
                {
                    playTool.sliderCurrent.Value = 0;
                    sPlayer.Seek(0);
                    sPlayer.Play();
                    Dispatcher.BeginInvoke(new Action(() =>
                        {
                            WpfApplication.DoEvents();
                            sPlayer.Pause();
                        }));
                    playTool.btnPause.Visibility = Visibility.Collapsed;
                    playTool.btnPlay.Visibility = Visibility.Visible;
                }
            }
        }
        #endregion

        /// <summary>
        /// 真正执行剪切视频
        /// </summary>
        public void Cut()
        {
            // Shows the cutting overlay and hides the video area, or the music image for audio.
            // UpdateLayout and DoEvents run before the call that blocks until ffmpeg exits.
            txtInfo.Text = CUTINFO;
            this.cacheGrid.Visibility = Visibility.Visible;
            if (!isMusic)
            {
                orgin.Visibility = Visibility.Collapsed;
            }
            else
            {
                imgMusic.Visibility = Visibility.Collapsed;
            }
            this.UpdateLayout();
            WpfApplication.DoEvents();
            // {0} is the start, {1} the length, {2} the source and {3} the clip path, matching the
            // argument order of string.Format below. The -ss option before -i makes ffmpeg seek in
            // the input, and video files copy both streams unchanged.
            string command = "-ss {0} -i \"{2}\" -vcodec copy -acodec copy -t {1} \"{3}\"";
            if (isMusic)
            {
                // For audio, the stream-copy options are left out, so ffmpeg picks its codecs from
                // the output file.
                command = "-ss {0} -i \"{2}\" -t {1} \"{3}\"";
            }
            // The encoder runs only for a file on disk, so online sources always end with isCut
            // false. isCut is true only when the encoder exits with code 0.
            if (File.Exists(filePath))
            {
                isCut = ExcuteProcess("ffmpeg.exe", string.Format(command, _startTime, _duration, filePath, dstPath),null) == 0;
            }
            else
            {
                isCut = false;
            }
            // The overlay is cleared and the hidden area is shown again whatever the exit code
            // was.
            txtInfo.Text = string.Empty;
            this.cacheGrid.Visibility = Visibility.Collapsed;
            if (!isMusic)
            {
                orgin.Visibility = Visibility.Visible;
            }
            else
            {
                imgMusic.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Runs a program without a shell or window and blocks until it exits, returning its exit
        /// code. If the program cannot be started, Start throws and the exception reaches the
        /// caller.
        /// </summary>
        public int ExcuteProcess(String exe,String arg, DataReceivedEventHandler output)
        {
            using (Process p = new Process())
            {
                p.StartInfo.FileName = exe;
                p.StartInfo.Arguments = arg;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.RedirectStandardOutput = true;
                // The same handler, when one is given, receives both stdout and stderr lines.
                if (output != null)
                {
                    p.OutputDataReceived += output;

                    p.ErrorDataReceived += output;
                }

                p.Start();
                // Both streams are read asynchronously even when no handler is attached, so the
                // child's output pipes keep draining while WaitForExit blocks.
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                p.WaitForExit();
                return p.ExitCode;

            }
        }

        private void SeekToPlay()
        {
            // Converts the stored slider target to milliseconds: 500 on a 90000 ms file seeks to
            // 45000, and playback resumes there.
            var value = (double)sliderVlaue / 1000 * duration;
            sPlayer.Seek((int)value);
            sPlayer.Play();
        }
    }
}
