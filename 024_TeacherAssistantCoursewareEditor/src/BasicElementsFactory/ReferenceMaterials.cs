/*
 * Opens the book library window for reference materials and connects its callbacks back into the
 * editor. OpenBookRefByBookId uses CreateBookStore to create the window when none exists or when a
 * new one is requested, keeps it in a static field for reuse, and shows it modally at the
 * requested book. The callbacks handle three cases: a screenshot is placed on the clipboard and
 * pasted, an add-pages request builds a PdfMaterialControl whose view model is stored statically,
 * and later download results are loaded into that stored view model.
 */
using TeacherAssistant.CoursewareEditor.PageManager;
using System.Windows.Controls;
using System.Windows;
using System.Collections.Generic;
using PDF = TeacherAssistant.CoursewareEditor.BasicElements.ReferenceMaterials;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.FileControl;
using System.IO;
using TeacherAssistant.CoursewareEditor.BasicElements.ReferenceMaterials.View;
using TeacherAssistant.CoursewareEditor.BasicElements.ReferenceMaterials.ViewModel;
using System.Threading;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System;
using BDRModels = TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Model;
using BDRViews = TeacherAssistant.CoursewareEditor.BookReader.BookCenter.View;
using System.Windows.Interop;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using ICSharpCode.SharpZipLib.Zip;
using System.Timers;
using System.Collections.Specialized;
using TeacherAssistant.CoursewareEditor.Core.Model;

using Quanevel.Common.Controls;
namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
    public class ReferenceMaterials : ElementBase
    {
        /// <summary>
        /// 书库
        /// </summary>
        public static BDRViews.BookCenterWindow BookCenterWin;

        /// <summary>
        /// View model of the PdfMaterialControl most recently created by the add-pages callback.
        /// The download callbacks load pages into whichever control this field points to, and they
        /// do nothing while it is null.
        /// </summary>
        private static PdfMaterialViewModel pvm;

        public override UserControl InitProperty(object item, Courseware Course)
        {
            return FileBase.InitFileProperty(item, Course);
        }

        public override UserControl InitPropertyCache(Courseware Course)
        {
            var fc = FileBase.InitFilePropertyCache() as FilePropertyControl;
            fc.ShowElementVisibility = System.Windows.Visibility.Collapsed;
            return fc;
        }

        public override void InitControl(Courseware course, object para = null)
        {
            // Only an EditorWindow passed as para opens the library; any other value, or null,
            // does nothing.
            var win = para as EditorWindow;
            if (win != null)
            {
                OpenBookStorn(course, win);
            }
        }

        /// <summary>
        /// 链接（录课）
        /// </summary>
        /// <param name="course"></param>
        /// <param name="win"></param>
        /// <param name="bookitem"></param>
        public static void OpenBookRefForEditor(Courseware course, EditorWindow win, BDRModels.BookShelf bookitem)
        {
        }

        /// <summary>
        /// 根据bookid打开书库
        /// </summary>
        /// <param name="Bookid">书籍id</param>
        /// <param name="ChapterId">书籍的章节id</param>
        public static void OpenBookRefByBookId(
                                    string Bookid,
                                    string ChapterId,
                                    string UserId,
                                    string UserName,
                                    string PlatformCode,
                                    Action PasteButtonClickExecuted,
                                    Action<Dictionary<string, Thread>, Dictionary<string, bool>, string, bool, bool, bool, double, double, double, string, string, string, string, PdfMaterialControl, string> SetAddSomePageDo,
                                    string RootPath,
                                    string BookBasePath,
                                    Window win,
                                    bool IsPPTCourse,
                                    Dispatcher dispatcher = null,
                                    Action<string> WhenImageDownloaded = null,
                                    bool isToNewWindow = false)
        {
            // The first call always creates the window, and later calls reuse it unless
            // isToNewWindow is set. A reused window keeps the callbacks and paths from the call
            // that created it, so RootPath, SetAddSomePageDo and similar arguments given on later
            // calls take effect only when a new window is forced.
            if (isToNewWindow || BookCenterWin == null)
            {
                BookCenterWin = CreateBookStore(
                    Bookid, ChapterId, UserId, UserName, PlatformCode,
                    PasteButtonClickExecuted,
                    SetAddSomePageDo,
                    RootPath,
                    BookBasePath,
                    IsPPTCourse,
                    dispatcher,
                    WhenImageDownloaded);
            }
            // Every call, including one that reuses the window, moves it to the requested book
            // before showing it.
            BookCenterWin.ShowReferenceWithBookid(Bookid, UserId, dispatcher);
            // With no owner window the library is shown through ShowDialog directly; otherwise
            // DialogHelper receives the owner along with the library.
            if (win == null)
            {
                BookCenterWin.ShowDialog();
            }
            else
            {
                DialogHelper.ShowDialog(win, BookCenterWin);
            }
        }


        #region 处理一些页面跳转
        private void OpenBookStorn(Courseware course, EditorWindow win)
        {
            OpenBookStorn(course, win, true);
        }

        private void OpenBookStorn(Courseware course, EditorWindow win, bool am)
        {
        }

        /// <summary>
        /// Builds a new library window for the given user, book and chapter and registers the
        /// editor callbacks on it. The resource folder it passes is RootPath joined with Resources
        /// and ReferenceMaterials.
        /// </summary>
        private static BDRViews.BookCenterWindow CreateBookStore(string Bookid, string ChapterId,
                                    string UserId,
                                    string UserName,
                                    string PlatformCode,
                                    Action PasteButtonClickExecuted,
                                    Action<Dictionary<string, Thread>, Dictionary<string, bool>, string, bool, bool, bool, double, double, double, string, string, string, string, PdfMaterialControl, string> SetAddSomePageDo,
                                    string RootPath,
                                    string BookBasePath,
                                    bool IsPPTCourse,
                                    Dispatcher dispatcher = null,
                                    Action<string> WhenImageDownloaded = null)
        {
            BDRViews.BookCenterWindow book = new BDRViews.BookCenterWindow(new BDRModels.UserInfo()
            {
                UserId = UserId,
                UserName = UserName,
                PlatformCode = PlatformCode,
            },
            Bookid,
            ChapterId);

            // Screenshot callback: the library is closed, the clipboard is replaced by a file-drop
            // list that holds only the captured path, and then the paste action runs, after the
            // clipboard has been set.
            book.SetSreenCaputre((string x) =>
            {
                //书库截图粘贴到课件编辑器中
                book.Close();
                System.Windows.Clipboard.Clear();
                System.Windows.Clipboard.SetFileDropList(new StringCollection { x });
                PasteButtonClickExecuted();
            });
            // Add-pages callback: the library passes fourteen values. The lambda closes the
            // window, creates a PdfMaterialControl with IsAuto set, and forwards the same values
            // to SetAddSomePageDo, with that control inserted just before baseDir.
            book.SetAddSomePage(new Action<Dictionary<string, Thread>, Dictionary<string, bool>, string, bool, bool, bool, double, double, double, string, string, string, string, string>(
                (dic1, dic2, gid, w, h, wh, sx, sy, sc, userid, bookid, UrlHead, pageStartEnd, baseDir)
                =>
                {
                    book.Close();
                    //引用资料添加到编辑器
                    var pdfMaterialControl = new PdfMaterialControl() { IsAuto = true };
                    // This overwrites the static view model, so later download callbacks go to
                    // this newest control and not to any earlier one.
                    pvm = pdfMaterialControl.DataContext as PdfMaterialViewModel;

                    // Passes on the dispatcher given to OpenBookRefByBookId, which is null when
                    // the caller left it out.
                    pvm.CurrentDispatcher = dispatcher;

                    SetAddSomePageDo(dic1, dic2, gid, w, h, wh, sx, sy, sc, userid, bookid, UrlHead, pageStartEnd, pdfMaterialControl, baseDir);
                }
                ),
                new Action<string, bool, bool, bool, double, double, double, int, int, bool>(
                (p, w, h, wh, sx, sy, sc, spg, epg, downloadSuccess)
                =>
                {
                    // Per-download callback: on failure the retry option is made visible; on
                    // success the file, its size and scale values and the page range spg to epg
                    // are loaded. The path is passed to WhenImageDownloaded in both cases.
                    if (pvm != null)
                    {
                        if (!downloadSuccess)
                        {
                            pvm.IsReTry = Visibility.Visible;
                        }
                        else
                        {
                            pvm.LoadForPdfMaterialControl(p, w, h, wh, sx, sy, sc, spg, epg);
                        }
                    }

                    if (WhenImageDownloaded != null)
                    {
                        WhenImageDownloaded(p);
                    }
                }
                ),
                new Action<string, int>(
                (path, pageSize)
                =>
                {
                    // Loads by path and page count into the stored view model, and is skipped if
                    // no add-pages request has created one yet.
                    if (pvm != null)
                    {
                        pvm.LoadForPdfMaterialControl(path, pageSize);
                    }
                }
                ),
                System.IO.Path.Combine(RootPath, "Resources", "ReferenceMaterials"),
                BookBasePath,
                IsPPTCourse);

            return book;
        }
        #endregion
    }
}
