/*
 * Tracks one tool's download on top of the shared segmented downloader. Callers move it through
 * DownEnum_ToolCenter states, and each real state change raises LoadTypeChange. OnInfoChange is
 * the progress hook: it turns the base Progress into a fraction and reports a formatted speed
 * through InfoChange, or on completion raises Complete, or switches to Error when the base
 * downloader has failed. GetRate compares transferred bytes with the previous reading, kept in
 * fields between calls, and arms or disarms the stall timer. When that timer fires, LowerSpeed
 * pauses the transfer and marks it Error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quanevel.Common.NetTaskCore;

namespace Quanevel.Common.ToolCenter.Download
{
    /// <summary>
    /// Wraps the shared segmented downloader for one tool, adding a tool-level state,
    /// progress/speed events and a 180-second timer that fails a download that stops moving.
    /// </summary>
    class DownLoader_ToolCenter : Quanevel.Common.NetTaskCore.Downloader
    {
        public string GLID { get; set; }
        /// <summary>
        /// Set at construction and again on each change into WaitLoading; read through Timestamp.
        /// </summary>
        private DateTime _timestamp;
        private DownEnum_ToolCenter _downEnum = DownEnum_ToolCenter.Normal;
        public DownEnum_ToolCenter LoadType
        {
            get { return _downEnum; }
            set{
                // Assigning the current value again does nothing, so LoadTypeChange fires only on
                // a real change.
                if (_downEnum != value)
                {
                    _downEnum = value;
                    // The stall timer runs only while loading; any other state stops it.
                    if (value != DownEnum_ToolCenter.Loading)
                    {
                        Lsm.IsEnable = false;
                    }

                    // Entering WaitLoading refreshes the time exposed by Timestamp.
                    if (value == DownEnum_ToolCenter.WaitLoading || value== DownEnum_ToolCenter.WaitLoading)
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
        public DateTime Timestamp { get { return _timestamp; } }
        /// <summary>
        /// Created in Init, which both constructors call before any state change can reach the
        /// setter.
        /// </summary>
        LowerSpeedManager_ToolCenter Lsm;
        public event EventHandler<LoaderInfo_ToolCenter> InfoChange;
        public event EventHandler Complete;
        /// <summary>
        /// Time of the previous GetRate call; it starts at MinValue, so the first reading divides
        /// by a huge interval and reports a rate near zero.
        /// </summary>
        DateTime tickTime = DateTime.MinValue;
        public event EventHandler LoadTypeChange;

        /// <summary>
        /// The second constructor also takes known segments, remote file info and a creation time
        /// instead of a segment count.
        /// </summary>
        public DownLoader_ToolCenter(string glid, ResourceLocation rl, ResourceLocation[] mirrors, string localFile, int segmentCount)
            : base(rl, mirrors, localFile, segmentCount,"-1","",0)
        {
            Init(glid);
        }

        public DownLoader_ToolCenter(string glid, ResourceLocation rl, ResourceLocation[] mirrors, string localFile, List<Segment> segments, RemoteFileInfo remoteInfo, Int32 requestedSegmentCount, DateTime createdDateTime)
            : base(rl, mirrors, localFile, segments, remoteInfo, requestedSegmentCount, createdDateTime,"-1","","")
        {
            Init(glid);
        }

        void Init(string glid)
        {
            GLID = glid;

            _timestamp = DateTime.Now;
            Lsm = new LowerSpeedManager_ToolCenter(LowerSpeed);
        }

        public void ToStart()
        {
            // Only marks the tool as queued; no base download method is called here.
            LoadType = DownEnum_ToolCenter.WaitLoading;
        }
        public void ToPause()
        {
            // The base transfer is paused before the state changes, so LoadTypeChange listeners
            // already see a paused downloader.
            this.Pause();
            LoadType = DownEnum_ToolCenter.Pause;
        }

        void LowerSpeed()
        {
            // Leaving Loading through the setter also stops the stall timer.
            this.Pause();
            LoadType = DownEnum_ToolCenter.Error;
        }

        public void OnInfoChange(string info = null)
        {
            // Only a result of exactly 1 counts as finished.
            double d = this.Progress / 100;
            if (d == 1)
            {             
                if (InfoChange != null)
                {
                    // The final report carries speed text "0" and is raised before the state
                    // becomes Conplate and Complete fires.
                    InfoChange(this, new LoaderInfo_ToolCenter(d,"0"));
                }          
                LoadType = DownEnum_ToolCenter.Conplate;
                if (Complete != null)
                {
                    Complete(this, EventArgs.Empty);
                }
            }
            else
            {
                // A base error only switches the state; no InfoChange is sent.
                if (base.State == DownloaderState.Error)
                {
                    LoadType = DownEnum_ToolCenter.Error;
                }
                else
                {
                    if (InfoChange != null)
                    {

                        // A caller-supplied text replaces the measured speed, and GetRate is then
                        // not called, so the stall timer is not re-evaluated.
                        if (info == null)
                        {
                            ///获取当前下载速度
                            double speed = GetRate();
                            if (speed < 1)
                            {
                                // Below 1 B/s: 0.5 formats as ".50", and the added "0" gives
                                // "0.50B/S".
                                info = string.Format("0{0:##.00}B/S", speed);
                            }
                            else if (speed < 1024)
                            {
                                info = string.Format("{0:####}B/S", speed);
                            }
                            else if (speed < (1024 * 1024))
                            {
                                // E.g. 2048 B/s gives 2, shown as "2KB/S"; "####" rounds to a
                                // whole number.
                                info = string.Format("{0:####}KB/S", speed / (1024));
                            }
                            else
                            {
                                // E.g. 3,145,728 B/s gives "3M/S".
                                info = string.Format("{0:####}M/S", speed / (1024 * 1024));
                            }
                        }

                        InfoChange(this, new LoaderInfo_ToolCenter(d, info));
                    }
                }
            }
        }

        public TimeSpan LeftTime { get; private set; }

        /// <summary>
        /// Total transferred bytes at the previous reading; starts at 0.
        /// </summary>
        long completeSize;
        private double GetRate()
        {
            DateTime now = DateTime.Now;
            long sum = base.Segments.Sum(x => x.Transfered);
            long sizeSub = sum - completeSize;
            long leftSize = base.Segments.Sum(x => x.MissingTransfer);
            // Bytes per second since the previous reading.
            double rate = sizeSub / (now - tickTime).TotalSeconds;
            tickTime = now;
            // Remaining bytes over bytes moved since the last reading: 10,485,760 left and
            // 1,048,576 moved gives 10 seconds; no movement gives MaxValue.
            LeftTime = sizeSub > 0 ? TimeSpan.FromSeconds(leftSize / (double)sizeSub) : TimeSpan.MaxValue;
            completeSize = sum;
            // A reading without progress arms the 180 s timer and any progress stops it, so only
            // a download that moves no bytes for 180 s fails.
            Lsm.IsEnable = sizeSub == 0;
            return rate;
        }
    }

    /// <summary>
    /// Wraps a 180-second DispatcherTimer that calls the given action on each tick; the timer
    /// belongs to the dispatcher of the thread that creates it.
    /// </summary>
    class LowerSpeedManager_ToolCenter
    {
        System.Windows.Threading.DispatcherTimer timer;
        public LowerSpeedManager_ToolCenter(Action lower)
        {
            timer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Normal);
            timer.Interval = TimeSpan.FromSeconds(180);
            timer.Tick += (s, e) =>
            {
                // LowerSpeed sets Error, which disables this timer, so it fires once per stall.
                lower();
            };
        }
        public bool IsEnable
        {
            get { return timer.IsEnabled; }
            set
            {
                // A running countdown is left alone, so repeated stalled readings do not push the
                // 180-second deadline back.
                if (timer.IsEnabled != value)
                {
                    timer.IsEnabled = value;
                }
            }
        }
    }
}
