/*
 * Keeps one process-wide queue of SimpleDownloader items for the signed-in user, restored from the
 * local DOWNLOAD table on first use and extended by AddDownloader calls. Every item that joins the
 * queue has its StatusChanged routed here, so a wait, pause, finish, error or cancel makes
 * StartLoading start the earliest-added waiting items until MaxLoadingNumber are working. A
 * one-second timer combines the progress and rate of the working items into TotleFrequency. The
 * list is guarded by a reader/writer lock and by a monitor on the list itself. Removal, clearing
 * and file deletion all end in RomoveSimpleDownloader, which refills the queue afterward, and
 * application exit disposes the manager so working items are paused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Quanevel.Common.ManageMyResource;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Data;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Model;
using TeacherAssistant.Plugins;
using TeacherAssistant.Plugins.Interface;

namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network
{
    /// <summary>
    /// 下载管理器
    /// </summary>
    public class DownloaderManager : IDisposable
    {
        /// <summary>
        /// All queued downloaders in insertion order; RomoveAtSimpleDownloader indexes refer to
        /// this order. Adds and removals take _listSync for write, while the scans in StartLoading,
        /// Frequency and PauseAll take it for read.
        /// </summary>
        readonly List<SimpleDownloader> _simpleList = new List<SimpleDownloader>();

        /// <summary>
        /// Reader/writer guard behind LockSimpleDownloadList; each handle it returns must be
        /// disposed on the thread that acquired it, since ReaderWriterLock is thread-affine.
        /// </summary>
        readonly ReaderWriterObjectLocker _listSync = new ReaderWriterObjectLocker();

        /// <summary>
        /// Set by the first Dispose call, so any later call, including the finalizer, does nothing.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Calls Frequency once a second, starting one second after construction, on a thread-pool
        /// thread, so TotleFrequency handlers do not run on the UI thread.
        /// </summary>
        private System.Threading.Timer _timer;

        #region 构造函数

        /// <summary>
        /// Created lazily under InstanceLock, so concurrent first callers share a single instance.
        /// </summary>
        private static DownloaderManager _instance;
        private static readonly object InstanceLock = new object();

        /// <summary>
        /// The one download queue of the process; the first use restores the saved downloads of the
        /// current user.
        /// </summary>
        public static DownloaderManager Instance
        {
            get
            {
                lock (InstanceLock)
                {
                    return _instance ?? (_instance = new DownloaderManager());
                }
            }
        }

        private DownloaderManager()
        {
            // Concurrency limit read by StartLoading on each rescan; callers may change it later.
            MaxLoadingNumber = 5;
            OrmSys.OrmSynchronize<LoaderInfo>();
            // Saved items are loaded before the timer is created, so the first tick already sees
            // them.
            InitLoaders();
            _timer = new System.Threading.Timer(Frequency, null, 1000, 1000); 
            // On application exit, Dispose runs PauseAll for every working item.
            System.Windows.Application.Current.Exit += (s, e) =>
            {
                this.Dispose();
            };
        }

        /// <summary>
        /// 初始化加载器
        /// </summary>
        private void InitLoaders()
        {
            // Single quotes in the user id are doubled, so the value cannot close the SQL string
            // literal.
            string userId = PluginContext.Current.User.UserId;
            string sql = string.Format("SELECT * FROM DOWNLOAD where userid='{0}'",
                userId == null ? null : userId.Replace("'", "''"));
            List<LoaderInfo> loadList =
                OrmSys.Serialize<LoaderInfo>(SqlLiteHelper.ExecuteDataTable(sql));
            foreach (LoaderInfo info in loadList)
            {
                // Rows saved without a platform code are stamped with the current user's code and
                // written back, so the platform filter below keeps them.
                if (String.IsNullOrEmpty(info.LoginPlatformCode))
                {
                    info.LoginPlatformCode = PluginContext.Current.User.LoginPlatformCode;
                    OrmSys.Update(info);
                }
            }
            // Only items of the current login platform join the queue, and they are added without
            // raising AddDownLoader.
            List<SimpleDownloader> list = loadList.Select(x => new SimpleDownloader(x)).ToList();
            list.ForEach(x =>
            {
                if (x.LoginPlatformCode == PluginContext.Current.User.LoginPlatformCode)
                {
                    AddSimpleDownloader(x, false);
                }
            }
                );
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disping)
        {
            if (!_isDisposed)
            {
                _isDisposed = true;

                // PauseAll runs only from the public Dispose; the finalizer passes false and
                // merely sets the flag.
                if (disping)
                {
                    PauseAll();
                }
            }
        }

        ~DownloaderManager()
        {
            Dispose(false);
        }
        #endregion

        #region 属性

        /// <summary>
        /// 最大下载数量，平常默认为5
        /// </summary>
        public int MaxLoadingNumber { get; set; }

        /// <summary>
        /// 所有下载的数目
        /// </summary>
        public int Count { get { return _simpleList.Count; } }

        /// <summary>
        /// 是否在下载
        /// </summary>
        public bool IsLoading { get { return _simpleList.Any(x => x.IsWork || x.IsWait); } }

        /// <summary>
        /// 下载列表
        /// </summary>
        public SimpleDownloader[] Loaders { get { return _simpleList.ToArray(); } }

        #region 事件

        /// <summary>
        /// 添加下载器
        /// </summary>
        public event Action<SimpleDownloader> AddDownLoader;

        /// <summary>
        /// 删除下载器
        /// </summary>
        public event Action<SimpleDownloader> DeleteDownLoader;

        /// <summary>
        /// 下载完成事件
        /// </summary>
        public event Action<SimpleDownloader> CompleteDownLoader;

        /// <summary>
        /// 返回总下载速率，总进度
        /// </summary>
        public event Action<int, double, string> TotleFrequency;


        /// <summary>
        /// 触发添加
        /// </summary>
        /// <param name="dl"></param>
        private void OnAddDownLoader(SimpleDownloader dl)
        {
            if (AddDownLoader != null)
            {
                AddDownLoader(dl);
            }
        }


        /// <summary>
        /// 触发删除
        /// </summary>
        /// <param name="dl"></param>
        private void OnDeleteDownLoader(SimpleDownloader dl)
        {
            if (DeleteDownLoader != null)
            {
                DeleteDownLoader(dl);
            }
        }

        /// <summary>
        /// 完成触发
        /// </summary>
        /// <param name="dl"></param>
        private void OnCompleteDownLoader(SimpleDownloader dl)
        {
            if (CompleteDownLoader != null)
            {
                CompleteDownLoader(dl);
            }
        }

        /// <summary>
        /// 总频率触发
        /// </summary>
        /// <param name="count"></param>
        /// <param name="progress"></param>
        /// <param name="rate"></param>
        private void OnTotleFrequency(int count, double progress, string rate)
        {
            if (TotleFrequency != null)
            {
                TotleFrequency(count, progress, rate);
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Wraps a ReaderWriterLock so a lock can be held by a using block: LockForRead and
        /// LockForWrite wait without a timeout and return a releaser whose Dispose frees one level
        /// of that lock. Both releasers are created once and reused for every acquisition.
        /// </summary>
        private class ReaderWriterObjectLocker
        {
            private System.Threading.ReaderWriterLock locker;
            private IDisposable writerReleaser;
            private IDisposable readerReleaser;

            public ReaderWriterObjectLocker()
            {
                locker =
                    new System.Threading.ReaderWriterLock();
                writerReleaser =
                    new WriterReleaser(this);
                readerReleaser =
                    new ReaderReleaser(this);
            }
            public IDisposable LockForRead()
            {
                // A timeout of -1 waits indefinitely for the lock.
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
                public ReaderReleaser(ReaderWriterObjectLocker locker)
                    : base(locker) { }
                public void Dispose()
                {
                    locker.locker.ReleaseReaderLock();
                }
            }
            private class WriterReleaser : BaseReleaser, IDisposable
            {
                public WriterReleaser(ReaderWriterObjectLocker locker)
                    : base(locker) { }
                public void Dispose()
                {
                    locker.locker.ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// Holds a Monitor on the given object from construction until Dispose; Enter and Exit must
        /// happen on the same thread.
        /// </summary>
        private class ObjectLocker : IDisposable
        {
            private Object obj;
            public ObjectLocker(Object obj)
            {
                this.obj = obj;
                System.Threading.Monitor.Enter(this.obj);
            }

            public void Dispose()
            {
                System.Threading.Monitor.Exit(obj);
            }
        }

        #region 加载控制

        /// <summary>
        /// 显示加锁
        /// </summary>
        /// <returns></returns>
        public IDisposable LockSegments()
        {
            // Locks the list object itself, the same monitor StartLoading takes, so outside code
            // holding this handle keeps StartLoading from choosing items until it is disposed.
            return new ObjectLocker(_simpleList);
        }


        /// <summary>
        /// 简单下载器加锁
        /// </summary>
        /// <returns></returns>
        public IDisposable LockSimpleDownloadList(bool lockForWrite)
        {
            // false gives a shared read lock, true an exclusive write lock; dispose the result to
            // release it.
            if (!lockForWrite)
                return _listSync.LockForRead();
            else
                return _listSync.LockForWrite();
        }

        private class TimeSort : IComparer<SimpleDownloader>
        {
            public int Compare(SimpleDownloader x, SimpleDownloader y)
            {
                // An earlier AddLoadTime sorts first, so the oldest waiting items start first.
                return (x.AddLoadTime < y.AddLoadTime) ? -1 : 1;
            }
        }

        /// <summary>
        /// 频率事件
        /// </summary>
        /// <param name="state"></param>
        private void Frequency(Object state)
        {
            // Takes a snapshot of the working items under the read lock.
            List<SimpleDownloader> workList;
            using (LockSimpleDownloadList(false))
            {
                workList = _simpleList.Where(x => x.IsWork).ToList();
            }
            // Works on the snapshot, so the list lock is not held while items report.
            int count = workList.Count;
            // With nothing working no event fires, so listeners keep the last totals reported.
            if (count > 0)
            {
                // OnFrequencyInfo is called on each working item before its progress and rate are
                // read.
                workList.ForEach(x => { x.OnFrequencyInfo(); });
                // Progress is the plain mean of ProgressInner and rate the sum of Rate: two
                // working items at 20 and 60 give progress 40, and their rates are added before
                // Convert turns the total into text.
                Double progress = workList.Sum(x => x.ProgressInner) / count;
                Double rate = workList.Sum(x => x.Rate);
                this.OnTotleFrequency(count, progress, SimpleDownloader.Convert(rate));
            }
        }


        /// <summary>
        /// 开始加载
        /// </summary>
        private void StartLoading()
        {
            // The read lock keeps writers out while the monitor lets only one StartLoading run at
            // a time, so two threads cannot both count the same free slots.
            using (LockSimpleDownloadList(false))
            using (LockSegments())
            {
                // Example: MaxLoadingNumber 5, 3 working, 4 waiting gives 2 free slots, so the two
                // waiting items with the earliest AddLoadTime are started and the other two stay
                // waiting.
                int workCount = _simpleList.Count(x => x.IsWork);
                if (workCount < MaxLoadingNumber)
                {
                    List<SimpleDownloader> waitList = _simpleList.Where(x => x.IsWait).ToList();
                    int count = waitList.Count;
                    if (count > 0)
                    {
                        //最早开始的先加载
                        waitList.Sort(new TimeSort());
                        for (int i = 0;
                             i < Math.Min(MaxLoadingNumber - workCount, count);
                             i++)
                        {
                            SimpleDownloader
                                loader = waitList[i];
                            StatLoader(loader);
                        }
                    }
                }
            }
        }

        private void StatLoader(SimpleDownloader loader)
        {
            // Calls InnerStart directly with no MaxLoadingNumber check; StartLoading makes that
            // check before calling it.
            loader.InnerStart();
        }

        /// <summary>
        /// 状态切换时执行方式
        /// </summary>
        /// <param name="simple"></param>
        /// <param name="status"></param>
        private void StatusChanged(Loader simple, Status status)
        {
            // Any of these five statuses triggers a rescan that may start waiting items; other
            // statuses cause no rescan here.
            if (status == Status.WaitForLoading
                || status == Status.Cancle
                || status == Status.Finish
                || status == Status.Error
                || status == Status.Pause)
            {
                StartLoading();
            }
            // Finish triggers both the rescan above and CompleteDownLoader, in that order.
            if (status == Status.Finish)
            {
                OnCompleteDownLoader(simple as SimpleDownloader);
            }
        }
        #endregion

        #region 增加
        /// <summary>
        /// 存在重复的下载
        /// </summary>
        /// <param name="simple"></param>
        /// <returns></returns>
        public bool Contain(SimpleDownloader simple)
        {
            // Matches on Pkid and GetUserId only, not on URL or local path.
            return _simpleList.Any(x => DownloaderEqual(x, simple));
        }

        private bool DownloaderEqual(SimpleDownloader simple1, SimpleDownloader simple2)
        {
            if (simple1 == null || simple2 == null)
            {
                // Two nulls count as equal; one null against an item counts as different.
                return simple1 == null && simple2 == null;
            }
            return simple1.Pkid == simple2.Pkid
                && simple1.GetUserId() == simple2.GetUserId();
        }

        /// <summary>
        /// 根据实体 ID 和用户ID得到下载器
        /// </summary>
        /// <param name="pkid"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public SimpleDownloader GetSimpleDownloader(string pkid, string userid, string platformCode)
        {
            // LastOrDefault returns the most recently added match when several items share the id
            // and user, and null when none matches.
            return _simpleList.LastOrDefault(x => x.Pkid == pkid && x.IsUser(userid, platformCode));
        }

        /// <summary>
        /// 添加简单装的下载器
        /// </summary>
        /// <param name="glid"></param>下载的glid
        /// <param name="url"></param>文件地址
        /// <param name="filePath"></param>存储本地地址
        /// <param name="user"></param>登录用户
        /// <param name="prop"></param>附加参数
        /// <param name="segments"></param>分块数
        /// <param name="autoStart"></param>是否自动开始加载
        /// <returns></returns>
        public SimpleDownloader AddDownloader(string glid, string url, string filePath, string user,
            Dictionary<string, Object> prop, int segments = 3, bool autoStart = false)
        {
            // segments defaults to 3 when the caller omits it.
            SimpleDownloader simple = new SimpleDownloader(glid, url, filePath, segments, user, prop);
            AddSimpleDownloader(simple, true);

            // With autoStart the item's own ToStart is called; without it the item is added but no
            // start is requested.
            if (autoStart)
            {
                simple.ToStart();
            }

            return simple;
        }

        private void AddSimpleDownloader(SimpleDownloader simple, bool doEvent)
        {
            // Unsubscribing first keeps StatusChanged from being handled twice if the same
            // instance is added again.
            simple.StatusChanged -= StatusChanged;
            simple.StatusChanged += StatusChanged;
            using (LockSimpleDownloadList(true))
            {
                _simpleList.Add(simple);
            }
            // AddDownLoader fires only after the write lock is released.
            if(doEvent)
            OnAddDownLoader(simple);
        }

        /// <summary>
        /// 添加并立即下载器
        /// </summary>
        /// <param name="url"></param>
        /// <param name="filePath"></param>
        /// <param name="user"></param>
        /// <param name="prop"></param>
        /// <param name="segments"></param>
        /// <returns></returns>
        public SimpleDownloader AddDownloaderAtOnce(string glid, string url, string filePath, string user,
            Dictionary<string, Object> prop, int segments = 3)
        {
            // autoStart is left false, and StatLoader then starts the item at once whether or not
            // MaxLoadingNumber items are already working.
            SimpleDownloader simple = AddDownloader(glid, url, filePath, user, prop, segments);
            if (simple != null)
            {
                StatLoader(simple);
            }
            return simple;
        }
        #endregion

        #region 删除
        /// <summary>
        /// 删除一个下载器
        /// </summary>
        /// <param name="simple"></param>
        /// <returns></returns>
        public bool RomoveSimpleDownloader(SimpleDownloader simple)
        {
            bool result = false;
            if (simple != null)
            {
                // A working item is paused before it leaves the list.
                if (simple.IsWork)
                {
                    simple.Pause();
                }
                using (LockSimpleDownloadList(true))
                {
                    result = _simpleList.Remove(simple);
                    // After removing the given instance, one further entry with the same Pkid and
                    // user id is also removed; result then holds the outcome of that last Remove.
                    SimpleDownloader s =
                        _simpleList.Find(
                            x => x.Pkid == simple.Pkid && x.GetUserId() == simple.GetUserId());
                    if (s != null)
                    {
                        result = _simpleList.Remove(s);
                    }
                }
                // Runs after the write lock is released and before DeleteDownLoader fires, so
                // waiting items can take the slot the removed item may have held.
                StartLoading();
                OnDeleteDownLoader(simple);
            }
            return result;
        }

        /// <summary>
        /// 删除特定位置的下载
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool RomoveAtSimpleDownloader(int index)
        {
            // The bounds check short-circuits, so an out-of-range index returns false without
            // reading the list.
            return index >= 0 && index < Count && RomoveSimpleDownloader(_simpleList[index]);
        }


        /// <summary>
        /// 删除下载和文件
        /// </summary>
        /// <param name="simple"></param>
        public void RomoveSimpleDownloaderAndFile(SimpleDownloader simple)
        {
            if (simple != null)
            {
                // The item leaves the queue first; DeleteFile then starts its background deletion
                // and Cancel follows on the calling thread.
                RomoveSimpleDownloader(simple);
                DeleteFile(simple);
                simple.Cancel();
            }
        }


        /// <summary>
        /// 清除所有完成的下载
        /// </summary>
        public void ClearEnded()
        {
            using (LockSimpleDownloadList(true))
            {
                // Walking backward keeps each removal from shifting indexes not yet visited. The
                // nested call takes the write lock again on this thread, which ReaderWriterLock
                // allows. If a removal also drops a duplicate, a later index can fall out of
                // range, and RomoveAtSimpleDownloader then returns false.
                for (int i = _simpleList.Count - 1; i >= 0; i--)
                {
                    if (_simpleList[i].Status == Status.Finish)
                    {
                        RomoveAtSimpleDownloader(i);
                    }
                }
            }
        }

        /// <summary>
        /// 全部暂停
        /// </summary>
        public void PauseAll()
        {
            using (LockSimpleDownloadList(false))
            {
                // A read lock is enough here because items are paused, not removed from the list.
                _simpleList.ForEach(x =>
                {
                    if (x.IsWork)
                    {
                        x.Pause();
                    }
                }
                    );
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="simple"></param>
        private void DeleteFile(SimpleDownloader simple)
        {
            // Deletion runs on a background thread, so the caller does not wait and the thread
            // does not keep the process alive.
            System.Threading.Thread th = new System.Threading.Thread(o =>
            {
                // The loop ends once the file is missing or deleted, or as soon as the item is
                // working again.
                while (simple != null && !simple.IsWork)
                {
                    if (!System.IO.File.Exists(simple.LocalFile))
                    {
                        break;
                    }
                    try
                    {
                        System.IO.File.Delete(simple.LocalFile);
                    }
                    catch (Exception)
                    {
                        // A failed delete waits 300 ms and retries, and keeps retrying while the
                        // item stays idle.
                        System.Threading.Thread.Sleep(300);
                        continue;
                    }
                    break;
                }
            })
            { IsBackground = true };
            th.Start();
        }

        #endregion
    }
}
