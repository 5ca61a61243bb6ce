/*
 * Tracks a set of SimpleDownloader objects and turns their state into bindable WPF properties for
 * a download status bar. Add and Remove keep the locked Loaders list in step with each loader's
 * event subscriptions, and each loader's StatusChanged, Complete and Error events call back into
 * this class. Complete and Error post a message through Update on the application dispatcher and
 * then remove the loader. Update shows the bar and starts a one-second timer that refreshes the
 * combined count, progress and speed text while no action caption is shown, then hides the bar on
 * the fifth tick. RunCount, Rate and Progress are recomputed on every read from a snapshot of the
 * loaders in Loading or Prepare state.
 */
using System;
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network;
using System.Windows;
using System.Linq;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Model;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Common;
using TeacherAssistant.CoursewareEditor.BookStore.Model.NetDownloader;
using System.Threading;
using System.Windows.Threading;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.Comm.ViewModel
{
    public class BookStoreStatus : ObservableObject, IDisposable
    {
        private Visibility _loadStatusVis = Visibility.Collapsed;

        public Visibility LoadStatusVis
        {
            get
            {
                // The getter recomputes the value on every read and writes the field directly,
                // which raises no change notification; SetLoadStatusVis goes through the setter so
                // that bindings are told.
                _loadStatusVis = Downloaders.Any(x => x.IsWork) ? Visibility.Visible : Visibility.Collapsed;
                return _loadStatusVis;
            }
            set
            {
                if (_loadStatusVis == value) return;
                _loadStatusVis = value;
                Notify("LoadStatusVis");
            }
        }

        private Visibility _isShow = Visibility.Collapsed;

        /// <summary>
        /// 是否显示
        /// </summary>
        public Visibility ShowStatusVis
        {
            get { return _isShow; }
            set
            {
                if (_isShow == value) return;
                _isShow = value;
                Notify("ShowStatusVis");
            }
        }

        private Visibility _operVis = Visibility.Collapsed;

        public Visibility OperVis
        {
            get { return _operVis; }
            set
            {
                if (_operVis == value) return;
                _operVis = value;
                Notify("OperVis");
            }
        }

        private string _loaderStatus;

        /// <summary>
        /// 下载状态
        /// </summary>
        public string LoaderStatus
        {
            get { return _loaderStatus; }
            set
            {
                if (_loaderStatus == value) return;
                _loaderStatus = value;
                Notify("LoaderStatus");
            }
        }

        private string _operName;

        /// <summary>
        /// 操作名称
        /// </summary>
        public string OperName
        {
            get { return _operName; }
            set
            {
                if (_operName == value) return;
                _operName = value;
                Notify("OperName");
            }
        }

        /// <summary>
        /// 记录下载数
        /// </summary>
        public int Count { get { lock (Loaders) return Loaders.Count; } }

        /// <summary>
        /// 记录运行数
        /// </summary>
        public int RunCount { get { return Downloaders.Count(x => x.Status == Status.Loading || x.Status == Status.Prepare); } }

        /// <summary>
        /// 所有的记录
        /// </summary>
        public SimpleDownloader[] Downloaders { get { lock (Loaders) return Loaders.ToArray(); } }

        /// <summary>
        /// Holds the timer from the latest Update; the next Update disposes it, so a new message
        /// restarts the display countdown.
        /// </summary>
        private Timer _timer;

        /// <summary>
        /// 速度
        /// </summary>
        public double Rate
        {
            get
            {
                // Only loaders in Loading or Prepare state count, and their rates are added, so
                // rates of 100 and 50 give 150.
                var list = Downloaders.Where(x => x.Status == Status.Loading || x.Status == Status.Prepare).ToList();
                return list.Sum(x => x.Rate);
            }
        }

        public double Progress
        {
            get
            {
                var list = Downloaders.Where(x => x.Status == Status.Loading || x.Status == Status.Prepare).ToList();
                // Average throws on an empty sequence, so 0 is returned when nothing is running.
                // Two loaders at 0.2 and 0.6 give 0.4, which the P format in the status text shows
                // as a percentage.
                if (list.Count <= 0) return 0;
                return list.Average(x => x.ProgressInner);
            }
        }

        #region Command

        public DelegateCommand<object> DoCmd
        {
            get { return _doCmd; }
            set
            {
                if (_doCmd == value) return;
                _doCmd = value;
                Notify("DoCmd");
            }
        }

        private DelegateCommand<object> _doCmd;

        #endregion

        /// <summary>
        /// 当前教材
        /// </summary>
        public BookInfo Book { get; private set; }


        /// <summary>
        /// 下载器
        /// </summary>
        public SimpleDownloader Loader { get; private set; }

        public BookStoreStatus()
        {
            Loaders.Clear();
        }

        public void ShowStatus()
        {
            // The combined line is posted only when at least one loader is in Loading or Prepare
            // state; after that, Update keeps refreshing the same text each second because no
            // action caption is passed.
            if (RunCount > 0)
            {
                if (Downloaders.Any(x => x.Status == Status.Loading || x.Status == Status.Prepare))
                {
                    Invoke(() =>
                    {
                        Update($"{RunCount}本教材正在下载：{Progress:P} 速度：{SimpleDownloader.Convert(Rate)}");
                    }, DispatcherPriority.Normal);
                }
            }
        }

        // Download threads add and remove loaders while the UI thread reads them: every access
        // holds a lock on the list, and enumerations go over the Downloaders copy.
        List<SimpleDownloader> Loaders = new List<SimpleDownloader>();

        public void Add(SimpleDownloader loader)
        {
            lock (Loaders)
            {
                // Null and duplicate loaders are ignored, so Add never subscribes a loader's
                // handlers twice.
                if (loader == null || Loaders.Contains(loader)) return;
                Loaders.Add(loader);
                AddEvent(loader);
            }
            // Visibility is refreshed after the lock is released; SetLoadStatusVis takes its own
            // locked snapshot through Downloaders.
            SetLoadStatusVis();
        }

        public void Remove(SimpleDownloader loader)
        {
            lock (Loaders)
            {
                if (loader == null || !Loaders.Contains(loader)) return;
                // The handlers are detached before the loader leaves the list.
                RemoveEvent(loader);
                Loaders.Remove(loader);
            }
            SetLoadStatusVis();
        }


        private void StatusChanged(Loader loader, Status status)
        {
            if (loader is SimpleDownloader)
            {
                // A loader whose GetLoaderType returns "0" is registered through Add, and Add's
                // duplicate check ignores loaders already in the list.
                if ((loader as SimpleDownloader).GetLoaderType() == "0")
                {
                    Add(loader as SimpleDownloader);
                }
            }
            SetLoadStatusVis();
        }




        private void AddEvent(SimpleDownloader loader)
        {
            loader.StatusChanged += StatusChanged;
            loader.Complete += Complete;
            loader.Error += Error;
        }

        private void RemoveEvent(SimpleDownloader loader)
        {
            loader.Complete -= Complete;
            loader.Error -= Error;
        }

        private void Complete(Loader loader)
        {
            var s = loader as SimpleDownloader;
            if (s == null) return;
            // Book keeps the info of the last loader that completed or failed. Without book info,
            // no message is shown, but the loader is still removed.
            Book = s.GetBookInfo();
            if (Book != null)
            {
                Invoke(() =>
                {
                    Update($"{Book.EbookName}下载完成", "点击引用");
                }, DispatcherPriority.Normal);
            }
            Remove(s);
        }

        private void Error(Loader loader, Exception ex)
        {
            // The failed loader also stays in Loader after it is removed from the list.
            Loader = loader as SimpleDownloader;
            if (Loader == null) return;
            Book = Loader.GetBookInfo();
            if (Book != null)
            {
                Invoke(() =>
                {
                    Update($"{Book.EbookName}下载失败", "点击重试");
                }, DispatcherPriority.Normal);
            }
            Remove(Loader);
        }

        private void Invoke(Action invoke, DispatcherPriority dis = DispatcherPriority.Normal)
        {
            if (invoke == null) return;
            // Dispatcher.Invoke runs the action on the UI thread and blocks the calling download
            // thread until it finishes.
            Application.Current.Dispatcher.Invoke(dis, invoke);
        }

        private void Update(string msg, string oper = null)
        {
            ShowStatusVis = Visibility.Visible;
            if (_timer != null) _timer.Dispose();
            LoaderStatus = msg;
            OperName = oper;
            // The action caption is shown only when the caption text is not blank.
            OperVis = !string.IsNullOrWhiteSpace(oper) ? Visibility.Visible : Visibility.Collapsed;
            // Counts timer ticks; the callback captures it, and each Update starts a new count.
            var i = 0;
            _timer = new Timer(s =>
            {
                i++;
                // The fifth tick, about five seconds after Update, hides the bar, and the timer
                // then disposes itself from inside its own callback.
                if (i > 4)
                {
                    Invoke(() =>
                    {
                        ShowStatusVis = Visibility.Collapsed;
                    });
                    _timer.Dispose();
                }
                else
                {
                    // While a completion or failure message with an action caption is shown, the
                    // text is left alone; otherwise it is rebuilt from the current count, progress
                    // and speed.
                    if (string.IsNullOrWhiteSpace(oper))
                        Invoke(() =>
                        {
                            LoaderStatus = $"{RunCount}本教材正在下载：{Progress:P} 速度：{SimpleDownloader.Convert(Rate)}";
                        });
                }
            }, null, 1000, 1000);
        }

        private void SetLoadStatusVis()
        {
            // Uses the setter so a change notifies bindings; the bar stays visible while any
            // tracked loader reports IsWork.
            LoadStatusVis = Downloaders.Any(x => x.IsWork) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Private pass-through to Add.
        /// </summary>
        private void AddDownLoaderMethod(SimpleDownloader s)
        {
            Add(s);
        }

        /// <summary>
        /// Private pass-through to Remove.
        /// </summary>
        private void DeleteDownLoaderMethod(SimpleDownloader s)
        {
            Remove(s);
        }

        public void Dispose()
        {
        }
    }
}
