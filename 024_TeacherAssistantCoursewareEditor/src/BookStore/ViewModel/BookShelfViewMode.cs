/*
 * Keeps the bookshelf list of downloaded books in step with the downloader manager, and flags
 * books whose online copy is newer. The constructor first fills a map of online update info keyed
 * by courseware id. It then loads the shelf and subscribes to the manager's add, delete and
 * complete events. Group renumbers the entries, sets each update flag, attaches downloaders to
 * outdated books and groups the default collection view by Index. IsUpdate and SetInfo both read
 * the map, so it has to be filled before the shelf is grouped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TeacherAssistant.CoursewareEditor.DAL.NetModel;
using TeacherAssistant.CoursewareEditor.BookStore.Model.NetDownloader;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Data;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Common;
using TeacherAssistant.CoursewareEditor.BookStore.Model;
using System.Collections.ObjectModel;
using TeacherAssistant.CoursewareEditor.BookStore.View;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows;
using System.Windows.Data;

namespace TeacherAssistant.CoursewareEditor.BookStore.ViewModel
{
    class BookShelfViewMode : ObservableObject
    {
        #region 变量属性
        /// <summary>
        /// 是否显示，有书籍时显示
        /// </summary>
        private Visibility _Vis;
        /// <summary>
        /// Update replaces this collection whole, while CompleteDownLoader edits it in place on the
        /// dispatcher thread.
        /// </summary>
        private ObservableCollection<BookInfoOnShelf> _bookInfoOnShekfs = new ObservableCollection<BookInfoOnShelf>(); 
        #endregion
        /// <summary>
        /// Online update info keyed by CourseWareId. When the online list repeats an id, the first
        /// entry is kept. The map stays empty when offline, and then IsUpdate is false for every
        /// book.
        /// </summary>
        private Dictionary<string, UpdateInfo> _dic = new Dictionary<string, UpdateInfo>();
        /// <summary>
        /// GetUpdateDic runs first so that the Group call inside Update already sees the online
        /// update times.
        /// </summary>
        public BookShelfViewMode()
        {
            GetUpdateDic();
            Update();
            InitDoalder();
        }

        /// <summary>
        /// Reloads the whole shelf from BookShelfManage and regroups it.
        /// </summary>
        public void Update()
        {
            BookInfoOnShekfs = BookShelfManage.Instance.GetBookInfoOnShelves();
            Group();
        }

        #region Doalder
        /// <summary>
        /// Removing each handler before adding it keeps this instance subscribed only once, even if
        /// the method runs again.
        /// </summary>
        private void InitDoalder()
        {
            DownloaderManager.Instance.AddDownLoader -= AddDownLoader;
            DownloaderManager.Instance.AddDownLoader += new Action<SimpleDownloader>(AddDownLoader);
            DownloaderManager.Instance.DeleteDownLoader -= DeleteDownLoader;
            DownloaderManager.Instance.DeleteDownLoader += new Action<SimpleDownloader>(DeleteDownLoader);
            DownloaderManager.Instance.CompleteDownLoader -= CompleteDownLoader;
            DownloaderManager.Instance.CompleteDownLoader += new Action<SimpleDownloader>(CompleteDownLoader);
        }

        /// <summary>
        /// Dispatcher.Invoke waits until the action has run on the UI thread, so the bound
        /// collection is only changed on that thread.
        /// </summary>
        private void DispatcherInvoke(Action func)
        {
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(func));
        }

        /// <summary>
        /// Swaps the shelf entry for the finished book with a fresh copy from BookShelfManage, or
        /// appends it if the book was not listed yet. Nothing changes when BookShelfManage has no
        /// entry for that id.
        /// </summary>
        private void CompleteDownLoader(SimpleDownloader loader)
        {
            DispatcherInvoke(
                new System.Action(
                    delegate()
                    {
                        var book = BookInfoOnShekfs.FirstOrDefault(x => x.CourseWareId == loader.Pkid);
                        var tem = BookShelfManage.Instance.GetBookInfoOnShelf(loader.Pkid);
                        if (tem != null)
                        {
                            // Index falls back to 1 for a new book, but Group below renumbers
                            // every entry by its position. A book appended after three others
                            // therefore ends with Index 4.
                            int index = 1;
                            if (book != null)
                            {
                                index = book.Index;
                                BookInfoOnShekfs.Remove(book);
                            }
                            tem.Index = index;
                            BookInfoOnShekfs.Add(tem);
                            Notify("BookInfoOnShekfs");
                            this.Group();
                        }
                    })
                );
        }

        /// <summary>
        /// A deleted download can change which books are on the shelf, so the list is rebuilt
        /// rather than patched.
        /// </summary>
        private void DeleteDownLoader(SimpleDownloader loader)
        {
            this.Update();
        } 
        #endregion

        #region 属性
        public Visibility Vis
        {
            get { return _Vis; }
            set
            {
                // Skips the change notification when Group sets the same value again.
                if (_Vis == value)
                {
                return;
                }
                _Vis = value;
                Notify("Vis");
            }
        }

        public ObservableCollection<BookInfoOnShelf> BookInfoOnShekfs
        {
            get { return _bookInfoOnShekfs; }
            set
            {
                _bookInfoOnShekfs = value;
                Notify("BookInfoOnShekfs");
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// Must run after any change to the collection. Positions become 1-based Index values, so
        /// three books get 1, 2 and 3 in list order. The grouping is then rebuilt, with
        /// GroupConverter mapping Index to a group key.
        /// </summary>
        public void Group()
        {
            Vis = this.BookInfoOnShekfs.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            for (int i = 0, j = this.BookInfoOnShekfs.Count; i < j; i++)
            {
                BookInfoOnShekfs[i].Index = i + 1;
                BookInfoOnShekfs[i].IsUpdateVis = this.IsUpdate(this.BookInfoOnShekfs[i]) ? Visibility.Visible : Visibility.Collapsed;
                SetInfo(BookInfoOnShekfs[i]);
            }
            ICollectionView view = System.Windows.Data.CollectionViewSource.GetDefaultView(BookInfoOnShekfs);
            // Clearing first stops another grouping level being stacked on each call.
            view.GroupDescriptions.Clear();
            view.GroupDescriptions.Add(new PropertyGroupDescription("Index", new GroupConverter()));
        }

        /// <summary>
        /// Rebuilds the map from the online book list. For each shelf book already loaded that is
        /// outdated, it shows the update flag, prepares a downloader on the online file URL, and
        /// loads the online cover if no image is set.
        /// </summary>
        private void GetUpdateDic()
        {
            _dic.Clear();
            if (IsNetWorking.IsConectNet)
            {
                ModelFactory<BookStoreXmlModel>.GetModelx(null, new Action<BookStoreXmlModel, Exception>(
                (m, e) =>
                {
                    if (e == null)
                    {
                        m.EbookModels.ForEach(
                            x =>
                            {
                                if (!_dic.ContainsKey(x.CourseWareId))
                                {
                                    _dic.Add(x.CourseWareId, new UpdateInfo()
                                    {
                                        Pkid = x.CourseWareId,
                                        UpdateTime = x.UpdateTime,
                                        Url = x.FileSavePath,
                                        ImageUrl = x.FirstPageUrl
                                    });
                                }
                            });
                        for (int i = 0, j = BookInfoOnShekfs.Count; i < j; i++)
                        {
                            var tem = BookInfoOnShekfs[i];
                            if (this.IsUpdate(tem))
                            {
                                BookInfoOnShekfs[i].IsUpdateVis = Visibility.Visible;
                                UpdateInfo info;
                                if (_dic.TryGetValue(tem.CourseWareId, out info) && info != null)
                                {
                                    tem.InitDownLoader(info.Url);
                                    tem.ImageUrl = info.ImageUrl;
                                    if (tem.Image == null)
                                    {
                                        tem.Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(info.ImageUrl));
                                    }

                                }
                            }
                        }
                    }
                }), isAsy: false);
            }
        }

        /// <summary>
        /// True only when the shelf copy has a real UpdateTime (not DateTime.MinValue), the map
        /// holds the book and the online time is strictly later. Equal times give false.
        /// </summary>
        private bool IsUpdate(BookInfoOnShelf bios)
        {
            UpdateInfo info;
            return bios != null && bios.UpdateTime != DateTime.MinValue && _dic.TryGetValue(bios.CourseWareId, out info) && info != null && info.UpdateTime > bios.UpdateTime;
        }

        /// <summary>
        /// Hands a newly added downloader to the matching shelf entry. Downloads for books not on
        /// the shelf are ignored.
        /// </summary>
        private void AddDownLoader(SimpleDownloader downloader)
        {
            LoaderFrom loaderFrom = downloader.GetLoaderFrom();
            var bios = BookInfoOnShekfs.FirstOrDefault(x => x.CourseWareId == downloader.Pkid);
            if (bios != null)
            {
                bios.InitDownLoader(downloader);
            }
        }

        /// <summary>
        /// Acts only on books Group flagged as outdated. It copies the online cover URL and loads
        /// the cover if none is set. It then reuses a downloader held for the current user and
        /// login platform, or otherwise prepares one on the online file URL.
        /// </summary>
        private void SetInfo(BookInfoOnShelf bios)
        {
            UpdateInfo info;
            if (bios.IsUpdateVis == Visibility.Visible && _dic.TryGetValue(bios.CourseWareId, out info) && info != null)
            {
                bios.ImageUrl = info.ImageUrl;
                if (bios.Image == null)
                {
                    bios.Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(info.ImageUrl));
                }
                SimpleDownloader loader = DownloaderManager.Instance.GetSimpleDownloader(bios.CourseWareId, CoursewareEditorApp.ShowUser.UserID, CoursewareEditorApp.ShowUser.Platform.LoginPlatformID);
                if (loader == null)
                {
                    bios.InitDownLoader(info.Url);
                }
                else
                {
                    bios.InitDownLoader(loader);
                }
            }
        }
        #endregion

        /// <summary>
        /// Online state of one book: its id, file URL, cover URL and last update time.
        /// </summary>
        class UpdateInfo
        {
            public string Pkid { get; set; }
            public string Url { get; set; }
            public string ImageUrl { get; set; }
            public DateTime UpdateTime { get; set; }
        }
    }
}
