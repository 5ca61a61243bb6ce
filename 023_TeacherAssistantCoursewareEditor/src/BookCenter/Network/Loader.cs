/*
 * Downloads a remote file into a local file by splitting it into byte ranges, each loaded by a
 * Segment on its own thread, all writing through one shared FileStream. Start launches a main
 * thread and a background network-check thread. The main thread queries the remote file size
 * (fresh downloads only), creates segments, sizes the local file, starts one worker per segment
 * and waits until every worker has joined. Status lives in a ThreadCentre that is also handed to
 * every Segment. Every status change passes through OnStatusChanged, which raises StatusChanged
 * and then Error, Complete or a cancel signal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network
{
    /// <summary>
    /// 文件加载器。实现多线程下载
    /// </summary>
    public class Loader : IDisposable
    {
        private readonly string _url;
        private string _localFile;
        private readonly int _segmentCount;
        private readonly ThreadCentre _centre;
        /// <summary>
        /// Total bytes transferred at the previous Speed read; together with _tickTime it is the
        /// baseline for the next rate.
        /// </summary>
        private long _completeSize;
        /// <summary>
        /// Starts at MinValue, so the first Speed read divides by an enormous interval and yields a
        /// rate near zero.
        /// </summary>
        private DateTime _tickTime = DateTime.MinValue;
        /// <summary>
        /// Lock object for reads and splits of the segment list. The resume constructor may replace
        /// this list with one passed in.
        /// </summary>
        private readonly List<Segment> _segments = new List<Segment>();
        /// <summary>
        /// Worker threads not yet joined. AllWorkersStopped removes each one once it has ended.
        /// </summary>
        private readonly List<Thread> _threads = new List<Thread>();
        private RemoteFileInfo _rfi;
        private Thread _mainThread;
        private Thread _checknetThread;
        //检测断网线程是否停止
        private bool _isChecknetThreadStop;
        /// <summary>
        /// Value last computed by Speed; Rate returns it without recomputing.
        /// </summary>
        private double rate;
        /// <summary>
        /// LeftTime starts at MaxValue, meaning unknown. A null prop keeps the empty default
        /// dictionary.
        /// </summary>
        internal Loader(string url, string filepath, int segmentCount, Dictionary<string, object> prop)
        {
            LeftTime = TimeSpan.MaxValue;
            _url = url;
            _segmentCount = segmentCount;
            _localFile = filepath;
            _centre = new ThreadCentre();
            if (prop != null)
            {
                _properties = prop;
            }
        }
        /// <summary>
        /// Resume constructor. A non-empty segment list makes PrepareLoader skip the remote size
        /// query and local file creation.
        /// </summary>
        internal Loader(string url, string filepath, int segmentCount, List<Segment> segments, RemoteFileInfo rfi, Dictionary<string, object> prop)
            : this(url, filepath, segmentCount, prop)
        {
            _segments = segments ?? new List<Segment>();
            _rfi = rfi;
        }

        /// <summary>
        /// 获取分段集合
        /// </summary>
        internal List<Segment> Segments
        {
            get { return _segments; }
        }
        /// <summary>
        /// 获取下载文件分为的段数
        /// </summary>
        public int SegmentCount
        {
            get { return _segmentCount; }
        }
        /// <summary>
        /// 获取当前下载是否已经暂停
        /// </summary>
        public bool IsPause
        {
            get
            {
                lock (_centre)
                {
                    // Init also counts as paused, so a loader that was never started reports
                    // IsPause.
                    return Status.Pause == _centre.Status || Status.Init == _centre.Status;
                }
            }
        }
        /// <summary>
        /// 获取下载是否正在工作
        /// </summary>
        public bool IsWork
        {
            get
            {
                lock (_centre)
                {
                    return Status.Loading == _centre.Status || Status.Prepare == _centre.Status;
                }
            }
        }
        /// <summary>
        /// 获取是不是等待（当有多项任务在工作时）
        /// </summary>
        public bool IsWait
        {
            get
            {
                lock (_centre)
                {
                    return Status.WaitForLoading == _centre.Status;
                }
            }
        }
        /// <summary>
        /// 获取当前下载是否出错
        /// </summary>
        public bool IsErorr
        {
            get
            {
                lock (_centre)
                {
                    return Status.Error == _centre.Status;
                }
            }
        }
        /// <summary>
        /// 获取当前状态
        /// </summary>
        public Status Status
        {
            // Unlike the Is* properties, this read is not taken under the _centre lock.
            get { return _centre.Status; }
        }
        /// <summary>
        /// 获取传输速度
        /// </summary>
        public double Speed
        {
            // Each read resets the baseline, so the value covers only the time since the previous
            // read. Example: 500,000 bytes over 1 s gives a rate of 500,000; with 3,000,000 bytes
            // missing, LeftTime is 3,000,000 / 500,000 = 6 s.
            get
            {
                DateTime now = DateTime.Now;
                long trancfered;
                long toSec;
                lock (_segments)
                {
                    trancfered = Segments.Sum(x => x.Transfered);
                    toSec = Segments.Sum(x => x.MissingTransfer);
                }
                long segm = trancfered - _completeSize;
                rate = segm / ((now - _tickTime).TotalSeconds);
                _tickTime = now;
                // With no new bytes since the last read, LeftTime goes back to unknown instead of
                // dividing by zero.
                if (segm > 0)
                    LeftTime = TimeSpan.FromSeconds((double)toSec / segm);
                else
                    LeftTime = TimeSpan.MaxValue;
                _completeSize = trancfered;
                return rate;
            }
        }

        public double Rate
        {
            get
            {
                return rate;
            }
        }
        /// <summary>
        /// 获取当前传输的进度
        /// </summary>
        public double Progress
        {
            get
            {
                lock (_segments)
                {
                    if (_segments.Count > 0)
                    {
                        // A zero total returns 0 instead of dividing by zero.
                        long total = Segments.Sum(x => x.TotalTransfer);
                        if (total > 0)
                            return Segments.Sum(x => x.Transfered) / (double)total;
                    }
                }
                return 0d;
            }
        }
        /// <summary>
        /// 获取还要多久完成
        /// </summary>
        public TimeSpan LeftTime { get; private set; }
        /// <summary>
        /// 获取本地文件路径
        /// </summary>
        public string LocalFile
        {
            get { return _localFile; }
        }
        /// <summary>
        /// 获取远程Url
        /// </summary>
        public string Url
        {
            get { return _url; }
        }

        internal RemoteFileInfo RFI
        {
            get { return _rfi; }
        }

        internal ThreadCentre Centre
        {
            get { return _centre; }
        }

        private Dictionary<string, object> _properties = new Dictionary<string, object>();

        public Dictionary<string, object> Properties
        {
            get { return _properties; }
        }

        /// <summary>
        /// 启动传输
        /// </summary>
        public void Start()
        {
            // Being offline only raises the Error status. Startup still continues below.
            if (!IsNetWorking.IsConectNet)
                this.OnStatusChanged(Status.Error);
            // The stop flag is cleared and mEvent signalled before the threads exist, so workers
            // start in a running state.
            _centre.StopLoading = false;
            _centre.mEvent.Set();
            // Threads are created only while _mainThread is null. Only Dispose clears it, so a
            // later Start after a run has begun creates no new main thread.
            StartMainThread();
        }
        /// <summary>
        /// 暂停传输
        /// </summary>
        public void Pause()
        {
            // Only flags the segments to stop; no thread is joined here.
            _centre.StopLoading = true;
            OnStatusChanged(Status.Pause);
        }
        /// <summary>
        /// 停止传输
        /// </summary>
        public void Stop()
        {
            _centre.StopLoading = true;
            _centre.IsCancel = true;
            _centre.mEvent.Set();
            // Dispose joins the workers briefly and aborts the rest. The status reported
            // afterwards is Pause, not Cancle.
            Dispose();
            OnStatusChanged(Status.Pause);
        }
        /// <summary>
        /// 传输发生异常时发生该事件
        /// </summary>
        public event Action<Loader, Exception> Error;
        /// <summary>
        /// 传输完成时发生该事件
        /// </summary>
        public event Action<Loader> Complete;
        /// <summary>
        /// 当前状态发生改变时发生该事件
        /// </summary>
        public event Action<Loader, Status> StatusChanged;

        protected virtual void OnError(Exception ex)
        {
            var h = Error;
            if (h != null) h(this, ex);
        }

        protected virtual void OnComplete()
        {
            var h = Complete;
            if (h != null) h(this);
        }

        protected virtual void OnStatusChanged(Status status, Exception ex = null)
        {
            // A status equal to the current one is ignored, so no event fires twice in a row. The
            // new status is stored before handlers run, so they see it.
            if (status != _centre.Status)
            {
                _centre.Status = status;
                var h = StatusChanged;
                if (h != null) h(this, status);
                switch (status)
                {
                    case Status.Error:
                        OnError(ex);
                        break;
                    case Status.Finish:
                        OnComplete();
                        break;
                    case Status.Cancle:
                        // Cancel clears StopLoading, sets IsCancel and signals mEvent.
                        _centre.StopLoading = false;
                        _centre.IsCancel = true;
                        _centre.mEvent.Set();
                        break;
                }
            }
        }

        //设置本地临时文件的路径以及文件大小
        private void SetLocalFile(long filesize)
        {
            // Finds an unused name when the target exists. Example: if "a(2).pdf" exists, the
            // trailing "(2)" is stripped, then "a(0).pdf", "a(1).pdf" and so on are tried until
            // one is free.
            string filename = _localFile;
            if (File.Exists(filename))
            {
                string path_name = Path.GetDirectoryName(filename);
                string filename_noext = Regex.Replace(Path.GetFileNameWithoutExtension(filename), @"\(\d+\)$", string.Empty);
                string fileext = Path.GetExtension(filename);
                int count = 0;
                while (File.Exists(filename))
                {
                    filename = Path.Combine(path_name, string.Format("{0}({1}){2}", filename_noext, count++, fileext));
                }
                _localFile = filename;
            }
            else
            {
                // The directory is created only when the original path did not exist. Numbered
                // alternatives reuse the existing file's directory.
                string filepath = Path.GetDirectoryName(filename);
                if (filepath != null && !Directory.Exists(filepath))
                {
                    Directory.CreateDirectory(filepath);
                }
            }
            // Create makes a new file or truncates an existing one. A negative size is clamped to
            // 0.
            using (FileStream stream = new FileStream(_localFile, FileMode.Create, FileAccess.Write))
            {
                //预先占用硬盘空间
                stream.SetLength(Math.Max(filesize, 0));
            }
        }
        //启动主线程
        private void StartMainThread()
        {
            if (_mainThread == null)
            {
                _mainThread = new Thread(new ThreadStart(StartLoader));
                _mainThread.Start();
                // Runs as a background thread, so it does not keep the process alive on its own.
                _checknetThread = new Thread(new ThreadStart(CheckNetDo)) { IsBackground = true };
                _isChecknetThreadStop = false;
                _checknetThread.Start();
            }
        }
        //启动分段线程
        private void StartSubtitleThread(Segment seg)
        {
            // Handlers are attached before the thread starts, so events raised early are not
            // missed.
            InitSegment(seg);
            Thread thread = new Thread(new ParameterizedThreadStart(StartSegment));
            thread.Start(seg);
            lock (_threads)
            {
                _threads.Add(thread);
            }
        }
        //开始工作
        private void StartLoader()
        {
            try
            {
                PrepareLoader();
                LoadingFile();
            }
            catch (Exception error)
            {
                // Any failure in preparing or loading reports Error, waits 2 s, then reports
                // Cancle.
                OnStatusChanged(Status.Error, error);
                System.Threading.Thread.Sleep(2000);
                OnStatusChanged(Status.Cancle, error);
                return;
            }
        }

        private void CheckNetDo()
        {
            // Ends after the first detected loss of network, or when Dispose sets the flag.
            while (!_isChecknetThreadStop)
            {
                if (!IsNetWorking.IsConectNet)
                {
                    Pause();
                    _isChecknetThreadStop = true;
                    this.OnStatusChanged(Status.Error);
                }
                System.Threading.Thread.Sleep(1000);
            }
        }
        private void PrepareLoader()
        {
            if (_segments.Count == 0)
            {
                _rfi = ProtocolProvider.GetFileInfo(_url);
                // A size of zero or less is treated as a failed remote lookup.
                if (_rfi.FileSize <= 0)
                {
                    throw new Exception("远程下载文件错误");
                }
                // Segments are built before SetLocalFile, which may change _localFile to a
                // numbered name.
                SetSegments(_rfi.FileSize);
                SetLocalFile(_rfi.FileSize);
            }
            else
            {
                // Resumed segments are marked Downloading again instead of being rebuilt.
                _segments.ForEach(x => x.State = Segment.SegmentStatus.Downloading);
            }

        }

        private void LoadingFile()
        {
            //临时措施，保证断开后再次打开下载任务能正常运行
            foreach (Segment seg in Segments)
            {
                // Closes streams left over from an earlier run before a new shared stream is
                // assigned.
                if (seg.OutputStream != null)
                {
                    lock (seg.OutputStream)
                    {
                        seg.OutputStream.Close();
                    }
                }
            }

            // Open requires the file to exist already, either from SetLocalFile or a previous run.
            // The stream is disposed only after all workers have joined.
            using (FileStream stream = new FileStream(_localFile, FileMode.Open, FileAccess.Write))
            {

                OnStatusChanged(Status.Loading);
                foreach (Segment seg in Segments)
                {
                    seg.OutputStream = stream;
                    StartSubtitleThread(seg);
                }
                while (!AllWorkersStopped(1000) || HasWorkers()) ;
            }
            // If no segment is Error and not all are Finished (for example after a pause), the
            // status is left unchanged.
            if (Segments.All(x => x.State == Segment.SegmentStatus.Finished))
                OnStatusChanged(Status.Finish);
            else if (Segments.Any(x => x.State == Segment.SegmentStatus.Error))
            {
                OnStatusChanged(Status.Error);
            }
        }

        private void StartSegment(object obj)
        {
            // Anything that is not a Segment is ignored.
            if (obj is Segment)
                ((Segment)obj).LoaderFile();
        }

        private bool HasWorkers()
        {
            lock (_threads)
            {
                return _threads.Count > 0;
            }
        }

        /// <summary>
        /// Joins run one after another, so a pass can take up to timeOut milliseconds per thread.
        /// Joined threads are removed.
        /// </summary>
        private bool AllWorkersStopped(int timeOut)
        {
            bool allStopped = true;
            Thread[] threads;
            lock (_threads)
            {
                threads = _threads.ToArray();
            }
            foreach (Thread thread in threads)
            {
                var stopped = thread.Join(timeOut);
                allStopped &= stopped;
                if (stopped)
                    lock (_threads) _threads.Remove(thread);
            }
            return allStopped;
        }

        private void StopAllWorkers()
        {
            // Gives workers three short 50 ms join passes before the remaining ones are aborted.
            for (int i = 0; i < 3; i++)
            {
                AllWorkersStopped(50);
            }
            Thread[] threads;
            lock (_threads)
            {
                threads = (_threads.ToArray());
            }
            foreach (var thread in threads)
            {
                lock (_threads) _threads.Remove(thread);
                Abort(thread);
            }
        }

        private void SetSegments(long fileSize)
        {
            // The requested count is capped by LoaderConfig.MaxSegments. It is then lowered while
            // segments would be smaller than MinSegmentSize. Example: size 1,000,000, count 5,
            // minimum 300,000 gives 200,000, then 250,000, then 333,333, so 3 segments.
            int num = Math.Min(LoaderConfig.MaxSegments, SegmentCount);

            long perSegmentSize = fileSize / num;
            for (; num > 1 && perSegmentSize < LoaderConfig.MinSegmentSize; num--, perSegmentSize = fileSize / num)
            {
            }

            long start = 0;
            for (int i = 0; i < num; i++)
            {
                // Segments are numbered from 1. The last segment ends at fileSize, so it also
                // takes the division remainder.
                _segments.Add(new Segment(_centre, _url, i + 1, start, ((i == (num - 1)) ? fileSize : (start + perSegmentSize))));
                start += perSegmentSize;
            }
        }


        //开辟段服务
        private void AddNewSegmentIfNeeded()
        {
            lock (_segments)
            {
                int count = _segments.Count;
                for (int i = 0; i < count; i++)
                {
                    Segment seg = _segments[i];
                    // Splits only when half the remaining bytes is at least 200,000. Only the
                    // first qualifying segment is split per call.
                    if (seg.State == Segment.SegmentStatus.Downloading && (seg.MissingTransfer / 2) >= 200 * 1000)
                    {
                        lock (seg)
                        {
                            // Example: end 1,000,000 with 600,000 missing gives startP 700,000.
                            // The new segment covers 700,000 to 1,000,000 and the old one now ends
                            // at 700,000.
                            long startP = seg.EndPosition - (seg.MissingTransfer / 2);
                            // The new segment shares the old segment's stream and takes number
                            // count + 1.
                            var newSegment = new Segment(_centre, _url, count + 1, startP, seg.EndPosition) { OutputStream = seg.OutputStream };
                            seg.EndPosition = startP;
                            _segments.Add(newSegment);
                            StartSubtitleThread(newSegment);
                            break;
                        }
                    }
                }
            }
        }

        private void InitSegment(Segment seg)
        {
            // Error and Complite are removed before being added, so a restarted segment keeps a
            // single handler for each. Segment status changes are forwarded to the loader's
            // status.
            seg.Error -= seg_Error;
            seg.Error += seg_Error;
            seg.Complite -= seg_Complite;
            seg.Complite += seg_Complite;
            seg.StatusChanged += status =>
            {
                OnStatusChanged(status);
            };
        }

        /// <summary>
        /// A finished segment leaves capacity that is reused by splitting a busy segment.
        /// </summary>
        private void seg_Complite(Segment seg)
        {
            AddNewSegmentIfNeeded();
        }
        //分段错误发生
        private void seg_Error(Segment seg, Exception ex)
        {
            // Retries only while under LoaderConfig.MaxRetries and online. Otherwise the segment
            // keeps its error, and LoadingFile then reports Error.
            if (seg.ErrorReTries < LoaderConfig.MaxRetries && IsNetWorking.IsConectNet)
            {
                seg.ErrorReTries += 1;
                StartSubtitleThread(seg);
                Thread.Sleep(5);
            }

        }
        //终止进程
        private void Abort(Thread thread)
        {
            try
            {
                // Exceptions from aborting are swallowed, so StopAllWorkers always goes through
                // every thread.
                thread.Abort();
            }
            catch
            {
            }
        }

        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private bool isDisp;
        private void Dispose(bool disping)
        {
            // isDisp makes disposal run at most once. The finalizer path leaves threads alone.
            if (!isDisp)
            {
                isDisp = true;
                if (disping)
                {
                    StopAllWorkers();
                    _mainThread = null;
                    _isChecknetThreadStop = true;
                    _checknetThread = null;
                }
            }
        }
        ~Loader()
        {
            Dispose(false);
        }
        #endregion
    }
}
