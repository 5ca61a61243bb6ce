using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Model;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.VideModel;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.View
{
    /// <summary>
    /// The book center window; it shows a network textbook page by page (ReferenceViewModel).
    /// </summary>
    public partial class BookCenterWindow : Window
    {
        private readonly BookCenterViewModel _viewModel;
        private readonly string _chapterId;

        public BookCenterWindow(UserInfo user, string bookid = null, string chapterid = null)
        {
            InitializeComponent();
            _chapterId = chapterid;
            _viewModel = new BookCenterViewModel(user);
            _viewModel.Reference.bookwin = this;
            _viewModel.Reference.BookBasePath = RootPathConfig.EditorRootPath;
            _viewModel.Reference.imageContent = imageContent;
            _viewModel.Reference._currentScreenShot = ScreenShot;
            DataContext = _viewModel;
            Closed += (s, e) => _viewModel.Reference.Dispose();
        }

        /// <summary>
        /// Loads the catalog of the book and shows its first page (or the chapter's page).
        /// </summary>
        public void ShowReferenceWithBookid(string bookid, string userid, Dispatcher dispatcher = null)
        {
            _viewModel.Reference.CurrentDispatcher = dispatcher ?? Dispatcher;
            _viewModel.Reference.ShowBookCatalogFromNetwork(bookid, _chapterId, userid, dispatcher ?? Dispatcher);
        }

        /// <summary>
        /// What "add pages" does: addSomePage gets the view state and the page run ("start-end"),
        /// bookLoaded the folder and page count, then the pages are downloaded into
        /// referencePath\&lt;gid&gt; and pagesDownloaded is told whether that worked.
        /// </summary>
        public void SetAddSomePage(
            Action<Dictionary<string, Thread>, Dictionary<string, bool>, string, bool, bool, bool, double, double, double, string, string, string, string, string> addSomePage,
            Action<string, bool, bool, bool, double, double, double, int, int, bool> pagesDownloaded,
            Action<string, int> bookLoaded,
            string referencePath,
            string bookBasePath,
            bool isPPTCourse)
        {
            ReferenceViewModel vm = _viewModel.Reference;
            vm.BookBasePath = bookBasePath;
            vm.IsPPTCourseCall = isPPTCourse;
            vm.AddSomePageCommand = new DelegateCommand<string>(pageStartEnd =>
            {
                string[] range = pageStartEnd.Split('-');
                int start = int.Parse(range[0]);
                int end = int.Parse(range[1]);
                string gid;
                string dir = vm.GetReferenceMaterialPath(referencePath, out gid);
                bool w = vm.IsWidthAuto, h = vm.IsHeightAuto, wh = vm.IsWidthHeightAuto;
                double x = vm.X, y = vm.Y, scale = vm.ScalnXY;
                vm.DownloadPageImageThreadsFlagDic[gid] = true;
                addSomePage(vm.DownloadPageImageThreadsDic, vm.DownloadPageImageThreadsFlagDic, gid, w, h, wh, x, y, scale,
                    vm.userid, vm.bookid, vm.UrlHead, pageStartEnd, vm.BookBasePath);
                bookLoaded(dir, end - start + 1);
                var thread = new Thread(() =>
                {
                    bool success = vm.DownloadAndCopyPageImage(start, end, dir, gid);
                    pagesDownloaded(dir, w, h, wh, x, y, scale, start, end, success);
                }) { IsBackground = true };
                vm.DownloadPageImageThreadsDic[gid] = thread;
                thread.Start();
            });
        }

        private void AddCurrentPage_Click(object sender, RoutedEventArgs e)
        {
            ReferenceViewModel vm = _viewModel.Reference;
            if (vm.AddSomePageCommand != null && vm.SelectGoPageNo != null)
            {
                vm.AddSomePageCommand.Execute(vm.SelectGoPageNo.ShowNo + "-" + vm.SelectGoPageNo.ShowNo);
            }
        }

        /// <summary>
        /// Called with the file of each region the user captures.
        /// </summary>
        public void SetSreenCaputre(Action<string> onCaputre)
        {
            _viewModel.Reference.OnSreenCaputre += onCaputre;
        }
    }
}
