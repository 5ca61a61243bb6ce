/*
 * Adds persistence and bookkeeping on top of the Downloader base for course downloads identified
 * by a pkid. A new download inserts a row into the DownLoads table, while a resumed one rebuilds
 * its segments from an XML log next to the local file and skips that insert. Each tick through
 * OnFrequencyInfo reports progress and formatted speed, writes the remote file facts to the
 * database once they are known, and rewrites the segment log. Reading FormalSpeed also feeds a
 * stall counter that can pause the download and report Error. On completion the row and the log
 * are removed, and the downloader leaves the manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.DAL;
using System.IO;

namespace TeacherAssistant.CoursewareEditor.BookStore.Model.NetDownloader
{
    /// <summary>
    /// Simple downloader descendant allows complete and partial download (for resume data)
    /// </summary>
    public class SimpleDownloader : Downloader
    {
        #region Fileds

        /// <summary>
        /// Counts consecutive speed readings below 1 byte per second; any faster reading resets it.
        /// </summary>
        int _lowerCount;
        string _pkid;
        DateTime _createTime;
        /// <summary>
        /// Serializes writing and deleting the segment log file.
        /// </summary>
        readonly object loglock = new object();
        /// <summary>
        /// Set once the local path and the remote file info are both known, after which UpdateLog
        /// is not called again.
        /// </summary>
        bool _logComplete;

        #endregion

		#region Properties

        /// <summary>
        /// 格式化输出下载速度
        /// </summary>
        public string FormalSpeed
        {
            get
            {
                // Reading this property has a side effect: each read counts toward the stall
                // check, so extra reads make a stall trip sooner.
                double rate = this.Speed;
                CheckLowerSpeed(rate);
                return Convert(rate);
            }
        }
   
        /// <summary>
        ///课件号
        /// </summary>
        public string Pkid
        {
            get { return _pkid; }
        }
        
        /// <summary>
        ///当前下载日志文件
        /// </summary>
        protected string LogFile
        {
            // For example, a local file a.zip keeps its segment log in a.zip.dlg.
            get { return LocalFile + ".dlg"; }
        }

        /// <summary>
        /// 下载任务创建的时间
        /// </summary>
        protected DateTime CreateTime
        {
            get
            {
                return _createTime;
            }
        }

        /// <summary>
        /// 可在add到下载管理时更改创建日期作为加载的时间
        /// </summary>
        public DateTime AddLoadTime { get; set; }



        /// <summary>
        /// 下载任务所属的用户
        /// </summary>
        public string UserId { get; private set; }

        /// <summary>
        /// 日志位置
        /// </summary>
        public string Flog { get; set; }
        #endregion

        #region event
        /// <summary>
        /// 频率
        /// </summary>
        public event Action<double, string> FrequencyInfo;

        /// <summary>
        /// 到达频率
        /// </summary>
        public void OnFrequencyInfo()
        {
            if (FrequencyInfo != null)
            {
                FrequencyInfo(this.Progress, this.FormalSpeed);
            }
            // Saving runs on every tick whether or not anyone listens, so the log follows current
            // progress and a restart can resume from it.
            LogSave();
        }
        #endregion

        #region ctors



        /// <summary>
        /// 下载一个新的文件
        /// </summary>
        /// <param name="url">任务的url</param>
        /// <param name="filepath">下载文件的存储位置。存储到本地位置的全路径 包含文件名</param>
        /// <param name="segmentCount">分多少段下载</param> 
        public SimpleDownloader(string pkid, string url, string filepath, int segmentCount)
            : base(url, filepath, segmentCount)
        {
            // A new download belongs to the currently shown user and gets a database row stamped
            // with the current time.
            UserId = CoursewareEditorApp.ShowUser.UserID;
            Init(pkid, System.DateTime.Now);
        }

        /// <summary>
        /// 断点下载
        /// </summary>
        /// <param name="pkid"></param>
        /// <param name="url"></param>
        /// <param name="filepath"></param>
        /// <param name="segmentCount"></param>
        /// <param name="rfi"></param>
        /// <param name="createTime"></param>
        /// <param name="userid"></param>
        public SimpleDownloader(string pkid, string url, string filepath, int segmentCount, RemoteFileInfo rfi, DateTime createTime, string userid = null)
            : base(url, filepath, segmentCount, null, rfi)
        {
            // Segments are restored from the log before Init, and Init is called with add set to
            // false, so no database row is inserted for a resumed download.
            InitSegments();
            UserId = userid;
            Init(pkid, createTime, false);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="pkid"></param>
        /// <param name="creatTime"></param>
        /// <param name="add"></param>
        private void Init(string pkid, DateTime creatTime, bool add = true)
        {
            this.Flog = "BookStore";
            this._pkid = pkid;
            this._createTime = creatTime;
            if (add)
            {
                AddLog();
            }
        }
        #endregion

        public void ToStart()
        {
            this.AddLoadTime = DateTime.Now;
            // Records the time the download was queued and moves it to WaitForLoading.
            OnStatusChanged(TeacherAssistant.CoursewareEditor.BookStore.Model.NetDownloader.Status.WaitForLoading);
        }

        public void ToPause()
        {
            this.Pause();
        }
 

        public static string Convert(double rate)
        {
            string str;
            if (rate < 1)
            {
                str = "0B/S";
            }
            else if (rate < 1024)
            {
                // Examples: 512.7 gives 513B/S, 1536 gives 2KB/S (1.5 rounded by the #### format),
                // and 3355443 gives 3M/S. Rates below 1 are reported as 0B/S explicitly.
                str = string.Format("{0:####}B/S",rate);
            }
            else if (rate < 1048576)
            {
                str = string.Format("{0:####}KB/S", rate / 1024);
            }
            else
            {
                str = string.Format("{0:####}M/S", rate / 1048576);
            }
            return str;
        }

        private void CheckLowerSpeed(double rate)
        {
            if (rate < 1)
            {
                _lowerCount++;
                // On the 101st consecutive slow reading, the download is paused, the counter is
                // reset and the Error status is raised.
                if (_lowerCount > 100)
                {
                    Pause();
                    _lowerCount = 0;
                    OnStatusChanged(TeacherAssistant.CoursewareEditor.BookStore.Model.NetDownloader.Status.Error);
                    return;
                }
            }
            else
            {
                if (_lowerCount>0)
                {
                    _lowerCount = 0;
                }
            }
        }

        private void LogSave()
        {
            if (!_logComplete)
            {
                // Becomes true only when both the local path and the remote file info are
                // available; until then, every tick checks again.
                _logComplete = !string.IsNullOrEmpty(this.LocalFile)&&RFI != null;
                if (_logComplete)
                {
                    UpdateLog();
                }
            }
            SaveLog();
        }

        internal void Cancle()
        {
            OnStatusChanged(TeacherAssistant.CoursewareEditor.BookStore.Model.NetDownloader.Status.Cancle);            
        }

        #region Methods

        /// <summary>
        /// 加载日志
        /// </summary>
        private void InitSegments()
        {
            // With no log file, nothing is added to Segments.
            if (File.Exists(LogFile))
            {
                var xDoc = XDocument.Load(LogFile);
                var eleSegments = xDoc.Element("Segments");
                if (eleSegments != null)
                {
                    // The attributes i, isp, sp and ep map to Index, StartPosition, Position and
                    // EndPosition, the same names SaveLog writes.
                    Segments.AddRange(eleSegments.Elements("Segment")
                        .Select(x => new Segment(Centre, this.Url, ConvertInt(x.Attribute("i").Value), ConvertLong(x.Attribute("isp").Value), ConvertLong(x.Attribute("sp").Value), ConvertLong(x.Attribute("ep").Value))));
                }
            }
        }

        /// <summary>
        /// Text that does not parse yields 0 instead of throwing; ConvertLong does the same for
        /// 64-bit values.
        /// </summary>
        private int ConvertInt(string str)
        {
            int temp=0;
            if (!int.TryParse(str,out temp))
            {
                return 0;
            }
            return temp;
        }

        private long ConvertLong(string str)
        {
            long temp= 0;
            if (!long.TryParse(str, out temp))
            {
                return 0;
            }
            return temp;
        }

        /// <summary>
        /// 保存当前下载日志信息
        /// </summary>
        void SaveLog()
        {
            // Nothing is written until the remote file info is known.
            if (RFI != null)
            {
                lock (loglock)
                {
                    // The whole log is rewritten each time from the current segment positions.
                    new XElement("Segments", Segments.Select(x => new XElement("Segment",new XAttribute("i", x.Index),new XAttribute("isp", x.StartPosition),new XAttribute("sp", x.Position),new XAttribute("ep", x.EndPosition)))).Save(this.LogFile);
                }
            }
        }

        /// <summary>
        /// 每次新建都要添加下载记录
        /// </summary>
        void AddLog()
        {
            using (CourseEntities db = new CourseEntities())
            {
                // A fresh GUID keys the row, while Glid holds the pkid that UpdateLog and Delete
                // later search by.
                db.DownLoads.AddObject(new TeacherAssistant.CoursewareEditor.DAL.DownLoad
                {
                    GUID = Guid.NewGuid().ToString("D"),
                    Glid = Pkid,
                    Path = LocalFile,
                    MapTime = CreateTime,
                    Segment = SegmentCount,
                    Url = Url,
                    Auto = false,
                    PPT = string.Empty,
                    UserId = this.UserId
                });
                db.SaveChanges();
            }
        }

        /// <summary>
        /// 在得到服务器文件评估后写入记录数据
        /// </summary>
        void UpdateLog()
        {
            // Database errors are swallowed here, so a failed update leaves the row as it was
            // inserted while _logComplete stays true.
            try
            {
                using (CourseEntities db = new CourseEntities())
                {
                    // Only the first row with this pkid is updated.
                    DownLoad result = db.DownLoads.FirstOrDefault(x => x.Glid == this.Pkid);
                    if (result != null)
                    {
                        result.Path = LocalFile;
                        result.AR = RFI.AcceptRanges;
                        result.MT = RFI.MimeType;
                        result.FS = RFI.FileSize;
                        result.LM = RFI.LastModified;
                        db.SaveChanges();
                    }
                    db.SaveChanges();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 下载完成后删除记录
        /// </summary>
        public void Delete()
        {
            using (CourseEntities db = new CourseEntities())
            {
                TeacherAssistant.CoursewareEditor.DAL.DownLoad result = db.DownLoads.FirstOrDefault(x => x.Glid == this.Pkid);
                if (result != null)
                {
                    db.DownLoads.DeleteObject(result);
                    db.SaveChanges();
                }
            }
            // Failures while deleting the log file are ignored; the database row is already gone
            // at this point.
            if (File.Exists(LogFile))
            {
                try
                {
                    lock (loglock)
                    {
                        File.Delete(LogFile);
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// 下载完成事件
        /// </summary>
        protected override void OnComplete()
        {
            // Order: base completion runs first, then the database row and the log are removed,
            // then the manager drops this downloader.
            base.OnComplete();
            Delete();
            DownloaderManager.Instance.RomoveSimpleDownloader(this);
        }
        #endregion
    }
}
