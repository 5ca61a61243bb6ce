/*
 * Runs one screen-recording session: it reads the selected area, checks audio devices and builds
 * an ffmpeg audio command, hides the config window, and shows a countdown window and a toolbar
 * window that frames the area. StartClick converts the area to physical pixels. A background
 * thread then waits one second and, if isRecording is still true, initializes FFmpegTool, launches
 * the audio process and starts a timer that writes one frame per tick. Toolbar events route pause,
 * continue, save and cancel into PauseRecord, ContinueRecord and StopRecord. The captureTimer they
 * use exists only after that delayed thread has run. Save stops the recorder, then hands temp.mp4
 * and the chosen path to FFmpegTool.
 */
using PreBookRecorder.Logger;
using PreBookRecorder.Tool;
using PreBookRecorder.Tool.Libs;
using System;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Quanevel.Common.ManageUserBehavior;
using System.Security;
using System.Runtime.ExceptionServices;

namespace PreBookRecorder
{
    public class RecorderConfigViewModel
    {
        private RecorderConfigWindow recorderConfigWindow;
        private PreRecorderWindow preRecorderWindow;
        private CounterWindow counterWindow;
        private ScreenRecordWindow srwWdinow;
        public ScreenShotWindow ss;

        public RecorderConfigModel Model { get; set; }

        /// <summary>
        /// Assigned to recordType by StartClick_B; when set, the countdown window hides its txtBack
        /// element at creation.
        /// </summary>
        private const int MP4 = 2;

        /// <summary>
        /// Defaults to 1 and is only ever compared against MP4.
        /// </summary>
        private int recordType = 1;

        /// <summary>
        /// These four start in WPF device-independent units taken from the screenshot model; the
        /// end of StartClick turns them into physical pixels, which the delayed recording thread
        /// then reads.
        /// </summary>
        private int recordLeft = 0;
        private int recordTop = 0;
        private int recordWidth = 0;
        private int recordHeight = 0;      //录制区域，以像素为单位

        /// <summary>
        /// Every session writes to this one file in the application folder; saving passes it with
        /// the destination path to FFmpegTool.ExecuteQtfaststart.
        /// </summary>
        private string tempMP4 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "temp.mp4");

        /// <summary>
        /// Held by the delayed start thread around its re-check of isRecording and the recorder
        /// initialization.
        /// </summary>
        private object syncObject = new object();

        /// <summary>
        /// Ratio of screen DPI to 96, used to turn WPF units into pixels; 144 DPI gives 1.5.
        /// </summary>
        private float scaleX;
        private float scaleY;

        /// <summary>
        /// Set true by StartClick and false by StopRecord; the delayed start thread polls it so a
        /// stop during the first second prevents InitRecorder from running.
        /// </summary>
        private bool isRecording = false;
        /// <summary>
        /// Empty means no audio process is started; text containing "virtual-audio-capturer" marks
        /// that system sound is captured.
        /// </summary>
        private string voiceCmd;

        //额外的声音
        private System.Windows.Media.MediaPlayer mediaPlayer;
        //录制区域截图定时器
        private System.Timers.Timer captureTimer;
        /// <summary>
        /// Ticks once per second from construction onward, so the process check runs even before
        /// any recording starts.
        /// </summary>
        readonly System.Windows.Threading.DispatcherTimer _conectTimer;//断网尝试连接定时器

        public RecorderConfigViewModel(RecorderConfigWindow recorderConfigWindow) 
        {
            // A Graphics for the null window handle reads the desktop DPI once; later DPI changes
            // are not picked up.
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            {
                scaleX = g.DpiX / 96;
                scaleY = g.DpiY / 96;
            }
            this.recorderConfigWindow = recorderConfigWindow;
            Model = new RecorderConfigModel();

            //新增声音
            if (FFmpegTool.IsWin8Above())
            {
                // The extra sound player exists only on Windows 8 or later; every other use checks
                // it for null.
                mediaPlayer = new System.Windows.Media.MediaPlayer();
                mediaPlayer.Open(new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Tool\Resources\extra.mp3"),UriKind.Absolute));
                mediaPlayer.MediaEnded += mediaPlayer_MediaEnded;
            }

            //设置视频录制参数
            FFmpegTool.SetVideoOption();

            _conectTimer = new System.Windows.Threading.DispatcherTimer();
            _conectTimer.Interval = TimeSpan.FromMilliseconds(1000);
            _conectTimer.Tick += ConectProcess;
            _conectTimer.Start();
        }

        /// <summary>
        /// 实时监控小优到备课间的连接
        /// </summary>
        public void ConectProcess(object sender, EventArgs e)
        {
            // When no process with this name is running, this behaves like the toolbar's cancel:
            // it stops recording and closes the config window, then stops the timer so the cancel
            // does not repeat.
            if (!Process.GetProcessesByName("TeacherAssistant").Any())
            {
                saveOrNotWindow_CancelNotify();
                _conectTimer.Stop();
            }
        }

        private void srw_MousePointNotify(System.Windows.Point p)
        {
            // The point is relative to the toolbar window, so the record offsets are added to get
            // screen coordinates; the hot zone is the top 39 units and the rightmost 235 units of
            // the primary screen, e.g. x above 1685 on a 1920-wide screen.
            if (p.Y + ScreenRecordWindowModel.Instance.RecordTop < 39 && p.X + ScreenRecordWindowModel.Instance.RecordLeft > System.Windows.SystemParameters.PrimaryScreenWidth - 235 && counterWindow!=null)
            {
                counterWindow.Activate();
            }
        }

        private void mediaPlayer_MediaEnded(object sender, EventArgs e)
        {
            if(mediaPlayer!=null)
            {
                // Restarting on MediaEnded makes the extra sound loop until StopRecord stops it.
                mediaPlayer.Stop();
                mediaPlayer.Play();
            }
        }

        /// <summary>
        /// 停止录制
        /// </summary>
        [SecurityCritical, HandleProcessCorruptedStateExceptions]//捕获内存错误异常
        private void StopRecord() 
        {
            // isRecording is cleared first so a delayed start thread still waiting returns without
            // initializing the recorder.
            isRecording = false;
            if(mediaPlayer!=null)
            {
                mediaPlayer.Stop();
            }
            if (captureTimer != null)
            {
                captureTimer.Enabled = false;
                // Nulling the timer makes any Elapsed call still in flight return early in
                // RecordScreen_Elapsed.
                captureTimer = null;
            }
            _conectTimer.Stop();
            try
            {
                // The attributes let this catch AccessViolationException from the native close
                // under .NET Framework, where corrupted-state exceptions are otherwise not
                // catchable; the error is logged and not rethrown.
                FFmpegTool.CloseRecorder();
            }
            catch(AccessViolationException ex)
            {
                Log.Write($"FFmpegTool.CloseRecorder方法执行异常:{ex.Message}");
            }
        }

        /// <summary>
        /// 暂停录制
        /// </summary>
        private void PauseRecord()
        {
            // Requires captureTimer to exist, i.e. the delayed start thread must already have run.
            FFmpegTool.StopWrite();
            captureTimer.Enabled = false;
        }

        /// <summary>
        /// 继续录制
        /// </summary>
        private void ContinueRecord()
        {
            FFmpegTool.StartWrite();
            captureTimer.Enabled = true;
        }

        /// <summary>
        /// 启动
        /// </summary>
        public void StartClick_B() 
        {
            // recordType stays MP4 for the rest of this view model, but it only matters when the
            // countdown window is first created.
            recordType = RecorderConfigViewModel.MP4;
            StartClick();
        }

        public void StartClick() {
            // Custom-area defaults; the Maximized and WorkArea branches below overwrite them.
            recordLeft = (int)ScreenShotWindowModel.Instance.ShotLeft;
            recordTop = (int)ScreenShotWindowModel.Instance.ShotTop;
            recordWidth = (int)ScreenShotWindowModel.Instance.ShotWidth;
            recordHeight = (int)ScreenShotWindowModel.Instance.ShotHeight;
            // With VoiceType -1 the device check is skipped and voiceCmd keeps its previous value,
            // which is null before any check. A failed check returns before any window changes.
            if (Model.VoiceType != -1 && !CheckAudioDevice())
            {
                return;
            }
            recorderConfigWindow.Hide();
            // The countdown window is created once and reused, so its two handlers are subscribed
            // only once.
            if (preRecorderWindow == null)
            {
                preRecorderWindow = new PreRecorderWindow();
                //课堂课件录制隐藏次数提示
                if (recordType == RecorderConfigViewModel.MP4) 
                {
                    preRecorderWindow.txtBack.Visibility = System.Windows.Visibility.Collapsed;
                }
                
                preRecorderWindow.Owner = recorderConfigWindow;
                preRecorderWindow.CountedNotify += preRecorderWindow_CountedNotify;
                preRecorderWindow.NotCountedNotify += preRecorderWindow_NotCountedNotify;
            }

            // A custom area gets a fully transparent countdown overlay started with
            // StartCount(false); the other area types get an opaque one started with
            // StartCount(true).
            if (Model.GetAreaType() == (int)ShotArea.Coustmized)//点击的是自定义区域
            {
                preRecorderWindow.OpacityValue = 0;
                preRecorderWindow.StartCount(false);
            }
            else
            {
                preRecorderWindow.OpacityValue = 1;
                preRecorderWindow.StartCount(true);
            }
            // Full screen uses the primary screen size in WPF units, with the countdown window
            // covering all of it.
            if (Model.GetAreaType() == (int)ShotArea.Maximized)//点击的是全屏
            {
                recordLeft = 0;
                recordTop = 0;
                recordWidth = (int)System.Windows.SystemParameters.PrimaryScreenWidth;
                recordHeight = (int)System.Windows.SystemParameters.PrimaryScreenHeight;

                preRecorderWindow.Left = 0;
                preRecorderWindow.Top = 0;
                preRecorderWindow.Width =(int)System.Windows.SystemParameters.PrimaryScreenWidth;
                preRecorderWindow.Height = (int)System.Windows.SystemParameters.PrimaryScreenHeight;

                // The toolbar window is created lazily; the not-counted handler closes it and sets
                // it to null, so the next start recreates it with fresh subscriptions.
                if (srwWdinow == null)
                {
                    srwWdinow = new ScreenRecordWindow();
                    srwWdinow.MousePointNotify += srw_MousePointNotify;
                    srwWdinow.PauseNotify += counterWindow_PauseNotify;
                    srwWdinow.ContinueNotify += saveOrNotWindow_ContinueNotify;
                    srwWdinow.OKNotify += saveOrNotWindow_OKNotify;
                    srwWdinow.CancelNotify += saveOrNotWindow_CancelNotify;
                }

                ScreenRecordWindowModel.Instance.RecordLeft = 0;
                ScreenRecordWindowModel.Instance.RecordTop = 0;
                ScreenRecordWindowModel.Instance.RecordWidth = (int)System.Windows.SystemParameters.PrimaryScreenWidth;
                ScreenRecordWindowModel.Instance.RecordHeight = (int)System.Windows.SystemParameters.PrimaryScreenHeight;
                ScreenRecordWindowModel.Instance.RowOfToolPanel = 1;

                // Screen height minus work-area height gives the taskbar height, e.g. 1080 - 1040
                // = 40. The bottom margin keeps the tool border above the taskbar, and the left
                // margin centers it: (1920 - 400) / 2 = 760 for a 400-wide border.
                int taskBarHeight = (int)System.Windows.SystemParameters.PrimaryScreenHeight - (int)System.Windows.SystemParameters.WorkArea.Height;
                ScreenRecordWindowModel.Instance.BorderMargin = new System.Windows.Thickness((recordWidth - srwWdinow.borderTool.Width) / 2.0, 0, 0, taskBarHeight);
                srwWdinow.borderTool.Margin = ScreenRecordWindowModel.Instance.BorderMargin;
                srwWdinow.color2.IsChecked = true;
                srwWdinow.line1.IsChecked = true;
                srwWdinow.Show();
                // Owner is set only after Show.
                srwWdinow.Owner = recorderConfigWindow;
            }
            else if (Model.GetAreaType() == (int)ShotArea.WorkArea)//点击的是Workarea
            {
                // 上面可以理解为的SystemParameters.WorkArea是左横坐标，不是横坐标
                //而设置窗体到相应的位置需要使用位置（SystemParameters.WorkArea.Top是竖坐标）
                recordLeft = (int)System.Windows.SystemParameters.WorkArea.Left;
                // Records exactly the work area, while the countdown window covers the whole
                // screen and its frame's margins outline the work area; a work area of
                // 0,0,1920,1040 on a 1920x1080 screen gives margins (0,0,0,40).
                recordTop = (int)System.Windows.SystemParameters.WorkArea.Top;
                recordWidth = (int)System.Windows.SystemParameters.WorkArea.Width;
                recordHeight = (int)System.Windows.SystemParameters.WorkArea.Height;

                preRecorderWindow.Left = System.Windows.SystemParameters.WorkArea.Left;
                preRecorderWindow.Top = System.Windows.SystemParameters.WorkArea.Top;
                preRecorderWindow.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
                preRecorderWindow.Height = System.Windows.SystemParameters.PrimaryScreenHeight;
                preRecorderWindow.frame.Margin = new System.Windows.Thickness(System.Windows.SystemParameters.WorkArea.Left,
                                                System.Windows.SystemParameters.WorkArea.Top,
                                                System.Windows.SystemParameters.PrimaryScreenWidth - System.Windows.SystemParameters.WorkArea.Right,
                                                System.Windows.SystemParameters.PrimaryScreenHeight - System.Windows.SystemParameters.WorkArea.Bottom);

                if (srwWdinow == null)
                {
                    srwWdinow = new ScreenRecordWindow();
                    srwWdinow.MousePointNotify += srw_MousePointNotify;
                    srwWdinow.PauseNotify += counterWindow_PauseNotify;
                    srwWdinow.ContinueNotify += saveOrNotWindow_ContinueNotify;
                    srwWdinow.OKNotify += saveOrNotWindow_OKNotify;
                    srwWdinow.CancelNotify += saveOrNotWindow_CancelNotify;
                }


                ScreenRecordWindowModel.Instance.RecordLeft = (int)System.Windows.SystemParameters.WorkArea.Left;
                ScreenRecordWindowModel.Instance.RecordTop = (int)System.Windows.SystemParameters.WorkArea.Top;
                ScreenRecordWindowModel.Instance.RecordWidth = (int)System.Windows.SystemParameters.WorkArea.Width;
                ScreenRecordWindowModel.Instance.RecordHeight = (int)System.Windows.SystemParameters.WorkArea.Height;

                ScreenRecordWindowModel.Instance.RowOfToolPanel = 1;
                // The top and left panels take up the space between the screen edge and the work
                // area.
                srwWdinow.topPanel.Height = recordTop;
                srwWdinow.leftPanel.Width = recordLeft;

                // Centers the border over the span from 0 to the area's right edge: (left + width
                // - toolWidth) / 2.
                ScreenRecordWindowModel.Instance.BorderMargin = new System.Windows.Thickness((recordLeft + recordWidth - srwWdinow.borderTool.Width) / 2.0, 0, 0, 0);
                srwWdinow.borderTool.Margin = ScreenRecordWindowModel.Instance.BorderMargin;
                srwWdinow.color2.IsChecked = true;
                srwWdinow.line1.IsChecked = true;
                srwWdinow.Show();
                srwWdinow.Owner = recorderConfigWindow;
            }
            else//点击的是自定义区域
            {
                // A custom area 50 units or smaller in either dimension disables the start button
                // and marks the area invalid, but this method still carries on and shows the
                // toolbar.
                if ((int)ScreenShotWindowModel.Instance.ShotWidth <= 50 || (int)ScreenShotWindowModel.Instance.ShotHeight <= 50)
                {
                    Model.StartEnable = false;
                    Model.SelectedAreaIsValid = false;
                }
                
                if (srwWdinow == null)
                {
                    srwWdinow = new ScreenRecordWindow();
                    srwWdinow.MousePointNotify += srw_MousePointNotify;
                    srwWdinow.PauseNotify += counterWindow_PauseNotify;
                    srwWdinow.ContinueNotify += saveOrNotWindow_ContinueNotify;
                    srwWdinow.OKNotify += saveOrNotWindow_OKNotify;
                    srwWdinow.CancelNotify += saveOrNotWindow_CancelNotify;
                }
                // Row 2 is the default for a custom area; rows 0 and 1 are chosen below when there
                // is no room for the ink tool under the area.
                ScreenRecordWindowModel.Instance.RowOfToolPanel = 2;
                ScreenRecordWindowModel.Instance.BorderMargin = new System.Windows.Thickness((recordLeft + recordWidth - srwWdinow.borderTool.Width) / 2.0, 0, 0, 0);
                srwWdinow.borderTool.Margin = ScreenRecordWindowModel.Instance.BorderMargin;
                //判断是否有任务栏时阳光保证课程标题(上图标)，课堂建立(中图标)，录制课程(下图标)的工具栏能够正常出现
                int taskBarHeight = (int)System.Windows.SystemParameters.PrimaryScreenHeight - (int)System.Windows.SystemParameters.WorkArea.Height;
                // A positive height means a horizontal taskbar is visible; otherwise the else
                // branch handles a side or hidden taskbar.
                if (taskBarHeight > 0)
                {
                    System.Windows.Rect workAreaRect = System.Windows.SystemParameters.WorkArea;
                    // A work area starting at or above the screen top means the horizontal taskbar
                    // is at the bottom.
                    if (workAreaRect.Top <= 0) //如果任务栏在底部，通过判断任务栏高度与录制区域+工具栏高度来界限位置
                    {
                        //如果录制区域顶端位置加录制区域高度大于绘图工具栏高度+任务栏高度,说明录制区域顶端部分会在最上方的绘图工具栏的位置，反之就不是
                        if ((recordTop + recordHeight + srwWdinow.HeightOfInkTool) > System.Windows.SystemParameters.WorkArea.Height)
                        {
                            //任务栏高度足够大时，将绘图工具栏放在录制区域的外顶部位置，反之则放在录制区域内顶部
                            if (recordTop >= srwWdinow.HeightOfInkTool)
                            {
                                // Reached when area bottom plus ink-tool height passes the
                                // work-area bottom and at least HeightOfInkTool units are free
                                // above the area; e.g. top 100, height 900, tool 60, work height
                                // 1040 gives 1060 > 1040 and 100 >= 60, so row 0.
                                ScreenRecordWindowModel.Instance.RowOfToolPanel = 0;
                                ScreenRecordWindowModel.Instance.VAlignmentOrientation = System.Windows.VerticalAlignment.Bottom;
                            }
                            else
                            {
                                ScreenRecordWindowModel.Instance.RowOfToolPanel = 1;
                                ScreenRecordWindowModel.Instance.VAlignmentOrientation = System.Windows.VerticalAlignment.Top;
                                srwWdinow.ContinueNotify += saveOrNotWindow_ContinueNotify;
                            }
                        }
                    }
                    else //如果任务栏在顶部，通过判断任务栏高度与录制区域+工具栏高度来界限位置
                    {
                        // With the taskbar on top, the bottom limit is the full screen height, and
                        // the space above the area must also clear the taskbar.
                        if ((recordTop + recordHeight + srwWdinow.HeightOfInkTool) > System.Windows.SystemParameters.PrimaryScreenHeight)
                        {
                            if (recordTop >= srwWdinow.HeightOfInkTool + taskBarHeight )
                            {
                                ScreenRecordWindowModel.Instance.RowOfToolPanel = 0;
                                ScreenRecordWindowModel.Instance.VAlignmentOrientation = System.Windows.VerticalAlignment.Bottom;
                            }
                            else
                            {
                                ScreenRecordWindowModel.Instance.RowOfToolPanel = 1;
                                ScreenRecordWindowModel.Instance.VAlignmentOrientation = System.Windows.VerticalAlignment.Bottom;
                            }
                        }
                    }
                    srwWdinow.topPanel.Height = recordTop;
                    srwWdinow.leftPanel.Width = recordLeft;
                }
                else//如果任务栏没有出现，判断在录制区域之下是否有足够的高度放置绘图工具栏，而且处理一下宽屏可能出现录制区域会跑出屏幕的情况
                {
                    // A positive width difference means the work area is narrower than the screen,
                    // i.e. a side taskbar.
                    int sideLineWidth=(int)System.Windows.SystemParameters.PrimaryScreenWidth-(int)System.Windows.SystemParameters.WorkArea.Width;
                    if (sideLineWidth > 0)
                    {
                        if ((recordLeft + recordWidth) > (int)System.Windows.SystemParameters.WorkArea.Width)
                        {
                            // Trims 5 units only when the result stays positive; e.g. left 1500
                            // and width 400 against a 1860-wide work area gives 1900 > 1860, so
                            // the width becomes 395 and the toolbar window moves to the area
                            // origin.
                            recordWidth = (recordWidth - 5) > 0 ? (recordWidth - 5) : recordWidth;
                            srwWdinow.Left = recordLeft;
                            srwWdinow.Top = recordTop;
                        }
                    }
                    //录制区域顶端位置到屏幕底端距离小于录制区域和工具栏的高度时，通过判断顶端位置和绘图工具栏高度大小来确定绘图工具栏的位置
                    if ((recordTop + recordHeight  + srwWdinow.HeightOfInkTool) > System.Windows.SystemParameters.WorkArea.Height)
                    {
                        //顶端位置大于绘图工具栏高度时，绘图工具栏放在录制区域的下顶部外端,否则放在录制区域底端内部
                        if (recordTop >= srwWdinow.HeightOfInkTool)
                        {
                            // Reached when there is no room below the area; as above, enough space
                            // above gives row 0, otherwise row 1, both bottom-aligned.
                            ScreenRecordWindowModel.Instance.RowOfToolPanel = 0;
                            ScreenRecordWindowModel.Instance.VAlignmentOrientation = System.Windows.VerticalAlignment.Bottom;
                        }
                        else
                        {
                            ScreenRecordWindowModel.Instance.RowOfToolPanel = 1;
                            ScreenRecordWindowModel.Instance.VAlignmentOrientation = System.Windows.VerticalAlignment.Bottom;
                        }
                    }
                }
                // Written after the adjustments above, so the toolbar window frames any trimmed
                // width.
                ScreenRecordWindowModel.Instance.RecordLeft = recordLeft;
                ScreenRecordWindowModel.Instance.RecordTop = recordTop;
                ScreenRecordWindowModel.Instance.RecordWidth = recordWidth;
                ScreenRecordWindowModel.Instance.RecordHeight = recordHeight;

                srwWdinow.Show();
                srwWdinow.Owner = recorderConfigWindow;
            }
            // Converts to physical pixels and moves inside the drawn border: at scale 1.5 with
            // RectThickness 2, width 800 gives 1200 - 4 = 1196 and left 100 gives 150 + 2 = 152.
            recordWidth = (int)(recordWidth * scaleX) - ScreenRecordWindowModel.Instance.RectThickness * 2;
            recordHeight = (int)(recordHeight * scaleY) - ScreenRecordWindowModel.Instance.RectThickness * 2;
            recordLeft = (int)(recordLeft * scaleX) + ScreenRecordWindowModel.Instance.RectThickness;
            recordTop = (int)(recordTop * scaleY) + ScreenRecordWindowModel.Instance.RectThickness;
            // Odd sizes lose one pixel, so 1197 becomes 1196.
            recordWidth = recordWidth % 2 == 0 ? recordWidth : recordWidth - 1;
            recordHeight = recordHeight % 2 == 0 ? recordHeight : recordHeight - 1;
            preRecorderWindow.Show();

            isRecording = true;

            // 0 = no audio, 2 = command includes system sound (alone or mixed), 1 = microphone
            // only; VoiceType 0 with both devices found gives 2.
            int isRecordVoice = string.IsNullOrEmpty(voiceCmd) ? 0 : voiceCmd.Contains("virtual-audio-capturer") ? 2 : 1;

            new Thread(() =>
            {
                // Waits one second in 10 ms steps and polls isRecording after each step, so a
                // cancel during the countdown exits within about 10 ms.
                DateTime startTime = DateTime.Now;
                long startTicks = startTime.Ticks;
                //开始等待1秒
                while ((DateTime.Now.Ticks - startTicks) / TimeSpan.TicksPerMillisecond < 1000L)
                {
                    Thread.Sleep(10);
                    if (!isRecording) return;
                }

                lock (syncObject)
                {
                    // Re-checked under the lock because StopRecord may have run between the last
                    // poll and here.
                    if (isRecording)
                    {
                        // Clamps to at least 2 pixels, which matters when subtracting the border
                        // thickness from a tiny area leaves a value below 2.
                        if(recordWidth<2)
                        {
                            recordWidth = 2;
                        }
                        if (recordHeight < 2)
                        {
                            recordHeight = 2;
                        }
                        // Starts the recorder only after the one-second wait.
                        FFmpegTool.InitRecorder
                            (
                                isRecordVoice,
                                tempMP4,
                                FFmpegTool.FPS,
                                FFmpegTool.RATE,
                                recordLeft,
                                recordTop,
                                recordWidth,
                                recordHeight
                            );

                        //执行录制声音的cmd
                        RecordVoice();

                        // Integer division gives the tick interval, e.g. FPS 25 gives 40 ms;
                        // Elapsed then runs on thread-pool threads.
                        captureTimer = new System.Timers.Timer();
                        captureTimer.Elapsed += RecordScreen_Elapsed;
                        captureTimer.Interval =1000/FFmpegTool.FPS;
                        captureTimer.Enabled = true;
                    }
                }
            }).Start();
        }

        void preRecorderWindow_NotCountedNotify()
        {
            // Countdown cancelled: restore the config window, discard the toolbar window, reset
            // the area to Maximized and stop everything.
            preRecorderWindow.Hide();
            recorderConfigWindow.Show();
            recorderConfigWindow.WindowState = System.Windows.WindowState.Normal;
            srwWdinow.Close();
            srwWdinow = null;
            this.Model.AreaType = (int)ShotArea.Maximized;
            StopRecord();
        }

        void preRecorderWindow_CountedNotify()
        {
            // Countdown finished: show the toolbar content, start the toolbar, and call
            // FFmpegTool.StartWrite, the same call ContinueRecord uses to resume writing.
            preRecorderWindow.Hide();
            ScreenRecordWindowModel.Instance.IsShow = System.Windows.Visibility.Visible;
            srwWdinow.Start();
            FFmpegTool.StartWrite();
        }

        void counterWindow_PauseNotify()
        {
            //暂停
            MessageQueueManage.MessageQueue("KQDX-PC088");
            // PauseRecord is marshalled onto the config window's dispatcher thread before it stops
            // writing and disables the frame timer.
            recorderConfigWindow.Dispatcher.Invoke(new Action(() =>
            {
                PauseRecord();
            }));
        }

        void saveOrNotWindow_CancelNotify()
        {
            //取消
            MessageQueueManage.MessageQueue("KQDX-PC094");
            // Shared by the toolbar's cancel and the process watchdog; errors from stopping or
            // closing are logged, not rethrown.
            try
            {
                StopRecord();
                recorderConfigWindow.Close();
            }
            catch (Exception ex)
            {
                LogHelper.Log.Error(ex);
            }
        }

        /// <summary>
        /// Stops recording without closing any window; exceptions are logged.
        /// </summary>
        public void Close()
        {
            try
            {
                StopRecord();
            }
            catch (Exception ex)
            {
                LogHelper.Log.Error(ex);
            }
        }

        void saveOrNotWindow_OKNotify()
        {
            //保存
            MessageQueueManage.MessageQueue("KQDX-PC093");

            // The screenshot window is closed before the duration check, so it closes even when
            // saving is refused.
            if (ss != null)
            {
                ss.Close();
            }

            // Under one second the save is refused and recording state is left unchanged, so the
            // user can continue.
            if (srwWdinow.DurationInSeconds < 1)
            {
                new MsgWindow().ShowInfo("请保证录制的视频长度大于1秒！");
                return;
            }
            //保存微课到本地
            var saveFileDialog = new SaveFileDialog();
            // WeikeName builds a default when blank, so the timestamp fallback applies only if
            // that getter returns empty.
            saveFileDialog.ValidateNames = true;
            saveFileDialog.AutoUpgradeEnabled = false;
            saveFileDialog.FileName = string.IsNullOrEmpty(Model.WeikeName) ? (DateTime.Now.ToString("yyyy-MM-dd_HHmmssfff") + ".mp4") : Model.WeikeName + ".mp4";
            saveFileDialog.AutoUpgradeEnabled = false;
            saveFileDialog.Title = "保存录制文件";
            saveFileDialog.Filter = "视频文件(*.mp4)|*.mp4";

            // Cancelling the dialog leaves the recording as it was.
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    //如果文件名中的中文字符数大于64则截取前64个字符，达到限制文件名长度的作用
                    //如果文件名小于64，则不作截取处理
                    string dstFilePath = saveFileDialog.FileName;
                    string fileName = Path.GetFileNameWithoutExtension(dstFilePath);
                    // Keeps the first 64 characters of the name, so an 80-character name is cut to
                    // 64 plus the original extension.
                    if (fileName.Length > 64)
                    {
                        dstFilePath = Path.Combine(Path.GetDirectoryName(dstFilePath) ?? "", fileName.Substring(0, 64) + Path.GetExtension(dstFilePath));
                    }
                    // The comparison is ordinal and case-sensitive, so a path ending ".MP4" gets
                    // ".mp4" appended.
                    if (!Path.GetExtension(dstFilePath).Equals(@".mp4"))
                    {
                        dstFilePath += @".mp4";
                    }
                    // The recorder is stopped before temp.mp4 is passed on, so capture and writing
                    // have ended first.
                    StopRecord();
                    FFmpegTool.ExecuteQtfaststart(string.Format(@"qt ""{0}"" ""{1}""", tempMP4, dstFilePath));
                    // DstFilePath is set before Close so it can still be read from the window once
                    // it has closed.
                    recorderConfigWindow.DstFilePath = dstFilePath;
                    recorderConfigWindow.Close();
                }
                catch (Exception ex)
                {
                    LogHelper.Log.Error(ex);
                }
            }
        }

        void saveOrNotWindow_ContinueNotify()
        {
            //继续录制
            MessageQueueManage.MessageQueue("KQDX-PC092");
            // Resumes the toolbar first, then writing and the frame timer.
            srwWdinow.Continue();
            ContinueRecord();
        }

        /// <summary>
        /// 检查音频设备是否可用
        /// </summary>
        /// <returns>可用返回true，反之返回false</returns>
        private bool CheckAudioDevice()
        {
            // voiceCmd is reset on every check, so the command always reflects the current
            // VoiceType and devices.
            bool returnVal = true;
            voiceCmd = "";
            string inVoiceName = FFmpegTool.GetInVoiceName();
            string sysVoiceName = "";
            string warningMsg = "";
            // The system-sound device is queried only on OS major version 6 or later; on older
            // systems it stays empty.
            if(Environment.OSVersion.Version.Major>=6)
            {
                sysVoiceName=FFmpegTool.GetSysVoiceName();
            }

            // Warnings cover only the single-source modes; mode 0 never warns even if no device is
            // found.
            if (Model.VoiceType == 1 && string.IsNullOrEmpty(inVoiceName))
            {
                warningMsg = "检测不到麦克风设备，无法录制麦克风\n" + warningMsg;
            }
            if (Model.VoiceType == 2 && string.IsNullOrEmpty(sysVoiceName))
            {
                warningMsg = "检测不到音频设备，无法录制系统声音\n" + warningMsg;
            }
            if (!string.IsNullOrEmpty(warningMsg))
            {
                returnVal = new MsgWindow().ShowConfirm(warningMsg + "是否继续录制？");
            }

            // Queries the microphone name a second time; if it differs from the first result, the
            // check fails with a message.
            if (returnVal && !string.IsNullOrEmpty(inVoiceName))
            {
                returnVal = inVoiceName.Equals(FFmpegTool.GetInVoiceName());
                if (!returnVal)
                {
                    new MsgWindow().ShowInfo("请检查麦克风设备连接是否正常");
                    return false;
                }
            }
            string tempAudioPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FFmpegTool.TEMPAUDIO);

            // Each command writes to the temp audio file. The microphone is captured at volume 1
            // and system sound at volume 2; both together are combined with amix.
            if (Model.VoiceType == 1)//只有麦克风
            {
                voiceCmd = string.IsNullOrEmpty(inVoiceName) ? "" : @"ffmpeg -y -f dshow -i audio=""" + inVoiceName + @""" -filter_complex volume=1 -ac 2 """ + tempAudioPath + @"""";
            }
            else if (Model.VoiceType == 2)//系统声音
            {
                voiceCmd = string.IsNullOrEmpty(sysVoiceName) ? "" : @"ffmpeg -y -f dshow -i audio=""virtual-audio-capturer"" -filter_complex volume=2 -ac 2 """ + tempAudioPath + @"""";
            }
            else if (Model.VoiceType == 0)//两者都要
            {
                if (string.IsNullOrEmpty(inVoiceName) && string.IsNullOrEmpty(sysVoiceName))
                {
                    voiceCmd = "";
                }
                else if (!string.IsNullOrEmpty(inVoiceName) && !string.IsNullOrEmpty(sysVoiceName))
                {
                    voiceCmd = @"ffmpeg -y -f dshow -i audio=""virtual-audio-capturer"" -f dshow -i audio=""" + inVoiceName + @""" -filter_complex volume=2,amix=inputs=2 -ac 2 """ + tempAudioPath + @"""";
                }
                else//只有麦克风或系统声音的情况下
                {
                    // In mode 0 with only one device found, the command is built piece by piece
                    // with the same inputs and volumes as the single-source modes.
                    voiceCmd = "ffmpeg -y";
                    voiceCmd += string.IsNullOrEmpty(sysVoiceName) ? "" : @" -f dshow -i audio=""virtual-audio-capturer"" -filter_complex volume=2";
                    voiceCmd += string.IsNullOrEmpty(inVoiceName) ? "" : @" -f dshow -i audio=""" + inVoiceName + @""" -filter_complex volume=1";
                    voiceCmd += @" -ac 2 " + FFmpegTool.TEMPAUDIO;
                }
            }


            // On success the extra sound restarts from the beginning, on Windows 8 or later only.
            if (returnVal && mediaPlayer != null)
            {
                mediaPlayer.Stop();
                mediaPlayer.Play();
            }

            return returnVal;
        }

        /// <summary>
        /// 启动录制声音
        /// </summary>
        [SecurityCritical, HandleProcessCorruptedStateExceptions]
        private void RecordVoice()
        {
            // The audio command runs on its own thread so StartClick's delayed thread can start
            // the frame timer without waiting for ffmpeg.
            ThreadStart start = null;
            if (!string.IsNullOrEmpty(voiceCmd))
            {
                if (start == null)
                {
                    start = () => {
                        try
                        {
                            FFmpegTool.ExecuteFFmpeg(voiceCmd, 1);
                        }
                        catch (AccessViolationException ex)
                        {
                            // An access violation in the native call shows a retry message and
                            // logs the command; the video recording continues.
                            new MsgWindow().ShowInfo("音频初始化错误，请重试");
                            Log.Write(string.Format("执行FFmpegTool.ExecuteFFmpeg()方法出错，参数voiceCmd的值：{0}，异常信息：{1}", voiceCmd, ex.Message));
                        }
                    };
                }

                new Thread(start).Start();
            }
        }

        /// <summary>
        /// 录制一帧屏幕图像
        /// </summary>
        private void RecordScreen_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Guards against a tick arriving after StopRecord has cleared the timer.
            if (captureTimer == null) return;

            if (captureTimer.Enabled)
            {
                // Ticks while paused write nothing; a negative result is logged and capturing
                // continues.
                if (FFmpegTool.WriteFrame() < 0)
                    Log.Write("WriteFrame error!");
            }
        }

        public void CreateArea()
        {
            // The screenshot window is reused unless it is null or reports IsColsed. The handlers
            // below are added on every call, including when the window is reused.
            if (ss == null || ss.IsColsed)
            {
                ss = new ScreenShotWindow();
                ss.Show();
            }
            ss.WindowState = System.Windows.WindowState.Maximized;
            ss.Activate();
            ss.Shoted += (bool w) =>
            {
                // A false result means no area was chosen; the config window comes back and a
                // Custom area type reverts to Maximized.
                if (!w)
                {
                    recorderConfigWindow.Show();
                    if (Model.AreaType == (int)ShotArea.Coustmized)
                    {
                        Model.AreaType = (int)ShotArea.Maximized;
                    }
                    return;
                }
                if (Model.AreaType == (int)ShotArea.Coustmized)
                {
                    // Too small a custom area disables start and returns before the stored area is
                    // updated.
                    if ((int)ScreenShotWindowModel.Instance.ShotWidth <= 50 || (int)ScreenShotWindowModel.Instance.ShotHeight <= 50)
                    {
                        Model.StartEnable = false;
                        Model.SelectedAreaIsValid = false;
                        return;
                    }
                }
                // Stored in WPF units; StartClick reads the screenshot model again anyway.
                recordLeft = (int)ScreenShotWindowModel.Instance.ShotLeft;
                recordTop =(int) ScreenShotWindowModel.Instance.ShotTop;
                recordWidth = (int)ScreenShotWindowModel.Instance.ShotWidth;
                recordHeight = (int)ScreenShotWindowModel.Instance.ShotHeight;
            };
            ss.AreaChanged += (int type) =>
            {
                if (Model.AreaType != type)
                {
                    // IsAreaAutoChanged is set before AreaType changes, so the window can tell
                    // that the type change came from here.
                    ss.IsAreaAutoChanged = true;
                    Model.AreaType= type;
                }
            };
        }
    }
}
