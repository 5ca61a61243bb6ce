using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace Quanevel.Common.NetTaskCore
{
    public enum DownloaderState
    {
        NeedToPrepare,
        Working,
        Paused,
        Ended,
        Error,
        EndedWithError = Error
    }

    /// <summary>
    /// Downloads one file over HTTP in several byte ranges at once, each on its own thread and
    /// written in place into the local file. Pausing keeps the segments, so Start resumes them.
    /// </summary>
    public class Downloader
    {
        private readonly object sync = new object();
        private readonly List<HttpWebRequest> requests = new List<HttpWebRequest>();
        private List<Segment> segments = new List<Segment>();
        private DownloaderState state;
        private volatile bool stopRequested;
        private Thread mainThread;

        public event EventHandler StateChanged;

        /// <summary>
        /// userId, taskId and fileSize are the caller's bookkeeping; the size is read from the server.
        /// </summary>
        public Downloader(ResourceLocation rl, ResourceLocation[] mirrors, string localFile, int segmentCount, string userId, string taskId, long fileSize)
        {
            ResourceLocation = rl;
            Guid = taskId;
            LocalFile = localFile;
            RequestedSegments = segmentCount;
            CreatedDateTime = DateTime.Now;
            state = DownloaderState.NeedToPrepare;
        }

        /// <summary>
        /// Restores a saved download; with segments it starts out paused and resumes where they stand.
        /// </summary>
        public Downloader(ResourceLocation rl, ResourceLocation[] mirrors, string localFile, List<Segment> segments, RemoteFileInfo remoteInfo, int requestedSegmentCount, DateTime createdDateTime, string userId, string taskId, string extended)
            : this(rl, mirrors, localFile, requestedSegmentCount, userId, taskId, 0)
        {
            this.segments = segments ?? new List<Segment>();
            RemoteFileInfo = remoteInfo;
            CreatedDateTime = createdDateTime;
            state = this.segments.Count > 0 ? DownloaderState.Paused : DownloaderState.NeedToPrepare;
        }

        public ResourceLocation ResourceLocation { get; private set; }

        /// <summary>
        /// The caller's task id, by which it finds its item again when the state changes.
        /// </summary>
        public string Guid { get; private set; }

        public string LocalFile { get; private set; }

        public int RequestedSegments { get; private set; }

        public DateTime CreatedDateTime { get; private set; }

        public RemoteFileInfo RemoteFileInfo { get; private set; }

        public List<Segment> Segments
        {
            get { return segments; }
        }

        public DownloaderState State
        {
            get { return state; }
            private set
            {
                if (state == value) return;
                state = value;
                if (StateChanged != null)
                {
                    StateChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Percent done, 0..100.
        /// </summary>
        public double Progress
        {
            get
            {
                var list = segments;
                long total = list.Sum(s => s.TotalToTransfer);
                return total > 0 ? list.Sum(s => s.Transfered) * 100.0 / total : 0;
            }
        }

        public bool IsWorking()
        {
            return State == DownloaderState.Working;
        }

        public void Start()
        {
            lock (sync)
            {
                if (State == DownloaderState.Working || State == DownloaderState.Ended) return;
                stopRequested = false;
                State = DownloaderState.Working;
                mainThread = new Thread(Run) { IsBackground = true };
                mainThread.Start();
            }
        }

        /// <summary>
        /// Stops the transfers and waits for them; the bytes written so far stay in the segments.
        /// </summary>
        public void Pause()
        {
            Thread thread;
            lock (sync)
            {
                if (State != DownloaderState.Working) return;
                stopRequested = true;
                thread = mainThread;
                lock (requests)
                {
                    requests.ForEach(r => r.Abort());
                }
            }
            if (thread != null && thread != Thread.CurrentThread)
            {
                thread.Join();
            }
            State = DownloaderState.Paused;
        }

        private void Run()
        {
            try
            {
                if (segments.Count == 0)
                {
                    Prepare();
                }
                Exception error = null;
                var threads = segments.Where(s => s.MissingTransfer != 0).Select(s => new Thread(() =>
                {
                    try
                    {
                        Transfer(s);
                    }
                    catch (Exception ex)
                    {
                        if (!stopRequested) error = ex;
                    }
                }) { IsBackground = true }).ToList();
                threads.ForEach(t => t.Start());
                threads.ForEach(t => t.Join());
                if (stopRequested) return;
                if (error != null) throw error;
                State = DownloaderState.Ended;
            }
            catch (Exception)
            {
                if (!stopRequested) State = DownloaderState.Error;
            }
        }

        /// <summary>
        /// Reads size and range support from the server, makes the local file that size and cuts
        /// it into RequestedSegments parts (one when ranges are not served or the size is unknown).
        /// </summary>
        private void Prepare()
        {
            var request = (HttpWebRequest)WebRequest.Create(ResourceLocation.URL);
            request.Method = "HEAD";
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                RemoteFileInfo = new RemoteFileInfo
                {
                    MimeType = response.ContentType,
                    FileSize = response.ContentLength,
                    AcceptRanges = string.Compare(response.Headers["Accept-Ranges"], "bytes", StringComparison.OrdinalIgnoreCase) == 0,
                    LastModified = response.LastModified
                };
            }
            long size = RemoteFileInfo.FileSize;
            var dir = Path.GetDirectoryName(LocalFile);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            using (var file = new FileStream(LocalFile, FileMode.Create, FileAccess.Write))
            {
                file.SetLength(Math.Max(size, 0));
            }
            int count = RemoteFileInfo.AcceptRanges && size > 0 ? Math.Max(1, RequestedSegments) : 1;
            long part = size > 0 ? size / count : 0;
            var list = new List<Segment>();
            for (int i = 0; i < count; i++)
            {
                long start = i * part;
                list.Add(new Segment
                {
                    Index = i,
                    InitialStartPosition = start,
                    StartPosition = start,
                    EndPosition = size < 0 ? -1 : (i == count - 1 ? size : start + part)
                });
            }
            segments = list;
        }

        /// <summary>
        /// Fetches the segment's missing range and writes it at its place; an end of -1 (size
        /// unknown) reads to the end of the answer.
        /// </summary>
        private void Transfer(Segment segment)
        {
            var request = (HttpWebRequest)WebRequest.Create(ResourceLocation.URL);
            if (segment.EndPosition > 0)
            {
                request.AddRange(segment.StartPosition, segment.EndPosition - 1);
            }
            lock (requests)
            {
                requests.Add(request);
            }
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var file = new FileStream(LocalFile, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
                {
                    if (segment.StartPosition > 0 && response.StatusCode != HttpStatusCode.PartialContent)
                    {
                        throw new WebException("The server does not serve byte ranges: " + ResourceLocation.URL);
                    }
                    file.Position = segment.StartPosition;
                    var buffer = new byte[8192];
                    while (!stopRequested && (segment.EndPosition < 0 || segment.StartPosition < segment.EndPosition))
                    {
                        int wanted = segment.EndPosition < 0 ? buffer.Length : (int)Math.Min(buffer.Length, segment.EndPosition - segment.StartPosition);
                        int read = stream.Read(buffer, 0, wanted);
                        if (read <= 0) break;
                        file.Write(buffer, 0, read);
                        segment.StartPosition += read;
                    }
                    if (segment.EndPosition < 0 && !stopRequested)
                    {
                        segment.EndPosition = segment.StartPosition;
                    }
                }
            }
            finally
            {
                lock (requests)
                {
                    requests.Remove(request);
                }
            }
            if (!stopRequested && segment.MissingTransfer > 0)
            {
                throw new IOException("The answer ended before the segment was complete: " + ResourceLocation.URL);
            }
        }
    }
}
