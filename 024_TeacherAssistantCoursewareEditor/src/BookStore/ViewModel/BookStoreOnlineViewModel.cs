/*
 * Feeds the online book store view and tracks each listed book's download. The view model loads
 * the online book list into BookStoreOnlineModel items and reports the network state to its
 * control. It assigns itself as the control's DataContext only after the load. Each item finds or
 * lazily creates its downloader through the shared DownloaderManager, keyed by courseware id, user
 * and login platform, and maps the downloader's events onto its Operate state. When a download
 * completes, the book is added to the shelf and the download is reported to the server.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using TeacherAssistant.CoursewareEditor.BookStore.Model;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.DAL.NetModel;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.BookStore.View;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using TeacherAssistant.CoursewareEditor.BookStore.Model.NetDownloader;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Data;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Common;

namespace TeacherAssistant.CoursewareEditor.BookStore.ViewModel
{
    class BookStoreOnlineViewModel : ObservableObject
    {
        /// <summary>
        /// The control whose Status shows the network result and whose DataContext InitData sets.
        /// </summary>
        private BookStoreOnLineControl _control;
        private ObservableCollection<BookStoreOnlineModel> _bookInfoOnLines = new ObservableCollection<BookStoreOnlineModel>();

        public BookStoreOnlineViewModel(BookStoreOnLineControl control)
        {
            _control = control;
            InitData();
            InitDoalder();
        }

        public ObservableCollection<BookStoreOnlineModel> BookInfoOnLines
        {
            get { return _bookInfoOnLines; }
            set
            {
                _bookInfoOnLines = value;
                Notify("BookInfoOnLines");
            }
        }

        #region 方法

        /// <summary>
        /// Clears the list first. On success every online book is wrapped and the status set to
        /// Normal. A failed request sets ServerError, and being offline sets NetError. In each case
        /// DataContext is assigned after the status.
        /// </summary>
        public void InitData()
        {
            _bookInfoOnLines.Clear();
            if (IsNetWorking.IsConectNet)
            {
                ModelFactory<BookStoreXmlModel>.GetModelx(null, new Action<BookStoreXmlModel, Exception>(
                    (m, e) =>
                    {
                        if (e == null)
                        {
                            SetStatus(BookStoreOnLineControl.NetServiceEnum.Normal);
                            for (int i = 0, j = m.EbookModels.Count; i < j; i++)
                            {
                                _bookInfoOnLines.Add(new BookStoreOnlineModel(m.EbookModels[i], LoaderFrom.BookStoer));
                            }
                        }
                        else
                        {
                            SetStatus(BookStoreOnLineControl.NetServiceEnum.ServerError);
                        }
                        _control.DataContext = this;
                    }), isAsy: false);
            }
            else
            {
                SetStatus(BookStoreOnLineControl.NetServiceEnum.NetError);
                _control.DataContext = this;
            }
        } 
        /// <summary>
        /// Removing the handler before adding it keeps one subscription per instance.
        /// </summary>
        private void InitDoalder()
        {
            DownloaderManager.Instance.AddDownLoader -= AddDownLoader;
            DownloaderManager.Instance.AddDownLoader += new Action<SimpleDownloader>(AddDownLoader); 
        }

        /// <summary>
        /// Lets the matching item hook onto a downloader that was started elsewhere. Downloads for
        /// books not in the list are ignored.
        /// </summary>
        private void AddDownLoader(SimpleDownloader loader)
        {
            LoaderFrom from = loader.GetLoaderFrom();
            var model = BookInfoOnLines.FirstOrDefault(x => x.CourseWareId == loader.Pkid);
            if (model != null)
            {
                model.Update();
            }
        }

        /// <summary>
        /// Puts a book back to the not-downloaded state, with zero progress and an empty message.
        /// Unknown ids are ignored.
        /// </summary>
        public void DeleteBook(string coursewareid)
        {
            var book = BookInfoOnLines.FirstOrDefault(x => x.CourseWareId == coursewareid);
            if (book != null)
            {
                book.UpdateOperate(OnLineOperateEnum.Normal, 0, "");
            }
        }

        public void SetStatus(BookStoreOnLineControl.NetServiceEnum status)
        {
            if (_control != null)
            {
                _control.Status = status;
            }
        }
        #endregion
    }

    /// <summary>
    /// An online book plus its download state. _isInitLoader marks that this item has already
    /// created or hooked a downloader. It is cleared on finish or cancel, so the next read of
    /// DownLoader may start a new download.
    /// </summary>
    public class BookStoreOnlineModel : BookInfoOnLine
    {
        private const string WaitMsg = "等待下载";
        private bool _isInitLoader;
        private readonly LoaderFrom _from;
        private System.Windows.Visibility _isNewVisibility;

        public System.Windows.Visibility IsNewVisibility
        {
            get
            {
                return this._isNewVisibility;
            }

            set
            {
                if (_isNewVisibility != value)
                {
                    _isNewVisibility = value;
                    this.Notify("IsNewVisibility");
                }
            }
        }

        public BookStoreOnlineModel(EbookModel ebook, LoaderFrom from = LoaderFrom.BookStoer)
            : base(ebook)
        {
            // Picks up a download already held for this user and platform. A paused loader shows
            // Pause, otherwise an error shows Error, otherwise Loading, along with its current
            // progress.
            this.IsNewVisibility = BookTipInfo.Instance.IsNewTipShow(ebook.CourseWareId) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            _from = from;
            var loader = DownloaderManager.Instance.GetSimpleDownloader(CourseWareId, CoursewareEditorApp.ShowUser.UserID, CoursewareEditorApp.ShowUser.Platform.LoginPlatformID);
            if (loader != null)
            {
                _isInitLoader = true;
                Operate.Operate = loader.IsPause ? OnLineOperateEnum.Pause : (loader.IsErorr ? OnLineOperateEnum.Error : OnLineOperateEnum.Loading);
                Operate.Percentage = loader.ProgressInner;
                InitLoader(loader);
            }
        }

        /// <summary>
        /// Built only from the application base directory and fileName. DownLoader passes the
        /// courseware id as fileName, so the file is placed in CourseCategories under the base
        /// directory and named by that id.
        /// </summary>
        private string GetPath(string url, string fileName)
        {
            return string.Format(@"{0}\CourseCategories\{1}", AppDomain.CurrentDomain.BaseDirectory, fileName);
        }

        /// <summary>
        /// Reports the download to the server for this book and user, with no callback and isAsy
        /// set to false.
        /// </summary>
        private void AddCount()
        {
            ModelFactory<AddDownloadCollectInfoXmlModel>.GetModel(new { resId = CourseWareId, userId = CoursewareEditorApp.ShowUser.UserID, downloadSource = 2, resType = 3 }, (Action<AddDownloadCollectInfoXmlModel>)null, isAsy: false);
        }

        #region 属性
        /// <summary>
        /// Reading this property can start a download. If the manager has no loader for this book
        /// and none was created yet, it adds one for Operate.Url, shows the wait message and hooks
        /// the events. Once _isInitLoader is set and the manager holds none, it returns null
        /// instead of creating another.
        /// </summary>
        public SimpleDownloader DownLoader
        {
            get
            {
                var loader = DownloaderManager.Instance.GetSimpleDownloader(this.CourseWareId, CoursewareEditorApp.ShowUser.UserID, CoursewareEditorApp.ShowUser.Platform.LoginPlatformID);
                if (loader == null && !_isInitLoader)
                {
                    _isInitLoader = true;
                    loader = DownloaderManager.Instance.AddDownloader(CourseWareId, Operate.Url, GetPath(Operate.Url, CourseWareId), CoursewareEditorApp.ShowUser.UserID, LoaderFromExtent.Props(_from, CourseWareId, CourseWareName));
                    Operate.Speed = WaitMsg;
                    InitLoader(loader);
                }
                return loader;
            }
        }
        #endregion

        #region Doalder
        /// <summary>
        /// Handlers are removed before being added, so repeated calls for the same loader never
        /// fire them twice.
        /// </summary>
        private void InitLoader(SimpleDownloader loader)
        {
            if (loader != null)
            {
                loader.FrequencyInfo -= loader_FrequencyInfo;
                loader.StatusChanged -= this.loader_StatusChanged;
                loader.Complete -= this.loader_Complete;

                loader.FrequencyInfo += loader_FrequencyInfo;
                loader.StatusChanged += this.loader_StatusChanged;
                loader.Complete += this.loader_Complete;
            }
        }

        /// <summary>
        /// Looks the loader up again and does nothing if the manager no longer holds it. Otherwise
        /// it records the local file, adds the book and its chapter, and detaches from Complete so
        /// this runs once. It then marks the book loaded and reports the download.
        /// </summary>
        private void loader_Complete(Loader obj)
        {
            var loader = DownloaderManager.Instance.GetSimpleDownloader(CourseWareId, CoursewareEditorApp.ShowUser.UserID, CoursewareEditorApp.ShowUser.Platform.LoginPlatformID);
            if (loader != null)
            {
                Operate.SavePath = loader.LocalFile;
                BookShelfManage.Instance.AddBook(this);
                ChapterManage.Instance.AddChapter(GradeId, VersionId, Subjectid, false);
                loader.Complete -= loader_Complete;

                UpdateOperate(OnLineOperateEnum.Loaded, 0);
                AddCount();
            }
        }

        /// <summary>
        /// Switches on loader.Status rather than on the status argument. Prepare and WaitForLoading
        /// show as Loading with the wait message. Finish and Cancel clear _isInitLoader. After
        /// Cancel the book returns to Normal only when ResetTemplet returns true, and otherwise it
        /// stays Loaded.
        /// </summary>
        private void loader_StatusChanged(Loader loader, Status status)
        {
            if (loader != null)
            {
                switch (loader.Status)
                {
                    case Status.Pause:
                        UpdateOperate(OnLineOperateEnum.Pause, Operate.Percentage);
                        break;
                    case Status.Loading:
                        UpdateOperate(OnLineOperateEnum.Loading, Operate.Percentage);
                        break;
                    case Status.Prepare:
                    case Status.WaitForLoading:
                        UpdateOperate(OnLineOperateEnum.Loading, Operate.Percentage, WaitMsg);
                        break;
                    case Status.Error:
                        UpdateOperate(OnLineOperateEnum.Error, 0);
                        break;
                    case Status.Finish:
                        _isInitLoader = false;
                        UpdateOperate(OnLineOperateEnum.Loaded, 0);
                        BookShelfManage.Instance.CompliteTemplet(CourseWareId);
                        break;
                    case Status.Cancle:
                        _isInitLoader = false;
                        UpdateOperate(BookShelfManage.Instance.ResetTemplet(CourseWareId) ? OnLineOperateEnum.Normal : OnLineOperateEnum.Loaded, 0);
                        break;
                    default:
                        UpdateOperate(OnLineOperateEnum.Normal, 0);
                        break;
                }
            }
        }

        /// <summary>
        /// Copies the progress value and speed text from the loader into Operate.
        /// </summary>
        private void loader_FrequencyInfo(double pc, string sp)
        {
            this.Operate.Percentage = pc;
            this.Operate.Speed = sp;
        }

        /// <summary>
        /// Runs when the manager adds a downloader for this book. If this item had not hooked a
        /// loader yet, it syncs the shown state from the loader's current status and subscribes to
        /// its events. An item that already hooked one is left unchanged.
        /// </summary>
        public void Update()
        {
            var loader = DownloaderManager.Instance.GetSimpleDownloader(CourseWareId, CoursewareEditorApp.ShowUser.UserID, CoursewareEditorApp.ShowUser.Platform.LoginPlatformID);
            if (!_isInitLoader)
            {
                _isInitLoader = true;
                loader_StatusChanged(loader, loader.Status);
                InitLoader(loader);
            }
        } 
        #endregion
    }
}
