using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Quanevel.Common.NetTask
{
    /// <summary>
    /// A running network task. Implementations raise PropertyChanged for bindable members and the
    /// typed events for progress, state, cancel, completion and errors.
    /// </summary>
    public interface INetTask : INotifyPropertyChanged
    {
        object Tag { get; }
        string Title { get; }
        string Ext { get; }
        string SubFileExt { get; }
        long FileSize { get; set; }
        bool IsCollect { get; set; }
        bool IsHideMyRecord { get; set; }
        int ProgressInt { get; }
        /// <summary>
        /// ProgressInt is read-only and sits beside this writable double value.
        /// </summary>
        double Progress { get; set; }
        DateTime CreatedDateTime { get; }
        DateTime FinishDateTime { get; set; }
        TaskState State { get; }

        void Start();
        void Pause();
        void Cancel();

        ITaskInfo TaskInfo { get; }

        event Action<INetTask, double> ProgressChanged;
        event Action<INetTask, TaskState> StateChanged;
        event Action<INetTask> Canceled;
        event Action<INetTask> Completed;
        event Action<INetTask> NetError;
        event Action<INetTask> CourseExchanged;
        event Action<INetTask> ServerError;
        event Action<INetTask> NetNewCourseEvent;
        void RemoveEvent(Type type);
    }

    /// <summary>
    /// The values are explicit and not contiguous, so a stored or serialized number maps to them
    /// only as written here.
    /// </summary>
    public enum TaskState
    {
        // No transfer: the courseware list's idle state.
        None = 0,
        // A task waits in these before it works (the courseware editor's download list shows them).
        NeedToPrepare = 1,
        Preparing = 2,
        Prepared = 3,
        Working = 4,
        Ending = 5,
        Paused = 6,
        Ended = 7,
        Error = 8,
        NoNetwork = 9,
        // The main program's courseware list: a cancelled transfer, a download being stopped, and
        // a progress shown with its cancel button before the transfer task exists.
        Canceled = 10,
        Stopping = 11,
        DisPlayWithCancel = 12,
        // Names the tool center and the main program read for the same states.
        Running = Working,
        Loading = Working,
        Completed = Ended,
        Finished = Ended,
        NetError = NoNetwork,
        // Names the upload and download tasks of the main program read for the same states.
        Downloading = Working,
        Transforming = Working,
        Transformed = Ended,
        Done = Ended,
        Pause = Paused,
        Suspended = Paused,
        TransformFailed = Error,
        Queued = NeedToPrepare,
        Start = Working,
        Downdowning = Working,
        // Names the courseware editor reads for the same states.
        WaitingForReconnect = Working,
        Pausing = Paused,
        EndedWithError = Error,
        Failed = Error,
        // Names the online test's Word export reads (a queued export, a finished one).
        Ready = NeedToPrepare,
        OK = Ended,
        // Names the main program's progress bar (ProgressBarCustom) reads for the same states.
        InTransit = Working,
        ChangedPause = Paused,
        ChangedCanceled = Canceled,
        // The name the main program's micro-lesson view reads for an upload that stopped on an error.
        Stopped = Error,
        // Names the main program's resource lists read: an upload running, one done, and a task
        // taken off the list (canceled).
        Uploading = Working,
        Success = Ended,
        Disable = Canceled
    }
}
