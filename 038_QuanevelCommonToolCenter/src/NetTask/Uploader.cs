using System;
using System.ComponentModel;
using System.Threading;
using Quanevel.Common.Utility.Logger;

namespace Quanevel.Common.NetTask
{
    /// <summary>
    /// 上传任务. Start runs Upload on its own thread; Pause aborts that thread. The sending itself is
    /// done by the subclasses (CoursewareUploader and the others override Upload); this base runs
    /// the task info's Prepare and Completed steps around it.
    /// </summary>
    public class Uploader : INetTask, INotifyPropertyChanged
    {
        public UploaderInfo InnerInfo;

        private Thread mainThread;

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
        /// Prepares the file, then finishes the task: the subclasses send the file in between.
        /// </summary>
        protected virtual void Upload()
        {
            try
            {
                State = TaskState.Working;
                InnerInfo.Prepare();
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
                State = TaskState.Error;
            }
        }

        protected void OnCompleted()
        {
            var handler = Completed;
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
