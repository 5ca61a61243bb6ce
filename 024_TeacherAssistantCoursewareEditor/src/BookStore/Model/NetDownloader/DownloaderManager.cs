/*
 * Keeps one process-wide queue of SimpleDownloader jobs and lets at most MaxLoadingNumber of them
 * run at once. At construction it checks the DownLoad table's schema and restores the saved jobs
 * from it. Adding jobs, removing jobs and job status changes all lead to StartLoading, which
 * starts the oldest waiting jobs (by AddLoadTime) in free slots and stops the one-second timer
 * once nothing is working or waiting. While the timer runs, Frequency polls the working jobs and
 * raises TotleFrequency with their totals. List changes go through a reader-writer lock, while
 * StartLoading holds a Monitor on the list object itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TeacherAssistant.CoursewareEditor.DAL;
using System.Threading;

namespace TeacherAssistant.CoursewareEditor.BookStore.Model.NetDownloader
{
    /// <summary>
    /// Only one instance exists: the constructor is private and the static field instance builds
    /// it.
    /// </summary>
    public class DownloaderManager : IDisposable
    {
        /// <summary>
        /// A Windows Forms timer, so Tick is delivered through the message loop of the thread that
        /// created it; StartLoading starts it, and StartLoading or PauseAll stops it.
        /// </summary>
        private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Every queued job, whether working, waiting or ended, in insertion order;
        /// RomoveAtSimpleDownloader's index refers to this order.
        /// </summary>
        private readonly List<SimpleDownloader> _simpleList = new List<SimpleDownloader>();
        private bool _isDisposed = false;
        /// <summary>
        /// Taken for adds and removes; it is independent of the Monitor that LockSegments takes on
        /// the list object.
        /// </summary>
        private readonly ReaderWriterObjectLocker _listSync = new ReaderWriterObjectLocker();
        /// <summary>
        /// Checks the table, wires the timer, then restores the saved jobs, skipping any whose Pkid
        /// is already listed for the current user; restored jobs raise no AddDownLoader event and
        /// are not started here.
        /// </summary>
        private DownloaderManager()
        {
            MaxLoadingNumber = 5;
            DownLoadTableCheck();
            _timer.Interval = 1000;//刷新频率间隔一秒
            _timer.Tick += Frequency;
            //读取本地关联数据
            var listSimpleDownloader = GetSimpleDownloader();
            listSimpleDownloader.ForEach(x =>
                {
                    if (!Contain(x.Pkid))
                    {
                        AddSimpleDownloader(x, false,LoaderFrom.FromLog);
                    }
                });
        }

        /// <summary>
        /// Describes the DownLoad columns, keyed by GUID, and calls OrmSynchronize to bring the
        /// store in line with them; any exception shows a system-prompt dialog and construction
        /// carries on.
        /// </summary>
        private void DownLoadTableCheck()
        {
            try
            {
                OrmTable ormTable = new OrmTable("DownLoad");
                ormTable.AddColumn(new Column("GUID", ColumnType.VarChar, 64) { IsNullable = false, IsEntityKey = true });
                ormTable.AddColumn(new Column("Glid", ColumnType.VarChar, 64) { IsNullable = false });
                ormTable.AddColumn(new Column("Path", ColumnType.VarChar, 2048) { IsNullable = false });
                ormTable.AddColumn(new Column("MapTime", ColumnType.DateTime, 64) { IsNullable = false });
                ormTable.AddColumn(new Column("Segment", ColumnType.Int, 2) { IsNullable = false });
                ormTable.AddColumn(new Column("Url", ColumnType.VarChar, 2048) { IsNullable = false });
                ormTable.AddColumn(new Column("Auto", ColumnType.Bool, 0));
                ormTable.AddColumn(new Column("PPT", ColumnType.VarChar, 1024));
                ormTable.AddColumn(new Column("AR", ColumnType.Bool, 0));
                ormTable.AddColumn(new Column("MT", ColumnType.VarChar, 80));
                ormTable.AddColumn(new Column("FS", ColumnType.Int64, 0));
                ormTable.AddColumn(new Column("LM", ColumnType.DateTime, 0));
                ormTable.AddColumn(new Column("UserId", ColumnType.VarChar, 64));
                ormTable.OrmSynchronize();
            }
            catch (Exception)
            {
                TeacherAssistant.CoursewareEditor.View.DialogShow.Show("系统提示", "数据文件错误无法启动下载", false, null);
            }
        }

        /// <summary>
        /// Clears _isDisposed and then invokes the finalizer method through reflection, so the
        /// ~DownloaderManager body runs at once and pauses the working jobs.
        /// </summary>
        public void Dispose()
        {
            _isDisposed = false;
            var method = typeof(DownloaderManager).GetMethod("Finalize", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            method.Invoke(this, null);
        }
        /// <summary>
        /// The _isDisposed flag is set before pausing, so a second run with the flag still set does
        /// nothing.
        /// </summary>
        ~DownloaderManager()
        {
            if (!_isDisposed)
            {
                _isDisposed = true;
                PauseAll();
            }
        }
        /// <summary>
        /// Rebuilds one SimpleDownloader per DownLoad row, together with its stored remote-file
        /// data; null AR, FS and LM become false, 0 and DateTime.MinValue. ToArray reads the rows
        /// before the context is disposed.
        /// </summary>
        private List<SimpleDownloader> GetSimpleDownloader()
        {
            using (CourseEntities context = new CourseEntities())
            {
                var downLoadItems = context.DownLoads.ToArray();
                return downLoadItems.Select(x => new SimpleDownloader(x.Glid, x.Url, x.Path, x.Segment, new RemoteFileInfo { MimeType = x.MT, AcceptRanges = x.AR ?? false, FileSize = x.FS ?? 0, LastModified = x.LM ?? DateTime.MinValue }, x.MapTime, x.UserId)).ToList();
            }
        }
        #region 属性
        public int MaxLoadingNumber { get; set; }
        public int Count
        {
            get { return _simpleList.Count; }
        }
        /// <summary>
        /// True while any job is working or waiting; false for an empty list.
        /// </summary>
        public bool IsLoading
        {
            get { return _simpleList.Any(x => x.IsWork || x.IsWait); }
        }
        #endregion
        #region 事件
        public static DownloaderManager Instance
        {
            get { return instance; }
        }

        public event Action<SimpleDownloader, LoaderFrom> AddDownLoader;
        public event Action<SimpleDownloader, DeleteFrom> DeleteDownLoader;
        public event Action<SimpleDownloader> CompleteDownLoader;
        /// <summary>
        /// The arguments are the number of working jobs, their mean progress, and their summed rate
        /// formatted by SimpleDownloader.Convert.
        /// </summary>
        public event Action<int, double, string> TotleFrequency;
        /// <summary>
        /// Each raiser checks for subscribers first; the handlers run synchronously on the calling
        /// thread.
        /// </summary>
        void OnAddDownLoader(SimpleDownloader dl, LoaderFrom from)
        {
            if (this.AddDownLoader != null)
            {
                this.AddDownLoader(dl, from);
            }
        }
        void OnDeleteDownLoader(SimpleDownloader dl, DeleteFrom from)
        {
            if (this.DeleteDownLoader != null)
            {
                this.DeleteDownLoader(dl, from);
            }
        }
        void OnCompleteDownLoader(SimpleDownloader dl)
        {
            if (this.CompleteDownLoader != null)
            {
                this.CompleteDownLoader(dl);
            }
        }

        void OnTotleFrequency(int count, double progress, string rate)
        {
            if (this.TotleFrequency != null)
            {
                this.TotleFrequency(count, progress, rate);
            }
        }
        #endregion
        #region 函数
        /// <summary>
        /// 管切管理里Segment的枷锁
        /// </summary>
        public IDisposable LockSegments()
        {
            // Holds a Monitor on _simpleList until the result is disposed; it does not take or
            // wait for _listSync.
            return new ObjectLocker(_simpleList);
        }
        /// <summary>
        /// 管切管理里Segment的枷锁(for list)
        /// </summary>
        public IDisposable LockSimpleDownloadList(bool lockForWrite)
        {
            // Returns a releaser object shared by all callers, so each result must be disposed
            // exactly once to release the single hold it took.
            if (!lockForWrite)
            {
                return _listSync.LockForRead();
            }
            else
            {
                return _listSync.LockForWrite();
            }
        }
        /// <summary>
        /// 频率定时器
        /// </summary>
        private void Frequency(object sender, EventArgs e)
        {
            // Only working jobs count. Example: two working jobs with progress 40 and 60 and rates
            // 100 and 50 give count 2, progress (40+60)/2 = 50 and rate 150 before formatting.
            // Nothing is raised when no job is working.
            var activeDownLoader = _simpleList.Where(x => x.IsWork).ToList();
            int count = activeDownLoader.Count;
            if (count > 0)
            {
                activeDownLoader.ForEach(x => x.OnFrequencyInfo());
                double progress = activeDownLoader.Sum(x => x.Progress) / count;
                double rate = activeDownLoader.Sum(x => x.Rate);
                OnTotleFrequency(count, progress, SimpleDownloader.Convert(rate));
            }

        }
        /// <summary>
        /// 启动加载
        /// </summary>
        private void StartLoading()
        {
            // Fills the free slots. Example: with MaxLoadingNumber 5, 3 jobs working and 4
            // waiting, Min(5-3, 4) = 2 of the oldest waiting jobs start. The timer is started
            // before the jobs so that progress ticks follow them.
            using (LockSegments())
            {
                int workingCount = _simpleList.Count(x => x.IsWork);
                int waitingCount = 0;
                if (workingCount < MaxLoadingNumber)
                {
                    var waitDownLoader = _simpleList.Where(x => x.IsWait).ToList();
                    waitingCount = waitDownLoader.Count();
                    if (waitingCount > 0)
                    {


                        if (!_timer.Enabled)
                        {
                            _timer.Start();
                        }
                        waitDownLoader.Sort(new TimeSort());
                        for (int i = 0, length = Math.Min(MaxLoadingNumber - workingCount, waitingCount); i < length; i++)
                        {
                            StatLoader(waitDownLoader[i]);
                        }
                    }

                }
                // When every slot is full, waitingCount stays 0 but workingCount is above 0, so
                // the timer is stopped only when no job is working or waiting.
                if (workingCount == 0 && waitingCount == 0)
                {
                    _timer.Stop();
                }
            }

        }
        private class TimeSort : IComparer<SimpleDownloader>
        {

            /// <summary>
            /// Orders by AddLoadTime, earliest first; equal times compare as 1.
            /// </summary>
            public int Compare(SimpleDownloader x, SimpleDownloader y)
            {
                if (x.AddLoadTime < y.AddLoadTime)
                {
                    return -1;
                }
                return 1;
            }
        }
        /// <summary>
        /// 启动加载
        /// </summary>
        private void StatLoader(SimpleDownloader loader)
        {

            // Starts the job directly without counting slots, so AddDownloaderAtOnce can start a
            // job however many are already working.
            loader.Start();

        }

        /// <summary>
        /// Each job's StatusChanged is subscribed to this in AddSimpleDownloader. A waiting,
        /// cancelled, finished, failed or paused status re-runs StartLoading. Finish also raises
        /// CompleteDownLoader, which receives null if the sender is not a SimpleDownloader.
        /// </summary>
        private void StatusChanged(Downloader simple, Status status)
        {
            if (status == Status.WaitForLoading || status == Status.Cancle || status == Status.Finish || status == Status.Error || status == Status.Pause)
            {
                StartLoading();
            }
            if (status == Status.Finish)
            {
                OnCompleteDownLoader(simple as SimpleDownloader);
            }
        }
        #endregion
        #region 加载管理
        private bool Contain(SimpleDownloader simple)
        {
            return _simpleList.Any(x => DownloaderEqual(x, simple));
        }
        /// <summary>
        /// Two jobs match when both Pkid and UserId are equal; two nulls match, and a null never
        /// matches a job.
        /// </summary>
        private bool DownloaderEqual(SimpleDownloader simple1, SimpleDownloader simple2)
        {
            if (simple1 != null && simple2 != null)
            {
                return (simple1.Pkid == simple2.Pkid) && (simple1.UserId == simple2.UserId);
            }
            else
            {
                return simple1 == null && simple2 == null;
            }
        }
        /// <summary>
        /// Matches only jobs of the user being shown, as GetSimpleDownloader(pkid) does.
        /// </summary>
        private bool Contain(string pkid)
        {
            return _simpleList.Any(x => (x.Pkid == pkid) && x.UserId == CoursewareEditorApp.ShowUser.UserID);
        }
        /// <summary>
        /// 获取SimpleDownloader
        /// </summary>
        public SimpleDownloader GetSimpleDownloader(string pkid)
        {
            return _simpleList.FirstOrDefault(x => (x.Pkid == pkid) && x.UserId == CoursewareEditorApp.ShowUser.UserID);
        }

        public SimpleDownloader AddDownloader(string glid, string url, string filePath, LoaderFrom from = LoaderFrom.BookStoer, int segments = 3, bool autoStart = false)
        {
            // If the current user already has a job for glid, it is reused and the new url, path
            // and segments are ignored; otherwise a new job is created.
            var  simple=GetSimpleDownloader(glid)??new SimpleDownloader(glid, url, filePath, segments);
             
            if (!Contain(simple))
              AddSimpleDownloader(simple, true, from);

            // autoStart calls ToStart on the job instead of StatLoader.
            if (autoStart)
            {
                simple.ToStart();
            }
            return simple;
        }
        private void AddSimpleDownloader(SimpleDownloader simple, bool doEvent, LoaderFrom from)
        {
            // Removing the handler before adding it leaves one handler on a job that is added
            // again.
            simple.StatusChanged -= StatusChanged;
            simple.StatusChanged += StatusChanged;
            using (LockSimpleDownloadList(true))
            {
                _simpleList.Add(simple);
            }
            if (doEvent)
            {
                OnAddDownLoader(simple, from);
            }
        }

        public SimpleDownloader AddDownloaderAtOnce(string glid, string url, string filePath, LoaderFrom form = LoaderFrom.BookStoer, int segments = 3)
        {
            // Adds or reuses the job without autoStart, then starts it through StatLoader,
            // whatever the number of slots.
            var simple = AddDownloader(glid, url, filePath, form, segments);
            if (simple != null)
            {
                StatLoader(simple);
            }
            return simple;

        }

        public bool RomoveSimpleDownloader(SimpleDownloader simple, DeleteFrom from)
        {
            // DeleteDownLoader is raised for any non-null job, even one that was not in the list.
            var isS = RomoveSimpleDownloader(simple);
            if (simple != null)
                OnDeleteDownLoader(simple, from);
            return isS;
        }

        /// <summary>
        /// Pauses a working job before removing it, then runs StartLoading so a waiting job can
        /// take the freed slot; returns false for null or for a job that is not listed.
        /// </summary>
        public bool RomoveSimpleDownloader(SimpleDownloader simple)
        {
            var result = false;
            if (simple != null)
            {
                if (simple.IsWork)
                {
                    simple.Pause();
                }
                using (LockSimpleDownloadList(true))
                {
                    result = _simpleList.Remove(simple);
                }
                StartLoading();

            }
            return result;
        }
        public bool RomoveAtSimpleDownloader(int index, DeleteFrom from)
        {
            // An index outside 0..Count-1 returns false and raises no event.
            if (index >= 0 && index < Count)
            {
                var simple = _simpleList[index];
                return RomoveSimpleDownloader(simple, from);
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Removes the job (raising DeleteDownLoader, pausing it if working), starts background
        /// deletion of its local file, then calls Cancle and Delete on the job.
        /// </summary>
        public void RomoveSimpleDownloaderAndFile(SimpleDownloader simple, DeleteFrom from)
        {
            if (simple != null)
            {
                RomoveSimpleDownloader(simple, from);
                DeleteFile(simple);
                simple.Cancle();
                simple.Delete();
            }
        }
        /// <summary>
        /// 清除已完成的下载
        /// </summary>
        public void ClearEnded()
        {
            // Walks backwards so removals do not shift the indices still to visit.
            // RomoveSimpleDownloader takes the write lock again on the same thread, which
            // ReaderWriterLock allows as a nested writer hold. Each removal raises
            // DeleteDownLoader with BookStoer.
            using (LockSimpleDownloadList(true))
            {
                for (int i = _simpleList.Count - 1; i >= 0; i--)
                {
                    if (_simpleList[i].Status == Status.Finish)
                        RomoveAtSimpleDownloader(i, DeleteFrom.BookStoer);
                }
            }
        }
        /// <summary>
        /// 全部停止
        /// </summary>
        public void PauseAll()
        {
            // Pauses only the working jobs; waiting jobs keep their state. The timer is stopped in
            // every case.
            using (LockSimpleDownloadList(false))
            {
                _simpleList.ForEach(x =>
                {
                    if (x.IsWork)
                    {
                        x.Pause();
                    }
                });
            }
            _timer.Stop();
        }
        /// <summary>
        /// The only static field, so the type initializer builds the singleton, running the table
        /// check and restore.
        /// </summary>
        private static DownloaderManager instance = new DownloaderManager();
        #endregion
        private void DeleteFile(SimpleDownloader simple)
        {
            // Retries every 300 ms while the job is not working, stopping once the file is deleted
            // or no longer exists; a failed delete is ignored and tried again. If the job is
            // working, the loop ends at once without deleting.
            Thread callback_thread = new Thread((object o) =>
            {
                while (simple != null && !simple.IsWork)
                {
                    if (System.IO.File.Exists(simple.LocalFile))
                    {
                        try
                        {
                            System.IO.File.Delete(simple.LocalFile);
                            break;
                        }
                        catch (Exception)
                        {

                        }
                    }
                    else
                    {
                        break;
                    }
                    Thread.Sleep(300);
                }
            });
            // A background thread, so its retrying cannot keep the process alive.
            callback_thread.IsBackground = true;
            callback_thread.Start();
        }
        /// <summary>
        /// Enters the Monitor in the constructor and exits in Dispose; Monitor requires both on the
        /// same thread.
        /// </summary>
        private class ObjectLocker : IDisposable
        {
            private object obj;
            public ObjectLocker(object obj)
            {
                this.obj = obj;
                Monitor.Enter(this.obj);
            }
            public void Dispose()
            {
                Monitor.Exit(obj);
            }
        }
        /// <summary>
        /// 提供读写锁
        /// </summary>
        /// <example>
        /// <code>
        /// using(Locker.LockForRead())
        /// {
        ///     //do read...
        /// }   
        /// using(Locker.LockForWrite())
        /// {
        ///     //do write..
        /// }
        /// </code>
        /// </example>
        private class ReaderWriterObjectLocker
        {
            /// <summary>
            /// The two releasers are built once and handed out by every lock call; disposing one
            /// releases one hold of its kind.
            /// </summary>
            public ReaderWriterObjectLocker()
            {
                this.locker = new ReaderWriterLock();
                this.writerReleaser = new WriterReleaser(this);
                this.readerReleaser = new ReaderReleaser(this);
            }
            private ReaderWriterLock locker;
            private IDisposable writerReleaser;
            private IDisposable readerReleaser;

            public IDisposable LockForRead()
            {
                // A timeout of -1 waits with no limit, in both lock methods.
                locker.AcquireReaderLock(-1);
                return readerReleaser;
            }
            public IDisposable LockForWrite()
            {
                locker.AcquireWriterLock(-1);
                return writerReleaser;
            }

            private class BaseReleaser
            {
                protected ReaderWriterObjectLocker locker;

                protected BaseReleaser(ReaderWriterObjectLocker locker)
                {
                    this.locker = locker;
                }
            }

            private class ReaderReleaser : BaseReleaser, IDisposable
            {
                public ReaderReleaser(ReaderWriterObjectLocker locker) : base(locker) { }
                public void Dispose()
                {
                    locker.locker.ReleaseReaderLock();
                }
            }

            private class WriterReleaser : BaseReleaser, IDisposable
            {
                public WriterReleaser(ReaderWriterObjectLocker locker) : base(locker) { }
                public void Dispose()
                {
                    locker.locker.ReleaseWriterLock();
                }
            }
        }
    }



}
