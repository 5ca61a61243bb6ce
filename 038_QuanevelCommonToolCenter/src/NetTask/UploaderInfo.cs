using System;
using System.IO;

namespace Quanevel.Common.NetTask
{
    /// <summary>
    /// What an upload task needs and keeps: the file, who uploads it, and what the server gave back
    /// (UploadFileInfo). Prepare runs before the file is sent, Completed once it is on the server.
    /// </summary>
    public class UploaderInfo : ITaskInfo
    {
        public UploaderInfo()
        {
            // Like DownloadInfo: the runtime type, so a stored task info can be rebuilt as its subclass.
            this.TypeName = this.GetType().ToString();
            this.UploadFileInfo = new UploadFileInfo();
        }

        /// <summary>
        /// Fills this instance and returns it. classify is the server category of the file (may be
        /// empty), creatorName the real name of the uploading user; callers that name only the file,
        /// the id and the user leave them empty.
        /// </summary>
        public UploaderInfo Create(string fileName, string id, string userId, string title = "", string classify = "", string creatorName = "", Action<UploaderInfo> taskAction = null)
        {
            this.FileName = fileName;
            this.Id = id;
            this.UserId = userId;
            this.Title = title;
            this.ClassfiitonId = classify;
            this.CreatorName = creatorName;
            this.TaskAction = taskAction;
            this.Ext = Path.GetExtension(fileName);
            this.FileSize = File.Exists(fileName) ? new FileInfo(fileName).Length : 0;
            this.CreatedDateTime = DateTime.Now;
            return this;
        }

        public string Id { get; set; }
        public string FileName { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// The user the task is kept for (the classroom and courseware upload infos set it).
        /// </summary>
        public string UserKey { get; set; }
        public string Title { get; set; }
        public string ClassfiitonId { get; set; }
        public string CreatorName { get; set; }
        public string Ext { get; set; }
        public long FileSize { get; set; }
        public object Tag { get; set; }
        public bool IsHideMyRecord { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime FinishDateTime { get; set; }
        public double Progress { get; set; }
        public TaskState State { get; set; }
        public bool IsFinished { get; set; }

        /// <summary>
        /// The file as the server registered it (fid, size, md5).
        /// </summary>
        public UploadFileInfo UploadFileInfo { get; set; }

        public string TypeName { get; set; }

        /// <summary>
        /// Run once the upload is done; Completed calls it.
        /// </summary>
        public Action<UploaderInfo> TaskAction { get; set; }

        public virtual void Prepare()
        {
        }

        public virtual void Completed()
        {
            if (TaskAction != null)
            {
                TaskAction(this);
            }
        }

        public virtual INetTask CreateTask()
        {
            return new Uploader(this);
        }
    }

    /// <summary>
    /// Base of the typed upload task infos (T names the task info they serve).
    /// </summary>
    public class UploaderInfo<T> : UploaderInfo
    {
    }

    /// <summary>
    /// The uploaded file as the server knows it.
    /// </summary>
    public class UploadFileInfo
    {
        public string FId { get; set; }
        public long FileLength { get; set; }
        public string FileSize { get; set; }
        public string FileExt { get; set; }
        public string FileMd5 { get; set; }
        /// <summary>
        /// How many bytes the server holds: where a resumed upload goes on.
        /// </summary>
        public long FilePos { get; set; }
    }
}
