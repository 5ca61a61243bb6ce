/*
 * Keeps the display state of one shelf entry and links it to a shared download for that
 * courseware. InitDownLoader(string) looks up an existing downloader, or UpdateJiaoCaiCommand
 * creates one. Both paths end in InitDownLoader(SimpleDownloader), which copies the downloader's
 * progress and pause state and subscribes to its events. From then on, progress ticks and status
 * changes drive Progress, IsPause, IsLoading and IsUpdateVis, and each setter raises Notify so the
 * view refreshes.
 */
using System;
using System.Windows.Media.Imaging;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows;
using TeacherAssistant.CoursewareEditor.BookStore.Model.NetDownloader;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Data;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Common;
using TeacherAssistant.CoursewareEditor.View;

namespace TeacherAssistant.CoursewareEditor.BookStore.Model
{
    class BookInfoOnShelf : ObservableObject
    {
        public string CourseWareId { get; set; }

        BitmapImage _image;
        public BitmapImage Image
        {
            get
            {
                return _image;
            }
            set
            {
                _image = value;
                Notify("Image");
            }
        }

        public string CourseWareName { get; set; }

        public string Path { get; set; }

        public int GrateId { get; set; }

        public int VersionId { get; set; }

        public string Subjectid { get; set; }

        public int Index { get; set; }

        Visibility _isNewVis;
        public Visibility IsNewCheckVis
        {
            get
            {
                return _isNewVis;
            }
            set
            {
                if (_isNewVis == value)
                {
                    return;
                }
                _isNewVis = value;
                Notify("IsNewCheckVis");
            }
        }

        public DateTime UpdateTime { get; set; }

        public string Url { get; set; }

        public string ImageUrl { get; set; }

        /// <summary>
        /// Starts true, so an entry that is not bound to a downloader reads as paused.
        /// </summary>
        private bool _IsPause = true;
        /// <summary>
        /// Starts hidden. Only the default branch of the status handler shows it.
        /// </summary>
        private Visibility _IsUpdateVis = Visibility.Collapsed;

        public Visibility IsUpdateVis
        {
            get
            {
                return _IsUpdateVis;
            }
            set
            {
                if (_IsUpdateVis == value)
                {
                    return;
                }
                _IsUpdateVis = value;
                Notify("IsUpdateVis");
            }
        }

        private bool _IsLoading;
        public bool IsLoading
        {
            get
            {
                return _IsLoading;
            }
            set
            {
                if (_IsLoading != value)
                {
                    _IsLoading = value;
                    Notify("IsLoading");
                }
            }
        }

        public bool IsPause
        {
            get
            {
                return _IsPause;
            }
            set
            {
                if (_IsPause != value)
                {
                    _IsPause = value;
                    Notify("IsPause");
                }
            }
        }

        int _Progress;
        public int Progress
        {
            get
            {
                return _Progress;
            }
            set
            {
                if (_Progress == value)
                {
                    return;
                }
                _Progress = value;
                Notify("Progress");
            }
        }

        /// <summary>
        /// Stays null until a downloader is bound. The command uses this null check to decide
        /// whether to create one.
        /// </summary>
        SimpleDownloader _dl;

        public DelegateCommand<object> UpdateJiaoCaiCommand { get; set; }


        /// <summary>
        /// 获取更新，若下载器存在，则直接绑定之
        /// </summary>
        /// <param name="url"></param>
        public void InitDownLoader(string url)
        {
            // Url is stored even when no downloader is found, so the command can start a download
            // from it later.
            Url = url;
            // The lookup is keyed by courseware id, user id and login platform id. A null result
            // leaves the entry unbound.
            SimpleDownloader sdl = DownloaderManager.Instance.GetSimpleDownloader(CourseWareId, CoursewareEditorApp.ShowUser.UserID, CoursewareEditorApp.ShowUser.Platform.LoginPlatformID);
            if (sdl != null)
            {
                InitDownLoader(sdl);
            }
        }

        /// <summary>
        /// 绑定下载器
        /// </summary>
        /// <param name="sdl"></param>
        public void InitDownLoader(SimpleDownloader sdl)
        {
            // A Url that is already set is kept. The downloader's own Url is used only when Url is
            // empty or whitespace.
            if (string.IsNullOrWhiteSpace(Url))
            {
                Url = sdl.Url;
            }
            _dl = sdl;
            // ProgressInner is a fraction that is scaled to a percent and truncated; for example,
            // 0.456 gives 45.
            Progress = (int)(_dl.ProgressInner * 100);
            IsPause = _dl.IsPause;
            // Set to true on binding whatever state the downloader is in.
            IsLoading = true;
            _dl.FrequencyInfo += _dl_FrequencyInfo;
            _dl.StatusChanged += _dl_StatusChanged;
        }

        ~BookInfoOnShelf()
        {
            if (_dl != null)
            {
                _dl.FrequencyInfo -= _dl_FrequencyInfo;
                _dl.StatusChanged -= _dl_StatusChanged;
            }
        }

        void _dl_FrequencyInfo(double progress, string speed)
        {
            // Uses the same scaling as binding: 0.999 becomes 99, so 100 appears only at exactly
            // 1.0.
            Progress = (int)(progress * 100);
        }

        void _dl_StatusChanged(Loader loader, Status status)
        {
            // Pause keeps IsLoading true. Prepare, Loading and WaitForLoading all count as
            // running.
            switch (status)
            {
                case Status.Pause:
                    {
                        IsPause = true;
                        IsLoading = true;
                        break;
                    }
                case Status.Prepare:
                case Status.Loading:
                case Status.WaitForLoading:
                    {
                        IsPause = false;
                        IsLoading = true;
                        break;
                    }
                case Status.Finish:
                    {
                        // BookShelfManage is told to complete this courseware before the update
                        // indicator is hidden.
                        BookShelfManage.Instance.CompliteTemplet(CourseWareId);

                        IsUpdateVis = Visibility.Collapsed;
                        break;
                    }
                case Status.Cancle:
                    {

                        IsUpdateVis = Visibility.Collapsed;
                        break;
                    }
                // Error changes no property, so the entry keeps the state set by the previous
                // status.
                case Status.Error:
                    {
                        break;
                    }
                // Any status not named above shows the update indicator and clears IsLoading.
                default:
                    {
                        IsUpdateVis = Visibility.Visible;
                        IsLoading = false;
                        break;
                    }
            }
        }

        public BookInfoOnShelf()
        {
            UpdateJiaoCaiCommand = new DelegateCommand<object>(
                o =>
                {
                    // Only an unbound entry saves the templet and creates a downloader. An entry
                    // that is already bound goes straight to ToStart.
                    if (_dl == null)
                    {
                        try
                        {
                            BookShelfManage.Instance.SaveTemplet(CourseWareId);
                        }
                        catch
                        {
                            // If SaveTemplet throws, a dialog is shown and the command stops
                            // before any downloader is created.
                            DialogShow.Show("删除出现异常", "正在使用教材，请先关闭在操作", false, null);
                            return;

                        }
                        // ImageUrl must be a valid absolute URI here, or the Uri constructor
                        // throws.
                        Image = new BitmapImage(new Uri(ImageUrl));
                        // The new downloader gets the path from GetPath, the current user, a
                        // BookStoer origin, and 3 and false as its remaining arguments.
                        var sdl = DownloaderManager.Instance.AddDownloader(CourseWareId, Url, GetPath(Url, CourseWareId), CoursewareEditorApp.ShowUser.UserID, LoaderFromExtent.Props(LoaderFrom.BookStoer, CourseWareId, CourseWareName), 3, false);

                        InitDownLoader(sdl);
                    }

                    ///调用继续下载方法
                    if (_dl != null)
                    {
                        // ToStart runs both for a newly created downloader and to resume one that
                        // is already bound.
                        _dl.ToStart();
                    }
                }
            );
        }

        string GetPath(string url, string fileName)
        {
            // Builds BaseDirectory\CourseCategories\<fileName>; for example, id "abc" gives
            // ...\CourseCategories\abc.
            return string.Format("{0}\\CourseCategories\\{1}", AppDomain.CurrentDomain.BaseDirectory, fileName);
        }
    }
}
