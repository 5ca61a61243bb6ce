/*
 * Manages the page thumbnail list of a courseware editor: it binds routed commands for adding,
 * deleting, moving, copying and pasting pages and for changing page layouts, and it keeps the
 * one-based Course.PageIndex, the zero-based selection of the "iconList" ListView and each page's
 * ThumbnailsNumber string in step. Selecting a thumbnail drives most of the work:
 * iconList_SelectionChanged builds the page's canvas from stored XML the first time it is shown,
 * serializes the page being left and saves a temporary copy if it changed. Every structural change
 * pushes an undo model whose callbacks point back into the UndoRedo methods here, and then calls
 * SetThumNumber so the one-based numbers match list order again. Course must be assigned after the
 * control's XAML is loaded, because its setter looks up iconList by name and hooks it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;
using TeacherAssistant.CoursewareEditor.BasicElementsFactory;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.SaveAndLoad;
using System.Xml.Linq;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using System.Data.SQLite;
using System.Data;
using TeacherAssistant.CoursewareEditor.BasicElements.PageLayoutControl;
using System.Text.RegularExpressions;

using TeacherAssistant.CoursewareEditor.Model;
namespace TeacherAssistant.CoursewareEditor.ViewModel
{
    /// <summary>
    /// 页面操作
    /// </summary>
    public class PageOperate : UserControl
    {
        #region 变量

        /// <summary>
        /// 页面操作封装
        /// </summary>
        public static RoutedCommand AddPage = new RoutedCommand();
        /// <summary>
        /// NextPage moves the selected thumbnails down one place, PreviewPage moves them up one
        /// place, and DeletePage removes them.
        /// </summary>
        public static RoutedCommand NextPage = new RoutedCommand();
        public static RoutedCommand PreviewPage = new RoutedCommand();
        public static RoutedCommand DeletePage = new RoutedCommand();

        /// <summary>
        /// 页面菜单操作
        /// </summary>
        public static RoutedCommand AddPageCommand = new RoutedCommand();
        /// <summary>
        /// The menu commands share the toolbar commands' CanExecute handlers and call the same
        /// worker methods; they differ only in the operator log code they write first.
        /// </summary>
        public static RoutedCommand NextPageCommand = new RoutedCommand();
        public static RoutedCommand PreviewPageCommand = new RoutedCommand();
        public static RoutedCommand DeletePageCommand = new RoutedCommand();

        /// <summary>
        /// ChangePlate receives the layout name as its command parameter. PastePageAtLast and
        /// AddPageAtLast select the last thumbnail first, so the new pages are appended at the end.
        /// </summary>
        public static RoutedCommand CopyPage = new RoutedCommand();
        public static RoutedCommand PastePage = new RoutedCommand();
        public static RoutedCommand ChangePlate = new RoutedCommand();
        public static RoutedCommand PastePageAtLast = new RoutedCommand();
        public static RoutedCommand AddPageAtLast = new RoutedCommand();

        /// <summary>
        /// Set to true by the move-up and move-down methods before they check whether the move is
        /// possible.
        /// </summary>
        public static bool IsThumbnailMoveing = false;

        /// <summary>
        /// 缩略图所对应的xaml
        /// </summary>
        public List<XElement> Xaml = new List<XElement>();

        /// <summary>
        /// 缩略图源
        /// </summary>
        public List<System.Windows.Media.Imaging.BitmapImage> ThumbnailImage = new List<System.Windows.Media.Imaging.BitmapImage>();

        /// <summary>
        /// 获取属性面板
        /// </summary>
        public Action GetPropertyGrid;

        /// <summary>
        /// 初始化页面事件
        /// </summary>
        public Action<CoursePage> InitPageEvent;

        /// <summary>
        /// 页面数据
        /// </summary>
        private bool _isDeletingPage = false;
        /// <summary>
        /// Backing field for Course; assigning the property runs DoDefaultAction, which binds the
        /// thumbnail list to the new page list.
        /// </summary>
        private Courseware course = null;
        public Courseware Course
        {
            get { return course; }
            set
            {
                course = value;
                //初始化缩略图
                DoDefaultAction();
            }
        }
        /// <summary>
        /// Found by name in DoDefaultAction and null until then, although most handlers below use
        /// it directly.
        /// </summary>
        private ListView iconList;

        /// <summary>
        /// Zero-based index of the page to treat as the one being left on the next selection
        /// change; -1 means none, so the handler falls back to Course.PageIndex - 1. AddPageMethod
        /// sets it just before changing the selection and resets it to -1 afterwards.
        /// </summary>
        private int index = -1;
        /// <summary>
        /// Position of the current page among copied pages: CopyPageMethod writes it into the
        /// clipboard XML and PastePageMethod reads it back to pick the selection after pasting.
        /// </summary>
        private int Index;

        /// <summary>
        /// Zero-based index of the page that was shown before the selection changed, worked out
        /// fresh in each selection handler.
        /// </summary>
        private int PreviewIndex = 0;
        #endregion


        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public PageOperate()
        {
            // Each binding pairs a routed command with its Executed and CanExecute handlers on
            // this control, so they run when the command is routed through it.
            CommandBinding _commandBinding = new CommandBinding(AddPage, AddPage_Executed, AddPage_Enabled);
            CommandBindings.Add(_commandBinding);
            _commandBinding = new CommandBinding(NextPage, NextPage_Executed, NextPage_Enabled);
            CommandBindings.Add(_commandBinding);
            _commandBinding = new CommandBinding(PreviewPage, PreviewPage_Executed, PreviewPage_Enabled);
            CommandBindings.Add(_commandBinding);
            _commandBinding = new CommandBinding(DeletePage, DeletePage_Executed, DeletePage_Enabled);
            CommandBindings.Add(_commandBinding);

            // The menu variants reuse the CanExecute handlers above, so a toolbar command and its
            // menu command are always enabled together.
            _commandBinding = new CommandBinding(AddPageCommand, AddPageByMenu, AddPage_Enabled);
            CommandBindings.Add(_commandBinding);
            _commandBinding = new CommandBinding(NextPageCommand, NextPageByMenu, NextPage_Enabled);
            CommandBindings.Add(_commandBinding);
            _commandBinding = new CommandBinding(PreviewPageCommand, PreviewPageByMenu, PreviewPage_Enabled);
            CommandBindings.Add(_commandBinding);
            _commandBinding = new CommandBinding(DeletePageCommand, DeletePageByMenu, DeletePage_Enabled);
            CommandBindings.Add(_commandBinding);

            // PastePageAtLast shares PastePage_Enabled and AddPageAtLast shares AddPage_Enabled,
            // so the "at last" forms follow the same enabling rules.
            _commandBinding = new CommandBinding(CopyPage, CopyPage_Executed, CopyPage_Enabled);
            CommandBindings.Add(_commandBinding);
            _commandBinding = new CommandBinding(PastePage, PastePage_Executed, PastePage_Enabled);
            CommandBindings.Add(_commandBinding);
            _commandBinding = new CommandBinding(ChangePlate, ChangePlate_Executed, ChangePlate_Enabled);
            CommandBindings.Add(_commandBinding);
            _commandBinding = new CommandBinding(PastePageAtLast, PastePageAtLast_Executed, PastePage_Enabled);
            CommandBindings.Add(_commandBinding);
            _commandBinding = new CommandBinding(AddPageAtLast, AddPageAtLast_Executed, AddPage_Enabled);
            CommandBindings.Add(_commandBinding);
        }
        #endregion

        #region 初始化
        /// <summary>
        /// Hooks the named ListView to the current Course and selects the first page; it does
        /// nothing when the ListView cannot be found yet.
        /// </summary>
        private void DoDefaultAction()
        {
            iconList = this.FindName("iconList") as ListView;
            if (iconList != null)
            {
                iconList.SelectionChanged += iconList_SelectionChanged;
                // The thumbnails are the CoursePage objects themselves, so Add, Insert, Move and
                // Remove on PageList change the list shown.
                iconList.ItemsSource = Course.PageList;
                if (Course.PageList.Count > 0)
                {
                    // Setting the index raises SelectionChanged, which loads and shows page 1.
                    iconList.SelectedIndex = 0;
                }
                // Lets code holding only the Course move the thumbnail selection through this
                // control.
                Course.ChangeThumbListIndex = ChangeThumbListIndex;
            }
           
        }

        #endregion

        #region 事件

        #region 更换母版

        /// <summary>
        /// 更换母版
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangePlate_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            // Layout changes are always allowed; the selected pages decide what is changed.
            e.CanExecute = true;
        }
        /// <summary>
        ///更换母版
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ChangePlate_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Enum.Parse below is case-sensitive, so the parameter must match a PlateStyleType
            // member exactly or it throws.
            string plateStypes = e.Parameter as string;

            // One ChangePageTemplateByPageMenu collects a record per page, so a single undo step
            // covers every selected page; ChangePlateMethod is the refresh callback it runs after
            // undo or redo.
            var plateOperate = new PageLayoutFactory(); ChangePageTemplateByPageMenu model = new ChangePageTemplateByPageMenu();
            model.ChangePlateMethod = ChangePlateMethod;
            // Applies to every selected thumbnail, not only to the page being edited.
            foreach (CoursePage item in iconList.SelectedItems)
            {
                var undoModel = new ChangeTemplateModel
                {
                    CurrentPage = item,
                    OldPageTemplate = item.DesingerCanvas.PlateStyleType,
                    NewPageTemplate = (PlateControls.Model.PlateStyleType)Enum.Parse(typeof(PlateControls.Model.PlateStyleType), plateStypes, false)
                };
                // Layout items are captured before and after the rebuild so undo can swap the old
                // set back in.
                undoModel.OldPlateItemList = GetPlateItemList(item.DesingerCanvas);

                // SetPageLayoutCanvas points the factory at this page's canvas and must come
                // before CtreatePageStyleMethod, which builds the new layout with the course
                // theme.
                plateOperate.SetPageLayoutCanvas(Course, item.DesingerCanvas);
                plateOperate.CtreatePageStyleMethod(plateStypes, Course.ThemeId);
                undoModel.NewPlateItemList = GetPlateItemList(item.DesingerCanvas);
                model.PageList.Add(undoModel);
                // The page background is reapplied for the theme after the layout is replaced.
                AddPlateToPage.SetPageBackground(item, Course.ThemeId);
                // The current page's thumbnail is a live brush of its canvas (set in the selection
                // handler), so only other pages need a rebuilt thumbnail.
                if (item != Course.CurrentPage)
                {
                    AddPlateToPage.BuildThumbnailByOpenWindow(item, Course.CurrentPage);
                }
            }
            // After the swap the current canvas goes back to the cursor tool with no active item
            // list, so no stale layout item stays selected.
            Course.CurrentPage.DesingerCanvas.designerItemType = Core.Model.DesignerItemType.Cursor;
            Course.CurrentPage.DesingerCanvas.CurrentItemList = null;
            Course.UndoRedo.PushPageManagerUndoActionList(model);
        }

        /// <summary>
        /// Repeats the loop's post-processing for one page, for use by undo and redo of a layout
        /// change.
        /// </summary>
        public void ChangePlateMethod(CoursePage coursePage)
        {
            AddPlateToPage.SetPageBackground(coursePage, Course.ThemeId);
            if (coursePage != Course.CurrentPage)
            {
                AddPlateToPage.BuildThumbnailByOpenWindow(coursePage, Course.CurrentPage);
            }
            coursePage.DesingerCanvas.designerItemType = Core.Model.DesignerItemType.Cursor;
            coursePage.DesingerCanvas.CurrentItemList = null;
        }

        /// <summary>
        /// Cast&lt;DesignerItem&gt; throws if the canvas holds any child that is not a
        /// DesignerItem; the result lists layout items only, lowest ZIndex first.
        /// </summary>
        private List<DesignerItem> GetPlateItemList(DesignerCanvas designerCavs)
        {
            var itemList = designerCavs.Children.Cast<DesignerItem>()
            .Where(item => item.IsPlateControl)
            .OrderBy(item => item.ItemArrangementModel.ZIndex).ToList();
            return itemList;

        }
        #endregion

        /// <summary>
        /// 改变缩略图索引
        /// </summary>
        /// <param name="index"></param>
        public void ChangeThumbListIndex(int index)
        {
            // SingleOrDefault expects at most one EditorWindow; the window is brought forward
            // before the selection moves.
            Window win = Application.Current.Windows.Cast<Window>().SingleOrDefault(w => w is EditorWindow);
            win.Activate();
            if (iconList != null)
            {
                // Changing SelectedIndex raises iconList_SelectionChanged, which does the actual
                // loading and saving.
                iconList.SelectedIndex = index;
            }
        }

        /// <summary>
        /// 缩略图选择改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void iconList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Pages leaving the selection release their page and item animations.
            if (e.RemovedItems != null && e.RemovedItems.Count > 0)
            {
                foreach (CoursePage item in e.RemovedItems)
                {
                    item.DesingerCanvas.AniManager.ReleasePageAnimation();
                    item.DesingerCanvas.AniManager.ReleaseAnimation();
                }
            }
            // SelectedIndex is -1 while nothing is selected, for example after the selected page
            // is removed; the else branch restores the selection from Course.PageIndex.
            if (iconList.SelectedIndex != -1)
            {
                try
                {
                    // Lazy loading: a page whose content is still only in PageSerializeXml is
                    // built into its canvas the first time it is selected, then marked loaded so
                    // this happens once.
                    if (Course.PageList[iconList.SelectedIndex].IsLoaded == false && Course.PageSerializeXml.Keys.Contains(Course.PageList[iconList.SelectedIndex]))
                    {
                        SaveAndLoadInstance.GetInstance(Course).CoursewareLoadInstance.LoadPage(Course.PageSerializeXml[Course.PageList[iconList.SelectedIndex]].FirstNode as XElement, Course.PageList[iconList.SelectedIndex], 1, 1, false);
                        Course.PageList[iconList.SelectedIndex].IsLoaded = true;
                    }
                    // Page events are hooked once per page; the flag is set before the callback
                    // runs.
                    if (this.InitPageEvent != null && Course.PageList[iconList.SelectedIndex].IsPageEventLoaded == false)
                    {
                        Course.PageList[iconList.SelectedIndex].IsPageEventLoaded = true;
                        this.InitPageEvent(Course.PageList[iconList.SelectedIndex]);
                    }
                    //判断上一个页是否发生改变
                    if (index != -1)
                    {
                        // Course.PageIndex is updated only further down, so here it still holds
                        // the previous page's one-based number; for example, going from page 3 to
                        // page 5 gives PreviewIndex 2.
                        PreviewIndex = index;
                    }
                    else
                    {
                        PreviewIndex = Course.PageIndex - 1;
                    }
                    XElement pageXml = null;
                    string tempSavePath = string.Empty;
                    // Only a loaded page in range is serialized; an unloaded page was never
                    // changed, and its stored XML is already current.
                    if (PreviewIndex >= 0 && PreviewIndex < Course.PageList.Count && Course.PageList[PreviewIndex].IsLoaded)
                    {
                        // SavePageSerialize fills pageXml through ref and returns the document
                        // that becomes the page's stored serialized form.
                        Course.AddSerializeXml(Course.PageList[PreviewIndex], SerializablePage.SavePageSerialize(Course.PageList[PreviewIndex], ref pageXml));
                        if (pageXml != null)
                        {
                            string result = pageXml.ToString();
                        }
                        SaveAndLoadInstance.GetInstance(Course).CoursewareSaveInstance.CheckChangeStatus(Course.PageList[PreviewIndex], pageXml);
                    }

                    // PageIndex is one-based while SelectedIndex is zero-based, so selecting the
                    // third thumbnail gives PageIndex 3.
                    Course.PageIndex = iconList.SelectedIndex + 1;
                    // Stops before touching PageList when the new index is out of range.
                    if (Course.PageIndex > Course.PageList.Count || Course.PageIndex < 1)
                    {
                        return;
                    }

                    // The selected page shows the live brush and the page being left goes back to
                    // its still image; for example, moving from index 1 to 4 swaps both flags on
                    // pages 1 and 4.
                    Course.PageList[iconList.SelectedIndex].ThumbnailImageVis = Visibility.Collapsed;
                    Course.PageList[iconList.SelectedIndex].ThumbnailBrushVis = Visibility.Visible;
                    if (PreviewIndex != iconList.SelectedIndex && PreviewIndex > -1 && PreviewIndex < Course.PageList.Count)
                    {
                        Course.PageList[PreviewIndex].ThumbnailImageVis = Visibility.Visible;
                        Course.PageList[PreviewIndex].ThumbnailBrushVis = Visibility.Collapsed;
                    }
                    //缩略图控件
                    if (Course.PageList[iconList.SelectedIndex].ThumbnailBrush.Visual == null)
                    {
                        // The brush's visual is set once, to the selected page's canvas; PageIndex
                        // - 1 equals SelectedIndex at this point.
                        Course.PageList[iconList.SelectedIndex].ThumbnailBrush.Visual = Course.PageList[Course.PageIndex - 1].DesingerCanvas;
                    }
                    // The property grid callback is handed to each canvas the first time it is
                    // shown.
                    if (Course.PageList[iconList.SelectedIndex].DesingerCanvas.GetPropertyGrid == null && GetPropertyGrid != null)
                    {
                        Course.PageList[iconList.SelectedIndex].DesingerCanvas.GetPropertyGrid = this.GetPropertyGrid;
                    }

                    // Cleanup of the page being left: its selection is cleared and it goes back to
                    // the cursor tool, so it is left with no active editing.
                    if (PreviewIndex < Course.PageList.Count && PreviewIndex != iconList.SelectedIndex && PreviewIndex > -1)
                    {
                        Course.PageList[PreviewIndex].DesingerCanvas.SelectionService.ClearSelection();
                        Course.PageList[PreviewIndex].DesingerCanvas.SelectionService.CurrentSelection.Clear();
                        Course.PageList[PreviewIndex].DesingerCanvas.CurrentItemList = null;
                        Course.PageList[PreviewIndex].DesingerCanvas.designerItemType = Core.Model.DesignerItemType.Cursor;
                        //检查页面是否发生修改，如果发生修改,则保存临时页面
                        if (SaveAndLoadInstance.GetInstance(Course).CoursewareSaveInstance.CheckPageChanged(Course.PageList[PreviewIndex], Course, pageXml) || Course.PageList[PreviewIndex].IsRevertBackground)
                        {
                            // When the page changed or its background was reverted, the flags are
                            // reset and a temporary thumbnail and temporary page copy are written
                            // from pageXml.
                            Course.PageList[PreviewIndex].IsReplaceThumbnail = false;
                            Course.PageList[PreviewIndex].IsRevertBackground = false;
                            SaveAndLoadInstance.GetInstance(Course).CoursewareSaveInstance.SaveTempThumbnailImage(Course.PageList[PreviewIndex]);
                            SaveAndLoadInstance.GetInstance(Course).CoursewareSaveInstance.SetTempPage(Course.PageList[PreviewIndex],
                                Course, pageXml);
                        }
                        // Media on the old page is stopped, its images are unloaded, and the new
                        // page's images are loaded, so image loading follows the shown page.
                        FileControlFactory.StopCurrentPageMedias(Course.PageList[PreviewIndex], true);
                        FileControlFactory.RemoveCurrentPageImage(Course.PageList[PreviewIndex].DesingerCanvas);
                        FileControlFactory.LoadCurrentPageImage(Course.PageList[iconList.SelectedIndex].DesingerCanvas);
                    }
                }
                catch (Exception ex)
                {
                    // Errors are only logged; any state already updated earlier in the try block,
                    // such as PageIndex, stays as it is.
                    Log.Error("iconList_SelectionChanged");
                    Log.Error(ex);
                }
            }
            else
            {
                // An empty selection is not kept: the thumbnail for the current page is selected
                // again.
                iconList.SelectedIndex = Course.PageIndex - 1;
            }
        }

        /// <summary>
        /// 判断某个文件是否被占用
        /// </summary>
        /// <param name="fileName">文件名称</param>
        /// <returns>true:表示被占用;false：表示未被占用</returns>
        private bool IsFileInUse(string fileName)
        {
            // Starts as true, so any failure to open the file, including a missing file, reports
            // it as in use.
            bool inUse = true;
            FileStream fs = null;//创建一个文件来进行测试
            try
            {
                // FileShare.None asks for exclusive access; the open fails if another handle to
                // the file is open.
                fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
                inUse = false;
            }
            catch
            {
                //不做任何操作
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return inUse;
        }
        #region 粘贴幻灯片

        /// <summary>
        /// Enabled only when the clipboard holds Xaml text containing the page-list root name that
        /// CopyPageMethod writes; the full parse happens only at paste time.
        /// </summary>
        private void PastePage_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (Clipboard.ContainsData(DataFormats.Xaml) && Clipboard.GetData(DataFormats.Xaml) is string objectXaml && !string.IsNullOrEmpty(objectXaml) && objectXaml.Contains("PageListOfEDUX"))
            {
                e.CanExecute = true;
            }
        }

        private void PastePage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CommMethod.AddOperatorLog("KJBJ-BC027");
            PastePageMethod();
        }

        private void PastePageAtLast_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Selecting the last thumbnail makes PageIndex equal PageList.Count through the
            // selection handler, so PastePageMethod takes its append branch.
            this.iconList.SelectedIndex = this.Course.PageList.Count - 1;
            this.PastePage_Executed(sender, e);
        }

        /// <summary>
        /// 粘贴幻灯片
        /// </summary>
        public void PastePageMethod()
        {
            // One-based number of the current page before pasting; pasted page i goes to
            // zero-based position temp + i, which is directly after the current page.
            int temp = Course.PageIndex;

            var loadInst = SaveAndLoadInstance.GetInstance(Course).CoursewareLoadInstance;
            if (Clipboard.ContainsData(DataFormats.Xaml) && Clipboard.GetData(DataFormats.Xaml) is string objectXaml)
            {
                if (string.IsNullOrEmpty(objectXaml))
                {
                    return;
                }
                try
                {
                    // Text that does not parse throws, and the catch at the end of this method
                    // drops it, so nothing is pasted.
                    XElement cloneXML = XElement.Load(new StringReader(objectXaml));
                    if (cloneXML != null && cloneXML.Name == "PageListOfEDUX")
                    {
                        //更新文件guid
                        var copyFiles = loadInst.GetFiles(cloneXML);
                        // Each entry with exactly two strings rewrites file references in the raw
                        // text, first string to second; the first string is used as a Regex
                        // pattern, not as literal text.
                        for (int i = copyFiles.Count - 1; i > -1; i--)
                        {
                            if (copyFiles[i].Count == 2)
                            {
                                objectXaml = Regex.Replace(objectXaml, copyFiles[i][0], copyFiles[i][1]);
                            }
                        }
                        // The text is parsed again only when there were file entries, so the pages
                        // below see the rewritten references.
                        if (copyFiles.Count > 0)
                        {
                            cloneXML = XElement.Load(new StringReader(objectXaml));
                        }

                        // Descendants finds Page elements at any depth, in document order, which
                        // is the order they were copied in.
                        List<XElement> pages = cloneXML.Descendants("Page").ToList<XElement>();
                        AddOrDeletePage model = new AddOrDeletePage();
                        // Undo of a paste deletes the pasted pages and redo adds them back;
                        // OldPageIndex records the selection before anything is inserted.
                        model.OldPageIndex = iconList.SelectedIndex;
                        model.UndoOperatePage = UndoRedoDeletePage;
                        model.RedoOperatePage = UndoRedoAddPage;
                        // When the current page is the last one the pages are appended; otherwise
                        // they are inserted after it.
                        if (Course.PageIndex == Course.PageList.Count)
                        {
                            for (int i = 0; i < pages.Count; i++)
                            {
                                var tempPage = new CoursePage();
                                // The theme is saved and restored around LoadPage so that loading
                                // a copied page cannot change the course theme.
                                var themeId = Course.ThemeId;

                                tempPage = loadInst.LoadPage(pages[i], tempPage, 1, 1, IsPresenter: false, IsCopy: true);
                                Course.ThemeId = themeId;

                                if (tempPage != null)
                                {
                                    // The new page gets a thumbnail and is marked changed so it is
                                    // treated as modified content.
                                    AddPlateToPage.BuildThumbnailByOpenWindow(tempPage, Course.CurrentPage);
                                    tempPage.DesingerCanvas.IsChanged = true;
                                    Course.PageList.Add(tempPage);
                                    // LastRecordIndex -1 and the Course reference give the new
                                    // canvas a fresh undo history tied to this course.
                                    tempPage.DesingerCanvas.LastRecordIndex = -1;
                                    tempPage.DesingerCanvas.UndoRedo.Course = Course;
                                    // Marked loaded so the selection handler will not load it
                                    // again from XML.
                                    tempPage.IsLoaded = true; ;
                                    // Each item's Deleted handler is removed before it is added,
                                    // so pasting never attaches it twice; media controls get their
                                    // own events from FileBase.InitEvent.
                                    foreach (UIElement view in tempPage.DesingerCanvas.Children)
                                    {
                                        (view as DesignerItem).Deleted -= FileBase.item_Deleted;
                                        (view as DesignerItem).Deleted += FileBase.item_Deleted;
                                        //视频，音频初始化设置事件和视频控件全屏事件
                                        FileBase.InitEvent((view as DesignerItem).Content as Control);
                                    }
                                    // The same remove-then-add pattern wires the canvas's
                                    // full-screen video events to this control exactly once.
                                    tempPage.DesingerCanvas.OnVideoFullScreen -= this.DesingerCanvas_OnVideoFullScreen;
                                    tempPage.DesingerCanvas.OnVideoFullScreen += this.DesingerCanvas_OnVideoFullScreen;
                                    tempPage.DesingerCanvas.OnExitVideoFullScreen -= this.DesingerCanvas_OnExitVideoFullScreen;
                                    tempPage.DesingerCanvas.OnExitVideoFullScreen += this.DesingerCanvas_OnExitVideoFullScreen;
                                    tempPage.DesingerCanvas.OnResetFileForVideoFullScreen -= this.DesingerCanvas_OnResetFileForVideoFullScreen;
                                    tempPage.DesingerCanvas.OnResetFileForVideoFullScreen += this.DesingerCanvas_OnResetFileForVideoFullScreen;
                                    model.PageList.Add(tempPage);
                                }
                                // Each page's XML is wrapped in its own document with a
                                // declaration and stored as that page's serialized form.
                                XDocument element = new XDocument(new XDeclaration("1.0", "UTF-8", null));
                                element.Add(pages[i]);
                                Course.AddSerializeXml(tempPage, element);
                            }
                        }
                        else
                        {
                            // Inserting in the middle shifts later pages, so the course is flagged
                            // as having changed page order.
                            Course.IsPageIndexChanged = true;
                            for (int i = 0; i < pages.Count; i++)
                            {
                                var tempPage = new CoursePage();
                                var themeId = Course.ThemeId;
                                tempPage = loadInst.LoadPage(pages[i], tempPage, 1, 1, IsPresenter: false, IsCopy: true);
                                Course.ThemeId = themeId;

                                if (tempPage != null)
                                {
                                    AddPlateToPage.BuildThumbnailByOpenWindow(tempPage, Course.CurrentPage);
                                    tempPage.DesingerCanvas.IsChanged = true;
                                    // Example: on page 3 (temp 3), pasting two pages inserts them
                                    // at zero-based 3 and 4, so they become pages 4 and 5.
                                    Course.PageList.Insert(temp + i, tempPage);
                                    tempPage.DesingerCanvas.LastRecordIndex = -1;
                                    tempPage.DesingerCanvas.UndoRedo.Course = Course;
                                    tempPage.IsLoaded = true; ;
                                    foreach (UIElement view in tempPage.DesingerCanvas.Children)
                                    {
                                        (view as DesignerItem).Deleted -= FileBase.item_Deleted;
                                        (view as DesignerItem).Deleted += FileBase.item_Deleted;
                                        //视频，音频初始化设置事件和视频控件全屏事件
                                        FileBase.InitEvent((view as DesignerItem).Content as Control);
                                    }

                                    tempPage.DesingerCanvas.OnVideoFullScreen -= this.DesingerCanvas_OnVideoFullScreen;
                                    tempPage.DesingerCanvas.OnVideoFullScreen += this.DesingerCanvas_OnVideoFullScreen;
                                    tempPage.DesingerCanvas.OnExitVideoFullScreen -= this.DesingerCanvas_OnExitVideoFullScreen;
                                    tempPage.DesingerCanvas.OnExitVideoFullScreen += this.DesingerCanvas_OnExitVideoFullScreen;
                                    tempPage.DesingerCanvas.OnResetFileForVideoFullScreen -= this.DesingerCanvas_OnResetFileForVideoFullScreen;
                                    tempPage.DesingerCanvas.OnResetFileForVideoFullScreen += this.DesingerCanvas_OnResetFileForVideoFullScreen;
                                    model.PageList.Add(tempPage);
                                }

                                XDocument element = new XDocument(new XDeclaration("1.0", "UTF-8", null));
                                element.Add(pages[i]);
                                Course.AddSerializeXml(tempPage, element);
                            }
                        }
                        // Index is where the copied current page sat among the copied pages.
                        // Example: copying pages 2, 5 and 7 while on page 5 gives Index 1; pasting
                        // after page 3 places them at zero-based 3–5 and selects 3 + 1 = 4, the
                        // second pasted page.
                        Index = int.Parse(cloneXML.Descendants("Index").FirstOrDefault().Value);
                        iconList.SelectedIndex = temp + Index;
                        this.ScrollSelectedItemIntoView(iconList);
                        // NewPageIndex is read after the selection moves, so redo can return to
                        // the same thumbnail.
                        model.NewPageIndex = iconList.SelectedIndex;
                        Course.UndoRedo.PushPageManagerUndoActionList(model);
                        // Renumbering comes last because the pasted pages keep their copied
                        // numbers until now.
                        this.SetThumNumber();
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion

        #region 拷贝幻灯片

        private void CopyPage_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// 执行拷贝幻灯片事件
        /// <param name="sender">传入实体</param>
        /// <param name="e">事件实体</param>
        private void CopyPage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CommMethod.AddOperatorLog("KJBJ-BC025");
            CopyPageMethod();
        }

        /// <summary>
        /// 拷贝幻灯片
        /// </summary>
        public void CopyPageMethod()
        {
            // The clipboard is cleared before the new page list is built.
            Xaml.Clear();
            Clipboard.Clear();
            List<int> index = new List<int>();
            CoursewareSave saveInst = SaveAndLoadInstance.GetInstance(this.Course).CoursewareSaveInstance;
            foreach (CoursePage item in iconList.SelectedItems)
            {
                // ThumbnailsNumber is one-based text; sorting makes the copied order follow list
                // order, whatever order the pages were selected in.
                index.Add(int.Parse(item.ThumbnailsNumber));
            }
            index.Sort();
            // When the current page is among the selection, Index becomes its position in the
            // sorted list; otherwise Index keeps its earlier value.
            for (int i = 0; i < index.Count; i++)
            {
                if (index[i] == Course.PageIndex)
                {
                    Index = i;
                    break;
                }
            }
            // Clipboard shape: a root named PageListOfEDUX holding an Index element, one Page
            // element per copied page and then the file list.
            XElement doucment = new XElement("PageListOfEDUX");
            doucment.Add(new XElement("Index", Index));

            List<CoursePage> tempFilesPage = new List<CoursePage>();

            for (int i = 0; i < index.Count; i++)
            {
                XElement page = new XElement("Page");
                // index[i] - 1 turns the one-based number into the PageList position; SaveEachPage
                // serializes the page using the course's stored XML.
                page = SerializablePage.SaveEachPage(Course.PageList[index[i] - 1], page, Course.PageSerializeXml, true, false,false);
                tempFilesPage.Add(Course.PageList[index[i] - 1]);
                doucment.Add(page);
            }
            // The file list for the copied pages is what PastePageMethod reads through GetFiles to
            // rewrite file references.
            doucment.Add(saveInst.PageListToFilesListInXML(tempFilesPage));

            Clipboard.Clear();
            Clipboard.SetData(DataFormats.Xaml, doucment);
        }

        #endregion

        #region 添加新幻灯片
        private void AddPage_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            // Adding a page is always allowed.
            e.CanExecute = true;

        }

        /// <summary>
        /// 执行新增幻灯片事件
        /// </summary>
        /// <param name="sender">传入实体</param>
        /// <param name="e">事件实体</param>
        public void AddPage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CommMethod.AddOperatorLog("KJBJ-BC021");
            AddPageMethod();
        }

        /// <summary>
        /// 执行新增幻灯片事件
        /// </summary>
        /// <param name="sender">传入实体</param>
        /// <param name="e">事件实体</param>
        public void AddPageByMenu(object sender, ExecutedRoutedEventArgs e)
        {
            CommMethod.AddOperatorLog("KJBJ-BC022");
            AddPageMethod();
        }

        /// <summary>
        /// 新增最后一页幻灯片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddPageAtLast_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Selecting the last thumbnail first makes PageIndex equal the page count, so
            // AddPageMethod appends.
            this.iconList.SelectedIndex = this.Course.PageList.Count - 1;
            this.AddPageByMenu(sender, e);
        }

        /// <summary>
        /// 新增幻灯片
        /// </summary>
        private void AddPageMethod()
        {
            try
            {
                // A new page is marked loaded and its events marked set up, so the selection
                // handler neither loads it from XML nor runs InitPageEvent on it.
                CoursePage newpage = new CoursePage();
                newpage.IsLoaded = true;
                newpage.IsPageEventLoaded = true;
                // In an empty course the first page uses the content layout. Otherwise a page
                // added after a ContentLayout page gets InstructionLayout, and after any other
                // layout it copies the current page's layout.
                if (Course.PageList.Count == 0)
                {
                    //默认都使用内容母版
                    newpage.DesingerCanvas.PlateStyleType = PlateControls.Model.PlateStyleType.ContentLayout;
                    AddPlateToPage.CreatePagePlate(Course, newpage.DesingerCanvas, Course.ThemeId);
                }
                else
                {
                    if (this.Course.PageList[this.Course.PageIndex - 1].DesingerCanvas.PlateStyleType == PlateControls.Model.PlateStyleType.ContentLayout)
                    {
                        newpage.DesingerCanvas.PlateStyleType = PlateControls.Model.PlateStyleType.InstructionLayout;
                    }
                    else
                    {
                        newpage.DesingerCanvas.PlateStyleType = Course.PageList[Course.PageIndex - 1].DesingerCanvas.PlateStyleType;
                    }
                    AddPlateToPage.CreatePagePlate(Course, newpage.DesingerCanvas, Course.ThemeId);
                }
                // When the flag is true the background follows the theme; when it is false the
                // course's default brush and image are used.
                if (Course.IsBKChangeWithThemeChange == true)
                {
                    AddPlateToPage.SetPageBackground(newpage, Course.ThemeId);
                }
                else if (Course.IsBKChangeWithThemeChange == false)
                {
                    AddPlateToPage.SetPageBackground(newpage, Course.DefalutBackgroundBrush, Course.DefalutBackgroundImgPath);
                }
                //设置当前页
                Course.CurrentPage = newpage;
                //设置页面缩略图
                Course.CurrentPage.ThumbnailBrush.Visual = null;
                // The brush is cleared and then pointed at the new canvas, so the thumbnail shows
                // this page live.
                Course.CurrentPage.ThumbnailBrush.Visual = Course.CurrentPage.DesingerCanvas;


                // Example: on page 2 of 5, the page is inserted at zero-based 2 and becomes page
                // 3, and PageIndex becomes 3. In an empty course it becomes page 1, and after the
                // last page it is appended.
                if (Course.PageList.Count == 0)
                {
                    Course.PageList.Add(newpage);
                    Course.PageIndex = 1;
                }
                else if (Course.PageIndex == Course.PageList.Count)
                {
                    Course.PageList.Add(newpage);
                    Course.PageIndex += 1;
                }
                else
                {
                    Course.PageList.Insert(Course.PageIndex, newpage);
                    Course.PageIndex += 1;
                    Course.IsPageIndexChanged = true;
                }

                //设置页面列表状态
                if (iconList != null)
                {
                    // index = PageIndex - 2 tells the selection handler which page was shown
                    // before; for a new page 3, page 2 at index 1 is saved. For a first page,
                    // PageIndex drops to 0 so the handler finds no previous page.
                    var tempPageIndex = Course.PageIndex;
                    if (Course.PageIndex >= 2)
                    {
                        index = Course.PageIndex - 2;
                    }
                    else
                    {
                        Course.PageIndex -= 1;
                    }

                    // Changing the selection runs iconList_SelectionChanged, which sets PageIndex
                    // back from the selection.
                    iconList.SelectedIndex = tempPageIndex - 1;

                    this.ScrollSelectedItemIntoView(iconList);
                    // Reset so later selection changes fall back to Course.PageIndex.
                    index = -1;
                }
                SetThumNumber();

                //设置UndoRedo对像和LastRecordIndex的初始值，用于记录操作
                Course.CurrentPage.DesingerCanvas.UndoRedo.Course = Course;
                // LastRecordIndex -1 and IsChanged mark a fresh, modified page with no undo
                // records of its own.
                Course.CurrentPage.DesingerCanvas.LastRecordIndex = -1;
                Course.CurrentPage.DesingerCanvas.IsChanged = true;

                // The full-screen events are removed and added again so each is attached once.
                Course.CurrentPage.DesingerCanvas.OnVideoFullScreen -= this.DesingerCanvas_OnVideoFullScreen;
                Course.CurrentPage.DesingerCanvas.OnVideoFullScreen += this.DesingerCanvas_OnVideoFullScreen;
                Course.CurrentPage.DesingerCanvas.OnExitVideoFullScreen -= this.DesingerCanvas_OnExitVideoFullScreen;
                Course.CurrentPage.DesingerCanvas.OnExitVideoFullScreen += this.DesingerCanvas_OnExitVideoFullScreen;
                Course.CurrentPage.DesingerCanvas.OnResetFileForVideoFullScreen -= this.DesingerCanvas_OnResetFileForVideoFullScreen;
                Course.CurrentPage.DesingerCanvas.OnResetFileForVideoFullScreen += this.DesingerCanvas_OnResetFileForVideoFullScreen;

                // No undo entry is pushed when the course holds one page; DeletePageMethod relies
                // on this when it adds a blank page after deleting every page.
                if (Course.PageList.Count > 1)
                {
                    AddOrDeletePage model = new AddOrDeletePage();

                    model.PageList.Add(newpage);
                    // The new page sits directly after the page that was selected, so the old
                    // selection is one less than the new one.
                    model.OldPageIndex = iconList.SelectedIndex - 1;
                    model.NewPageIndex = iconList.SelectedIndex;
                    model.UndoOperatePage = UndoRedoDeletePage;
                    model.RedoOperatePage = UndoRedoAddPage;
                    Course.UndoRedo.PushPageManagerUndoActionList(model);
                }

            }
            catch (Exception ex)
            {
                Log.Info("AddPage---Error");
                Log.Error(ex);
            }
        }

        private void DesingerCanvas_OnExitVideoFullScreen(UserControl obj)
        {
            // Full-screen requests from a canvas are passed on to the editor view model.
            EditorWindowViewModel.ExitVideoFullScreen(obj);
        }

        private void DesingerCanvas_OnVideoFullScreen(UserControl obj)
        {
            EditorWindowViewModel.VideoFullScreen(obj);
        }

        private void DesingerCanvas_OnResetFileForVideoFullScreen(UserControl obj)
        {
            // Rewires a replaced video control's full-screen and reset events to this control,
            // removing each first so it is attached once.
            if (obj != null)
            {
                ((obj as VideoDisplayer).OnExitVideoFullScreen) -= this.DesingerCanvas_OnExitVideoFullScreen;
                (obj as VideoDisplayer).OnExitVideoFullScreen += this.DesingerCanvas_OnExitVideoFullScreen;
                (obj as VideoDisplayer).OnVideoFullScreen -= this.DesingerCanvas_OnVideoFullScreen;
                (obj as VideoDisplayer).OnVideoFullScreen += this.DesingerCanvas_OnVideoFullScreen;
                (obj as VideoDisplayer).OnResetFileForVideoFullScreen -= this.DesingerCanvas_OnResetFileForVideoFullScreen;
                (obj as VideoDisplayer).OnResetFileForVideoFullScreen += this.DesingerCanvas_OnResetFileForVideoFullScreen;
            }
        }
        #endregion

        #region 下一幻灯片
        private void NextPage_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            // Disabled when no course is set or when the last page is among the selection, since
            // nothing can move below it.
            e.CanExecute = true;
            if (Course == null || IsSelectedOfIndex(Course.PageList.Count.ToString()))
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// 执行下移幻灯片事件
        /// </summary>
        /// <param name="sender">传入实体</param>
        /// <param name="e">事件实体</param>
        private void NextPage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CommMethod.AddOperatorLog("KJBJ-BC019");
            NextPageMethod();
        }

        /// <summary>
        /// 执行下移幻灯片事件
        /// </summary>
        /// <param name="sender">传入实体</param>
        /// <param name="e">事件实体</param>
        private void NextPageByMenu(object sender, ExecutedRoutedEventArgs e)
        {
            CommMethod.AddOperatorLog("KJBJ-BC020");
            NextPageMethod();
        }

        private void NextPageMethod()
        {
            IsThumbnailMoveing = true;
            // The selection holding the last page cannot move down, so nothing happens.
            if (IsSelectedOfIndex(Course.PageList.Count.ToString()))
            {
                return;
            }
            // Uses one-based numbers in ascending order; the last selected number + 1 is passed to
            // MoveThumbnails as the zero-based slot after the page below the selection.
            List<int> index = GetSelectedIndexList();
            if (index.Count > 0)
            {
                int target = index[index.Count - 1] + 1;
                MoveThumbnails(target);
            }
        }
        #endregion

        #region 上一幻灯片
        private void PreviewPage_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            // Disabled when page 1 is among the selection, since nothing can move above it.
            e.CanExecute = true;
            if (IsSelectedOfIndex("1"))
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// 执行上移幻灯片事件
        /// </summary>
        /// <param name="sender">传入实体</param>
        /// <param name="e">事件实体</param>
        private void PreviewPage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CommMethod.AddOperatorLog("KJBJ-BC017");
            PreviewPageMethod();
        }

        /// <summary>
        /// 执行上移幻灯片事件
        /// </summary>
        /// <param name="sender">传入实体</param>
        /// <param name="e">事件实体</param>
        private void PreviewPageByMenu(object sender, ExecutedRoutedEventArgs e)
        {
            CommMethod.AddOperatorLog("KJBJ-BC018");
            PreviewPageMethod();
        }

        private void PreviewPageMethod()
        {
            IsThumbnailMoveing = true;
            if (IsSelectedOfIndex("1"))
            {
                return;
            }
            List<int> index = GetSelectedIndexList();
            if (index.Count > 0)
            {
                // The first selected number - 2 is the zero-based slot before the page above the
                // selection; for page 3 this is slot 1, so the page moves to position 2.
                int target = index[0] - 2;
                MoveThumbnails(target);
            }

        }

        #endregion

        #region 删除幻灯片
        private void DeletePage_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            // Disabled while a delete is in progress, so the command cannot start again during
            // one.
            e.CanExecute = !_isDeletingPage;
        }

        /// <summary>
        /// 执行删除幻灯片事件
        /// </summary>
        /// <param name="sender">传入实体</param>
        /// <param name="e">事件实体</param>
        private void DeletePage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CommMethod.AddOperatorLog("KJBJ-BC023");
            DeletePageMethod();
        }

        /// <summary>
        /// 执行删除幻灯片事件
        /// </summary>
        /// <param name="sender">传入实体</param>
        /// <param name="e">事件实体</param>
        private void DeletePageByMenu(object sender, ExecutedRoutedEventArgs e)
        {
            CommMethod.AddOperatorLog("KJBJ-BC024");
            DeletePageMethod();
        }

        private void DeletePageMethod()
        {
            try
            {
                _isDeletingPage = true;
                int count = 0;
                int selectedCount = iconList.SelectedItems.Count;
                // One-based number of the current page before anything is removed.
                int selectedIndex = Course.PageIndex;
                List<int> index = GetSelectedIndexList();
                //判断当前删除的页是否在选择的页里面
                for (int i = 0; i < index.Count; i++)
                {
                    if (index[i] == selectedIndex)
                    {
                        count = i;
                        break;
                    }
                }

                AddOrDeletePage model = new AddOrDeletePage();
                model.OldPageIndex = iconList.SelectedIndex;

                // Always takes SelectedItems[0]: removing a page from PageList also drops it from
                // the ListView's selection, so the next selected page moves to the front.
                for (int i = 0; i < selectedCount; i++)
                {
                    FileControlFactory.StopCurrentPageMedias(iconList.SelectedItems[0] as CoursePage, true);
                    CoursePage page = iconList.SelectedItems[0] as CoursePage;
                    if (page != null)
                    {
                        // An unloaded page is built from its XML first, so the page object kept
                        // for undo holds its content.
                        if (page.IsLoaded == false && Course.PageSerializeXml.Keys.Contains(page))
                        {
                            SaveAndLoadInstance.GetInstance(Course).CoursewareLoadInstance.LoadPage(Course.PageSerializeXml[page].FirstNode as XElement, page, 1, 1, false);
                            page.IsLoaded = true;
                        }
                        Course.RemoveSerializeXml(page);
                        Course.PageList.Remove(page);
                        model.PageList.Add(page);
                    }
                }
                // Example: deleting pages 2, 4 and 5 of 6 while on page 4 gives count 1 and 4 - 1
                // = 3; three pages remain, so old page 6, now page 3, is selected.
                selectedIndex = selectedIndex - count;
                if (selectedIndex > Course.PageList.Count)
                {
                    selectedIndex = Course.PageList.Count;
                }
                if (selectedIndex < 1)
                {
                    selectedIndex = 1;
                }
                if (Course.PageList.Count != 0)
                {
                    iconList.SelectedIndex = selectedIndex - 1;
                    this.Course.CurrentPage = this.Course.PageList[selectedIndex - 1];
                    model.UndoOperatePage = UndoRedoAddPage;
                }
                else
                {
                    // Deleting every page adds a blank page, which pushes no undo entry of its
                    // own; this undo uses UndoRedoAddPageByDeleteAllPage so the blank page is
                    // cleared before the deleted pages return.
                    this.AddPageMethod();
                    model.UndoOperatePage = UndoRedoAddPageByDeleteAllPage;
                }

                model.RedoOperatePage = UndoRedoDeletePage;
                model.NewPageIndex = iconList.SelectedIndex;
                Course.UndoRedo.PushPageManagerUndoActionList(model);
                SetThumNumber();
                // The renumbering and page-order flag run after the undo entry is pushed.
                Course.IsPageIndexChanged = true;
                this.ScrollSelectedItemIntoView(iconList);
            }
            catch (Exception exception)
            {
                // A failed delete is logged as a warning; the finally block still clears the
                // in-progress flag.
                Log.Warning("页面删除失败!" + exception.Message);
            }
            finally
            {
                _isDeletingPage = false;
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// 获得选择Index列表
        /// </summary>
        /// <returns></returns>
        private List<int> GetSelectedIndexList()
        {
            // Returns the selected pages' one-based numbers in ascending order; int.Parse throws
            // if a number is not numeric.
            List<int> index = new List<int>();
            foreach (CoursePage item in iconList.SelectedItems)
            {
                index.Add(int.Parse(item.ThumbnailsNumber));
            }
            //排序
            index.Sort();
            return index;
        }

        private bool IsSelectedOfIndex(string index)
        {
            // True when any selected item has the given one-based number or is null; false when
            // iconList is not set yet.
            bool target = false;
            if (iconList != null)
            {
                foreach (CoursePage item in iconList.SelectedItems)
                {
                    if (item == null)
                    {
                        target = true;
                    }
                    else if (item.ThumbnailsNumber == index)
                    {
                        target = true;
                    }
                }
            }
            return target;
        }

        /// <summary>
        /// 拖拽移动项目
        /// </summary>
        /// <param name="index"></param>
        public void MoveThumbnails(int index)
        {

            // index is a zero-based insertion slot in the list before the move; values above the
            // page count are ignored.
            if (index < 0 || index > Course.PageList.Count)
            {
                return;
            }
            int count = 0;
            object selectedItem = iconList.SelectedItem;//选中的项可能不止一个

            List<int> selectedPageIndexList = new List<int>();
            List<CoursePage> movecoursePageList = new List<CoursePage>();

            int number = 0;
            foreach (CoursePage item in iconList.SelectedItems)
            {
                number = int.Parse(item.ThumbnailsNumber);
                selectedPageIndexList.Add(number);
                // count is how many selected pages sit at or before the current page, and it is
                // used to rebuild PageIndex after the move.
                if (number <= Course.PageIndex)
                {
                    count++;
                }

            }
            selectedPageIndexList.Sort();
            int mNum = 0;
            // Selected pages are placed from the last to the first. A page before the slot lowers
            // the slot by one, because removing it shifts the slot up. A page after the slot uses
            // num, the number of pages already put in front of it.
            for (int i = selectedPageIndexList.Count - 1; i > -1; i--)
            {
                int num = 0;
                if (selectedPageIndexList[i] <= index)
                {
                    index--;
                }
                else
                {
                    num = mNum;
                    mNum++;
                }
                // Example: pages 1–5, pages 2 and 3 selected, slot 4: page 3 moves from 2 to 3,
                // then page 2 moves from 1 to 2, giving 1,4,2,3,5. With PageIndex 3 the new
                // PageIndex is 2 + 2 = 4.
                Course.PageList.Move(selectedPageIndexList[i] - 1 + num, index);
            }
            //移动幻灯片后修改index
            Course.PageIndex = index + count;
            MovePage model = new MovePage();

            // The undo records are built before SetThumNumber, so ThumbnailsNumber still gives
            // each page's position before the move.
            for (int i = 0; i < Course.PageList.Count; i++)
            {
                if (iconList.SelectedItems.Contains(Course.PageList[i]))
                {
                    int tmp = -1;
                    Int32.TryParse(Course.PageList[i].ThumbnailsNumber, out tmp);
                    model.MovePageRecordList.Add(new MovePageModel()
                    {
                        OldIndex = tmp - 1,
                        NewIndex = i
                    });
                }
            }
            // Undo and redo of this move go through UndoRedoMovePage with these old and new
            // positions.
            model.CoursewareMovePage = UndoRedoMovePage;
            Course.UndoRedo.PushPageManagerUndoActionList(model);

            SetThumNumber();
            Course.IsPageIndexChanged = true;
        }

        /// <summary>
        /// 重置缩略图标注
        /// </summary>
        public void SetThumNumber()
        {
            // ThumbnailsNumber is one-based text that move, copy, delete and undo methods parse,
            // so it must be rewritten after each change to PageList.
            for (int i = 0; i < Course.PageList.Count; i++)
            {
                Course.PageList[i].ThumbnailsNumber = (i + 1).ToString();
            }
        }

        /// <summary>
        /// 左侧菜单监听上下键、ctrl+c,ctrl+v,delete
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Up and Down are only logged here; the ListView itself moves the selection.
            if ((e.Key == Key.Up && iconList.SelectedIndex != 0) || (e.Key == Key.Down && iconList.SelectedIndex != this.Course.PageCount - 1))
            {
                CommMethod.AddOperatorLog("KJBJ-BC030");
            }
            if (e.Key == Key.Delete)
            {
                // Delete removes all selected pages, the same as the delete command.
                DeletePageMethod();
            }
            else if (((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && e.Key == Key.C))
            {
                CommMethod.AddOperatorLog("KJBJ-BC026");
                CopyPageMethod();
            }
            else if (((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) && (e.Key == Key.V))
            {
                CommMethod.AddOperatorLog("KJBJ-BC028");
                // Page-list clipboard data is pasted as pages; any other Xaml text goes to the
                // editor's general paste.
                if (Clipboard.ContainsData(DataFormats.Xaml) && Clipboard.GetData(DataFormats.Xaml) is string objectXaml && !string.IsNullOrEmpty(objectXaml))
                {
                    if (objectXaml.Contains("PageListOfEDUX"))
                    {
                        PastePageMethod();
                    }
                    else
                    {
                        (CoursewareEditorApp.Editor.DataContext as EditorWindowViewModel).PasteButtonClickExecuted();
                    }
                }
            
                // Only Ctrl+V is marked handled, so the ListView does not also act on it.
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }

        private void ScrollSelectedItemIntoView(ListView lv)
        {
            // Before the ListView has a visual tree there is nothing to scroll.
            if (VisualTreeHelper.GetChildrenCount(lv) == 0)
            {
                return;
            }
            ScrollViewer sv = VisualTreeHelper.GetChild(lv, 0) as ScrollViewer;

            // Every thumbnail row is taken to be 107 pixels tall.
            double itemHeight = 107;

            // startIndex is how many rows fit in the viewport and endIndex is the one-based number
            // of the last visible row; a 535-pixel viewport at offset 0 gives 5 and 5.
            int startIndex = (int)sv.ViewportHeight / (int)itemHeight;
            int endIndex = (int)(sv.ViewportHeight + sv.VerticalOffset) / (int)itemHeight;

            int selectedItemIndex = lv.SelectedIndex + 1;

            // Example: with that viewport and SelectedIndex 7, row 8 is below the view, so the
            // offset becomes 8 × 107 − 535 = 321 and the row sits at the bottom.
            if (selectedItemIndex > endIndex)
            {
                double offset = selectedItemIndex * itemHeight - sv.ViewportHeight;
                sv.ScrollToVerticalOffset(offset);
            }
            else if (endIndex - selectedItemIndex > startIndex)
            {
                sv.ScrollToVerticalOffset((selectedItemIndex - 1) * itemHeight);
            }
        }

        /// <summary>
        /// 撤销重做添加删除页面
        /// </summary>
        /// <param name="pageList"></param>
        /// <param name="index"></param>
        /// <param name="isUndo"></param>
        public void UndoRedoAddPage(List<CoursePage> pageList, int index, out int newIndex, bool isUndo, int index2)
        {
            // newIndex reports the selection before the change on undo and the stored index2 on
            // redo.
            if (isUndo)
            {
                newIndex = iconList.SelectedIndex;
            }
            else
            {
                newIndex = index2;
            }

            // Pages are put back in order of their old thumbnail number, so each insert goes into
            // its original one-based position. The numbers are compared as integers, so "2" comes
            // before "10".
            List<CoursePage> tempPageList = pageList.OrderBy(w => { int n; Int32.TryParse(w.ThumbnailsNumber, out n); return n; }).ToList();
            foreach (CoursePage page in tempPageList)
            {
                int pageIndex = 0;
                Int32.TryParse(page.ThumbnailsNumber, out pageIndex);
                // Only numbers from 1 to count + 1 are inserted; a page whose number is outside
                // that range is not put back into the list.
                if (pageIndex > 0 && pageIndex <= Course.PageList.Count + 1)
                {
                    if (pageIndex == Course.PageList.Count + 1)
                    {
                        Course.PageList.Add(page);
                    }
                    else
                    {
                        Course.PageList.Insert(pageIndex - 1, page);
                    }
                }
                // Each restored page is serialized again from its canvas so the stored XML matches
                // what it holds.
                Course.AddSerializeXml(page, SerializablePage.SavePageSerialize(page));
            }

            // Selects the stored index first, then adds every restored page to the selection so a
            // multi-page restore is shown as selected.
            this.SetSelectIndex(index);
            foreach (CoursePage page in pageList)
            {
                if (!iconList.SelectedItems.Contains(page))
                {
                    iconList.SelectedItems.Add(page);
                }
            }

            SetThumNumber();
        }

        /// <summary>
        /// 撤销重做添加删除页面
        /// </summary>
        /// <param name="pageList"></param>
        /// <param name="index"></param>
        /// <param name="isUndo"></param>
        public void UndoRedoDeletePage(List<CoursePage> pageList, int index, out int newIndex, bool isUndo, int index2)
        {
            // Same newIndex rule as UndoRedoAddPage.
            if (isUndo)
            {
                newIndex = iconList.SelectedIndex;
            }
            else
            {
                newIndex = index2;
            }

            foreach (CoursePage page in pageList)
            {
                // Pages already gone are skipped; for the others, media is stopped before the page
                // and its stored XML are removed.
                if (Course.PageList.Contains(page))
                {
                    FileControlFactory.StopCurrentPageMedias(page, true);
                    Course.PageList.Remove(page);
                    Course.RemoveSerializeXml(page);
                }
            }

            // A course is never left empty: a blank page is added, which pushes no undo entry
            // while it is the only page.
            if (Course.PageList.Count == 0)
            {
                AddPageMethod();
            }

            this.SetSelectIndex(index);
            SetThumNumber();
        }

        /// <summary>
        /// 撤销重做通过全部删除而新增的页面
        /// </summary>
        /// <param name="pageList"></param>
        /// <param name="index"></param>
        /// <param name="isUndo"></param>
        /// <param name="index2"></param>
        public void UndoRedoAddPageByDeleteAllPage(List<CoursePage> pageList, int index, out int newIndex, bool isUndo, int index2)
        {
            if (isUndo)
            {
                newIndex = iconList.SelectedIndex;
            }
            else
            {
                newIndex = index2;
            }
            //先清空列表
            if (Course.PageList.Count == 1)
            {
                Course.PageList.Clear();
            }
            int a = 0;
            // The inner call is run as a redo with index2 0; its newIndex output is discarded.
            UndoRedoAddPage(pageList, index, out a, false, a);
        }


        private void SetSelectIndex(int index)
        {
            // Out-of-range indexes are ignored. SelectedIndex is set first so the selection
            // handler runs before PageIndex and CurrentPage are set from the selection.
            if (index > -1 && index < iconList.Items.Count)
            {
                iconList.SelectedIndex = index;
                Course.PageIndex = iconList.SelectedIndex + 1;
                Course.CurrentPage = Course.PageList[iconList.SelectedIndex];
            }
        }

        /// <summary>
        /// 撤销重做移动页面
        /// </summary>
        /// <param name="movePageRecordList"></param>
        /// <param name="isUndo"></param>
        public void UndoRedoMovePage(List<MovePageModel> movePageRecordList, bool isUndo)
        {
            // The selected page is remembered so PageIndex can follow it to its new place once the
            // order changes.
            CoursePage currentPage = iconList.SelectedItem as CoursePage;
            // Records whose indices are out of range are skipped. Undo puts each page back at its
            // OldIndex, and redo puts each page at its NewIndex; the other pages keep their order.
            MovePages(movePageRecordList, isUndo);
            SetThumNumber();

            int a = 0;
            Int32.TryParse(currentPage.ThumbnailsNumber, out a);
            // After renumbering, the remembered page's number is the new one-based PageIndex.
            Course.PageIndex = a;
        }

        private void MovePages(List<MovePageModel> movePageRecordList, bool isUndo)
        {
            // order holds the target page for each slot given by a record; empty slots are filled
            // below.
            int total = Course.PageList.Count;
            CoursePage[] order = new CoursePage[total];
            foreach (MovePageModel item in movePageRecordList)
            {
                if (item.OldIndex > -1 && item.OldIndex < total && item.NewIndex > -1 && item.NewIndex < total)
                {
                    if (isUndo)
                    {
                        // Example: with pages now A,B,C,D and a record Old 0, New 2, undo puts C
                        // (at index 2) back into slot 0; redo from the old order puts the page at
                        // index 0 into slot 2.
                        order[item.OldIndex] = Course.PageList[item.NewIndex];
                    }
                    else
                    {
                        order[item.NewIndex] = Course.PageList[item.OldIndex];
                    }
                }
            }
            // Pages not named by any record keep their current relative order and fill the empty
            // slots in turn; this needs the records to map distinct pages to distinct slots.
            Queue<CoursePage> rest = new Queue<CoursePage>(Course.PageList.Where(p => !order.Contains(p)));
            for (int i = 0; i < total; i++)
            {
                // Moving page by page from the front keeps indexes 0 to i-1 fixed, so IndexOf
                // always finds the page at or after i.
                CoursePage page = order[i] ?? rest.Dequeue();
                int current = Course.PageList.IndexOf(page);
                if (current != i)
                {
                    Course.PageList.Move(current, i);
                }
            }
        }

        #endregion
        #endregion
    }
}
