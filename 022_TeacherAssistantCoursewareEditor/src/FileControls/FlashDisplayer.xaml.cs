/*
 * Hosts a Flash movie inside a Win32HostRenderer on a courseware designer canvas and provides
 * play/stop, seek, volume and full-screen controls around it. Starting playback builds a fresh
 * FlashPlayer, loads MediaSource and sizes the seek slider to the movie's frame count. A
 * one-second DispatcherTimer then copies the current frame onto the slider. Stopping hides the
 * host, shows the drag thumb and double-click grid again, and closes the host. IsNotPlaying,
 * IsDrag and IsManaul are shared between the button, slider and timer handlers. Saving, resource
 * loading and resetting are handed to FileControlFactory, and full-screen requests are only
 * forwarded through FullScreenBtnClick to its subscribers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls.ViewModel;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.UIBaseLib;
using WPFInterop.Interop;

namespace TeacherAssistant.CoursewareEditor.BasicElements.FileControls
{
	/// <summary>
	/// FlashDisplayer.xaml 的交互逻辑
	/// </summary>
	public partial class FlashDisplayer : UserControl, IElementControl, IDeleteRelease, IPlayStop, ILoadControl, IResetFile,IParentControl,IGetResourceXml
	{
        #region 通知事件
        public event EventHandler<EventArgs> FullScreenBtnClick;
        public event EventHandler<EventArgs> FlashPlayerLoaded;
        public event EventHandler<EventArgs> FlashPlayerPlayed;
        public event EventHandler<EventArgs> ResetFileEvent;
        #endregion

        /// <summary>
        /// Creates a view model on demand when DataContext is empty; if DataContext holds another
        /// type, the `as` cast makes this return null.
        /// </summary>
        public FlashDisplayerViewModel VM
        {
            get
            {
                if (DataContext == null)
                    DataContext = new FlashDisplayerViewModel();
                return DataContext as FlashDisplayerViewModel;
            }
            set
            {
                DataContext = value;
            }
        }
        /// <summary>
        /// Courseware passed to FileControlFactory when saving and when resetting the file.
        /// </summary>
        public CoursewareEditor.PageManager.Courseware CourseInFlash;

        #region DLL引用
        /// <summary>
        /// The volume dword carries the left channel in its low word and the right channel in its
        /// high word, each from 0 to 0xFFFF; see SetVolume.
        /// </summary>
        [DllImport("winmm.dll")]
        public static extern int waveOutSetVolume(IntPtr hwo, uint dwVolume);
        #endregion

        #region 成员

        private string _mediasource;
        private TimeSpan _totalTime;
        private DispatcherTimer _timerVideoTime;

        /// <summary>
        /// Set on slider mouse-down and cleared on mouse-up; slider value changes seek the player
        /// only while it is set.
        /// </summary>
        private bool IsDrag;
        /// <summary>
        /// Set to true on slider mouse-up and reset to false by timeSlider_ValueChanged once the
        /// seek has been applied.
        /// </summary>
        public bool IsManaul;//是否为手动调节播放进度
        private bool IsSilence;
        /// <summary>
        /// Slider value saved when muting, so that unmuting can restore it.
        /// </summary>
        private double tempVolume;

        #endregion

        #region 公有成员
        public bool IsMax;
        #endregion

        #region 公开属性
        public Win32HostRenderer Host
        {
            get { return Host1; }
            set { Host1 = value; }
        }
        /// <summary>
        /// True while stopped. btnPlay_Click passes it to SwitchStatus as the play/stop choice and
        /// flips it only after the player initialised successfully.
        /// </summary>
        public bool IsNotPlaying = true; //是否未在播放
        public Thumb DragThumb
        {
            get { return dragThumb; }
        }
        public Border PlayerContainerBorder
        {
            get { return PlayerContainer; }
        }
        public Grid DbClickGrid
        {
            get { return dbClickGrid; }
        }
        #endregion

        #region 构造函数
        public FlashDisplayer()
		{
			// Any exception during construction is swallowed, so a failed InitializeComponent
			// leaves a partly built control without reporting it.
			try
			{
				this.InitializeComponent();
				this.DataContext = new FlashDisplayerViewModel();  
				//初始值大小
				this.VolumeSlider.Value = 50;

				Loaded += FlashDisplayer_Loaded;
				if (Host1 != null)
				{
					// Removing the handler before adding it keeps a single subscription.
					Host1.MouseMovingInEvent -= Host1_MouseMovingInEvent;
					Host1.MouseMovingInEvent += Host1_MouseMovingInEvent;
				}
			}
			catch
			{
			}
		}
		#endregion
		#region Host控件MouseMove事件
		/// <summary>
		/// Walks the sibling designer items from the end of the collection and hit-tests each Flash
		/// host at the screen mouse position. At the first hit it stops: if the hit visual is this
		/// control's own host, nothing changes. Otherwise the sending host's interop form is
		/// disabled.
		/// </summary>
		void Host1_MouseMovingInEvent(object sender, Win32HostRenderer.MouseMovingEventArgs e)
		{
			 Win32HostRenderer host = sender as Win32HostRenderer ;
          
			HitTestResult result = null;
			
            if (host.ParentChildren != null)
            {
                for (var i = host.ParentChildren.Count - 1; i > -1;i-- )
                {
                    if ((host.ParentChildren[i] as DesignerItem).Content is FlashDisplayer)
                    {
                        Win32HostRenderer win = ((host.ParentChildren[i] as DesignerItem).Content as FlashDisplayer).FindName("Host1") as Win32HostRenderer;
                        // Hosts whose arrangement is not valid are skipped, so result keeps its
                        // previous value for them.
                        if (win .IsArrangeValid )
                        {
                            result = VisualTreeHelper.HitTest(win, win.PointFromScreen(new Point(e.MousePosition.X, e.MousePosition.Y)));
                        }
                        if (result != null)
                        {
                            if (result.VisualHit == Host1)
                            {
                                break;
                            }
                            else
                            {
                                host.SetInteropFormEnabled(false);
                            }
                            return;
                        }

                    }
                }
            }          
		}
        #endregion
		
		#region 全屏、退出全屏

        /// <summary>
        /// Exiting and entering full screen both raise the same FullScreenBtnClick event, with this
        /// control as the sender.
        /// </summary>
        private void VM_ExitFullScreenEvent(object sender, EventArgs e)
        {
            if (FullScreenBtnClick != null)
            {
                FullScreenBtnClick(this, e);
            }
        }

        private void VM_FullScreenEvent(object sender, EventArgs e)
        {
            if (FullScreenBtnClick != null)
            {
                FullScreenBtnClick(this, e);

            }
        }
        #endregion

        #region Flash加载
        /// <summary>
        /// Loaded can fire more than once for a WPF element, so each handler is removed before it
        /// is added, leaving one subscription.
        /// </summary>
        void FlashDisplayer_Loaded(object sender, RoutedEventArgs e)
        {
            VM.FullScreenEvent -= VM_FullScreenEvent;
            VM.ExitFullScreenEvent -= VM_ExitFullScreenEvent;
            VM.FullScreenEvent += VM_FullScreenEvent;
            VM.ExitFullScreenEvent += VM_ExitFullScreenEvent;
            
            Host.FormKeyDownEvent -= Host_FormKeyDownEvent;
            Host.FormKeyDownEvent += new EventHandler<System.Windows.Forms.KeyEventArgs>(Host_FormKeyDownEvent);
            if (FlashPlayerLoaded != null)
            {
                FlashPlayerLoaded(this, new EventArgs());
            }
        }

        /// <summary>
        /// Escape pressed inside the hosted form leaves full screen through the view model's
        /// command.
        /// </summary>
        void Host_FormKeyDownEvent(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Escape:
                    VM.ExitFullScreenCommand.Execute(this);
                    break;
            }
        }

        private void FlashDisplayer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Logs the host's transform; the value is null when it is not a ScaleTransform.
            ScaleTransform t = Host1.RenderTransform as ScaleTransform;
            Trace.WriteLine(t);
        }

        #endregion
        #region 属性
        public string MediaSource
        {
            get { return _mediasource; }
            set
            {
                _mediasource = value;
           

                // timeSlider is null until InitializeComponent has run. Setting the source starts
                // playback at once only when the parent canvas is in Play mode.
                if (null != timeSlider)
                {
                    if (isPlayMode)
                        SwitchStatus(true);
                }

            }
        }

        #endregion

        #region 播放、停止、回放、进度条
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            // Passing IsNotPlaying makes the same button start playback when stopped and stop it
            // when playing.
            SwitchStatus(IsNotPlaying);
            if (mainflashplayer.InitSuccess)
            {
                IsNotPlaying = !IsNotPlaying;
            }
           
        }

        /// <summary>
        /// true builds a new FlashPlayer on every call and aborts with a message if it fails to
        /// initialise. It then loads MediaSource, sets the slider range to 0..TotalFrameNum, plays,
        /// and starts the timer, creating it once. false hides the host, shows the overlays, stops
        /// rendering, the player and the timer, and closes the host. Both paths use the
        /// mainflashplayer of the last play.
        /// </summary>
        public void SwitchStatus(bool playornot)//true为播放
        {
            if (playornot)
            {
                mainflashplayer = new FlashPlayer();
                if (!mainflashplayer.InitSuccess)
                {
                    btnPlay.IsChecked = false;
                    LocalMessageBoxShow.Show("提示", "Flash播放器初始化失败,请检查插件是否安装正确!");
                    return;
                }
                Host1.ContentControl = mainflashplayer;
                Host1.Show();              
                  
                mainflashplayer.LoadMovie(MediaSource, false);

              
                timeSlider.Maximum = mainflashplayer.TotalFrameNum;
                timeSlider.Minimum = 0;
                mainflashplayer.Play();

                // The timer is created once and reused on later plays, so Tick is subscribed only
                // a single time.
                if (_timerVideoTime == null)
                {
                    _timerVideoTime = new DispatcherTimer();
                    _timerVideoTime.Interval = TimeSpan.FromSeconds(1.0);
                    _timerVideoTime.Tick += _timerVideoTime_Tick;
                }

                if (_timerVideoTime != null)
                {
                    _timerVideoTime.Start();
                }
                btnPlay.IsChecked = true;
                btnPlay.ToolTip = "停止";

                // Rounds the host's actual size to whole pixels, e.g. 320.6 → "321" → 321.
                mainflashplayer.Width = int.Parse(Math.Round(Host1.ActualWidth, 0).ToString());
                mainflashplayer.Height = int.Parse(Math.Round(Host1.ActualHeight, 0).ToString());
                Host1.Visibility = Visibility.Visible;

                // thumb 绑定了事件 可拖动但子控件的事件会被父元素所覆盖
                // 父元素必须隐藏 子元素才能生效 盖住flash播放的version问题
                dragThumb.Visibility = Visibility.Collapsed;
                dbClickGrid.Visibility = Visibility.Collapsed;
                if (FlashPlayerPlayed != null)
                {
                    FlashPlayerPlayed(this, new EventArgs());
                }
            }
            else
            {
                if (Host1 != null)
                {
                    Host1.Visibility = Visibility.Collapsed;
                }
                if (dragThumb != null)
                {
                    dragThumb.Visibility = Visibility.Visible;
                }
                dbClickGrid.Visibility = Visibility.Visible;
                Host1.StopRendererTimer();//disable win form's draw event
                mainflashplayer.Stop();
                btnPlay.IsChecked = false;
                btnPlay.ToolTip = "播放";
                if (_timerVideoTime != null)
                {
                    _timerVideoTime.Stop();
                }
                Host1.Close(); ;
            }
        }

        /// <summary>
        /// Copies the current frame to the slider while it is below the total. A tick that reads
        /// the last frame or beyond, or frame 0, stops the timer and resets the slider. For
        /// example, with 120 frames, frame 45 sets the slider to 45 and frame 120 stops the timer
        /// and sets the slider to 0.
        /// </summary>
        private void _timerVideoTime_Tick(object sender, EventArgs e)
        {
            Trace.WriteLine(RenderTransform as ScaleTransform);
            if (mainflashplayer.CurrentFrameNum < mainflashplayer.TotalFrameNum)
            {
                timeSlider.Value = mainflashplayer.CurrentFrameNum;
            }
            if (mainflashplayer.CurrentFrameNum >= mainflashplayer.TotalFrameNum || mainflashplayer.CurrentFrameNum == 0)
            {
                _timerVideoTime.Stop();
                timeSlider.Value = 0;
            }
        }

        private void timeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (IsDrag)
            {
                // Makes sure a timer exists, so timeSlider_MouseUp can restart it after the seek.
                if (_timerVideoTime == null)
                {
                    _timerVideoTime = new DispatcherTimer();
                    _timerVideoTime.Interval = TimeSpan.FromSeconds(1.0);
                    _timerVideoTime.Tick += _timerVideoTime_Tick;
                }



                // The slider value is truncated to a whole frame; frame 0 is never sent to the
                // player.
                int currentFrameNum = (int)timeSlider.Value;
                if (currentFrameNum != 0)
                {
                    mainflashplayer.CurrentFrameNum = currentFrameNum;
                }

                IsManaul = false;
            }
        }

        /// <summary>
        /// Pauses the slider updates so the timer does not overwrite the user's drag.
        /// </summary>
        private void timeSlider_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_timerVideoTime != null)
            {
                _timerVideoTime.Stop();
            }
            IsDrag = true;
        }

        private void timeSlider_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (IsDrag)
            {
                IsManaul = true;
                Point p = e.GetPosition(timeSlider);
                // Maps the click position to a frame: x 50 on a 200-wide slider with Maximum 120
                // gives 0.25 × 120 = 30. Setting Value while IsDrag is still true makes
                // timeSlider_ValueChanged seek to frame 30.
                double coox = p.X / timeSlider.ActualWidth;
                timeSlider.Value = timeSlider.Maximum * coox;
            }
            IsDrag = false;
            if (_timerVideoTime != null)
            {
                _timerVideoTime.Start();
            }

            // When stopped, the host is closed again; when playing, the current player keeps
            // running from the new position.
            if (IsNotPlaying) SwitchStatus(false);
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            // Rewinds the player to frame 0 before the host is closed, so the next start begins
            // from the first frame.
            mainflashplayer.Stop();
            mainflashplayer.CurrentFrameNum = 0;
            timeSlider.Value = 0;
            SwitchStatus(false);
            IsNotPlaying = true;
        }

        private void btnRePlay_Click(object sender, RoutedEventArgs e)
        {
            mainflashplayer.RePlay();
            // SwitchStatus(true) builds and starts a new FlashPlayer after the current one has
            // been told to replay.
            SwitchStatus(true);
        }

        private void btnForward_Click(object sender, RoutedEventArgs e)
        {
            mainflashplayer.GotoForward();
        }

        private void btnBackward_Click(object sender, RoutedEventArgs e)
        {
            mainflashplayer.GotoBackward();
        }

        /// <summary>
        /// Zooms the player by the smaller of the width and height ratios, in percent: 400×300 →
        /// 600×600 gives 1.5 and 2, so ZoomOut(150). A previous size of zero is skipped so there is
        /// no division by zero on first layout.
        /// </summary>
        private void Host1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Size oldsize = e.PreviousSize;
            Size newsize = e.NewSize;
            if (oldsize.Width == 0 || oldsize.Height == 0) return;
            double x = newsize.Width / oldsize.Width;
            double y = newsize.Height / oldsize.Height;
            double rate = 100 * (x < y ? x : y);

            mainflashplayer.ZoomOut((int)rate);
        }

        /// <summary>
        /// True only when the parent canvas is a DesignerCanvas in Play mode; an unset parent
        /// counts as edit mode.
        /// </summary>
        private bool isPlayMode
        {
            get
            {
                DesignerCanvas parentcanvas = ParentDesignerCanvas as DesignerCanvas;
                return parentcanvas != null && parentcanvas.DisplayMode == DisplayMode.Play;
            }
        }
        #endregion

        #region 缩放、移动
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            DesignerItem dp = ParentDesignerItem as DesignerItem;

            // Moves the parent designer item only when this control allows drop and the canvas is
            // not in play mode.
            if (dp != null && AllowDrop && !isPlayMode)
            {
                dp.SetControlLocation(dp, e);
            }
        }

        void SetLocation_Started(object sender, DragStartedEventArgs e)
        {
        }

        /// <summary>
        /// After a drag in edit mode, refreshes the scale list of the item's root group, using the
        /// item's visual parent as the canvas.
        /// </summary>
        void SetLocation_Completed(object sender, DragCompletedEventArgs e)
        {
            DesignerItem dp = ParentDesignerItem as DesignerItem;

            if (dp != null && dp.AllowDrop && !isPlayMode)
            {
                DesignerCanvas dc = VisualTreeHelper.GetParent(dp) as DesignerCanvas;

                if (dp.RootItem != null)
                {
                    GroupService.RefreashGroupScaleList(dp.RootItem, dc);
                }
            }
        }
        #endregion

        #region IControl implementation
        private void stopflash(bool hasselected)
        {
            // Only an unselect stops playback. Both cases mark the control as not playing.
            if (!hasselected) SwitchStatus(false);

            IsNotPlaying = true;
        }
        #endregion

        #region 声音、全屏
        private void btnSilent_Click(object sender, RoutedEventArgs e)
        {
            IsSilence = !IsSilence;

            if (IsSilence)
            {
                tempVolume = VolumeSlider.Value;
                // Muting sets the device volume to zero without moving the slider, so the saved
                // value is still shown.
                waveOutSetVolume(IntPtr.Zero, 0);
            }
            else
            {
                // Restoring the slider and then calling SetVolume explicitly reapplies the volume
                // even when the slider value has not changed.
                VolumeSlider.Value = tempVolume;

                SetVolume(VolumeSlider.Value, 100);
            }
        }

        private void btnFullScreen_Click(object sender, RoutedEventArgs e)
        {
            if (!VM.IsFullScreen)
            {
                // The normal size and parent designer item are stored before the full-screen flag
                // is used, so subscribers to FullScreenBtnClick can restore them later.
                VM.IsFullScreen = true;
                VM.NormalScreenHeight = this.Height;
                VM.NormalScreenWidth = this.Width;
                VM.NormalScreenParent = this.Parent as DesignerItem;
            }
            else
            {
                VM.IsFullScreen = false;
            }
            if (FullScreenBtnClick != null)
            {
                FullScreenBtnClick(this, e);
            }
        }

        void full_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void btnSound_Click(object sender, RoutedEventArgs e)
        {
            Popup4Volume.IsOpen = !Popup4Volume.IsOpen;
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SetVolume(VolumeSlider.Value, 100);
        }

        /// <summary>
        /// Scales value/maxvalue to 0..65535 and writes it to both channels. 50 of 100 gives
        /// (int)32767.5 = 0x7FFF, so the result is 0x7FFF7FFF. 100 of 100 gives 0xFFFF; the int
        /// shift overflows in the default unchecked context and the cast yields 0xFFFFFFFF.
        /// </summary>
        private void SetVolume(double value, double maxvalue)
        {
            int l = (int)(65535 / maxvalue * value);
            UInt32 bv = (UInt32)((l & 0xFFFF) | (l << 0x10));
            waveOutSetVolume(System.IntPtr.Zero, bv);
        }
        #endregion

        private void dragThumb_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Starts playback only when stopped; IsNotPlaying is flipped in either case.
            if (IsNotPlaying)
            {
                SwitchStatus(true);

            }
            IsNotPlaying = !IsNotPlaying;
        }

        #region IFileorRegionControl 数据存取实现

        /// <summary>
        /// 选中闪播器 停止播放
        /// </summary>
        public void Selected()
        {
            stopflash(true);  
        }

        public void UnSelected()
        {
            stopflash(false);
        }

        /// <summary>
        /// rawitem is not used; the XML comes entirely from FileControlFactory.
        /// </summary>
        public System.Xml.Linq.XElement Save(System.Xml.Linq.XElement rawitem)
        {
            return FileControlFactory.SaveFileControl(this, CourseInFlash);
        }

        /// <summary>
        /// Returns null; this control does not build itself from XML.
        /// </summary>
        public IElementControl Load(XElement item, bool isEdited = false)
        {
            return null;
        }

        /// <summary>
        /// Stops playback, disposes the host, disables the timer and clears the player, in that
        /// order. It then forces full garbage collections and waits for pending finalizers.
        /// </summary>
        public void ReleaseObject()
        {
            SwitchStatus(false);
            IsNotPlaying = true;
            Host1.Dispose();
            if (_timerVideoTime != null)
            {
                this._timerVideoTime.Stop();
                this._timerVideoTime.IsEnabled = false;
            }
            mainflashplayer.Clear();
            System.GC.Collect();
            System.GC.Collect(2);

            System.GC.WaitForPendingFinalizers();
        }

        public void LoadResource()
        {
            FileControlFactory.LoadResource(this);
        }

        public void StopAtPlayMode()
        {
            SwitchStatus(false);
            IsNotPlaying = true;
        }

        /// <summary>
        /// Deletion is allowed only while nothing is playing.
        /// </summary>
        bool IPlayStop.CanDelete
        {
            get { return this.IsNotPlaying; }
        }

        #endregion

        public void ResetFile()
        {
            // Resets the parent designer item as a MediaElement through the factory, then raises
            // ResetFileEvent with the parent item's current Content as the sender.
            FileControlFactory.ResetFileControl(
                ParentDesignerItem as DesignerItem,
                DesignerItemType.MediaElement,
                ParentDesignerCanvas as DesignerCanvas,
                this.CourseInFlash
                );
            if (this.ResetFileEvent != null)
            {
                this.ResetFileEvent((ParentDesignerItem as DesignerItem).Content, new EventArgs());
            }
        }


        #region IParentControl 成员

        public FrameworkElement ParentDesignerItem
        {
            get;
            set;
        }

        public FrameworkElement ParentDesignerCanvas
        {
            get;
            set;
        }
        #endregion

        public string ResourceName
        {
            get { return "Resources"; }
        }


        /// <summary>
        /// Returns the file name of the model's source path, e.g. "media\intro.swf" → "intro.swf".
        /// The list is empty when DataContext is not this view model or it has no file model.
        /// </summary>
        List<string> IGetResourceXml.GetResourceXml()
        {
            List<string> resourceNameList = new List<string>();

            FlashDisplayerViewModel viewModel = this.DataContext as FlashDisplayerViewModel;
            if (viewModel == null) return resourceNameList;

            IFileModel model = viewModel.FileModel;
            if (model!=null)
            {
                resourceNameList.Add(System.IO.Path.GetFileName(model.SourcePath));
            }

            return resourceNameList;
        }

        private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A left-button press with ClickCount 2 is treated as the overlay double-click that
            // toggles playback.
            if (e.ClickCount==2)
            {
                dragThumb_PreviewMouseDoubleClick(sender, e );
            }
        }

    }
}
