/*
 * Holds the state of one open courseware in the editor. This includes its ordered page list, the
 * current and next page, theme and catalogue identifiers, working paths, zoom scale, undo/redo
 * flags and a per-page cache of serialized XML. Many setters raise change notifications through
 * the ObservableObject base so bound views refresh. Navigation goes through the 1-based PageIndex,
 * which picks CurrentPage and NextPage out of PageList. CurrentPage in turn pushes the scale,
 * courseware id and page reference into that page's designer canvas. Clear and
 * ClearPageListResource release item content and force garbage collection, and GetCourseware finds
 * the instance owned by a window through reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows;
using TeacherAssistant.CoursewareEditor;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.IO;
using System.Reflection;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Core;
using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.PageManager
{
    public class Courseware : ObservableObject
    {
        #region 变量定义

        /// <summary>
        /// 弹出确认框保存课件ing。用于关闭程序、加载新课件时，等待异步通知后变为离开状态
        /// </summary>
        public bool IsSavingWithPrompt = false;

        /// <summary>
        /// Backing field for the shared Instance; filled on first read or by the setter.
        /// </summary>
        private static Courseware instance;

        /// <summary>
        /// The false argument makes the Obsolete marking a compiler warning rather than an error,
        /// so existing callers still build.
        /// </summary>
        [Obsolete("此属性已作废，TeacherAssistant.CoursewareEditor.Comm中暂时以App.Edit.VM.Course向给程序集传参进行使用", false)]
        public static Courseware Instance
        {
            get
            {
                // The first read creates a Courseware with a fresh id. Because the setter accepts
                // null, assigning null makes the next read create yet another new instance.
                if (instance == null)
                {
                    instance = new Courseware();
                }
                return Courseware.instance;
            }
            set { Courseware.instance = value; }
        }

        private CoursePage currentPage;
        private CoursePage nextPage;
        /// <summary>
        /// 1-based position of CurrentPage in PageList; 0 means no page is selected, which is the
        /// value Clear restores.
        /// </summary>
        private int pageIndex = 0;
        public bool IsPageIndexChanged = false;

        public System.Nullable<bool> IsBKChangeWithThemeChange = true;

        private bool _isPreviewModel = false;
        #region        courware属性
        internal string coursewareName;
        private string gridid;
        private string versiontype;
        private string chapterid;
        public string _workingPath;
        public string _autoSavePath;
        private string subjectid;
        private string section;
        private string version;

        public Courseware()
        {
            // An id exists from construction onward, so WorkingPath and AutoSavePath have a folder
            // name to fall back on even before any path is assigned.
            CoursewareID = Guid.NewGuid();
        }

        /// <summary>
        /// 初始化变量。
        /// </summary>
        /// <remarks>适用场景：刷新课件、重新创建课件、加载新课件
        /// </remarks>
        public void Clear()
        {
            pageIndex = 0;
            // Every page's items are released first, then the canvases and the list are emptied,
            // and only after that is the current page dropped.
            foreach (CoursePage page in this.PageList)
            {
                // OfType walks the canvas children lazily, so this loop must only change item
                // contents, never the Children collection itself.
                foreach (DesignerItem item in page.DesingerCanvas.Children.OfType<DesignerItem>())
                {
                    //ContentControl内容为空，否则视频的内存无法被释放
                    if (item.Content is IDeleteRelease)
                    {
                        (item.Content as IDeleteRelease).ReleaseObject();
                    }
                    item.Content = null;
                }
                // Children is cleared after the item loop has finished, because removing children
                // while OfType is still enumerating them would invalidate the enumeration.
                page.DesingerCanvas.Children.Clear();
            }
            this.PageList.Clear();
            // Goes through the setter, so a CurrentPage notification is raised; pageIndex was
            // reset directly above without any notification.
            CurrentPage = null;
            // The thumbnail callback is detached and has to be attached again for the next
            // courseware; ChangeThumbListIndexPlay is left as it is.
            ChangeThumbListIndex = null;
            // The cached XML is keyed by page objects that have just been discarded, so it is
            // dropped as well.
            PageSerializeXml.Clear();

            //不加强制清理会导致亿级内存占用，虽然还原万级别，但强制清理会造成0.2s的停顿，暂时还是要清理才能更好的释放资源
            //强制清理后，依然会造成内存涌增现象，可能原因是三个界面界面中点击了“播放”按钮或者"预览"按钮导致的，退出播放界面编辑界面后内存会还原
            //com对象和hdd文件也要在此时释放
            GC.Collect();
            GC.Collect(2);
            GC.WaitForPendingFinalizers();
        }

        public string CoursewarePackagePath { get; set; }

        /// <summary>
        /// 清理course中创建的课件工作副本,防止产生垃圾文件
        /// </summary>
        /// <remarks>
        /// 因为新建课件时，无法确定何时取消，导致产生了多余的副本。
        /// 所以在初始化course时，进行多余副本清理。
        /// </remarks>
        public void RemoveWorkingCopy()
        {
            try
            {
                // A null or missing RootPath is a no-op. Otherwise the whole tree is deleted
                // recursively, and any IO failure is only logged, so the caller carries on.
                if (this.RootPath != null && Directory.Exists(this.RootPath))
                {
                    Directory.Delete(this.RootPath, true);
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }

        //当前课件标识
        private Guid _coursewareID = Guid.Empty;

        public Guid CoursewareID
        {
            get
            {
                // Guid.Empty is never returned: assigning Guid.Empty makes the next read generate
                // and keep a new id.
                if (_coursewareID == Guid.Empty)
                    _coursewareID = Guid.NewGuid();
                return _coursewareID;
            }
            set
            {
                try
                {
                    _coursewareID = value;
                }
                catch
                {
                    _coursewareID = Guid.NewGuid();
                }
            }
        }

        public string ThemeIdReserve
        {
            get
            {
                return themeIdReserve;
            }
            set
            {
                themeIdReserve = value;
                this.Notify("ThemeId");
            }
        }

        private string themeIdReserve = "";


        public string ThemeId
        {
            get
            {
                return themeId;
            }
            set
            {
                themeId = value;
                this.Notify("ThemeId");
            }
        }
        private string themeId = "";

        public string ThemeOldId 
        {
            get 
            { 
                return themeOldId ; 
            }  
            set 
            {
                themeOldId = value;
                this.Notify("ThemeOldId");
            } //刷新后上一课件的themeId（值在EditPageWindow中重新赋值了）
        }  
        private string themeOldId = ""; //在编辑界面中赋值

        //主题背景图片记录
        public string LastRecordThemeIndex = "";

        internal ObservableCollection<CoursePage> pageList = new ObservableCollection<CoursePage>();

        public ObservableCollection<CoursePage> PageList
        {
            get
            {
                return pageList;
            }
            set
            {
                pageList = value;
            }
        }

        /// <summary>
        /// Computed from the backing list and never announced through Notify, so bindings to it do
        /// not refresh on their own when pages change.
        /// </summary>
        public int PageCount { get { return pageList.Count; } }

        public int PageIndex
        {
            get
            {
                return pageIndex;
            }
            set
            {
                // Only values from 1 to PageCount that differ from the current index are accepted;
                // anything else is silently ignored. For example, with 5 pages, value 3 makes
                // CurrentPage PageList[2] and NextPage PageList[3], while value 5 makes
                // CurrentPage PageList[4]. Reassigning the same index after the list changed does
                // not reselect pages.
                if (value != pageIndex && value > 0 && value <= PageCount)
                {
                    pageIndex = value;
                    // CurrentPage is updated before PageIndex is announced, so PageIndex listeners
                    // already see the new page.
                    this.CurrentPage = PageList[PageIndex - 1];
                    if (PageIndex != PageCount)
                    {
                        this.NextPage = PageList[PageIndex];
                    }
                    else
                    {
                        // On the last page NextPage receives a new empty CoursePage instead of
                        // null.
                        this.NextPage = new CoursePage();
                    }
                    this.Notify("PageIndex");
                }
            }
        }

        /// <summary>
        /// 课件包URL地址
        /// </summary>
        public string Bookid { get; set; }

        /// <summary>
        /// 缩放
        /// </summary>
        private double scale = 0.86;

        /// <summary>
        /// 当前选中的PageCanvas缩放值
        /// </summary>
        public double Scale
        {
            get
            {
                return scale;
            }
            set
            {
                scale = value;
                // Checks the backing field; with no current page the value is only stored, and the
                // CurrentPage setter applies it later when a page is selected.
                if (this.currentPage != null)
                {
                    this.CurrentPage.DesingerCanvas.CurrentScale = scale;
                }
                this.Notify("Scale");
            }
        }

        private bool _isUndoEnabled = false;
        public bool IsUndoEnabled
        {
            get
            {
                return _isUndoEnabled;
            }
            set
            {
                _isUndoEnabled = value;
                this.Notify("IsUndoEnabled");
            }
        }

        private bool _isRedoEnabled = false;
        public bool IsRedoEnabled
        {
            get
            {
                return _isRedoEnabled;
            }
            set
            {
                _isRedoEnabled = value;
                this.Notify("IsRedoEnabled");
            }
        }

        public CoursePage CurrentPage
        {
            get
            {
                return currentPage;
            }
            set
            {
                // Assigning the page that is already current does nothing and raises no
                // notification.
                if (value != currentPage)
                {
                    currentPage = value;
                    this.Notify("CurrentPage");
                    if (currentPage != null)
                    {
                        // Each page that becomes current receives the courseware's scale, its id
                        // as a string, and a reference to itself on its canvas; null skips this
                        // step.
                        currentPage.DesingerCanvas.CurrentScale = Scale;
                        currentPage.DesingerCanvas.CoursewareID = this.CoursewareID.ToString();
                        currentPage.DesingerCanvas.CurrentCoursePage = currentPage;
                    }
                }
            }
        }
        public CoursePage NextPage
        {
            get
            {
                return nextPage;
            }
            set
            {
                nextPage = value;
                this.Notify("NextPage");
            }
        }

        /// <summary>
        /// 默认背景色
        /// </summary>
        public Brush DefalutBackgroundBrush { get; set; }

        /// <summary>
        /// 默认图片地址
        /// </summary>
        public string DefalutBackgroundImgPath { get; set; }

        /// <summary>
        /// Starts as a non-null SizeAndPosition, so callers can read it before anything assigns it.
        /// </summary>
        private SizeAndPosition editorWindow = new SizeAndPosition();
        public SizeAndPosition EditorWindow
        {
            get { return editorWindow; }
            set
            {
                editorWindow = value;

                this.Notify("EditorWindow");
            }
        }

        public bool IsPreviewModel
        {
            set
            {
                _isPreviewModel = value;
            }
            get { return _isPreviewModel; }
        }

        private StaticList _coursewareStaticList = new StaticList();
        /// <summary>
        /// 当前课件中所有组件的静态数据列表
        /// </summary>
        public StaticList CoursewareStaticList
        {
            get { return _coursewareStaticList; }
            set { _coursewareStaticList = value; }
        }

        /// <summary>
        /// One undo/redo controller lives for the whole life of the object; there is no setter to
        /// replace it.
        /// </summary>
        private UndoRedoControl undoRedo = new UndoRedoControl();

        /// <summary>
        /// 撤销重作模块
        /// </summary>
        public UndoRedoControl UndoRedo
        {
            get
            {
                return undoRedo;
            }
        }

        public string CoursewareName
        {
            get
            {
                return this.coursewareName;
            }
            set
            {
                this.coursewareName = value;
                this.Notify("CoursewareName");
            }
        }
        public string Gridid
       {
           get
           {
               return this.gridid;
           }
           set
           {
               this.Notify("Gridid");
               this.gridid = value;
           }
       }

        public string VersionType
        {
            get
            {
                return this.versiontype;
            }
            set
            {
                this.Notify("VersionType");
                this.versiontype = value;
            }
        }
        public string ChapterId
        {
            get
            {
                return this.chapterid;
            }
            set
            {
                this.Notify("ChapterId");
                this.chapterid = value;
            }
        }
        /// <summary>
        /// 版本编号（当前使用的是BooksVersion的主键）
        /// </summary>
        public string SubjectID
        {
            get
            {
                return this.subjectid;
            }
            set
            {
                this.Notify("SubjectID");
                this.subjectid = value;
            }
        }
        /// <summary>
        /// 学段编号（当前使用的是categoryid）
        /// </summary>
        public string Section
        {
            get
            {
                return this.section;
            }
            set
            {
                this.Notify("Section");
                this.section = value;
            }
        }
        /// <summary>
        /// 年级编号（当前使用的是mark）
        /// </summary>
        public string Version
        {
            get
            {
                return this.version;
            }
            set
            {
                this.Notify("Version");
                this.version = value;
            }
        }

        //工作路径
        /// <summary>
        /// 工作模式下编辑文件所存放的路径
        /// </summary>
        public string WorkingPath
        {
            get
            {
                // Falls back to the courseware id as a relative folder name when no path has been
                // assigned.
                if (_workingPath != null)
                    return _workingPath;
                else
                    return (CoursewareID.ToString());
            }
            set
            {
                Guid result;
                // The text before the first backslash is parsed as a GUID. If it parses, it
                // becomes CoursewareID and _workingPath is left unchanged, so the getter keeps
                // deriving from the id. Otherwise the whole value is stored. A null value throws
                // at Split.
                if (Guid.TryParse(value.Split('\\')[0], out result))
                {
                    CoursewareID = result;
                }
                else
                    _workingPath = value;
            }
        }

        /// <summary>
        /// 自动保存文件的路径
        /// </summary>
        public string AutoSavePath
        {
            get
            {
                // Defaults to "<courseware id>\AutoSave", relative like WorkingPath.
                if (_autoSavePath != null)
                    return _autoSavePath;
                else
                    return (CoursewareID.ToString()+"\\AutoSave");
            }
            set
            {
            }
        }
        /// <summary>
        /// 编辑时预览测试题的目录
        /// </summary>
        public string TestQuestionsPath
        {
            get
            {
                // Reading this property creates the directory under rootPath as a side effect. The
                // returned path is relative and has to be combined with RootPath by the caller.
                if (!Directory.Exists(rootPath + "\\Resources\\TestQuestions\\"))
                {
                    Directory.CreateDirectory(rootPath + "\\Resources\\TestQuestions\\");
                }
                return "\\Resources\\TestQuestions\\";
            }
        }

        private string rootPath;
        /// <summary>
        /// 编辑时课件根目录
        /// </summary>
        public string RootPath
        {
            get
            {
                return this.rootPath;
            }
            set
            {
                this.rootPath = value;
            }
        }

        #endregion

        /// <summary>
        /// 页面层数据结构，保存后，可以减少读取文件的次数
        /// </summary>
        public Dictionary<CoursePage, XDocument> PageSerializeXml = new Dictionary<CoursePage, XDocument>();

        public delegate void ChangeListIndex(int index);
        /// <summary>
        /// 关联缩略图listbox的selecteditem，改变其index
        /// </summary>
        public ChangeListIndex ChangeThumbListIndex = null;
        /// <summary>
        /// 关联制作界面操作页列表的selecteditem，改变其index
        /// </summary>
        public ChangeListIndex ChangeThumbListIndexPlay = null;

        /// <summary>
        /// 记录初始化课件主题信息 
        /// </summary>
        public Dictionary<string, string> tempPageList = new Dictionary<string, string>();


        

        /// <summary>
        /// 课件加载时，载入标志
        /// </summary>
        public bool IsSaveCourseware;
        /// <summary>
        /// 判断是否是新建课件
        /// </summary>
        public bool IsNewCourseware;
        /// <summary>
        /// 在课件新建或者上传未完成的时候强制不允许关闭
        /// </summary>
        public bool IsMustToUpload;

        /// <summary>
        /// 保存设定页排序
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetPageList()
        {
            // Maps each PageGuid to its 1-based position as a string. For pages A, B and C this
            // gives A→"1", B→"2", C→"3". A repeated PageGuid makes Add throw ArgumentException.
            Dictionary<string, string> dicList = new Dictionary<string, string>();
            int index = 1;
            foreach (var page in PageList)
            {
                string dicValue = index.ToString();
                dicList.Add(page.PageGuid, dicValue);
                index++;
            }
            return dicList;
        }
        #endregion

        /// <summary>
        /// 清除所有课件页资源
        /// </summary>
        public void ClearPageListResource()
        {
            // Unlike Clear, the pages and their canvas children stay in place; only animations and
            // releasable content are freed, and null pages or canvases are skipped.
            foreach (CoursePage courseWarePage in PageList)
            {
                if (courseWarePage != null && courseWarePage.DesingerCanvas != null)
                {
                    // Animations are released before item contents, page by page.
                    courseWarePage.DesingerCanvas.AniManager.ReleaseAnimation();

                    foreach (DesignerItem page in courseWarePage.DesingerCanvas.Children.OfType<DesignerItem>())
                    {
                        // Only content that is a UserControl implementing IDeleteRelease is
                        // released and nulled; any other content stays attached.
                        if (page.Content as UserControl is IDeleteRelease)
                        {
                            IDeleteRelease release = page.Content as UserControl as IDeleteRelease;
                            if (release != null)
                            {
                                release.ReleaseObject();
                            }
                            page.Content = null;
                        }
                    }
                }
            }
            GC.Collect();
            GC.Collect(2);
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// 添加课件页对应的Xml结构
        /// </summary>
        /// <param name="page">课件页</param>
        /// <param name="pageXml">对应版式结构</param>
        public void AddSerializeXml(CoursePage page, XDocument pageXml)
        {
            // A null page is ignored; an existing entry is overwritten, so each page keeps at most
            // one cached document.
            if (page != null)
            {
                //已存在则修改，不存在则新建
                if (this.PageSerializeXml.ContainsKey(page))
                {
                    this.PageSerializeXml[page] = pageXml;
                }
                else
                {
                    this.PageSerializeXml.Add(page, pageXml);
                }
            }
        }

        /// <summary>
        /// 清除课件页Xml结构
        /// </summary>
        public void ClearPageSerializeXml()
        {
            this.PageSerializeXml.Clear();
        }

        /// <summary>
        /// 移除课件页对应的Xml结构
        /// </summary>
        /// <param name="page">要删除的课件页</param>
        public void RemoveSerializeXml(CoursePage page)
        {
            // A page with no entry is a no-op; a null page makes ContainsKey throw
            // ArgumentNullException.
            if (this.PageSerializeXml.ContainsKey(page))
            {
                this.PageSerializeXml.Remove(page);
            }
        }



        /// <summary>
        /// 改变显示模式（预览模式或制作模式）
        /// </summary>
        public void ChangeShowModel()
        {
            // Each entry in the static list switches its own display; RevertShowModel walks the
            // same list to undo it.
            foreach (var showModel in CoursewareStaticList.ShowModelData)
            {
                showModel.ChangeShowModel();
            }
        }

        /// <summary>
        /// 还原显示模式
        /// </summary>
        public void RevertShowModel()
        {
            foreach (var showModel in CoursewareStaticList.ShowModelData)
            {
                showModel.RevertShowModel();
            }
        }

        public static Courseware GetCourseware(DependencyObject obj)
        {
            // Asks Utils.FindVisualParent for the Window hosting obj; with none found, null is
            // returned.
            var win = Utils.FindVisualParent<Window>(obj);
            if (win == null) return null;
            MethodInfo meth = null;
            // Looks up a public method named GetCourseware on the window's runtime type. A lookup
            // failure such as an ambiguous overload is logged and ends in null.
            try { meth = win.GetType().GetMethod("GetCourseware"); }
            catch (Exception ex) { Logger.Log.Error("反射GetCourseware方法失败", ex); }
            // Called with no arguments. A result that is not a Courseware becomes null, and
            // exceptions thrown inside the invoked method propagate to the caller.
            if (meth != null) return meth.Invoke(win, null) as Courseware;
            return null;
        }
    }
}
