/*
 * Holds one network-disk transfer task (download, upload or publish) as a serializable, bindable
 * record with title, size, progress, rate, state, times and task mode. Setters raise
 * PropertyChanged through a lock-free event, and Progress and Rate also announce their formatted
 * companions. State does not keep the value it is given: SwitchState turns it into a Chinese
 * label, and for errors the label depends on TaskMode, so TaskMode must be set before State.
 * Equality and hashing combine Guid, TaskMode, UserID, the stored State label and FinishDateTime.
 * The event handlers and the thread handle are left out of serialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using Quanevel.Common.NetTask;
using System.Threading;
namespace TeacherAssistant.CoursewareEditor.Model
{
    /// <summary>
    /// 网盘同步下载{任务管理模型}
    /// </summary>
    /// 
    [Serializable]
    public class SynchronizeDownloadModel : INotifyPropertyChanged
    {
        #region 通知
        /// <summary>
        /// Marked NonSerialized so subscribers are not written out with the task; after
        /// deserialization it holds null until something subscribes again.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler _propertyChanged;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free subscribe: it builds the combined delegate from a snapshot, and
                // CompareExchange stores it only if the field still holds that snapshot. Otherwise
                // it loops with the newer value, so concurrent subscriptions are not lost.
                PropertyChangedEventHandler handle = _propertyChanged, prev;
                do
                {
                    prev = handle;
                    PropertyChangedEventHandler next = (PropertyChangedEventHandler)Delegate.Combine(prev, value);
                    handle = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, next, prev);
                }
                while (handle != prev);
            }
            remove
            {
                // Same compare-and-retry loop as add; Delegate.Remove yields null when the last
                // handler goes, which leaves Notify silent.
                PropertyChangedEventHandler handle = _propertyChanged, prev;
                do
                {
                    prev = handle;
                    PropertyChangedEventHandler next = (PropertyChangedEventHandler)Delegate.Remove(prev, value);
                    handle = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, next, prev);
                }
                while (handle != prev);
            }
        }
        /// <summary>
        /// Raises the event only when a handler is attached; callers pass property names as string
        /// literals, which must match the property names exactly for bindings to refresh.
        /// </summary>
        protected void Notify(String property)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion

        #region 字段
        private string _title = string.Empty;//文件标题
        private string _size = string.Empty;//大小
        private double _progress = 0;//进度
        private double _rate = 0;//速率
        private string _state = string.Empty; // 状态
        private string _formatProgress = string.Empty;
        private string _formatRate = string.Empty;
        private DateTime _finishDateTime = new DateTime();
        private DateTime _CreateDateTime = new DateTime();

        /// <summary>
        /// Excluded from serialization, so UploadThread reads null on a deserialized task.
        /// </summary>
        [NonSerialized]
        private Thread _thread;
        bool _IsSelected = false;
        /// <summary>
        /// A non-null default keeps Equals and GetHashCode from throwing until UserID is assigned.
        /// </summary>
        private string _userID = "-1";
        private ETaskMode _TaskMode;

        #endregion

        #region 属性
        public SynchronizeDownloadModel() { }
        public string Title { get { return _title; } set { _title = value; Notify("Title"); } }
        /// <summary>
        /// 文件大小。单位为KB
        /// </summary>
        public string Size
        {
            get
            {
                // Reading returns Utils.GetFormatSize applied to the stored raw string, so the
                // getter does not hand back the value that was set.
                return Utils.GetFormatSize(_size);
            }
            set
            {
                _size = value;
                Notify("Size");
            }
        }
        /// <summary>
        /// FormatProgress is computed from Progress, so it must be announced here or bound text
        /// would go stale.
        /// </summary>
        public double Progress { get { return _progress; } set { _progress = value; Notify("Progress"); Notify("FormatProgress"); } }
        /// <summary>
        /// For example, 37.5 becomes "37.50%".
        /// </summary>
        public string FormatProgress { get { return Progress.ToString("F2") + "%"; } }
        public double Rate { get { return _rate; } set { _rate = value; Notify("Rate"); Notify("FormatRate"); } }
        // 格式化速度
        public string FormatRate
        {
            get
            {
                // Thresholds are in bytes: Rate 1536 is at least 1024 but below 1048576, so it
                // gives 1536/1024 = "1.50KB/S"; 2097152 gives "2.00MB/S"; 500 gives "500.00B/S".
                if (Rate >= 1024 * 1024)
                {
                    return (Rate / (1024 * 1024)).ToString("0.00") + "MB/S";
                }
                else if (Rate >= 1024)
                {
                    return (Rate / 1024).ToString("0.00") + "KB/S";
                }
                else
                {
                    return (Rate).ToString("0.00") + "B/S";
                }
            }
        }
        /// <summary>
        /// The stored value is the translated label, never the raw TaskState name; an unrecognised
        /// string stores an empty string, and null throws inside SwitchState.
        /// </summary>
        public string State { get { return _state; } set { _state = SwitchState(value); Notify("State"); } }
        private string SwitchState(string state)
        {
            var result = string.Empty;
            // Matches enum names through ToString, so callers must pass TaskState values as
            // strings, or the literal "Zip".
            if (state.Equals(TaskState.NeedToPrepare.ToString()) || state.Equals(TaskState.Preparing.ToString()) || state.Equals(TaskState.Prepared.ToString()))
            {
                result = "准备中";
            }
            else if (state.Equals(TaskState.Working.ToString()) || state.Equals(TaskState.WaitingForReconnect.ToString()))
            {
                result = "正在下载";
            }
            else if (state.Equals(TaskState.Pausing.ToString()) || state.Equals(TaskState.Paused.ToString()))
            {
                result = "暂停中";
            }
            else if (state.Equals(TaskState.Ended.ToString()))
            {
                result = "下载完成";
            }
            else if (state.Equals(TaskState.EndedWithError.ToString()))
            {

                // Uses TaskMode as it is at this moment; a later TaskMode change does not relabel,
                // and any other mode leaves the result empty.
                if (TaskMode == ETaskMode.Download)
                {
                    result = "下载出错";
                }
                else if (TaskMode == ETaskMode.Upload)
                {
                    result = "上传出错";
                }
                else if (TaskMode == ETaskMode.Publish)
                {
                    result = "分享出错";
                }
            }
            else if (state.Equals("Zip")) { result = "压缩中"; }
            return result;
        }
        public bool IsSelected { get { return _IsSelected; } set { _IsSelected = value; Notify("IsSelected"); } }

        public DateTime FinishDateTime { get { return _finishDateTime; } set { _finishDateTime = value; Notify("FinishDateTime"); } }
        public ETaskMode TaskMode { get { return _TaskMode; } set { _TaskMode = value; Notify("TaskMode"); } }
        /// <summary>
        /// Unlike the other setters, this one raises no notification.
        /// </summary>
        public string UserID { get { return _userID; } set { _userID = value; } }

        /// <summary>
        /// A string property, not System.Guid; Equals and GetHashCode call methods on it, so it
        /// must be set before they are used.
        /// </summary>
        public string Guid { get; set; }

        //文件大小的原始数据
        public long SizeNumber { get; set; }

        #endregion

        #region 相等比较

        /// <summary>
        /// XOR of five mutable values: changing any of them after the task is placed in a
        /// hash-based collection makes it unfindable there.
        /// </summary>
        public override int GetHashCode()
        {
            var a = Guid.GetHashCode();
            var b = TaskMode.GetHashCode();
            var c = UserID.GetHashCode();
            var d = State.GetHashCode();
            var e = FinishDateTime.GetHashCode();
            return a ^ b ^ c ^ d ^ e;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            var other = obj as SynchronizeDownloadModel;//as的目的就是实行类型转换
            if (other != null)
            {
                // State compares translated labels, so a task in Preparing and one in Prepared
                // both hold "准备中" and agree on this field.
                if (other.Guid.Equals(Guid) && other.TaskMode == TaskMode && other.UserID.Equals(UserID) && other.State.Equals(State) && other.FinishDateTime.Equals(FinishDateTime))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        #endregion

        public string GradeVersionChapter { get; set; }

        /// <summary>
        ///文件下载的路径。
        /// </summary>
        public string LocalFilePath { get; set; }
        
        //是否下载了解压后的Edu文件。
        public bool IsUnzipedEdu { get; set; }

        public string AuthorName { get; set; }

        /// <summary>
        /// Not part of equality or hashing, unlike FinishDateTime.
        /// </summary>
        public DateTime CreateDateTime { get { return _CreateDateTime; } set { _CreateDateTime = value; Notify("CreateDateTime"); } }

        /// <summary>
        /// Exposes the NonSerialized field and raises no notification.
        /// </summary>
        public Thread UploadThread { get { return _thread; } set { _thread = value; } }

        public string UpdateFileskpi { get; set; }

        public string UpdateFileid { get; set; }

        public string UpdateStatus { get; set; }

        public bool IsPause { get; set; }

        public string UpdateFilePath { get; set; }

        public int UploadPageIndex { get; set; }

        public string SubjectID { get; set; }
    }
}
