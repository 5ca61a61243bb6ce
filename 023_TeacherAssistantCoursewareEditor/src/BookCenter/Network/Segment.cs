/*
 * Downloads one byte range of a remote file into an output stream that other segments share.
 * LoaderFile runs until the shared ThreadCentre reports IsCancel. On each pass it opens a ranged
 * stream from the current Position, reads chunks of at most BuffSize bytes, writes each chunk at
 * its absolute offset under a lock on OutputStream, and advances Position. ThreadCentre carries
 * the shared control state: StopLoading pauses the segment on mEvent, IsCancel ends it, and its
 * Status must be Loading before completion is raised. A failed pass releases its request and
 * retries after RetryDelay seconds. Progress goes out through StatusChanged, Complite and State.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network
{
    internal class Segment
    {

        private readonly string _url;

        /// <summary>
        /// The same ThreadCentre is shared by the segments it controls, so pausing or cancelling it
        /// affects all of them.
        /// </summary>
        private ThreadCentre _centre;

        #region Events

        public event Action<Segment, Exception> Error;

        public event Action<Segment> Complite;

        private void OnError(Exception ex)
        {
            var errorEvent = Error;
            if (errorEvent != null)
            {
                errorEvent(this, ex);
            }
        }

        private void OnComplite()
        {
            var compliteEvent = Complite;
            if (compliteEvent != null)
            {
                compliteEvent(this);
            }
        }
        #endregion

        /// <summary>
        /// The range is normalised so that 0 &lt;= start &lt;= end. For example, end -1 becomes 0,
        /// start -5 with end 100 becomes 0, and start 300 with end 100 becomes 100, which leaves
        /// the segment empty.
        /// </summary>
        internal Segment(ThreadCentre centre, string url, int index, long start, long end)
        {
            _centre = centre;

            Index = index;

            end = end >= 0 ? end : 0;

            // Check Start <= End (Beacuse First Download Segment Size = 0) => Start = 0, End = 0
            start = start >= 0 ? start > end ? end : start : 0;

            StartPosition = Position = start;

            EndPosition = end;

            _url = url;

            ErrorReTries = 0;

            State = SegmentStatus.Init;
        }

        /// <summary>
        /// Resumes a partly downloaded range. For example, start 0, pos 4096 and end 10000 give
        /// Transfered 4096 and MissingTransfer 5904.
        /// </summary>
        internal Segment(ThreadCentre centre, string url, int index, long start, long pos, long end) : this(centre, url, index, start, end)
        {
            Position = pos;
        }

        #region Enums

        public enum SegmentStatus
        {
            Downloading,
            Paused,
            Finished,
            Error,
            Init
        }
        #endregion

        #region Properties

        public int Index { get; private set; }

        public long Position { get; private set; }   // Transfered Length

        public long StartPosition { get; private set; }  // Start Position of Remote Range

        public long EndPosition { get; set; }    // Eng Position of Remote Range

        public long MissingTransfer { get { return EndPosition - Position; } }  // Missing Bytes

        public long Transfered { get { return Position - StartPosition; } }  // Transfered Bytes

        public long TotalTransfer { get { return EndPosition - StartPosition; } } // Total Bytes

        public Stream OutputStream { get; set; }     // Output Stream         

        public SegmentStatus State { get; set; } // Download Status 

        public int ErrorReTries { get; set; }

        #endregion

        /// <summary>
        /// 加载断点文件.
        /// </summary>
        public void LoaderFile()
        {
            // Counts consecutive failed passes; it is reset after every successful read.
            int retries = 0;

            // An empty range finishes at once without any request and without raising Complite.
            if (MissingTransfer == 0)
            {
                State = SegmentStatus.Finished;
            }
            else if (OutputStream != null)
            {
                Stream fileStream = null;
                HttpWebRequest rq = null;
                WebResponse rp = null;

                // Each pass of this loop opens a new HTTP stream, so after an error or a
                // cancel-like exit the download restarts from the current Position.
                while (!_centre.IsCancel)
                {
                    if (_centre.StopLoading)
                    {
                        OnStatusChanged(Status.Pause);
                        // The event is reset before waiting so the thread blocks even if it was
                        // signalled earlier; other code must Set mEvent to resume it.
                        _centre.mEvent.Reset();
                        _centre.mEvent.WaitOne();
                    }
                    // While there is no network, the segment reports Error once per second without
                    // touching the request or the retry counter.
                    if (!CommonUtils.IsNetWorking.IsConectNet)
                    {
                        OnStatusChanged(Status.Error);
                        Thread.Sleep(1000);
                    }
                    else
                    {
                        try
                        {
                            // Position is sent as the range start, so a resumed segment fetches
                            // only its missing bytes. When Position is 0, no Range header is sent.
                            using (fileStream = ProtocolProvider.CreateStream(_url, Position, EndPosition, ref rq, ref rp))
                            {
                                // Time Out 10 Secs
                                fileStream.ReadTimeout = 10000;
                                OnStatusChanged(Status.Loading);
                                State = SegmentStatus.Downloading;

                                while (MissingTransfer > 0 && !_centre.IsCancel)
                                {
                                    if (_centre.StopLoading)
                                    {
                                        OnStatusChanged(Status.Pause);
                                        _centre.mEvent.Reset();
                                        _centre.mEvent.WaitOne();
                                        OnStatusChanged(Status.Loading);
                                    }
                                    // Calculate Read Bytes 
                                    int buffSize = GetBuffSize();

                                    if (buffSize > 0)
                                    {
                                        // Read Bytes
                                        var buff = new byte[buffSize];
                                        var readCount = fileStream.Read(buff, 0, buffSize);
                                        retries = 0;

                                        if (readCount > 0)
                                        {
                                            // Seek and write must happen together under the lock,
                                            // because other segments move the position of the same
                                            // OutputStream. Position is the absolute file offset,
                                            // and it is also the offset in the output.
                                            lock (OutputStream)
                                            {
                                                OutputStream.Position = Position;
                                                OutputStream.Write(buff, 0, readCount);

                                                // Update Postion
                                                Position += readCount;
                                                // After a successful write the loop goes back to the
                                                // top, so the code below runs only when Read
                                                // returned 0.
                                                continue;
                                            }
                                        }
                                        if (MissingTransfer == 0)
                                        {
                                            // Set end position  
                                            StartPosition = EndPosition;
                                        }
                                        else
                                        {
                                            // A stream that ends early goes to the catch block,
                                            // and the next pass asks for the range again from the
                                            // updated Position.
                                            throw new IOException("Stream ended before the range was complete.");
                                        }
                                    }
                                }
                                // Completion needs both a fully read range and the shared Status
                                // being Loading; otherwise the outer loop makes another pass.
                                if (MissingTransfer == 0 && _centre.Status == Status.Loading)
                                {
                                    State = SegmentStatus.Finished; OnComplite(); break;
                                }

                                if (_centre.StopLoading)
                                {
                                    State = SegmentStatus.Paused;
                                }
                                else
                                {
                                    // An exit that was neither a pause nor a completion resets the
                                    // segment to Init and reports Cancle, and the outer loop then
                                    // makes another pass.
                                    State = SegmentStatus.Init;
                                    OnStatusChanged(Status.Cancle);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A cancel that arrives while a request is failing ends the segment
                            // quietly, without reporting an error.
                            if (_centre.IsCancel)
                            {
                                break;
                            }
                            // The post-increment makes the fourth consecutive failure (retries 3)
                            // the first to report Error, but the loop keeps retrying until it is
                            // cancelled.
                            if (retries++ > 2)
                            {
                                State = SegmentStatus.Error; OnStatusChanged(Status.Error);
                            }
                            Thread.Sleep(LoaderConfig.RetryDelay * 1000);
                        }
                        finally
                        {
                            // The stream, response and request are released on every pass, so the
                            // next pass always starts a fresh connection.
                            if (fileStream != null)
                            {
                                fileStream.Close();
                                fileStream = null;
                            }
                            if (rp != null)
                            {
                                rp.Close();
                                rp = null;
                            }
                            if (rq != null)
                            {
                                rq.Abort();
                                rq = null;
                            }
                        }
                    }
                }
            }
            // A cancelled segment is left in Init whatever state it reached.
            if (_centre.IsCancel)
            {
                State = SegmentStatus.Init;
            }
        }

        /// <summary>
        /// 获取缓冲区大小
        /// </summary>
        /// <returns></returns>
        private int GetBuffSize()
        {
            // Returns min(MissingTransfer, BuffSize); with 3000 bytes missing it returns 3000, and
            // with 0 missing it returns 0, which skips the read.
            lock (this)
            {
                return MissingTransfer < LoaderConfig.BuffSize ? (int)MissingTransfer : LoaderConfig.BuffSize;
            }
        }

        #region - Events -

        public event Action<Status> StatusChanged;

        private void OnStatusChanged(Status status)
        {
            if (StatusChanged != null)
            {
                StatusChanged(status);
            }
        }
        #endregion
    }

}
