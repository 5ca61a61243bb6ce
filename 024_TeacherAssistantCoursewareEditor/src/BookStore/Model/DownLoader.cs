/*
 * Wraps a segmented downloader with a user-facing status (LoadType), a timestamp used for
 * ordering, and events for progress, completion and status changes. A caller polls OnInfoChange,
 * which turns Progress into a fraction and measures speed from the bytes transferred across all
 * segments since the previous poll. At exactly 100% it sets Conplate and raises Complete. In the
 * Error state it sets Error; otherwise it raises InfoChange with a LoaderInfo. Each speed reading
 * also drives a LowerSpeedManager: while the measured speed is zero a 180-second dispatcher timer
 * runs, and when it fires the task is paused and marked Error.
 */
using System;
using System.Collections.Generic;
using Quanevel.Common.NetTaskCore;
using System.Windows.Threading;


namespace TeacherAssistant.CoursewareEditor.BookStore.Model
{
    /// <summary>
    /// 基于三方的开源下载类
    /// </summary>
     [Obsolete("基于三方开源下载对象，BUG很多，先已经用SimpleDownloader替换", true)]
     class DownLoader : Downloader
     {
         //downenum状态改变的话，从timer中加入的部分要一同作改动
         private DownEnum _downEnum = DownEnum.Normal;

         /// <summary>
         /// Set at construction and whenever LoadType moves to Pause or Loading; read through
         /// Timestamp for ordering.
         /// </summary>
         private DateTime _timestamp;

         /// <summary>
         /// End of the previous GetRate interval; the next speed reading covers the time from here
         /// to now.
         /// </summary>
         private DateTime tickTime = DateTime.Now;

         /// <summary>
         /// Stall watchdog created in Init with LowerSpeed as its callback.
         /// </summary>
         private LowerSpeedManager Lsm;

         #region 更新界面所需信息

         #region msg:LoaderInfo
         /// <summary>
         /// Raised only from OnInfoChange, and only while the task is neither complete nor in
         /// error.
         /// </summary>
         public event EventHandler<LoaderInfo> InfoChange;
         #endregion

         #region msg:下载完毕
         public event EventHandler Complete;

         #endregion

         #region msg:下载状态改变
         public event EventHandler LoadTypeChange;
         #endregion
         #endregion

         #region 属性 
         public string GLID
         {
             get;
             set;
         }


         /// <summary>
         /// 下载状态
         /// </summary>
         public DownEnum LoadType
         {
             get
             {
                 return _downEnum;
             }
             set
             {
                 // Assigning the current value again raises nothing and leaves the timestamp as it
                 // was.
                 if (_downEnum != value)
                 {
                     _downEnum = value;
                     // Only entering Pause or Loading refreshes the timestamp, so tasks with equal
                     // status sort by when they were last paused or started.
                     if (value == DownEnum.Pause || value == DownEnum.Loading)
                     {
                         _timestamp = DateTime.Now;
                     }
                     if (LoadTypeChange != null)
                     {
                         LoadTypeChange(this, EventArgs.Empty);
                     }
                 }
             }
         }

         /// <summary>
         /// 为排序设计
         /// </summary>
         public DateTime Timestamp
         {
             get
             {
                 return _timestamp;
             }
         }


         #endregion
         /// <summary>
         /// Creates a fresh task; the second constructor rebuilds one from saved segments and
         /// remote file info. Both finish in Init.
         /// </summary>
         public DownLoader(string glid, ResourceLocation rl, ResourceLocation[] mirrors, string localFile, int segmentCount)
             : base(rl, mirrors, localFile, segmentCount, "-1", "", 0L)
         {
             Init(glid);
         }

         public DownLoader(string glid, ResourceLocation rl, ResourceLocation[] mirrors, string localFile, List<Segment> segments, RemoteFileInfo remoteInfo, int requestedSegmentCount, DateTime createdDateTime)
             : base(rl, mirrors, localFile, segments, remoteInfo, requestedSegmentCount, createdDateTime, "-1", "", "")
         {
             Init(glid);
         }

         private void Init(string glid)
         {
             GLID = glid;
             _timestamp = DateTime.Now;
             // The watchdog timer is created stopped; only a zero speed reading in GetRate starts
             // it.
             Lsm = new LowerSpeedManager(LowerSpeed);
         }
         /// <summary>
         /// 给定开始下载命令
         /// </summary>
         public void ToStart()
         {
             // Only marks the task as waiting. A LoadTypeChange subscriber decides whether it
             // actually starts.
             LoadType = DownEnum.WaitLoading;
         }
         /// <summary>
         /// 给定暂停命令
         /// </summary>
         public void ToPause()
         {
             // The transfer is paused before the status changes, so subscribers reacting to Pause
             // see a stopped task.
             this.Pause();
             LoadType = DownEnum.Pause;
         }

         /// <summary>
         /// 传给外界进度信息和速度信息
         /// </summary>
         /// <param name="info"></param>
         public void OnInfoChange(string info = null)
         {
             // Progress is divided by 100 to give a fraction, e.g. 50 becomes 0.5. Completion
             // requires exactly 1.
             double percent = this.Progress / 100;
             if (percent == 1)
             {
                 this.LoadType = DownEnum.Conplate;
                 if (Complete != null)
                 {
                     Complete(this, EventArgs.Empty);
                 }
             }
             else if (this.State == DownloaderState.Error)
             {
                 LoadType = DownEnum.Error;
             }
             else
             {
                 if (InfoChange != null)
                 {
                     if (info == null)
                     {
                         // Bytes per second, formatted by size: 0.5 gives "0.50B/S", 512 gives
                         // "512B/S", 1536 gives "2KB/S" (1.5 rounded by ####), and 3145728 gives
                         // "3M/S".
                         var speed = GetRate();
                         if (speed < 1)
                         {
                             info = String.Format("0{0:##.00}B/S", speed);
                         }
                         else if (speed < 1024)
                         {
                             info = String.Format("{0:####}B/S", speed);
                         }
                         else if (speed < 1024 * 1024)
                         {
                             info = String.Format("{0:####}KB/S", speed / 1024);
                         }
                         else
                         {
                             info = String.Format("{0:####}M/S", speed / (1024 * 1024));
                         }
                     }
                     // The speed text is built only when InfoChange has subscribers.
                     InfoChange(this, new LoaderInfo(percent, info));
                 }
             }
         }

         #region 降低速度的实现 
         /// <summary>
         /// Called by the watchdog after 180 seconds of zero speed. The Error assignment raises
         /// LoadTypeChange like any other status change.
         /// </summary>
         private void LowerSpeed()
         {
             this.Pause();
             LoadType = DownEnum.Error;
         }
         /// <summary>
         /// Sums Transfered over all segments, locking each segment while it is read. The previous
         /// total is subtracted and the result divided by the seconds elapsed. Example: 10,000
         /// bytes before and 16,000 now, 0.6 s apart, gives 10,000 B/s. Storing the new total and
         /// time means each call measures only the interval since the previous call.
         /// </summary>
         private double GetRate()
         {
             double speed = 0;
             long complete = 0;
             DateTime current = DateTime.Now;
             for (int i = 0; i < Segments.Count; i++)
             {
                 Segment seg = Segments[i];
                 lock (seg)
                 {
                     complete += seg.Transfered;
                 }
             }
             speed = (complete - completeSize) / (current - tickTime).TotalSeconds;
             tickTime = current;
             completeSize = complete;
             // The watchdog runs only while the reading is exactly zero. Any progress stops it,
             // and a later stall starts a fresh 180-second countdown.
             Lsm.IsEnable = (speed == 0);
             return speed;
         }
         /// <summary>
         /// Byte total at the previous reading. It starts at 0, so whatever Transfered reports at
         /// the first call counts as new bytes.
         /// </summary>
         private long completeSize = 0;
         #endregion
     }

    /// <summary>
    /// 调整速度的处理类
    /// </summary>
     class LowerSpeedManager
     {
         private DispatcherTimer timer;
         /// <summary>
         /// Calls lower on each Tick of a 180-second DispatcherTimer. Ticks run on the dispatcher
         /// of the thread that created the timer.
         /// </summary>
         public LowerSpeedManager(Action lower)
         {
             timer = new DispatcherTimer(DispatcherPriority.Normal);
             timer.Interval = TimeSpan.FromSeconds(180);
             timer.Tick +=delegate(object s,EventArgs e){ lower(); };
         }

         public bool IsEnable
         {
             get
             {
                 return timer.IsEnabled;
             }
             set
             {
                 // An unchanged value is skipped, so a running countdown simply continues through
                 // successive zero readings.
                 if (timer.IsEnabled != value)
                 {
                     timer.IsEnabled = value;
                 }
             }
         }
     }
     /// <summary>
     /// 已经加载的内容
     /// </summary>
     public class LoaderInfo : EventArgs
     {
         private string _speed;
         private double _percentage;

         /// <summary>
         /// 已完成百分比
         /// </summary>
         public double Percentage
         {
             get
             {
                 return _percentage;
             }
         }

         /// <summary>
         /// 速度
         /// </summary>
         public string Speed
         {
             get { return _speed; }
         }


         /// <summary>
         /// p is the 0–1 fraction from OnInfoChange; s is the formatted speed or the caller's text.
         /// </summary>
         public LoaderInfo(double p, string s)
         {
             _percentage = p;
             _speed = s;
         }
     }
 
}
