/*
 * Describes one download. Create fills a fresh instance with the address, save path, owner and an
 * optional completion callback, then returns the same object, so construction and filling can be
 * chained. CreateTask hands this instance to a Downloader, and Completed runs the stored callback
 * when it is called. The callback is left out of JSON, so a deserialized copy carries none.
 */
using Newtonsoft.Json;
using System;
using System.IO;


namespace Quanevel.Common.NetTask
{
    public class DownloadInfo : ITaskInfo
    {
        public DownloadInfo()
        {
            // GetType gives the runtime type, so a subclass stores its own full name, e.g.
            // Quanevel.Common.NetTask.DownloadInfo for this class.
            this.TypeName = this.GetType().ToString();
        }

        public DownloadInfo Create(string url, string title, string saveFilePath , string id,string user, Action<DownloadInfo> taskAction = null, string previewurl = "", string  h5Data="")
        {
            this.Title = title;
            this.Url = url;
            this.Id = id;
            this.FileName = saveFilePath;
            // The extension keeps its leading dot: a save path ending in report.pdf gives .pdf,
            // and a path without an extension gives an empty string.
            this.Ext = Path.GetExtension(saveFilePath);
            this.User = user;
            this.TaskAction = taskAction;
            this.PreviewUrl = previewurl;
            this.CreatedDateTime = DateTime.Now;
            this.IsOnLine = true;
            this.H5Data = h5Data;
            // Each Create call resets Source and overwrites any value set earlier.
            this.Source = "-1";
            return this;
        }

        public bool IsOnLine { get; set; }

        public string tempFilePath { get; set; }

        /// <summary>保存任务的一些特别的自定义信息</summary>
        public object Tag { get; set; }

        /// <summary>
        /// ID唯一
        /// </summary>
        public string Id { get; set; }
        public string Url { get; set; }

        public string PreviewUrl { get; set; }

        public string Title { get; set; }

        public string FileName { get; set; }
        public bool IsTBBKCourseware { get; set; }

        public string MainTempDir { get; set; }
        public string CoursewareTempDir { get; set; }
        public bool IsHideMyRecord { get; set; }
        public bool IsShowMyRecord { get; set; }


        /// <summary>
        /// Read-only alias of FileName, which Create fills with the save path.
        /// </summary>
        public string SaveFilePath { get { return FileName; } }
        public string Ext { get; set; }
        public string SubFileExt { get; set; }
        public long FileSize { get; set; }

        public DateTime CreatedDateTime { get; set; }
        public DateTime FinishDateTime { get; set; }
        public double Progress { get; set; }


        public TaskState State { get; set; }

        public string User { get; set; }
        public bool IsFinished { get; set; }
       
        // 使用非断点模式
        public bool NotAcceptRange { get; set; }

        // h5本地地址
        public string H5Data { get; set; }
        // 资源来源 1-本地课 2-附件
        public string Source { get; set; }
        public DownloadFileInfo DownloadFileInfo { get; set; }

        /// <summary>完成后执行的操作</summary>
        [JsonIgnore]
        public Action<DownloadInfo> TaskAction { get; set; }

        public virtual void Completed()
        {
            // Without a callback, as after Create without one or after JSON deserialization,
            // completion does nothing.
            if (this.TaskAction != null)
            {
                this.TaskAction(this);
            }
        }

        public string TypeName { get; protected set; }

        public virtual void Prepare()
        {

        }

        public virtual INetTask CreateTask()
        {
            // Subclasses override this to supply another task type for the same description.
            return new Downloader(this);
        }
    }


    public class DownloadFileInfo
    {
        public DownloadFileInfo()
        {
            
        }
        public long FileSize { get;   set; }
        public long LastFileLength { get;   set; }
        public bool AcceptRanges { get;   set; }
        public string MimeType { get;   set; }
        public string TempFileName { get;   set; }
        public DateTime LastModified { get;   set; }
        // 服务器文件路径
        public string ServerFilePath { get; set; }
        // 服务器文件md5
        public string ServerMd5 { get; set; }
        // 服务器文件上次修改时间
        public string ServerTime { get; set; }
    }
}
