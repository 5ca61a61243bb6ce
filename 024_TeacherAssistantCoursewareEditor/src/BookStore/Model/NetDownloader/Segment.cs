/*
 * Downloads one byte range of a remote file and writes it into an output stream at the matching
 * offset. The owner creates a Segment with its range, sets OutputStream, subscribes to Error and
 * Complite, and then calls LoaderFile. LoaderFile reads from ProtocolProvider.CreateStream in
 * chunks sized by GetBuffSize until the range is filled or the shared ThreadCentre asks it to
 * stop. Position advances as bytes are written, so MissingTransfer, Transfered and TotalTransfer
 * all derive from the three positions, and a paused segment can resume where it stopped.
 */
using System;
using System.IO;
using System.Windows;

namespace TeacherAssistant.CoursewareEditor.BookStore.Model.NetDownloader
{
    /// <summary>
    /// Represents file part for multi-part download manager
    /// </summary>
    public class Segment
    {
        #region  Segment Status enum
        public enum SegmentStatus
        {
            /// <summary>
            /// 文件段下载中
            /// </summary>
            Downloading,
            /// <summary>
            /// 文件段暂停下载
            /// </summary>
            Paused,
            /// <summary>
            /// 文件段下载完成
            /// </summary>
            Finished,
            /// <summary>
            /// 文件段发生错误
            /// </summary>
            Error,
            /// <summary>
            /// 文件段初始化
            /// </summary>
            Init
        }
        #endregion
        #region Fields
        private readonly string _url;
        /// <summary>
        /// Shared with the rest of the download; its StopLoading flag ends the read loop, and its
        /// Status decides whether a filled range counts as finished.
        /// </summary>
        private ThreadCentre _centre;
        #endregion
        #region Event
        /// <summary>
        /// Error notification event of the segment
        /// </summary>
        public event Action<Segment,Exception> Error;

        /// <summary>
        /// Complite notification event of the segment
        /// </summary>
        public event Action<Segment> Complite;
        #endregion
        #region Constructor
        /// <summary>
        /// Create Segment
        /// </summary>
        /// <param name="centre">状态管理器</param>
        /// <param name="url">url地址</param>
        /// <param name="index">文件段的索引</param>
        /// <param name="start">临时文件中的写入位置</param>
        /// <param name="end">结束读取位置</param>
        public Segment(ThreadCentre centre, string url, int index, long start, long end)
        {
            this._centre = centre;
            this.Index = index;
            // Negative positions are clamped: end to 0, and start into the range 0..end. For
            // example, start 150 with end 100 gives start 100, so MissingTransfer is 0 and
            // LoaderFile marks the segment Finished at once.
            end = end >= 0 ? end : 0;
            start = start >= 0 ? (start > end ? end : start) : 0;
            this.StartPosition = this.Position = start;
            this.EndPosition = end;
            this._url = url;
            this.ErrorReTries = 0;
            this.State = SegmentStatus.Init;
        }

        public Segment(ThreadCentre centre, string url, int index, long start, long pos, long end)
            :this(centre,url,index,start,end)
        {
            // The restored position is taken as given, without the clamping applied to start and
            // end, so a position read back from the log resumes exactly there.
            this.Position = pos;
        }
        #endregion
 
        #region Properties

        /// <summary>
        /// 从文件短中的获取的顺序
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// 无可用状态时，下载写入的位置
        /// </summary>
        public long Position { get; private set; } 

        /// <summary>
        /// 文件段起始位置和pos也是流下载写入文件时的位置
        /// </summary>
        public long StartPosition
        {
            get;private set;
        }

        /// <summary>
        /// 文件段截止位置
        /// </summary>
        public long EndPosition
        {
            get;set;
        }

        /// <summary>
        /// 还需要下载的数据
        /// </summary>
        public long MissingTransfer
        {
            // Example: start 0, position 3000 and end 10000 give 7000 missing, 3000 transferred
            // and 10000 in total.
            get { return EndPosition - Position; }
        }

        /// <summary>
        /// 已下载的数据大小
        /// </summary>
        public long Transfered
        {
            get { return Position - StartPosition; }
        }

        /// <summary>
        /// 文件段的大小
        /// </summary>
        public long TotalTransfer
        {
            get {return EndPosition-StartPosition;}
        }

        /// <summary>
        /// 完成下载写文件的流
        /// </summary>
        public Stream OutputStream { get; set; }

        /// <summary>
        /// 当前文件段的状态
        /// </summary>
        public SegmentStatus State
        {
            get;
            set;
        }

        /// <summary>
        /// 发生错误的重试次数
        /// </summary>
        public int ErrorReTries { get; set; }       
        #endregion

        #region Methods
        /// <summary>
        /// 加载文件
        /// </summary>
        public void LoaderFile()
        {
            // An empty or already filled range finishes without opening a connection and without
            // raising Complite.
            if (MissingTransfer == 0)
            {
                State = SegmentStatus.Finished;
                return;
            }
            // With no output stream set, the call does nothing and the state is left unchanged.
            if (OutputStream != null)
            {
                try
                {

                    // The request starts at Position rather than StartPosition, which lets a
                    // paused or restored segment continue instead of starting over.
                    using (Stream input = ProtocolProvider.CreateStream(this._url, Position, EndPosition))
                    {
                        State = SegmentStatus.Downloading;
						//确保文件段没有下载完成并且没有文件段中出现了错误
                        while (MissingTransfer > 0 && !_centre.StopLoading)
                        {
                            int size = GetBuffSize();
                            if (size > 0)
                            {
                                byte[] buffer = new byte[size];
                                int readed = input.Read(buffer, 0, size);
                                if (readed > 0)
                                {
                                    // The seek and the write stay together under the lock, so
                                    // another writer on the same stream cannot move its position
                                    // in between.
                                    lock (OutputStream)
                                    {
                                        OutputStream.Position = Position;
                                        OutputStream.Write(buffer, 0, readed);
                                        Position += readed;
                                    }
                                }
                                else if(MissingTransfer == 0)
                                {
                                    // A zero-byte read with bytes still missing fails the
                                    // segment through the branch below.
                                    StartPosition = EndPosition;
                                }
                                else
                                {
                                    throw new EndOfStreamException("The stream ended before the segment was complete.");
                                }
                            }
                        }
                        // A filled range counts as finished only while the centre is Loading. If
                        // stopping was requested the segment becomes Paused, and in any other case
                        // its state stays Downloading.
                        if (MissingTransfer == 0 && _centre.Status==Status.Loading)
                        {
                            State = SegmentStatus.Finished; 
                            OnComplite();
                        }
                        else if (_centre.StopLoading)
                        {
                            State = SegmentStatus.Paused;
                        }
                       
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including a connection error or the early end-of-stream above,
                    // marks the segment as Error and reports the exception through the Error
                    // event.
                    State = SegmentStatus.Error;
                    OnError(ex);
                }
            }
        }

        /// <summary>
        /// 读文件的缓存大小
        /// </summary>
        /// <returns></returns>
        private int GetBuffSize()
        {
            int _buffer;
            lock (this)
            {
                // Reads at most BuffSize (8192) bytes but never past the range end: 3000 bytes
                // missing gives 3000, and 20000 missing gives 8192.
                _buffer= MissingTransfer < LoaderConfig.BuffSize
                       ? (int) MissingTransfer
                       : LoaderConfig.BuffSize;
            }
            return _buffer;
        }

        private void OnError(Exception ex)
        {
            // Raising an event with no subscribers does nothing.
            if (Error != null)
            {
                Error(this, ex);
            }
        }

        private void OnComplite()
        {
            if (Complite != null)
            {
                Complite(this);
            }
        }

        #endregion

    }
}
