/*
 * Runs one HTTP file download on a background thread, resuming from the byte count stored in the
 * task's DownloadInfo. Start creates or replaces the worker thread that runs Download, which
 * prepares the local file and calls HttpResumeDownload to stream the body in chunks of up to 8192
 * bytes into FStream, updating Progress and State. Pause, Start and IsCloseThread reach that loop
 * through shared fields that it checks between chunks. Completion, network errors, server-busy
 * replies and course updates go out as events, marshalled onto NetTaskDispatcher's dispatcher when
 * one is set. Cancel deletes the partial file and its .dat record.
 */
using  System;
using  System.Collections.Concurrent;
using  System.Collections.Generic;
using  System.IO;
using  System.Linq;
using  System.Net;
using  System.Reflection;
using  System.Runtime.Serialization.Formatters;
using  System.Threading;
using  System.Threading.Tasks;
using  System.Windows;
using  System.ComponentModel;
using System.Security.AccessControl;
using System.Security.Principal;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Quanevel.Common.Utility.Logger;

namespace   Quanevel.Common.NetTask
{
    /// <summary>
    /// 下载任务
    /// </summary>
    public class Downloader : INetTask, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the persisted state of the task; most properties below read and write straight
        /// through to it, so progress, size and state live here rather than in this object.
        /// </summary>
        public DownloadInfo InnerInfo;
        public DownloadType DownloadState;
        public event Action<INetTask, double> ProgressChanged;

        public event Action<INetTask, TaskState> StateChanged;
        public event Action<INetTask> Canceled;
        public event Action<INetTask> Completed;

        /// <summary>
        /// 下载出错
        /// </summary>
        public event Action<INetTask> NetError;
        /// <summary>
        /// 服务器报错
        /// </summary>
        public event Action<INetTask> ServerError;
        /// <summary>
        /// 发现课件更新
        /// </summary>
        public event Action<INetTask> NetNewCourseEvent;

        public event Action<INetTask> CourseExchanged;

        /// <summary>
        /// When true, IsHaveCompleteEvent reports false even if Completed handlers are attached.
        /// </summary>
        public bool IsCollect
        {
            get;
            set;
        }
        /// <summary>
        /// 关闭线程进程（调用的线程设为True，停止进程）
        /// </summary>
        private bool _IsCloseThread;
        /// <summary>
        /// Setting true closes and drops the shared FStream at once, from whichever thread sets it.
        /// HttpResumeDownload checks the flag at the top of each pass, before writing each chunk
        /// and after the request, and clears it again when it exits on it at the top of a pass.
        /// </summary>
        public bool IsCloseThread
        {
            get { return this._IsCloseThread; }
            set
            {
                this._IsCloseThread = value;
                if (this._IsCloseThread && FStream != null)
                {
                    this.FStream.Close();
                    this.FStream.Dispose();
                    this.FStream = null;
                }
            }
        }

        /// <summary>
        /// Returns true only when at least one Completed handler is attached and the task is not
        /// flagged IsCollect.
        /// </summary>
        public bool IsHaveCompleteEvent()
        {
            if (Completed == null || IsCollect)
            {
                return false;
            }
            return true;
        }
        private readonly object obj = new object();

        /// <summary>
        /// 0服务器繁忙，其余为正常
        /// </summary>
        public string DownloadStatus = "1";

        /// <summary>
        /// Set by GetFileInfo when the server reports itself as bcebos without byte-range support;
        /// HttpResumeDownload then treats a failure within 100 bytes of the end as success.
        /// </summary>
        private bool _IsBaiDuYunDownload = false;

        /// <summary>
        /// Setting IsCloseThread through the property here only clears the flag, since no FStream
        /// exists yet. IsHideMyRecord is copied from the info once and not kept in sync with it
        /// afterwards.
        /// </summary>
        public Downloader(DownloadInfo downloadItem)
        {
            IsCloseThread = false;
            InnerInfo = downloadItem;
            DownloadState = DownloadType.Manual;
            this.IsHideMyRecord = downloadItem.IsHideMyRecord;
        }

        public ITaskInfo TaskInfo
        {
            get { return this.InnerInfo; }
        }


        public string FileName
        {
            get { return InnerInfo.FileName; }
            set { InnerInfo.FileName = value; }
        }

        public object Tag
        {
            get { return InnerInfo.Tag; }
        }

        public string Title
        {
            get { return InnerInfo.Title; }
        }

        public string Ext
        {
            get { return InnerInfo.Ext; }
        }

        public string SubFileExt
        {
            get { return InnerInfo.SubFileExt; }
        }

        public bool IsHideMyRecord { get; set; }

        public bool IsShowMyRecord { get; set; }

        public long FileSize
        {
            get { return InnerInfo.FileSize; }
            set { InnerInfo.FileSize = value; }
        }

        public string UserId
        {
            get
            {
                return InnerInfo.User;
            }
        }

        /// <summary>
        /// Convert.ToInt32 rounds to the nearest integer with halves going to even, so 33.33 gives
        /// 33 and 32.5 gives 32.
        /// </summary>
        public int ProgressInt
        {
            get
            {
                return Convert.ToInt32(this.Progress);
            }
        }

        /// <summary>
        /// The setter does nothing when the value is unchanged; otherwise it stores the value in
        /// InnerInfo, raises ProgressChanged on the calling thread (during a download, the worker
        /// thread) and then PropertyChanged for both Progress and ProgressInt.
        /// </summary>
        public double Progress
        {
            get { return InnerInfo.Progress; }
            set
            {
                if (value != InnerInfo.Progress)
                {
                    InnerInfo.Progress = value;
                    if (ProgressChanged != null)
                    {
                        ProgressChanged(this, value);
                    }
                    this.RaisePropertyChanged("Progress");
                    this.RaisePropertyChanged("ProgressInt");
                }
            }
        }

        public string Id
        {
            get { return this.InnerInfo.Id; }
        }

        public DateTime CreatedDateTime
        {
            get { return InnerInfo.CreatedDateTime; }
        }

        public DateTime FinishDateTime
        {
            get { return InnerInfo.FinishDateTime; }
            set
            {
                InnerInfo.FinishDateTime = value;
                this.RaisePropertyChanged("FinishDateTime");
            }
        }

        public Exception LastError { get; set; }

        /// <summary>
        /// When NetTaskDispatcher has a dispatcher, the handlers run through Dispatcher.Invoke,
        /// which is synchronous, so the download thread waits until they return; without one they
        /// run on the calling thread.
        /// </summary>
        public void OnCourseChanged()
        {
            if (NetTaskDispatcher.Instance.Dispatcher != null)
            {
                NetTaskDispatcher.Instance.Dispatcher.Invoke((Delegate)new Action(() =>
                {
                    if (this.CourseExchanged != null)
                    {
                        this.CourseExchanged(this);
                    }
                }));
            }
            else
            {
                if (this.CourseExchanged != null)
                {
                    this.CourseExchanged(this);
                }
            }
        }

        public void OnNetNewCourseEvent()
        {
            if (NetTaskDispatcher.Instance.Dispatcher != null)
            {
                NetTaskDispatcher.Instance.Dispatcher.Invoke((Delegate)new Action(() =>
                {
                    if (this.NetNewCourseEvent != null)
                    {
                        this.NetNewCourseEvent(this);
                    }
                }));
            }
            else
            {
                if (this.NetNewCourseEvent != null)
                {
                    this.NetNewCourseEvent(this);
                }
            }
        }

        public void OnServerError()
        {
            if (NetTaskDispatcher.Instance.Dispatcher != null)
            {
                NetTaskDispatcher.Instance.Dispatcher.Invoke((Delegate)new Action(() =>
                {
                    if (this.ServerError != null)
                    {
                        this.ServerError(this);
                    }
                }));
            }
            else
            {
                if (this.ServerError != null)
                {
                    this.ServerError(this);
                }
            }
        }
        /// <summary>
        /// Like Progress, unchanged values are ignored. StateChanged and PropertyChanged are raised
        /// directly on the setting thread, not through the dispatcher.
        /// </summary>
        public TaskState State
        {
            get { return InnerInfo.State; }
            set
            {
                if (InnerInfo.State != value)
                {
                    InnerInfo.State = value;
                    if (StateChanged != null)
                    {
                        StateChanged(this, value);
                    }
                    this.RaisePropertyChanged("State");
                }
            }
        }

        /// <summary>
        /// Does nothing for a task that is Ended or already Working. A task with no thread gets a
        /// new background thread running Download, and a thread that has stopped is replaced the
        /// same way. If the old thread is still alive, a helper thread sets IsCloseThread to close
        /// FStream, aborts the old thread and starts a fresh one, which reopens the file at
        /// LastFileLength.
        /// </summary>
        public virtual void Start()
        {
            try
            {
                // 启动或重启
                if (State != TaskState.Ended && State != TaskState.Working)
                {
                    if (mainThread == null)
                    {
                        // State becomes Working before the thread starts, so a second Start made
                        // right away is ignored by the check above.
                        State = TaskState.Working;
                        mainThread = new Thread(() =>
                        {
                            this.Download();
                        });
                        mainThread.IsBackground = true;
                        mainThread.Start();
                    }
                    else if (mainThread.ThreadState == ThreadState.Stopped)
                    {
                        State = TaskState.Working;
                        mainThread = null;
                        mainThread = new Thread(() =>
                        {
                            this.Download();
                        });
                        mainThread.IsBackground = true;
                        mainThread.Start();
                    }
                    else
                    {
                        State = TaskState.Working;
                        if (!iskillThread)
                        {
                            Thread thread = new Thread(() =>
                            {
                                //开启文件流关闭线程   iskillThread
                                IsCloseThread = true;
                                this.iskillThread = true;
                                mainThread.Abort();
                                mainThread = null;
                                IsCloseThread = false;
                                mainThread = new Thread(() =>
                                {
                                    this.Download();
                                });
                                mainThread.IsBackground = true;
                                mainThread.Start();
                            });
                            thread.IsBackground = true;
                            thread.Start();
                            this.iskillThread = false;
                        }
                    }
                    // Clears the pause request so that the read loop in HttpResumeDownload does
                    // not quit on its first chunk.
                    pauseFlag = 0;
                }
            }
            catch (Exception ex)
            {
                // Any exception while starting leaves the task in Error with LastError set;
                // nothing is rethrown to the caller.
                this.State = TaskState.Error;
                LastError = ex;
            }
        }
        public Thread mainThread;
        /// <summary>
        /// 1 after Pause and 0 after Start; the read loop returns false when it sees 1.
        /// </summary>
        private int pauseFlag = 0;
        private bool iskillThread;
        /// <summary>
        /// The file stream of the running download, kept in a field so that IsCloseThread and
        /// Cancel can close it from another thread.
        /// </summary>
        public FileStream FStream;

        /// <summary>
        /// Only flips State to Paused and sets pauseFlag; the worker sees the change when it next
        /// checks the loop condition, stops reading and keeps LastFileLength, so a later Start
        /// resumes from there. Calls on a Paused or Ended task are ignored.
        /// </summary>
        public virtual void Pause()
        {
            if (State != TaskState.Paused && State != TaskState.Ended)
            {
                try
                {
                   
                    this.State = TaskState.Paused;
                    pauseFlag = 1;
                }
                catch (Exception ex)
                {
                    this.State = TaskState.Error;
                    LastError = ex;
                }
            }
        }

        public virtual void Cancel()
        {
            try
            {
                if (Canceled != null)
                {
                    Canceled(this);
                }
                if (this.FStream != null)
                {
                    this.FStream.Close();
                    this.FStream.Dispose();
                }
                Task.Factory.StartNew(() =>
                {
                    if (File.Exists(FileName))
                    {
                        try
                        {
                            File.Delete(FileName);
                        }
                        catch (Exception ex)
                        {
                            Log.Error("取消下载删除文件异常：", ex);
                        }
                    }
                    var root = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    //删除正在下载的文件夹中的DAT文件
                    string recordDataPath = string.Format(@"Users\{0}\Task\Download\{1}.dat", this.UserId, this.Id);
                    string recordPath = Path.Combine(root, recordDataPath);
                    if (File.Exists(recordPath))
                    {
                        try
                        {
                            File.Delete(recordPath);
                        }
                        catch (Exception ex)
                        {
                            Log.Error("取消下载删除序列化文件异常：", ex);
                        }
                    }
                });

            }
            catch (Exception ex)
            {
                Log.Error("取消下载删除文件异常：" + ex.Message);
            }

        }
        /// <summary>
        /// 获取文件资源
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public DownloadFileInfo GetFileInfo(string url)
        {
            // Sends a GET with a 5 s timeout, following redirects, and reads only the response
            // headers before the connection is closed. The bcebos flag is cleared on every call,
            // so it reflects only the latest probe.
            _IsBaiDuYunDownload = false;
            DownloadFileInfo resultInfo = new DownloadFileInfo();
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = 5000;
            request.AllowAutoRedirect = true;
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // A missing or zero Content-Length (-1 or 0) falls back to the size already
                    // stored in InnerInfo.
                    if (response.ContentLength <= 0)
                    {
                        resultInfo.FileSize = InnerInfo.FileSize;
                        Log.Info(string.Format("CMS接口返回的文件大小为{0}", response.ContentLength));
                    }
                    else
                    {
                        resultInfo.FileSize = response.ContentLength;
                    }
                    resultInfo.MimeType = response.ContentType;
                    resultInfo.LastModified = response.LastModified;

                    string md = response.Headers["Content-disposition"];
                    if (md != null)
                    {
                        // A part that starts with filename has its quoted value taken and its last
                        // extension removed, so filename="notes.v2.pdf" yields "notes.v2". A name
                        // without a dot is not kept, and the custom fileName header below is used
                        // instead.
                        var mdinfo = md.Split(';');
                        foreach (var info in mdinfo)
                        {
                            if (info.StartsWith("filename"))
                            {
                                var _fileName = info.Split('=')[1].Trim().Trim('"');

                                if (_fileName.Contains("."))
                                {
                                    _fileName = _fileName.Substring(0, _fileName.LastIndexOf('.'));
                                    resultInfo.TempFileName = _fileName;
                                }
                                break;
                            }
                        }
                    }
                    if (string.IsNullOrEmpty(resultInfo.TempFileName))
                    {
                        //没有文件名，所取文件名是从Url的FieldName取的
                        resultInfo.TempFileName = response.Headers["fileName"];
                    }
                    // Accept-Ranges is compared with "bytes" ignoring case. A bcebos server is
                    // still marked as resumable, and the task is flagged for the near-end leniency
                    // in HttpResumeDownload.
                    resultInfo.AcceptRanges = string.Compare(response.Headers["Accept-Ranges"], "bytes", true) == 0;
                    if (!resultInfo.AcceptRanges && response.Server.ToLower().Equals("bcebos"))
                    {
                        //不支持断点下载，转换为支持
                        resultInfo.AcceptRanges = true;
                        this._IsBaiDuYunDownload = true;
                    }
                    response.Close();
                }
            }
            finally
            {
                // Abort in finally frees the connection even when GetResponse throws; the
                // exception itself still reaches the caller.
                request.Abort();
            }
            return resultInfo;
        }

        /// <summary>
        /// 分配本地文件
        /// </summary>
        public void AllocLocalFile()
        {
            // Recreates the target file from scratch, creating its folder if needed, and sizes it
            // to FileSize up front. A negative size is clamped to 0 so SetLength does not throw.
            // Downloaded bytes then overwrite this preallocated file from the start.
            if (File.Exists(this.FileName))
            {
                File.Delete(this.FileName);
            }
            FileInfo fInfo = new FileInfo(FileName);
            if (!Directory.Exists(fInfo.DirectoryName))
            {
                Directory.CreateDirectory(fInfo.DirectoryName);
            }

            if (fInfo.Exists)
            {
                InnerInfo.FileName = FileName;
            }

            using (FileStream fStream = new FileStream(FileName, FileMode.Create, FileAccess.Write))
            {
                fStream.SetLength(Math.Max(FileSize, 0));
            }
        }

        /// <summary>
        /// 下载初始化，文件大小，是否支持断点续传等
        /// </summary>
        public virtual void Download()
        {
            // Runs on the worker thread in a fixed order: Prepare the info, discard partial data
            // if ranges are unsupported, create DownloadFileInfo and the local file on a first
            // run, then stream with HttpResumeDownload and finish. A ThreadAbortException is
            // swallowed so an abort from Start ends quietly; other failures set LastError and
            // Error and raise NetError.
            try
            {
                this.State = TaskState.Working;

                InnerInfo.Prepare();

                #region 不支持断点续传

                // Without range support the server would send from byte 0 again, so the partial
                // file and LastFileLength are discarded and the download begins afresh.
                if (InnerInfo != null && InnerInfo.NotAcceptRange)
                {
                    try
                    {
                        if (File.Exists(InnerInfo.FileName))
                        {
                            File.Delete(InnerInfo.FileName);
                        }
                        if (InnerInfo.DownloadFileInfo != null)
                        {
                            InnerInfo.DownloadFileInfo.LastFileLength = 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error("删除下载文件出错", ex);
                    }
                }
                #endregion

              
                // A null DownloadFileInfo marks a first run. It is created with the size already
                // known, and the local file is preallocated. Creation is retried after 2 s sleeps;
                // errCount++ < 5 allows five retries, so the sixth failure is rethrown to the
                // outer catch.
                if (InnerInfo.DownloadFileInfo == null)
                {
                    int errCount = 0;
                    while (true)
                    {
                        try
                        {
                            InnerInfo.DownloadFileInfo = new DownloadFileInfo();
                            InnerInfo.FileSize = InnerInfo.DownloadFileInfo.FileSize = this.InnerInfo.FileSize;
                            AllocLocalFile();
                            break;
                        }
                        catch (Exception ex)
                        {
                            if (errCount++ < 5)
                            {
                                Log.Error("创建下载文件失败，重试！\r\n" + InnerInfo.Url, ex);
                                Thread.Sleep(2000);
                            }
                            else
                            {
                                throw ex;
                            }
                        }
                    }
                }

                #region 开始下载
                // A false result marks the task Error. If the server also answered busy
                // (DownloadStatus "0"), ServerError is raised and the partial file is removed. A
                // true result with status "0" only raises ServerError.
                if (!HttpResumeDownload())
                {
                    this.State = TaskState.Error;
                    if (DownloadStatus == "0")
                    {
                        //这里主要是记录服务器返回值，如果服务器正忙，清空Ban目录数据
                        OnServerError();
                        //删除已下载的视频
                        if (File.Exists(InnerInfo.FileName))
                        {
                            File.Delete(InnerInfo.FileName);
                        }
                    }
                    return;
                }
                else
                {
                    if (DownloadStatus == "0")
                    {
                        OnServerError();
                        return;
                    }
                }
                #endregion
                // HttpResumeDownload also returns true when it stopped early and left the task
                // Paused; this check keeps such a run from being reported as complete.
                if (this.State == TaskState.Paused && Progress != 100)
                {
                    return;
                }
                // Completed handlers run before FinishDateTime and State Ended are set, so they
                // still see the earlier state.
                this.Progress = 100d;
                InnerInfo.Completed();
                this.OnCompleted();
                FinishDateTime = DateTime.Now;
                State = TaskState.Ended;
                InnerInfo.IsFinished = true;
            }
            catch (ThreadAbortException)
            {
                // do nothing
            }
            catch (Exception ex)
            {
                Log.Error("下载失败!" + InnerInfo.Url, ex);
                LastError = ex;
                State = TaskState.Error;
                OnNetError();
            }
        }


        private int DownloadCount { get; set; }
        private double DemoLastProcess { get; set; }



        /// <summary>
        /// When no handler is attached, nothing is invoked and no dispatcher round trip is made.
        /// </summary>
        protected void OnCompleted()
        {
            if (Completed != null)
            {
                if (NetTaskDispatcher.Instance.Dispatcher != null)
                {
                    NetTaskDispatcher.Instance.Dispatcher.Invoke((Delegate)new Action(() =>
                    {
                        Completed(this);
                    }));
                }
                else
                {
                    Completed(this);
                }
            }
        }

        protected void OnNetError()
        {
            if (NetError != null)
            {
                if (NetTaskDispatcher.Instance.Dispatcher != null)
                {
                    NetTaskDispatcher.Instance.Dispatcher.Invoke((Delegate)new Action(() =>
                    {
                        NetError(this);
                    }));
                }
                else
                {
                    NetError(this);
                }
            }
        }

        /// <summary>
        ///  断点下载
        /// </summary>
        /// <returns></returns>
        public bool HttpResumeDownload()
        {
            int errCount = 0;//请求次数累计，超过5次退出循环，直接抛出错误。
            // Each pass opens the file and makes one ranged request from LastFileLength. A pass
            // that gets as far as the request returns a result; only exceptions raised while
            // opening the file or building the request lead to another pass.
            while (true)
            {
                // A close request from Start ends the call with false and clears the flag for the
                // next run.
                if (IsCloseThread)
                {
                    IsCloseThread = false;
                    return false;
                }
                this.State = TaskState.Working;
                FStream = null;//文件流
                string resource = InnerInfo.Url;
                try
                {
                    var downedLength = InnerInfo.DownloadFileInfo.LastFileLength;
                    // For IsTBBKCourseware items, the server path, MD5 and creation time saved
                    // from an earlier response are appended as query parameters, along with Id;
                    // before the first response they may still be empty.
                    if (InnerInfo.IsTBBKCourseware)
                    {
                        //这个url里添加了路径信息以及用于检查md5等参数。
                        resource = string.Format("{0}&filePath={1}&md5={2}&createTime={3}&id={4}", InnerInfo.Url,
                            InnerInfo.DownloadFileInfo.ServerFilePath, InnerInfo.DownloadFileInfo.ServerMd5,
                            InnerInfo.DownloadFileInfo.ServerTime, InnerInfo.Id);
                    }
                    // An existing file is opened for writing and positioned at LastFileLength. A
                    // freshly opened stream is at 0, so the seek from Current acts as an absolute
                    // offset. A missing file restarts the count at byte 0.
                    if (File.Exists(FileName))
                    {
                        //以写方式打开现有文件
                        FStream = File.OpenWrite(FileName);
                        FStream.Seek(downedLength, SeekOrigin.Current);
                    }
                    else
                    {
                        //创建新文件
                        FStream = new FileStream(FileName, FileMode.Create);
                        downedLength = 0;//已下载文件长度
                        InnerInfo.DownloadFileInfo.LastFileLength = 0;
                    }

                    //Http请求
                    GC.Collect();
                    HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(resource);
                    webRequest.AllowAutoRedirect = true;
                    //新增 设置代理信息，防止IE8安装造成HttpWebRequest获取不到代理信息导致无法下载
                    webRequest.Proxy = null;
                    // When bytes are already stored, a Range header from LastFileLength to the end
                    // is added; with 3000 saved bytes the request asks for bytes=3000-.
                    if (InnerInfo.DownloadFileInfo.LastFileLength > 0)
                    {
                        webRequest.AddRange(InnerInfo.DownloadFileInfo.LastFileLength);
                    }
                    try
                    {
                        #region
                        //请求Http，获得响应流。
                        using (HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse())
                        {
                            using (Stream stream = response.GetResponseStream())
                            {
                                // A downloadstatus header of "0" marks the server as busy.
                                // Progress is reset so the next attempt starts over, and the call
                                // returns false.
                                if (!string.IsNullOrEmpty(response.Headers["downloadstatus"]) && response.Headers["downloadstatus"] == "0")
                                {
                                    DownloadStatus = "0";
                                    InnerInfo.DownloadFileInfo.LastFileLength = 0;
                                    return false;
                                }
                                // The first response for a courseware item records its md5,
                                // filePath and createTime headers. A later response whose md5
                                // differs counts as new content: the size is taken from this
                                // response, LastFileLength is reset and NetNewCourseEvent is
                                // raised.
                                if (InnerInfo.IsTBBKCourseware && string.IsNullOrEmpty(InnerInfo.DownloadFileInfo.ServerMd5))
                                {
                                    //生成一个视频第一次相应这些信息，只记录一次
                                    InnerInfo.DownloadFileInfo.ServerMd5 = response.Headers["md5"];
                                    InnerInfo.DownloadFileInfo.ServerFilePath = response.Headers["filePath"];
                                    InnerInfo.DownloadFileInfo.ServerTime = response.Headers["createTime"];
                                }
                                else if (InnerInfo.IsTBBKCourseware && !string.IsNullOrEmpty(InnerInfo.DownloadFileInfo.ServerMd5)
                                         && InnerInfo.DownloadFileInfo.ServerMd5 != response.Headers["md5"])
                                {
                                    //检查课件更新，发现新课件删除已下载的旧文件，重新下载
                                    long addLength;
                                    InnerInfo.DownloadFileInfo.FileSize = InnerInfo.FileSize = addLength = response.ContentLength;
                                    InnerInfo.FileSize = addLength;
                                    InnerInfo.DownloadFileInfo.LastFileLength = 0;
                                    OnNetNewCourseEvent();
                                }
                                // For 206 Partial Content the body holds only the remaining bytes,
                                // so the saved count is added: 3000 saved plus a Content-Length of
                                // 7000 gives 10000. FileSize is replaced when it is unknown (0) or
                                // when the server reports less.
                                if (response.ContentLength > 0)
                                {
                                    long totalLength = response.StatusCode == HttpStatusCode.PartialContent
                                        ? response.ContentLength + InnerInfo.DownloadFileInfo.LastFileLength
                                        : response.ContentLength;
                                    if (InnerInfo.DownloadFileInfo.FileSize == 0 ||
                                        totalLength < InnerInfo.DownloadFileInfo.FileSize)
                                    {
                                        long addLength;
                                        InnerInfo.DownloadFileInfo.FileSize = InnerInfo.FileSize = addLength = totalLength;
                                        InnerInfo.FileSize = addLength;
                                    }
                                }

                                // Parts are trimmed before the filename test, so attachment;
                                // filename="lesson.mp4" yields "lesson". This runs only until a
                                // name has been stored.
                                if (string.IsNullOrEmpty(InnerInfo.DownloadFileInfo.TempFileName))
                                {
                                    string md = response.Headers["Content-disposition"];
                                    if (md != null)
                                    {
                                        var mdinfo = md.Split(';');
                                        foreach (var info in mdinfo)
                                        {
                                            if (info.Trim().StartsWith("filename"))
                                            {
                                                var _fileName = info.Split('=')[1].Trim().Trim('"');
                                                if (!string.IsNullOrEmpty(_fileName) && _fileName.Contains("."))
                                                {
                                                    _fileName = _fileName.Substring(0, _fileName.LastIndexOf('.'));

                                                    InnerInfo.DownloadFileInfo.TempFileName = _fileName;
                                                }
                                                else
                                                {
                                                    break;
                                                }
                                                break;
                                            }
                                        }
                                    }
                                }
                                if (string.IsNullOrEmpty(InnerInfo.DownloadFileInfo.TempFileName))
                                {
                                    InnerInfo.DownloadFileInfo.TempFileName = response.Headers["fileName"];
                                }
                                // Reads up to 8192 bytes at a time until State becomes Paused,
                                // whether through Pause or through the catch below.
                                byte[] buffer = new byte[8192];
                                int length = 0;
                                while (State != TaskState.Paused) //线程终止或者片段下载完成结束循环
                                {
                                    try
                                    {
                                        // A pause request seen here closes the response and
                                        // returns false.
                                        if (pauseFlag == 1)
                                        {
                                            stream.Close();
                                            response.Close();
                                            return false;
                                        }
                                        length = 0;
                                        length = stream.Read(buffer, 0, 8192);
                                    }
                                    catch (IOException ex)
                                    {
                                        // An IOException on an online item with less than 100
                                        // bytes missing counts as done: with FileSize 10000 and
                                        // LastFileLength 9950 the call returns true. Otherwise the
                                        // exception is rethrown to the catch below, which pauses
                                        // the task.
                                        if (InnerInfo.IsOnLine)
                                        {
                                            if (InnerInfo.DownloadFileInfo.LastFileLength > InnerInfo.DownloadFileInfo.FileSize - 100)
                                            {
                                                Log.Info("断点下载异常:" + ex.Message);
                                                stream.Close();
                                                response.Close();
                                                return true;
                                            }
                                        }
                                        throw ex;
                                    }

                                    if (length > 0)
                                    {
                                        // A close request that arrives mid-stream drops the chunk
                                        // just read, so LastFileLength stays equal to the bytes
                                        // actually written.
                                        if (IsCloseThread)
                                        {
                                            break;
                                        }
                                        FStream.Write(buffer, 0, length);
                                        InnerInfo.DownloadFileInfo.LastFileLength += length;
                                        // Progress is a percentage rounded to two places: 3333 of
                                        // 10000 bytes gives 33.33.
                                        Progress = Math.Round(InnerInfo.DownloadFileInfo.LastFileLength * 100.0 / InnerInfo.DownloadFileInfo.FileSize, 2);
                                    }
                                    else if (length == 0 && InnerInfo.DownloadFileInfo.LastFileLength >= InnerInfo.DownloadFileInfo.FileSize)
                                    {
                                        stream.Close();
                                        response.Close();
                                        return true;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                stream.Close();
                            }
                            response.Close();
                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        // Any failure during the request or the read is absorbed here and the task
                        // is paused, so these failures do not go through the retry count.
                        State = TaskState.Paused;
                    }
                    finally
                    {
                        webRequest.Abort();
                        if (FStream != null)
                        {
                            this.FStream.Close();
                            this.FStream.Dispose();
                        }
                    }
                    if (IsCloseThread)
                    {
                        return false;
                    }
                    // A stream that ended with bytes still missing leaves the task Paused rather
                    // than Working, which Download reads as not finished.
                    if (State == TaskState.Working && Progress != 100)
                    {
                        State = TaskState.Paused;
                    }
                    return true;
                }
                catch (ThreadAbortException)
                {
                    continue;
                }
                catch (Exception ex)
                {
                    //百度云下载会有无法续传的默认，终止线程跳转之前就会出错，此处过滤一下
                    if (_IsBaiDuYunDownload && InnerInfo.IsOnLine &&
                        InnerInfo.DownloadFileInfo.LastFileLength > InnerInfo.DownloadFileInfo.FileSize - 100)
                    {
                        Log.Info("断点下载报错:" + ex.Message);
                        return true;
                    }
                    // errCount++ < 5 gives five retries 5 s apart; the sixth failure propagates to
                    // Download, which sets Error and raises NetError.
                    if (errCount++ < 5)
                    {
                        Log.Error("下载文件失败，重试！\r\n" + InnerInfo.Url, ex);
                        Thread.Sleep(5000);
                    }
                    else
                    {
                        throw ex;
                    }
                }
                finally
                {
                    // The stream is closed after every pass, including retried ones, before the
                    // next pass reopens the file.
                    if (FStream != null)
                    {
                        this.FStream.Close();
                        this.FStream.Dispose();
                    }
                }
            }//死循环
        }

        #region INotifyPropertyChanged Members

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event on the calling thread, which during a download is the worker thread.
        /// </summary>
        public virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion


        /// <summary>
        /// Walks a snapshot of Completed's invocation list and detaches each delegate, so the event
        /// is left with no handlers.
        /// </summary>
        public void RemoveEvent(Type type)
        {
            if (this.Completed != null)
            {
                var arr = this.Completed.GetInvocationList();
                foreach (var d in arr)
                {
                    var method = d.GetType().GetProperty("Method").GetValue(d, null);
                    var name = (string)method.GetType().GetProperty("Name").GetValue(method, null);
                    this.Completed -= d as Action<INetTask>;
                }
            }

        }

        public enum DownloadType
        {
            Auto,
            Manual
        }
    }

    /// <summary>
    /// DownloadInfo差异类,用于序列化识别
    /// </summary>
    public class DownloadInfo<T> : DownloadInfo
    {
        /// <summary>
        /// Stores the full name of T, namespace included, in TypeName; a T of System.String gives
        /// "System.String".
        /// </summary>
        public DownloadInfo()
        {
            TypeName = typeof(T).ToString();
        }
    }
}
