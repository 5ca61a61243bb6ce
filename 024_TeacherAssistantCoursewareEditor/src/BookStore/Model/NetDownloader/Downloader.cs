/*
 * Downloads one remote file over several threads by splitting it into byte ranges (segments) that
 * all write into a single pre-sized local file. Start spawns a main thread that fetches the file
 * size (or reuses segments passed in for a resume), creates the file and starts one worker thread
 * per segment. It then polls those workers until none is running and reports Finish or Error. When
 * a segment completes, a still-downloading segment with enough bytes left is split in two and the
 * second half gets its own thread. Status lives in the ThreadCentre shared with every Segment and
 * changes only through OnStatusChanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;

using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.BookStore.Model.NetDownloader
{
    public class Downloader
    {
        private readonly string _url;
        private string _localFile;
        private readonly int _segmentCount;
        private readonly ThreadCentre _centre;

        /// <summary>
        /// Byte count at the previous Speed read; Speed subtracts it to get the bytes gained since
        /// then.
        /// </summary>
        private long _completeSize;
        private RemoteFileInfo _rfi;
        private Thread _mainThread;
        /// <summary>
        /// Time of the previous Speed read; MinValue until the first read.
        /// </summary>
        private DateTime _tickTime = DateTime.MinValue;

        private readonly List<Segment> _segments = new List<Segment>();

        /// <summary>
        /// Live worker threads; AllWorkersStopped removes each one once it has ended.
        /// </summary>
        private readonly List<Thread> _threads = new List<Thread>();

        public Downloader(string url, string filepath, int segmentCount)
        {
            // Stays at MaxValue until Speed has seen bytes arrive.
            LeftTime = TimeSpan.MaxValue;
            _url = url;
            _segmentCount = segmentCount;
            _localFile = filepath;
            _centre = new ThreadCentre();
        }

        public Downloader(string url, string filepath, int segmentCount, List<Segment> segments, RemoteFileInfo rfi)
            : this(url, filepath, segmentCount)
        {
            // Resume path: when segments are supplied, PrepareLoader skips fetching file info and
            // keeps the existing ranges.
            _segments = segments ?? new List<Segment>();
            _rfi = rfi;
        }

        public List<Segment> Segments
        {
            get { return _segments; }
        }

        public int SegmentCount
        {
            get { return _segmentCount; }
        }

        /// <summary>
        /// Init also counts as paused, so a downloader that was never started reads as paused.
        /// </summary>
        public bool IsPause
        {
            get
            {
                lock (_centre)
                {
                    return Status.Pause == _centre.Status || Status.Init == _centre.Status;
                }
            }
        }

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

        public Status Status
        {
            get { return _centre.Status; }
        }


        /// <summary>
        /// 下载速度,单位为b/s
        /// </summary>
        public double Speed
        {
            get
            {
                // Every read takes a new sample and also updates LeftTime and Rate, so this should
                // be read at a steady interval. The first read divides by the span since
                // DateTime.MinValue, giving a rate near zero.
                DateTime now = DateTime.Now;
                long cursize;
                long left;
                lock (_segments)
                {
                    cursize = _segments.Sum(x => x.Transfered);
                    left = _segments.Sum(x => x.MissingTransfer);
                }
                long segment = cursize - _completeSize;
                rate = segment / (now - _tickTime).TotalSeconds;
                _tickTime = now;
                // Remaining bytes divided by bytes gained since the previous read, taken as
                // seconds: 600000 left and 300000 gained gives 2 seconds.
                LeftTime = segment > 0 ? TimeSpan.FromSeconds((double)left / segment) : TimeSpan.MaxValue;
                _completeSize = cursize;
                return rate;
            }
        }

        /// <summary>
        /// Last value computed by Speed; Rate returns it without taking a new sample.
        /// </summary>
        private double rate = 0;

        public double Rate
        {
            get { return rate; }
        }

        public double Progress
        {
            get
            {
                lock (_segments)
                {
                    // Returns 0 when there are no segments yet or their total is zero, so it never
                    // divides by zero.
                    if (_segments.Count > 0)
                    {
                        long total = _segments.Sum(x => x.TotalTransfer);
                        if (total > 0)
                        {
                            return (double)_segments.Sum(x => x.Transfered) / total;
                        }
                    }
                }
                return 0;
            }
        }

        public TimeSpan LeftTime { get; private set; }

        public string LocalFile
        {
            get { return _localFile; }
        }

        public string Url
        {
            get { return _url; }
        }

        protected RemoteFileInfo RFI
        {
            get { return _rfi; }
        }

        protected ThreadCentre Centre
        {
            get { return _centre; }
        }

        public void Start()
        {
            // Clearing the shared flag lets segments run; the work happens on a new thread, so
            // Start returns at once.
            _centre.StopLoading = false;
            StartMainThread();
        }

        public void Pause()
        {
            // Segments see this flag through the shared centre. The loop blocks the caller,
            // joining workers in 5 ms steps until none is left, before reporting Pause.
            _centre.StopLoading = true;
            while (true)
            {
                if (AllWorkersStopped(5))
                {
                    break;
                }
            }
            OnStatusChanged(Status.Pause);
            Dispose();
        }

        public event Action<Downloader, Exception> Error;
        public event Action<Downloader> Complete;
        public event Action<Downloader, Status> StatusChanged;

        protected virtual void OnError(Exception ex)
        {
            Action<Downloader, Exception> handler = Error;
            if (handler != null)
            {
                handler(this, ex);
            }
        }

        protected virtual void OnComplete()
        {
            Action<Downloader> handler = Complete;
            if (handler != null)
            {
                handler(this);
            }
        }

        protected virtual void OnStatusChanged(Status status, Exception ex = null)
        {
            // Acts only on a real change, so repeating the current status raises nothing; Error or
            // Complete fire before StatusChanged.
            if (status != _centre.Status)
            {
                _centre.Status = status;
                if (status == Status.Error)
                {
                    this.OnError(ex);
                }
                else if (status == Status.Finish)
                {
                    this.OnComplete();
                }
                Action<Downloader, Status> handler = StatusChanged;
                if (handler != null)
                {
                    handler(this, status);
                }
            }
        }

        private void SetLocalFile(long filesize)
        {
            string ext = "";
            string localfilepath = _localFile;
            // If the target exists, any trailing "(n)" is stripped and name(0), name(1)… are tried
            // until a free path is found. For example, an existing "book(3).pdf" tries
            // "book(0).pdf" first.
            if (File.Exists(localfilepath))
            {
                string dir = Path.GetDirectoryName(localfilepath);
                string name = Regex.Replace(Path.GetFileNameWithoutExtension(localfilepath), @"\(\d+\)$", string.Empty);
                ext = Path.GetExtension(localfilepath);
                int index = 0;
                while (File.Exists(localfilepath))
                {
                    localfilepath = Path.Combine(dir, string.Format("{0}({1}){2}", name, index++, ext));
                }
                _localFile = localfilepath;
            }
            else
            {
                string dir = Path.GetDirectoryName(localfilepath);
                // Creates a missing parent folder before the file is created.
                if (dir != null && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }
            using (FileStream file = new FileStream(_localFile, FileMode.Create, FileAccess.Write))
            {
                // Pre-sizes the file so each segment can write at its own offset; a negative size
                // becomes 0.
                file.SetLength(Math.Max(filesize, 0));
            }
        }

        private void StartMainThread()
        {
            this.OnStatusChanged(Status.Prepare);
            _mainThread = new Thread(StartLoader);
            _mainThread.Start();
        }

        /// <summary>
        /// Events are hooked before the thread starts, and the thread is listed only after it has
        /// started.
        /// </summary>
        private void StartSubtitleThread(Segment seg)
        {
            InitSegment(seg);
            Thread t = new Thread(StartSegment);
            t.Start(seg);
            lock (_threads)
            {
                _threads.Add(t);
            }
        }

        private void StartLoader()
        {
            try
            {
                PrepareLoader();
                LoadingFile();
            }
            catch (Exception e)
            {
                // Any failure while preparing or loading ends as Error status with the exception.
                Log.Error(e);
                this.OnStatusChanged(Status.Error, e);
            }
        }

        /// <summary>
        /// 准备工作,在这里我们会确定下载内容的长度
        /// </summary>
        private void PrepareLoader()
        {
            if (_segments.Count == 0)
            {
                // Fresh download: asks for the remote size, splits it into ranges and creates the
                // local file.
                _rfi = ProtocolProvider.GetFileInfo(_url);
                if (_rfi.FileSize <= 0)
                {
                    throw new Exception("远程下载文件错误");
                }
                SetSegments(_rfi.FileSize);
                SetLocalFile(_rfi.FileSize);
            }
            else
            {
                // Resumed download: all supplied segments are set back to Downloading; the file
                // must already exist because LoadingFile opens it with FileMode.Open.
                _segments.ForEach(x => x.State = Segment.SegmentStatus.Downloading);
            }
        }

        /// <summary>
        /// 在这里我们会读取segments,并创建segment并启动工作
        /// </summary>
        private void LoadingFile()
        {
            // One stream is shared by all segments, including later split ones, and stays open
            // until every worker has stopped.
            using (FileStream fos = new FileStream(_localFile, FileMode.Open, FileAccess.Write))
            {
                this.OnStatusChanged(Status.Loading);
                foreach (Segment seg in this.Segments)
                {
                    seg.OutputStream = fos;
                    StartSubtitleThread(seg);
                }
                // Joins in 1 s steps; retries and splits can add threads meanwhile, so it only
                // ends when a pass finds none still running.
                while (true)
                {
                    if (AllWorkersStopped(1000))
                    {
                        break;
                    }
                }
            }
            // If neither case holds, for example after a pause, the status is left unchanged here.
            if (Segments.All(x => x.State == Segment.SegmentStatus.Finished))
            {
                this.OnStatusChanged(Status.Finish);
            }
            else if (Segments.Any(x => x.State == Segment.SegmentStatus.Error))
            {
                this.OnStatusChanged(Status.Error);
            }
        }

        private void StartSegment(object obj)
        {
            Segment seg = obj as Segment;
            if (seg != null)
            {
                seg.LoaderFile();
            }
        }

        /// <summary>
        /// 并不是说线程停止工作,里面还是会启动新线程,只有_threads中没有线程的时候才表示真的工作完成
        /// </summary>
        /// <param name="timeOut">等候时间</param>
        /// <returns></returns>
        private bool AllWorkersStopped(int timeOut)
        {
            // Takes a snapshot under the lock so threads can be added concurrently. Each is joined
            // for up to timeOut ms and removed if it ended. Returns true only when every snapshot
            // thread ended, so an empty list returns true.
            bool b = true;
            Thread[] array;
            lock (_threads)
            {
                array = _threads.ToArray();
            }
            foreach (Thread t in array)
            {
                bool istimeout = t.Join(timeOut);
                b &= istimeout;
                if (istimeout)
                {
                    lock (_threads)
                    {
                        _threads.Remove(t);
                    }
                }
            }
            return b;
        }

        private void SetSegments(long fileSize)
        {
            // Uses at most 5 ranges and lowers the count until each is at least 200000 bytes or
            // one remains. For example, 500000 bytes with SegmentCount 8 goes 5→4→3→2, giving
            // ranges 0–250000 and 250000–500000.
            int segCount = Math.Min(5, SegmentCount);
            long avg = fileSize / segCount;
            while (segCount > 1 && avg < 200000)
            {
                avg = fileSize / (--segCount);
            }
            long beg = 0;
            for (int i = 0; i < segCount; i++)
            {
                // Ids start at 1, and the last range ends at fileSize so it absorbs the division
                // remainder.
                _segments.Add(new Segment(_centre, _url, i + 1, beg, i == segCount - 1 ? fileSize : beg + avg));
                beg += avg;
            }
        }

        /// <summary>
        /// Runs when a segment completes. It splits the first Downloading segment with at least
        /// 400000 bytes missing. For example, end 1000000 with 600000 missing splits at 700000: the
        /// old segment now ends there and a new one covers 700000–1000000.
        /// </summary>
        private void AddNewSegmentIfNeeded()
        {
            lock (_segments)
            {
                int len = _segments.Count;
                for (int i = 0, l = len; i < l; i++)
                {
                    Segment seg = _segments[i];
                    if (seg.State == Segment.SegmentStatus.Downloading && seg.MissingTransfer / 2 >= 200000)
                    {
                        // The segment object is locked while its end is moved and the new range is
                        // started; the loop breaks after a single split.
                        lock (seg)
                        {
                            long pos = seg.EndPosition - seg.MissingTransfer / 2;
                            Segment newSeg = new Segment(_centre, _url, l + 1, pos, seg.EndPosition)
                                {
                                    OutputStream = seg.OutputStream
                                };
                            seg.EndPosition = pos;
                            _segments.Add(newSeg);
                            StartSubtitleThread(newSeg);
                            break;
                        }
                    }
                }
            }
        }

        private void InitSegment(Segment seg)
        {
            // Removing before adding keeps a retried segment from being subscribed twice.
            seg.Error -= seg_Error;
            seg.Error += seg_Error;
            seg.Complite -= seg_Complite;
            seg.Complite += seg_Complite;
        }

        private void seg_Complite(Segment seg)
        {
            this.AddNewSegmentIfNeeded();
        }

        private void seg_Error(Segment seg, Exception ex)
        {
            // Restarts the same segment on a new thread, up to 10 times, only while the network is
            // reported connected; otherwise the segment is left as it is.
            if (seg.ErrorReTries < 10 && IsNetWorking.IsConectNet)
            {
                seg.ErrorReTries++;
                StartSubtitleThread(seg);
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Used by Pause: forgets worker threads and waits in 10 ms steps for the main thread to
        /// exit.
        /// </summary>
        private void Dispose()
        {
            lock (_threads)
            {
                _threads.Clear();
            }
            if (_mainThread != null)
            {
                while (_mainThread.IsAlive)
                {
                    _mainThread.Join(10);
                }
            }
            _mainThread = null;
        }
    }
}
