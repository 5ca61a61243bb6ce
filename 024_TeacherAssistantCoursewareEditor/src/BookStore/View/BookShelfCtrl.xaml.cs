/*
 * Code-behind for a bookshelf list that opens and deletes shelf books through routed commands and
 * left double-clicks. Both command handlers take the book from the command parameter or, failing
 * that, from the list's selected item, and log a different operation code for each path. Opening
 * marks the book as checked, asks the shelf manager whether to stop, and then shows a PDF reader
 * dialog. Deleting asks for confirmation, removes the file first, then the list entry and the
 * manager record, and finally raises DeleteBook.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.BookReader.PdfReader.View;
using TeacherAssistant.CoursewareEditor.BookReader.PdfReader.ViewModel;
using TeacherAssistant.CoursewareEditor.BookStore.Model;
using TeacherAssistant.CoursewareEditor.BookStore.ViewModel;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.UIBaseLib;
using TeacherAssistant.CoursewareEditor.View;
using TeacherAssistant.CoursewareEditor.ViewModel;

using TeacherAssistant.CoursewareEditor.Model;
using Quanevel.Common.Controls;
namespace TeacherAssistant.CoursewareEditor.BookStore.View
{
    /// <summary>
    /// BookShelfCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class BookShelfControl : UserControl
    {
        public BookShelfControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised after a successful delete; the sender argument is the deleted book's
        /// CourseWareId, not this control.
        /// </summary>
        public event EventHandler DeleteBook;

        private void DeleteOnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            BookInfoOnShelf bookInfo = null;
            if (e.Parameter != null)
            {
                bookInfo = e.Parameter as BookInfoOnShelf;
                CommMethod.AddOperatorLog("WDSJ-BC006");
            }
            else if (e.Source != null)
            {
                bookInfo = MyBookList.SelectedItem as BookInfoOnShelf;
                CommMethod.AddOperatorLog("WDSJ-BC007");
            }

            // When no book was resolved or its file is already gone from disk, nothing happens,
            // not even the confirmation prompt.
            if (null != bookInfo && File.Exists(bookInfo.Path))
            {
                if (MessageBoxResult.OK == LocalMessageBoxShow.Show("系统提示", string.Format("确认要删除《{0}》?", bookInfo.CourseWareName),true))
                {
                    try
                    {
                        // Because the file is deleted first, an exception here, such as a file
                        // still in use, skips the list, manager and event steps and only shows the
                        // error dialog.
                        File.Delete(bookInfo.Path);
                        UpdateList(bookInfo);
                        BookShelfManage.Instance.DeleteBook(bookInfo.CourseWareId);
                        if (DeleteBook != null)
                        {
                            DeleteBook(bookInfo.CourseWareId, EventArgs.Empty);
                        }
                    }
                    catch (Exception)
                    {
                        DialogShow.Show("删除出现异常", "编辑界面正在引用教材，请先关闭后，再执行删除操作");
                    }
                }
            }
        }

        /// <summary>
        /// Removes the book from the view model's collection and regroups it so the grouped display
        /// drops the entry; does nothing when DataContext is not a BookShelfViewMode.
        /// </summary>
        private void UpdateList(BookInfoOnShelf bookInfo)
        {
            var viewMode = DataContext as BookShelfViewMode;
            if (viewMode != null)
            {
                viewMode.BookInfoOnShekfs.Remove(bookInfo);
                viewMode.Group();
            }
        }

        protected void HandleDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                var viewItem = sender as ListBoxItem;
                if (viewItem != null)
                {
                    var bookInfo = viewItem.DataContext as BookInfoOnShelf;
                    if (bookInfo != null)
                    {
                        // A book whose update marker is visible is not opened on double-click; the
                        // click only records it as checked and hides its new marker.
                        if (bookInfo.IsUpdateVis != Visibility.Visible)
                        {
                            OpenFile(bookInfo);
                            CommMethod.AddOperatorLog("WDSJ-BC003");
                        }
                        else
                        {
                            BookTipInfo.Instance.SetBookIsCheck(bookInfo.CourseWareId);
                            bookInfo.IsNewCheckVis = Visibility.Collapsed;
                        }
                    }
                }
            }
        }

        private void OpenFile(BookInfoOnShelf bookInfo)
        {
            if (null != bookInfo && File.Exists(bookInfo.Path))
            {
                // The book is marked checked before the access check, so its new marker clears
                // even when opening is then refused.
                BookTipInfo.Instance.SetBookIsCheck(bookInfo.CourseWareId);
                bookInfo.IsNewCheckVis = Visibility.Collapsed;
                // A true result returns here without creating or showing the reader.
                if (BookShelfManage.Instance.CheckpowerAndShow(ProductEnum.CourseWare, bookInfo))
                {
                    return;
                }
                var window = Utils.FindVisualParent<Window>(this);
                var read = new PdfView();
                try
                {
                    // Any exception while building the reader's view model returns before a dialog
                    // is shown.
                    read.DataContext = new PdfViewViewModel(read, bookInfo.Path, ChapterManage.Instance.GetChapters(bookInfo.GrateId, bookInfo.VersionId, bookInfo.Subjectid))
                    {IsStoreOpen = true};
                }
                catch (Exception ex)
                {
                    var exceptionMsg = ex.Message;
                    // Only this one exception message reaches the user unchanged; any other text
                    // is replaced by a generic ask-to-reopen message.
                    if (ex.Message != "文件已经损坏，请重新下载")
                    {
                        exceptionMsg = "界面初始化失败,请重新打开";
                    }
                    DialogShow.Show("文件加载错误", exceptionMsg);
                    return;
                }
                // The reader is shown through the dialog helper with the nearest Window above this
                // control.
                DialogHelper.ShowDialog(window, read);
            }
        }

        /// <summary>
        /// Uses the same parameter-then-selection lookup as DeleteOnExecuted; when both Parameter
        /// and Source are null, nothing is opened or logged.
        /// </summary>
        private void OpenOnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter != null)
            {
                var bookInfo = e.Parameter as BookInfoOnShelf;
                OpenFile(bookInfo);
                CommMethod.AddOperatorLog("WDSJ-BC004");
            }
            else if (e.Source != null)
            {
                var bookInfo = MyBookList.SelectedItem as BookInfoOnShelf;
                OpenFile(bookInfo);
                CommMethod.AddOperatorLog("WDSJ-BC005");
            }
        }
    }
}
