using System;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Quanevel.Common.ManageMyResource;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Model;

namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.View
{
    /// <summary>
    /// The shelf and the store the main window shows in its book window (BookShelfTitle switches
    /// them): the shelf lists the user's books (BOOKINFO), the store is this window's network
    /// reader; BOOKSHELFCONFIG keeps when the store was last looked at.
    /// </summary>
    public partial class BookCenterWindow
    {
        private UserControl bookShelf;
        private UserControl bookStore;
        private bool isInBookShelf;
        private bool isNewBookUpdate;
        private static bool tablesReady;

        /// <summary>
        /// Creates the shelf's tables in the local store when missing.
        /// </summary>
        private static void EnsureTables()
        {
            if (tablesReady) return;
            OrmSys.OrmSynchronize<BookShelf>();
            OrmSys.OrmSynchronize<BookShelfConfig>();
            tablesReady = true;
        }

        /// <summary>
        /// The user's books, newest viewed first; a double click opens one in the reader.
        /// </summary>
        public object GetBookShelf()
        {
            if (bookShelf == null)
            {
                var list = new ListBox { DisplayMemberPath = "EbookName" };
                list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Reference.Books"));
                list.MouseDoubleClick += (s, e) =>
                {
                    var book = list.SelectedItem as BookShelf;
                    if (book == null) return;
                    ShowReferenceWithBookid(book.EbookId, _viewModel.User.UserId);
                    Show();
                };
                bookShelf = new UserControl { Content = list };
            }
            EnsureTables();
            _viewModel.Reference.Books = new ObservableCollection<BookShelf>(OrmSys.Serialize<BookShelf>(SqlLiteHelper.ExecuteDataTable(
                "SELECT * FROM BOOKINFO WHERE CREATORUSERID=@userId AND LOGINPLATFORMCODE=@platform ORDER BY VIEWDATE DESC",
                new SQLiteParameter("@userId", _viewModel.User.UserId), new SQLiteParameter("@platform", _viewModel.User.PlatformCode))));
            isInBookShelf = true;
            return bookShelf;
        }

        /// <summary>
        /// The store: this window's network reader, shown in the main window's book window.
        /// </summary>
        public object GetBookStore()
        {
            if (bookStore == null)
            {
                var reader = Content;
                Content = null;
                bookStore = new UserControl { Content = reader };
            }
            isInBookShelf = false;
            return bookStore;
        }

        public bool CheckIsInBookShelf()
        {
            return isInBookShelf;
        }

        public void SetShelfAndStoreIsClose()
        {
            isInBookShelf = false;
        }

        /// <summary>
        /// True when a book on the user's shelf was never opened.
        /// </summary>
        public bool CheckHasNoReadBook(string userId, string loginPlatformCode)
        {
            EnsureTables();
            var table = SqlLiteHelper.ExecuteDataTable(
                "SELECT COUNT(*) FROM BOOKINFO WHERE CREATORUSERID=@userId AND LOGINPLATFORMCODE=@platform AND VIEWDATE IS NULL",
                new SQLiteParameter("@userId", userId), new SQLiteParameter("@platform", loginPlatformCode));
            return Convert.ToInt32(table.Rows[0][0]) > 0;
        }

        /// <summary>
        /// Calls newBookUpdate when the store marked an update of the shelf's books since
        /// lastCheckTime (SetIsNewBookUpdate).
        /// </summary>
        public void CheckIsNewBookUpdate(string lastCheckTime, Action newBookUpdate)
        {
            if (isNewBookUpdate && newBookUpdate != null) newBookUpdate();
        }

        public void SetIsNewBookUpdate(bool value)
        {
            isNewBookUpdate = value;
        }

        /// <summary>
        /// Notes now as the time the user last looked at the store (BOOKSHELFCONFIG).
        /// </summary>
        public void SetLastCheckUpdateTime()
        {
            EnsureTables();
            var config = OrmSys.Serialize<BookShelfConfig>(SqlLiteHelper.ExecuteDataTable(
                "SELECT * FROM BOOKSHELFCONFIG WHERE USERID=@userId AND LOGINPLATFORMCODE=@platform",
                new SQLiteParameter("@userId", _viewModel.User.UserId), new SQLiteParameter("@platform", _viewModel.User.PlatformCode))).FirstOrDefault();
            if (config == null)
            {
                OrmSys.Add(new BookShelfConfig { UserId = _viewModel.User.UserId, LoginPlatformCode = _viewModel.User.PlatformCode, LastUpdateBookStoreTime = DateTime.Now });
                return;
            }
            SqlLiteHelper.ExecuteNonQuery(
                "UPDATE BOOKSHELFCONFIG SET LASTUPDATEBOOKSTORETIME=@time WHERE USERID=@userId AND LOGINPLATFORMCODE=@platform",
                new SQLiteParameter("@time", DateTime.Now), new SQLiteParameter("@userId", _viewModel.User.UserId), new SQLiteParameter("@platform", _viewModel.User.PlatformCode));
        }

        /// <summary>
        /// Lets go of the shelf and store views and closes the book center.
        /// </summary>
        public void BookCenterDispose()
        {
            bookShelf = null;
            bookStore = null;
            Dispose();
        }
    }
}
