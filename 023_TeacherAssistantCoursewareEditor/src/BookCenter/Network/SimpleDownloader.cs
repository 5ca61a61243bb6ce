/*
 * SimpleDownloader extends Loader so that a segmented book download can be shown and controlled
 * like a network task: it has a title, size, progress, state, start, pause and cancel. Each
 * download is backed by a LoaderInfo record. The first constructor creates and adds a new record,
 * while the second rebuilds a downloader from a stored record and restores segment positions from
 * an XML ".dlg" file next to the local file. OnFrequencyInfo raises FrequencyInfo and then
 * SaveLog, which rewrites that file and copies the remote file details into the record once.
 * Cancelling deletes the record and the log, and completion saves, stamps the record and disposes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Common;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Model;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using Quanevel.Common.NetTask;
using TeacherAssistant.Plugins;

namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network
{
    public class SimpleDownloader : Loader
    {
        /// <summary>
        /// Counts consecutive speed readings below 1 byte per second taken through FormalSpeed; a
        /// faster reading resets it to 0, and it is also reset after it triggers Error.
        /// </summary>
        private int _lowerCount;
        /// <summary>
        /// Serializes writing the .dlg file in SaveLog against deleting it in DeleteLog.
        /// </summary>
        private object loglock = new object();
        private string _pkid;
        private DateTime _createTime;
        /// <summary>
        /// Becomes true once UpdateSqlLite has copied the remote file details into _info; after
        /// that, SaveLog no longer updates the record.
        /// </summary>
        private bool _logComplete;
        /// <summary>
        /// Set by both constructors; UserID, LoaderGuid and LoginPlatformCode read it without a
        /// null check.
        /// </summary>
        private LoaderInfo _info;

        #region 事件

        /// <summary>
        /// 消息通知事件(触发频率可能会更高)
        /// </summary>
        public event Action<double, string> FrequencyInfo;

        /// <summary>
        /// Each event below uses explicit add/remove accessors that store its handlers in a private
        /// delegate field like this one.
        /// </summary>
        private Action<INetTask> _netError;
        /// <summary>
        /// 网络发生错误
        /// </summary>
        public event Action<INetTask> NetError { add { _netError += value; } remove { _netError -= value; } }

        #endregion

        #region INetTask实现
        #region 只展示，无事件

        /// <summary>
        /// 任何信息
        /// </summary>
        public object Tag { get { return null; } }

        /// <summary>
        /// 文件标题名称
        /// </summary>
        public string Title
        {
            get
            {
                // Falls back in order: the book info's EbookName, then the record's BookName, then
                // the fixed text used when neither is available.
                BookInfo _bookInfo = this.GetBookInfo();
                if ((_bookInfo != null))
                {
                    return _bookInfo.EbookName;
                }
                else
                {
                    if (_info != null)
                    {
                        if (string.IsNullOrEmpty(_info.BookName))
                        {
                            return "书籍下载记录";
                        }
                        else
                        {
                            return _info.BookName;
                        }
                    }
                    else
                    {
                        return "书籍下载记录";
                    }
                }
            }
        }

        /// <summary>
        /// 类型
        /// </summary>
        public string Ext { get { return "jiaocai"; } }

        /// <summary>
        /// 文件大小
        /// </summary>
        public long FileSize
        {
            get
            {
                // Reports 0 until remote file info exists, for example for a restored record that
                // has no stored Fs.
                if (RFI != null)
                {
                    return this.RFI.FileSize;
                }
                return 0;
            }
        }

        /// <summary>
        /// 进度（0-100）
        /// </summary>
        public double Progress { get { return base.Progress * 100; } set { } }
        /// <summary>
        /// Raw fraction from the base class, which is what FrequencyInfo receives; Progress above
        /// scales the same value, so 0.42 here reads as 42 there, and its setter ignores writes.
        /// </summary>
        public double ProgressInner { get { return base.Progress; } }

        /// <summary>
        /// 这个属性仅供资源管理器里面内部使用
        /// </summary>
        public bool IsShowMyRecord
        {
            get;
            set;
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedDateTime { get { return this.CreateTime; } }

        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime FinishDateTime { get { return this.FinishTime; } }

        /// <summary>
        /// Init counts as Paused, so Start on a fresh downloader queues it through ToStart. Cancle
        /// is reported as Completed, and any status not listed stays at the Error default.
        /// </summary>
        public TaskState State
        {
            get
            {
                TaskState _state = TaskState.Error;
                switch (this.Status)
                {
                    case Status.Prepare:
                    case Status.Loading:
                    case Status.WaitForLoading:
                        _state = TaskState.Working;
                        break;
                    case Status.Init:
                    case Status.Pause:
                        _state = TaskState.Paused;
                        break;
                    case Status.Finish:
                    case Status.Cancle:
                        _state = TaskState.Completed;
                        break;
                    case Status.Error:
                        _state = TaskState.Error;
                        break;
                }
                return _state;
            }
        }
        /// <summary>
        /// Working is a no-op. Paused queues the download as WaitForLoading. Completed or Error
        /// restart it through base.Start.
        /// </summary>
        public void Start()
        {
            if (State == TaskState.Working)
            {
                return;
            }
            // Paused tasks are only queued as WaitForLoading; Completed tasks, including cancelled
            // ones, and Error tasks go straight to base.Start.
            if (State == TaskState.Paused)
            {
                ToStart();
            }
            else
            {
                base.Start();
            }
            RaisePropertyChanged("State");
        }
        /// <summary>
        /// Skips the state check and the queue in Start and calls base.Start directly.
        /// </summary>
        public void InnerStart()
        {
            base.Start();
        }
        /// <summary>
        /// Uses base.Stop, unlike ToPause below, which uses base.Pause.
        /// </summary>
        public void Pause()
        {
            base.Stop();
            RaisePropertyChanged("State");
        }
        /// <summary>
        /// InnerCancle removes the record and the .dlg file before the status becomes Cancle.
        /// </summary>
        public void Cancel()
        {
            InnerCancle();
            RaisePropertyChanged("State");
        }
        public ITaskInfo TaskInfo { get { return null; } }

        #endregion

        #region 有事件

        private Action<INetTask, double> _progressChanged;
        /// <summary>
        /// 进度变更通知事件(这个通知的频率可能更高)
        /// </summary>
        public event Action<INetTask, double> ProgressChanged { add { _progressChanged += value; } remove { _progressChanged -= value; } }

        private Action<INetTask, TaskState> _stateChanged;
        /// <summary>
        /// 状态变更通知事件
        /// </summary>
        public event Action<INetTask, TaskState> StateChanged { add { _stateChanged += value; } remove { _stateChanged -= value; } }

        private Action<INetTask> _canceled;
        /// <summary>
        /// 取消了下载任务的事件
        /// </summary>
        public event Action<INetTask> Canceled { add { _canceled += value; } remove { _canceled -= value; } }

        private Action<INetTask> _completed;
        /// <summary>
        /// 完成之后的事件
        /// </summary>
        public event Action<INetTask> Completed { add { _completed += value; } remove { _completed -= value; } }

        private PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Raised only through RaisePropertyChanged, which Start, Pause and Cancel call with
        /// "State".
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged { add { _propertyChanged += value; } remove { _propertyChanged -= value; } }

        #endregion
        #endregion

        #region 属性

        /// <summary>
        /// 速度，只展示使用
        /// </summary>
        public string FormalSpeed
        {
            get
            {
                // Reading this property has a side effect: every read feeds CheckLowerSpeed, so
                // polling the speed for display is also what detects a stalled download and can
                // switch it to Error.
                double _speed = base.Speed;
                CheckLowerSpeed(_speed);
                return Convert(_speed);
            }
        }
        /// <summary>
        /// 对象的唯一标识
        /// </summary>
        public string Pkid
        {
            get
            {
                return _pkid;
            }
        }
        /// <summary>
        /// 对象下的唯一标识
        /// </summary>
        public string LoaderGuid
        {
            get
            {
                return _info.Guid;
            }
        }
        /// <summary>
        /// 日志文件
        /// </summary>
        protected string LogFile
        {
            // The progress log sits beside the download, for example "book.pdf" gives
            // "book.pdf.dlg"; InitSegments reads it and SaveLog writes it.
            get
            {
                return LocalFile + ".dlg";
            }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime
        {
            get
            {
                return _createTime;
            }
        }
        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime FinishTime
        {
            get
            {
                // With no record this returns the current time; with a record that has no Lm it
                // returns the default DateTime.
                if (_info == null)
                {
                    return DateTime.Now;
                }
                return _info.Lm.GetValueOrDefault();
            }
        }
        /// <summary>
        /// 获取下载用户
        /// </summary>
        public string UserID
        {
            get
            {
                return _info.UserId;
            }
        }
        public string LoginPlatformCode
        {
            get
            {
                return _info.LoginPlatformCode;
            }
        }
        /// <summary>
        /// 标识添加下载的时间
        /// </summary>
        public DateTime AddLoadTime
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// 信息通知事件
        /// </summary>
        public void OnFrequencyInfo()
        {
            // Handlers receive the 0–1 fraction and the formatted speed. Building that speed runs
            // the slow-speed check, and SaveLog then persists the segments on every notification.
            if ((FrequencyInfo != null))
            {
                FrequencyInfo(ProgressInner, FormalSpeed);
            }
            SaveLog();
        }
        /// <summary>
        /// 开始下载,等待下载
        /// </summary>
        public void ToStart()
        {
            // Records the queue time and sets WaitForLoading instead of starting at once; State
            // then reports Working.
            AddLoadTime = DateTime.Now;
            OnStatusChanged(Status.WaitForLoading, null);
        }
        /// <summary>
        /// 暂停下载
        /// </summary>
        public new void ToPause()
        {
            // Hides the base ToPause with new and forwards to base.Pause.
            base.Pause();
        }
        /// <summary>
        /// Formats bytes per second with no decimals: below 1 gives "0B/S", 500 gives "500B/S",
        /// 2048 gives 2048/1024 = "2KB/S", and 3145728 gives "3M/S".
        /// </summary>
        public static string Convert(double rate)
        {
            string _rate;
            if (rate < 1)
            {
                _rate = "0B/S";
            }
            else if (rate < 1024)
            {
                _rate = string.Format("{0:####}B/S", rate);
            }
            else if (1024 <= rate && rate < 1024 * 1024)
            {
                _rate = string.Format("{0:####}KB/S", rate / 1024);
            }
            else
            {
                _rate = string.Format("{0:####}M/S", rate / (1024 * 1024));
            }
            return _rate;
        }
        /// <summary>
        /// 判断是否下载速度过慢
        /// </summary>
        /// <param name="rate"></param>
        private void CheckLowerSpeed(double rate)
        {
            // A speed below 1 must be read more than 100 times in a row: on the 101st slow reading
            // the task pauses, the counter returns to 0, and the status becomes Error.
            if (rate < 1)
            {
                _lowerCount += 1;
                if (_lowerCount > 100)
                {
                    Pause();
                    _lowerCount = 0;
                    OnStatusChanged(TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network.Status.Error, null);
                }
            }
            else if (_lowerCount > 0)
            {
                _lowerCount = 0;
            }
        }
        /// <summary>
        /// 取消
        /// </summary>
        internal void InnerCancle()
        {
            // The record and the log are removed before the status change, so listeners reacting
            // to Cancle find neither.
            DeleteLog();
            OnStatusChanged(Status.Cancle, null);
        }
        /// <summary>
        /// 同步
        /// </summary>
        private void InitSegments()
        {
            // Without a .dlg file, Segments stays as the constructor passed it; an unreadable file
            // is logged and ignored the same way.
            if (System.IO.File.Exists(LogFile))
            {
                XDocument document = null;
                try
                {
                    document = XDocument.Load(LogFile);
                }
                catch (Exception ex)
                {
                    CommonUtils.Logger.Log.Error(ex);
                }
                if (document == null)
                {
                    return;
                }
                XElement elements = document.Element("Segments");
                if (elements != null)
                {
                    // Each Segment element becomes a Segment built from its i, isp, sp and ep
                    // attributes, the same names SaveLog writes; unparsable numbers become 0
                    // through ConvertInt and ConvertLong.
                    Segments.AddRange((from x in elements.Elements("Segment")
                                       select new Segment(Centre, Url, ConvertInt(x.Attribute("i").Value), ConvertLong(x.Attribute("isp").Value), ConvertLong(x.Attribute("sp").Value), ConvertLong(x.Attribute("ep").Value))).ToList());
                    //完成状态检查
                    bool isAllComplete = true;
                    // Segments with nothing left to transfer are marked Finished, and if all are,
                    // the download switches to Finish. An empty Segments element also leaves
                    // isAllComplete true.
                    foreach (Segment item in Segments)
                    {
                        if (item.MissingTransfer == 0)
                        {
                            item.State = Segment.SegmentStatus.Finished;
                        }
                        else
                        {
                            isAllComplete = false;
                        }
                    }
                    if (isAllComplete)
                    {
                        OnStatusChanged(Status.Finish, null);
                    }
                }
            }
        }
        /// <summary>
        /// Returns 0 when the text is not a valid int; ConvertLong below does the same for long.
        /// </summary>
        private int ConvertInt(string str)
        {
            int _int = 0;
            if (!int.TryParse(str, out _int))
            {
                return 0;
            }
            return _int;
        }
        private long ConvertLong(string str)
        {
            long _int = 0;
            if (!long.TryParse(str, out _int))
            {
                return 0;
            }
            return _int;
        }
        /// <summary>
        /// 保存进度日志
        /// </summary>
        private void SaveLog()
        {
            // Nothing is written until remote file info exists. The whole file is rewritten each
            // time under loglock, shared with DeleteLog, and under a lock on the Segments list
            // itself.
            if (RFI != null)
            {
                lock (loglock)
                lock (Segments)
                {
                    new XElement("Segments", (from x in Segments
                                              select new XElement("Segment", new XAttribute("i", x.Index), new XAttribute("isp", x.StartPosition), new XAttribute("sp", x.Position), new XAttribute("ep", x.EndPosition))).ToList()).Save(LogFile);
                }
                UpdateSqlLite();
            }
        }

        /// <summary>
        /// 完成之后更新数据库
        /// </summary>
        private void UpdateSqlLite()
        {
            // Runs its body only until the flag is set, and the flag is set only when LocalFile is
            // non-empty and RFI is present, so the record is filled once those are known.
            if (!_logComplete)
            {
                _logComplete = !string.IsNullOrEmpty(LocalFile) && RFI != null;
                if (_logComplete)
                {
                    _info.Path = LocalFile;
                    _info.Ar = RFI.AcceptRanges;
                    _info.Mt = RFI.MimeType;
                    _info.Fs = RFI.FileSize;
                    _info.Lm = RFI.LastModified;
                    // Title already prefers EbookName, then the stored BookName, then the fixed
                    // text, so the stored name only falls back to that text when no other name
                    // exists.
                    _info.BookName = (this.GetBookInfo() != null) ? this.GetBookInfo().EbookName : Title;
                    _info.Update();
                }
            }
        }
        /// <summary>
        /// 删除日志记录
        /// </summary>
        public void DeleteLog()
        {
            // Failures from deleting the record or the file are swallowed, so cancelling still
            // reaches its status change.
            try
            {
                _info.Delete();
            }
            catch
            {

            }
            if (System.IO.File.Exists(LogFile))
            {
                try
                {
                    lock (loglock)
                    {
                        System.IO.File.Delete(LogFile);
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// 下载完成时
        /// </summary>
        protected override void OnComplete()
        {
            // Base completion runs first, then a final log save; Lm is stamped as the finish time
            // that FinishTime reads, then the record is updated and the downloader is disposed.
            base.OnComplete();
            SaveLog();
            _info.Lm = DateTime.Now;
            _info.Update();
            Dispose();
        }
        /// <summary>
        /// 创建一个下载对象
        /// </summary>
        /// <param name="url">下载地址</param>
        /// <param name="filepath">保存文件位置</param>
        /// <param name="segmentCount">分段下载数量</param>
        /// <param name="prop"></param>
        public SimpleDownloader(string pkid, string url, string filepath, int segmentCount, string user, Dictionary<string, object> prop)
            : base(url, filepath, segmentCount, prop)
        {
            // _pkid and _createTime must be set before the initializer, because it reads them
            // through Pkid and CreateTime. The "N" format gives 32 hex digits without hyphens, the
            // platform code comes from the current plugin user, and the record is added
            // immediately.
            _pkid = pkid;
            _createTime = DateTime.Now;
            _info = new LoaderInfo
            {
                Guid = Guid.NewGuid().ToString("N"),
                Url = url,
                Glid = Pkid,
                Path = LocalFile,
                MapTime = CreateTime,
                Segment = SegmentCount,
                Auto = false,
                Ppt = string.Empty,
                UserId = user,
                LoginPlatformCode = PluginContext.Current.User.LoginPlatformCode
            };
            _info.Add();
            LoaderExtent.SetUserId(this, user);
        }

        /// <summary>
        /// 从下载记录恢复一个下载对象（进度从 .dlg 文件恢复）
        /// </summary>
        /// <param name="info">DOWNLOAD 表中的记录</param>
        public SimpleDownloader(LoaderInfo info)
            : base(info.Url, info.Path, info.Segment, new List<Segment>(),
                info.Fs.HasValue ? new RemoteFileInfo { Url = info.Url, MimeType = info.Mt, AcceptRanges = info.Ar.GetValueOrDefault(), FileSize = info.Fs.Value, LastModified = info.Lm.GetValueOrDefault() } : null, null)
        {
            // The base class receives an empty segment list and rebuilds RemoteFileInfo only when
            // a size was stored; otherwise RFI starts null, FileSize reports 0 and SaveLog writes
            // nothing. InitSegments then refills the list and may mark the download Finish.
            _pkid = info.Glid;
            _createTime = info.MapTime;
            _info = info;
            LoaderExtent.SetUserId(this, info.UserId);
            InitSegments();
        }

        /// <summary>
        /// Notifies PropertyChanged subscribers, if any, with the given property name.
        /// </summary>
        public virtual void RaisePropertyChanged(string propertyName)
        {
            if (this._propertyChanged != null)
            {
                this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
