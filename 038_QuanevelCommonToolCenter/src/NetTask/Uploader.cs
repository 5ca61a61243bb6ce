using System;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Logger;

namespace Quanevel.Common.NetTask
{
    /// <summary>
    /// 上传任务. Start runs Upload on its own thread; Pause aborts that thread. Upload runs the task
    /// info's Prepare, sends the file by HttpResumeUpload, then its Completed step; CoursewareUploader
    /// and the others override both to send to their own endpoints.
    /// </summary>
    public class Uploader : INetTask, INotifyPropertyChanged
    {
        public UploaderInfo InnerInfo;

        protected Thread mainThread;

        public event Action<INetTask, double> ProgressChanged;
        public event Action<INetTask, TaskState> StateChanged;
        public event Action<INetTask> Canceled;
        public event Action<INetTask> Completed;
        public event Action<INetTask> NetError;
        public event Action<INetTask> ServerError;
        public event Action<INetTask> NetNewCourseEvent;
        public event Action<INetTask> CourseExchanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public Uploader(UploaderInfo info)
        {
            InnerInfo = info;
        }

        public string Id { get { return InnerInfo.Id; } }
        public string UserId { get { return InnerInfo.UserId; } }
        public object Tag { get { return InnerInfo.Tag; } }
        public string Title { get { return InnerInfo.Title; } }
        public string Ext { get { return InnerInfo.Ext; } }
        public string SubFileExt { get { return null; } }
        public ITaskInfo TaskInfo { get { return InnerInfo; } }
        public DateTime CreatedDateTime { get { return InnerInfo.CreatedDateTime; } }
        public string CreatorName { get { return InnerInfo.CreatorName; } }
        public string ClassfiitonId { get { return InnerInfo.ClassfiitonId; } }
        public bool IsCollect { get; set; }

        public string FileName
        {
            get { return InnerInfo.FileName; }
            set { InnerInfo.FileName = value; }
        }

        public long FileSize
        {
            get { return InnerInfo.FileSize; }
            set { InnerInfo.FileSize = value; }
        }

        public bool IsHideMyRecord
        {
            get { return InnerInfo.IsHideMyRecord; }
            set { InnerInfo.IsHideMyRecord = value; }
        }

        /// <summary>Kept out of the user's transfer list (a task of another list), as for downloads.</summary>
        public bool IsShowMyRecord { get; set; }

        public int ProgressInt { get { return (int)Progress; } }

        public double Progress
        {
            get { return InnerInfo.Progress; }
            set
            {
                if (InnerInfo.Progress != value)
                {
                    InnerInfo.Progress = value;
                    RaisePropertyChanged("Progress");
                    RaisePropertyChanged("ProgressInt");
                    var handler = ProgressChanged;
                    if (handler != null) handler(this, value);
                }
            }
        }

        public DateTime FinishDateTime
        {
            get { return InnerInfo.FinishDateTime; }
            set
            {
                InnerInfo.FinishDateTime = value;
                RaisePropertyChanged("FinishDateTime");
            }
        }

        public TaskState State
        {
            get { return InnerInfo.State; }
            set
            {
                if (InnerInfo.State != value)
                {
                    InnerInfo.State = value;
                    RaisePropertyChanged("State");
                    var handler = StateChanged;
                    if (handler != null) handler(this, value);
                    if (value == TaskState.NoNetwork && NetError != null) NetError(this);
                }
            }
        }

        public virtual void Start()
        {
            if (mainThread != null && mainThread.IsAlive) return;
            mainThread = new Thread(Upload) { IsBackground = true };
            mainThread.Start();
        }

        public virtual void Pause()
        {
            if (mainThread != null && mainThread.IsAlive && mainThread != Thread.CurrentThread)
            {
                mainThread.Abort();
            }
            if (State != TaskState.Ended) State = TaskState.Paused;
        }

        public void Cancel()
        {
            Pause();
            var handler = Canceled;
            if (handler != null) handler(this);
        }

        /// <summary>
        /// Prepares the file, sends it, then finishes the task.
        /// </summary>
        protected virtual void Upload()
        {
            try
            {
                State = TaskState.Working;
                InnerInfo.Prepare();
                if (!HttpResumeUpload())
                {
                    if (State != TaskState.Paused) State = TaskState.Error;
                    return;
                }
                Progress = 100;
                State = TaskState.Ended;
                FinishDateTime = DateTime.Now;
                InnerInfo.IsFinished = true;
                InnerInfo.Completed();
                OnCompleted();
            }
            catch (ThreadAbortException) { }
            catch (Exception ex)
            {
                Log.Warn("上传失败!", ex);
                LastError = ex;
                State = TaskState.Error;
            }
        }

        /// <summary>
        /// Why the last upload failed (set before the state turns to Error).
        /// </summary>
        public Exception LastError { get; private set; }

        /// <summary>
        /// Where HttpResumeUpload sends the file: the UploadFileUrl setting.
        /// </summary>
        protected virtual string UploadFileUrl
        {
            get { return ConfigurationManager.AppSettings["UploadFileUrl"]; }
        }

        /// <summary>
        /// 断点上传: sends the file in 64 KB parts to UploadFileUrl, each part from the
        /// position the server reports (UploadFileInfo.FilePos), so a paused or broken upload
        /// resumes there; the server's file id comes back in UploadFileInfo. False when the file is
        /// missing, the task is paused, or a part still fails after five retries.
        /// </summary>
        public virtual bool HttpResumeUpload()
        {
            var url = UploadFileUrl;
            var file = InnerInfo.FileName;
            if (string.IsNullOrEmpty(url) || !File.Exists(file)) return false;
            var info = InnerInfo.UploadFileInfo ?? (InnerInfo.UploadFileInfo = new UploadFileInfo());
            long length = new FileInfo(file).Length;
            info.FileLength = length;
            info.FileSize = length.ToString();
            info.FileExt = Path.GetExtension(file).TrimStart('.');
            if (string.IsNullOrEmpty(info.FileMd5)) info.FileMd5 = SerializableHelper.GetMD5HashFromFile(file);
            int errCount = 0;
            while (info.FilePos < length || string.IsNullOrEmpty(info.FId))
            {
                if (State == TaskState.Paused) return false;
                try
                {
                    var reply = PostPart(url, file, info);
                    var data = JObject.Parse(reply)["data"] as JObject;
                    if (data == null || string.IsNullOrEmpty((string)data["fileid"])) throw new ApplicationException("服务器返回错误!返回值:" + reply);
                    info.FId = (string)data["fileid"];
                    info.FilePos = (long)data["filePos"];
                    Progress = length == 0 ? 100 : Math.Round(info.FilePos * 100.0 / length, 2);
                }
                catch (ThreadAbortException) { throw; }
                catch (Exception ex)
                {
                    if (errCount++ >= 5) throw;
                    Log.Warn("上传文件中途失败，重试！", ex);
                    Thread.Sleep(2000);
                }
            }
            return true;
        }

        private static string PostPart(string url, string file, UploadFileInfo info)
        {
            var buffer = new byte[65536];
            int length;
            using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                fs.Seek(info.FilePos, SeekOrigin.Begin);
                length = fs.Read(buffer, 0, buffer.Length);
            }
            string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
            var body = new MemoryStream();
            Action<string> write = t => { var b = Encoding.UTF8.GetBytes(t); body.Write(b, 0, b.Length); };
            foreach (var field in new[] { new[] { "fId", info.FId ?? "" }, new[] { "fileSize", info.FileLength.ToString() },
                new[] { "md5", info.FileMd5 }, new[] { "fileNameLocal", Path.GetFileName(file) }, new[] { "filePos", info.FilePos.ToString() } })
            {
                write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field[0] + "\"\r\n\r\n" + field[1] + "\r\n");
            }
            write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"part\"; filename=\"" + Path.GetFileName(file) + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            body.Write(buffer, 0, length);
            write("\r\n--" + boundary + "--\r\n");
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "multipart/form-data; boundary=" + boundary;
                return Encoding.UTF8.GetString(client.UploadData(url, "POST", body.ToArray()));
            }
        }

        protected void OnCompleted()
        {
            var handler = Completed;
            if (handler != null) handler(this);
        }

        /// <summary>
        /// The server holds another version of the courseware than the one being uploaded.
        /// </summary>
        protected void OnCourseExchanged()
        {
            var handler = CourseExchanged;
            if (handler != null) handler(this);
        }

        /// <summary>
        /// Tells bindings that any member may have changed.
        /// </summary>
        protected void RaiseChanged()
        {
            RaisePropertyChanged(null);
        }

        protected void RaisePropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Like Downloader.RemoveEvent: drops every Completed handler.
        /// </summary>
        public void RemoveEvent(Type type)
        {
            Completed = null;
        }
    }
}
