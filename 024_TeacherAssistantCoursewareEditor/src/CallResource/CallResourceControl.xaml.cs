/*
 * A WPF control that lets the user browse resources for the current courseware chapter, filtered
 * by source type (my, shared, classic, experiment), catalog, keyword and page. LoadVM must run
 * first: it fills the chapter tree, creates the shared CallResourceViewModel and wires tree
 * selection to a reload. Every reload goes through GetNetworkResource, which clears the list and
 * queues one dispatcher call that either reads offline resources or calls one of the per-type
 * fetch methods. Each network request echoes the source type, catalog, page and chapter id, and
 * the callback drops responses whose echo no longer matches the control's state. When a query is
 * set, ProcessKeywords marks matches in each resource's ShowName with '@' and '#'.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TeacherAssistant.CoursewareEditor.DAL.NetModel;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using TeacherAssistant.CoursewareEditor.UIBaseLib.SelectPage;
using TeacherAssistant.CoursewareEditor.View;
using TeacherAssistant.CoursewareEditor.ViewModel;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.ViewModel.CallResource;
using TeacherAssistant.CoursewareEditor.Model.CallResource;
using TeacherAssistant.CoursewareEditor.Model.SubjectTools;
using Quanevel.Common.ManageMyResource;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.CallResource
{
    public partial class CallResourceControl : UserControl
    {
        /// <summary>
        /// Created on the first LoadVM call and reused afterwards; almost every handler
        /// dereferences it, so LoadVM must run before any event that reloads the list.
        /// </summary>
        CallResourceViewModel crvm;
        /// <summary>
        /// Set from the Tag of the clicked type radio button, reset to 0 by ClearAll, and read both
        /// when choosing a fetch method and when shaping the JSON body.
        /// </summary>
        int _sourceType = 0;
        int _currentCatalogIndex = 0;
        /// <summary>
        /// Starts as "" and is compared against "" after each load to decide whether keyword
        /// highlighting runs.
        /// </summary>
        string _queryString = "";
        /// <summary>
        /// Assigned once per LoadVM call, from the tree's selected chapter right after RefreshData.
        /// </summary>
        string _rootChapterId;

        /// <summary>
        /// 当前资源类型：0 我的资源，1 共享资源，2 经典资源，3 实验资源
        /// </summary>
        public int SourceType
        {
            get { return _sourceType; }
            private set { _sourceType = value; }
        }

        /// <summary>
        /// 当前目录：0 默认目录 1 资源库目录 2 教案目录 3 课件目录 4 教学素材库目录
        /// </summary>
        public int CurrentCatalogIndex
        {
            get { return _currentCatalogIndex; }
            private set { _currentCatalogIndex = value; }
        }

        /// <summary>
        /// 当前的查询条件
        /// </summary>
        public string QueryString
        {
            get { return _queryString; }
            set { _queryString = value; }
        }

        /// <summary>
        /// 可以选择的根章节Id
        /// </summary>
        public string RootChapterId
        {
            get { return _rootChapterId; }
            private set { _rootChapterId = value; }
        }

        /// <summary>
        /// 初始化资源调用界面
        /// </summary>
        public CallResourceControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 加载界面关联的ViewModel对象
        /// courseware：当前课件
        /// </summary>
        public void LoadVM(Courseware Course)
        {
            // The tree is configured before RefreshData so it is built for the current source type
            // and for the course's volume, subject and grade.
            this.ucChapterLevel.TreeViewNewType = ETreeViewNewType.InvokeResource;
            ucChapterLevel.SourceType = this.SourceType;
            ucChapterLevel.VolumeID = Course.VersionType;
            ucChapterLevel.SubjectID = Course.SubjectID;
            ucChapterLevel.GradeID = Course.Gridid;
            // The ObservableCollection constructor copies the app-wide chapter list into a new
            // collection; the chapter objects themselves are shared.
            ObservableCollection<ChapterModel> chapter =
                new ObservableCollection<ChapterModel>(CoursewareEditorApp.ChapterTree);
            ChapterModel chapterModel = CoursewareEditorApp.SelectedChapter;
            ucChapterLevel.RefreshData(chapter, chapterModel);
            // Reads the tree's selected item right after RefreshData, so RefreshData must leave a
            // chapter selected.
            this.RootChapterId = ucChapterLevel.TreeViewSelectedItem.Id;
            // The handler is removed while the grade and version combos are driven below, so the
            // selection changes they cause do not each start a reload; it is added back
            // afterwards. Removing it first also keeps repeated LoadVM calls from subscribing it
            // twice.
            ucChapterLevel.tvChapterLevel.SelectedItemChanged -= tvChapterLevel_SelectedItemChanged;

            // The first call creates and binds the view model; later calls keep the same instance
            // and only reset Total to 1.
            if (crvm == null)
            {
                crvm = new CallResourceViewModel(Course);
                crvm.crc = this;
                this.DataContext = crvm;
                crvm.resourceControl = this;
            }
            else
            {
                crvm.Total = 1;
            }

            //根据Course设置树形结构的选择值
            var selectItem = ucChapterLevel.Chapters.FirstOrDefault(x => x.Id == Course.ChapterId);

            // Each combo value is set first and then its change command is run by hand, only when
            // that command has been assigned.
            ucChapterLevel.CmbGradeSelectedValue = Course.Gridid;
            if (ucChapterLevel.ComboBoxGradeSelectionChanged != null)
            {
                ucChapterLevel.ComboBoxGradeSelectionChanged.Execute(null);
            }
            ucChapterLevel.CmbVolumeSelectedValue = Course.VersionType;
            if (ucChapterLevel.ComboBoxVersionSelectionChanged != null)
            {
                ucChapterLevel.ComboBoxVersionSelectionChanged.Execute(null);
            }
            ucChapterLevel.tvChapterLevel.SelectedItemChanged += tvChapterLevel_SelectedItemChanged;
            if (selectItem != null)
            {
                this.Chaptername.Text = selectItem.Title;
            }
            else
            {
                this.preChaptername.Visibility = Visibility.Collapsed;
            }
            // The Loaded handler resets filters and positions the tree each time the control is
            // loaded.
            this.Loaded += CallResourceControl_Loaded;
        }

        void CallResourceControl_Loaded(object sender, RoutedEventArgs e)
        {
            // ClearAll puts the control back to My Resources, the default catalog and an empty
            // query; it does not itself start a fetch.
            ClearAll();
            if (!IsNetWorking.IsConectNet)
            {
                // Without a connection only My Resources can show data, because GetNetworkResource
                // reads offline resources only for source type 0.
                rbnMyRs.IsChecked = true;
                rbnClassicRs.IsChecked = false;
            }
            //如果没有网络则进入我的资源
            if (ucChapterLevel.tvChapterLevel.SelectedItem != null && ucChapterLevel.tvChapterLevel.SelectedItem is TreeViewItem)
            {
                // Scrolls the tree so the selected chapter is visible when the control appears.
                var treeItem = ucChapterLevel.tvChapterLevel.SelectedItem as TreeViewItem;
                //将选中内容定位到TreeView中央
                treeItem.BringIntoView();

            }
            //绑定分页控件的委托//不隐藏dlg
            if (ucResSelectPageCtrl.DoConfirmButton_UserDataLog == null)
            {
                // An empty delegate is attached only when none is set, so the paging control
                // always has a callback for its confirm button.
                ucResSelectPageCtrl.DoConfirmButton_UserDataLog += () => { };
            }
        }

        void tvChapterLevel_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A new chapter resets every filter to My Resources and forces page 1; marking the
            // event handled keeps it from bubbling further up the tree.
            ClearAll();
            GetNetworkResource(1, true);
            e.Handled = true;
        }

        void ResourceSelectPageControl_ButtonClick(object sender, RoutedEventArgs e)
        {
            #region 日志处理
            // A log code is chosen only for source types 0 and 1; other types page without
            // logging.
            string operateCode = "";
            if (SourceType == 0)//我的资源
            {
                operateCode = "DYZY-PC011";
            }
            else if (SourceType == 1)//共享资源
            {
                operateCode = "DYZY-PC018";
            }
            if (!string.IsNullOrEmpty(operateCode))
            {
                ViewModel.CommMethod.AddOperatorLog(operateCode);
            }
            #endregion
            // The page number arrives as the text of e.OriginalSource. Without the force flag,
            // GetNetworkResource ignores the current page: on page 2, clicking "2" does nothing
            // and clicking "3" loads page 3.
            GetNetworkResource(int.Parse(e.OriginalSource.ToString()));
        }

        /// <summary>
        /// 资源类型选项（我的资源、共享资源、经典资源等）点击事件处理
        /// </summary>
        void ResourcesTypeClick(object sender, RoutedEventArgs e)
        {
            // The query and catalog are cleared on every click, but a reload happens only when the
            // Tag differs from the current SourceType.
            ClearAtChangeMainType();
            RadioButton resourcesType = sender as RadioButton;
            if (this.SourceType != int.Parse(resourcesType.Tag.ToString()))
            {
                this.SourceType = int.Parse(resourcesType.Tag.ToString());

                // The reload is queued on the dispatcher, so it runs after this handler returns
                // and after the log entry below is written.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    GetNetworkResource(1, true);
                }));
                #region 日志处理
                string operateCode = "";
                // Source type 3 has no log code and falls through to default.
                switch (SourceType)
                {
                    case 0: operateCode = "DYZY-PC005"; break;//资源调用功能——我的资源
                    case 1: operateCode = "DYZY-PC012"; break;//资源调用功能——共享资源
                    case 2: operateCode = "DYZY-PC019"; break;//资源调用功能——经典资源
                    default: break;
                }
                if (!string.IsNullOrEmpty(operateCode))
                {
                    ViewModel.CommMethod.AddOperatorLog(operateCode);
                }
                #endregion
            }
        }

        /// <summary>
        /// 资源目录（默认目录、资源库、教案、课件、教学素材库）点击事件处理
        /// </summary>
        void ResourcesCatalogClick(object sender, RoutedEventArgs e)
        {
            RadioButton resourcesCatalog = sender as RadioButton;
            // The Tag holds the catalog index (0 to 4), which every request sends as className.
            this.CurrentCatalogIndex = int.Parse(resourcesCatalog.Tag.ToString());
            // Total is reset to 1 before reloading page 1 of the new catalog.
            crvm.Total = 1;
            GetNetworkResource(1);
        }

        /// <summary>
        /// 获取我的资源
        /// </summary>
        /// <param name="chapter"></param>
        /// <param name="currentPage"></param>
        private void GetMyResourcesFromNet(ChapterModel chapter, int currentPage)
        {
            // The request object carries the JSON body plus four echo fields in the order
            // SourceType, CatalogIndex, CurrentPage, ChapterId. CheckDataIsRight reads them by
            // position through reflection, so JSON must stay first and this order must be kept. In
            // the body, currPage and pageSize end up inside a "pageInfo" object.
            ModelFactory<MediaResourcesInfoJsonModel>.GetModelx(
                new
                {
                    JSON = MakeGetResourcesListJsonString(new
                    {
                        userSessionId = CoursewareEditorApp.ShowUser.UserSessionId,//String 用户会话标识Id
                        userId = CoursewareEditorApp.ShowUser.UserID,//String 用户Id
                        chapterId = chapter.Id,//String 章节Id
                        isShare = "0",//String 是资源共享：0私有资源，1共享资源
                        className = this.CurrentCatalogIndex.ToString(),//资源库分类：0全部，1搁置资源，2教案，3课件，4教学素材库
                        keyWord = this.QueryString,//String 关键字查询
                        currPage = currentPage,//String 当前页
                        pageSize = crvm.ResourceCount,//String 每页条数
                        platformCode = CoursewareEditorApp.ShowUser.Platform.PlatformID,//String 平台编码
                        loginPlatformCode = CoursewareEditorApp.ShowUser.Platform.LoginPlatformID
                    }),
                    SourceType = this.SourceType,
                    CatalogIndex = this.CurrentCatalogIndex,
                    CurrentPage = currentPage,
                    ChapterId = chapter.Id
                },
                (m, ex) =>
                {
                    // The return code is stored before the staleness check, so it is updated even
                    // when the response is then dropped.
                    crvm.ReturnCode = m.ReturnCode;
                    // Drops responses that no longer match the control's state. For example, if
                    // the user picks another chapter while the request is in flight, the chapter
                    // id no longer matches and nothing is shown.
                    if (CheckDataIsRight(m.Data))
                    {
                        foreach (var mediaResourcesModel in m.MediaResourcesModels)
                        {
                            // Each returned model is tagged with the source type as a string.
                            mediaResourcesModel.SourcesType = this.SourceType.ToString();
                        }
                        // The list is filled before the success check; on failure the else branch
                        // clears it again and shows the timeout tip.
                        crvm.xmltoModel_ResultModel(m.MediaResourcesModels, CallbackResultEnum.QuerySubjectToolsList,
                            m.MediaResourcesCounts);
                        // Success needs both no exception and a return code equal to this literal;
                        // only then is the empty-state image decided.
                        if (ex == null && "000000".Equals(crvm.ReturnCode))
                        {
                            this.ResetTips();
                            crvm.ComingSoonVisible =
                                (this.crvm.NetworkResources.Count == 0 ? Visibility.Visible : Visibility.Collapsed);
                            if (this.crvm.ComingSoonVisible == Visibility.Visible)
                            {
                                this.crvm.ComingSoonImage =
                                    new Uri("/TeacherAssistant.CoursewareEditor.Comm;component/Images/CallResource/NoMyRes.png",
                                        UriKind.RelativeOrAbsolute);
                                this.crvm.ComingSoonImageWidth = 187;
                                this.crvm.ComingSoonImageHeight = 128;
                                this.crvm.ComingSoonText1 = "未找到您的资源";
                                this.crvm.ComingSoonText2 = "快去教材资源栏目上传吧";
                            }
                            // Highlighting runs only after the list is filled, since it rewrites
                            // ShowName on the loaded items.
                            if (this.QueryString != "")
                            {
                                this.ProcessKeywords(this.QueryString);
                            }
                        }

                        else
                        {
                            crvm.ComingSoonVisible = Visibility.Collapsed;
                            this.crvm.NetworkResources.Clear();
                            tbkServerTimeoutImageTips.Visibility = Visibility.Visible;
                        }
                    }
                }, true, false, 0, "post", true);
        }

        /// <summary>
        /// 获取共享资源
        /// </summary>
        /// <param name="chapter"></param>
        /// <param name="currentPage"></param>
        private void GetShareResourcesFromNet(ChapterModel chapter, int currentPage)
        {
            // Same flow as GetMyResourcesFromNet, except that isShare is "1", queryType "6" is
            // added and the empty-state picture and text differ.
            ModelFactory<MediaResourcesInfoJsonModel>.GetModelx(new
            {
                JSON = MakeGetResourcesListJsonString(new
                {
                    userSessionId = CoursewareEditorApp.ShowUser.UserSessionId,
                    userId = CoursewareEditorApp.ShowUser.UserID,
                    chapterId = chapter.Id,//String 章节Id
                    isShare = "1",//String 是资源共享：0私有资源，1共享资源
                    queryType = "6",//String 查询类型，5:精确查询 6；模糊查询
                    className = this.CurrentCatalogIndex.ToString(),//资源库分类：0全部，1搁置资源，2教案，3课件，4教学素材库
                    keyWord = this.QueryString,//String 关键字查询
                    currPage = currentPage,//String 当前页
                    pageSize = crvm.ResourceCount,//String 每页条数
                    platformCode = CoursewareEditorApp.ShowUser.Platform.PlatformID,//String 平台编码
                    loginPlatformCode = CoursewareEditorApp.ShowUser.Platform.LoginPlatformID
                }),
                SourceType = this.SourceType,
                CatalogIndex = this.CurrentCatalogIndex,
                CurrentPage = currentPage,
                ChapterId = chapter.Id
            }, (m, ex) =>
                {
                    crvm.ReturnCode = m.ReturnCode;
                    if (CheckDataIsRight(m.Data))
                    {
                        foreach (var mediaResourcesModel in m.MediaResourcesModels)
                        {
                            mediaResourcesModel.SourcesType = this.SourceType.ToString();
                        }
                        crvm.xmltoModel_ResultModel(m.MediaResourcesModels, CallbackResultEnum.QuerySubjectToolsList,
                            m.MediaResourcesCounts);
                        // The same success rule as for My Resources: no exception and a return
                        // code equal to the literal.
                        if (ex == null && "000000".Equals(crvm.ReturnCode))
                        {
                            this.ResetTips();
                            crvm.ComingSoonVisible =
                                (this.crvm.NetworkResources.Count == 0 ? Visibility.Visible : Visibility.Collapsed);
                            if (this.crvm.ComingSoonVisible == Visibility.Visible)
                            {
                                this.crvm.ComingSoonImage =
                                    new Uri(
                                        "/TeacherAssistant.CoursewareEditor.Comm;component/Images/CallResource/NoShareRes.png",
                                        UriKind.RelativeOrAbsolute);
                                this.crvm.ComingSoonImageWidth = 101;
                                this.crvm.ComingSoonImageHeight = 131;
                                this.crvm.ComingSoonText1 = "未找到相关资源";
                                this.crvm.ComingSoonText2 = "快去共享资源栏目分享吧";
                            }
                            if (this.QueryString != "")
                            {
                                this.ProcessKeywords(this.QueryString);
                            }
                        }
                        else
                        {
                            crvm.ComingSoonVisible = Visibility.Collapsed;
                            this.crvm.NetworkResources.Clear();
                            tbkServerTimeoutImageTips.Visibility = Visibility.Visible;
                        }
                    }
                }, true, false, 0, "post", true);
        }

        /// <summary>
        /// 获取经典资源
        /// </summary>
        /// <param name="chapter"></param>
        /// <param name="currentPage"></param>
        private void GetClassicResourcesFromNet(ChapterModel chapter, int currentPage)
        {
            // Classic resources use their own URL and factory method. The body uses curPage,
            // numPerPage and queryString because MakeGetResourcesListJsonString, for source type
            // 2, puts paging fields into "page" and the rest into "query", apart from the user and
            // platform fields.
            ModelFactory<ClassicResourcesInfoJsonModel>.GetModelxForClassicResources(IPConfig.GetClassicResUrl(), new
            {
                JSON = MakeGetResourcesListJsonString(new
                {
                    chapterId = chapter.Id,
                    resType = "2,3,5",
                    sortField = "createTime",
                    sortType = "",
                    className = this.CurrentCatalogIndex.ToString(),
                    queryString = this.QueryString,
                    queryType = "1",
                    curPage = currentPage,
                    numPerPage = crvm.ResourceCount,
                    userSessionId = CoursewareEditorApp.ShowUser.UserSessionId,
                    userId = CoursewareEditorApp.ShowUser.UserID,
                    platformCode = CoursewareEditorApp.ShowUser.Platform.PlatformID,
                    loginPlatformCode = CoursewareEditorApp.ShowUser.Platform.LoginPlatformID
                }),
                SourceType = this.SourceType,
                CatalogIndex = this.CurrentCatalogIndex,
                CurrentPage = currentPage,
                ChapterId = chapter.Id
            }, (m, ex) =>
                {
                    crvm.ReturnCode = m.ReturnCode;
                    // The same positional echo check as the other fetch methods.
                    if (CheckDataIsRight(m.Data))
                    {
                        foreach (var mediaResourcesModel in m.MediaResourcesModels)
                        {
                            mediaResourcesModel.SourcesType = this.SourceType.ToString();
                        }

                        // Filled the same way as the other fetches, with each item tagged as
                        // source type 2.
                        crvm.xmltoModel_ResultModel(m.MediaResourcesModels, CallbackResultEnum.QuerySubjectToolsList,
                            m.MediaResourcesCounts);
                        if (ex == null && "000000".Equals(crvm.ReturnCode))
                        {
                            this.ResetTips();
                            crvm.ComingSoonVisible =
                                (this.crvm.NetworkResources.Count == 0 ? Visibility.Visible : Visibility.Collapsed);
                            if (this.crvm.ComingSoonVisible == Visibility.Visible)
                            {
                                this.crvm.ComingSoonImage =
                                    new Uri(
                                        "/TeacherAssistant.CoursewareEditor.Comm;component/Images/CallResource/NoClassicRes.png",
                                        UriKind.RelativeOrAbsolute);
                                this.crvm.ComingSoonImageWidth = 115;
                                this.crvm.ComingSoonImageHeight = 125;
                                this.crvm.ComingSoonText1 = "资源正在建设中，敬请期待";
                                this.crvm.ComingSoonText2 = "";
                            }
                            if (this.QueryString != "")
                            {
                                this.ProcessKeywords(this.QueryString);
                            }
                        }
                        else
                        {
                            crvm.ComingSoonVisible = Visibility.Collapsed;
                            this.crvm.NetworkResources.Clear();
                            tbkServerTimeoutImageTips.Visibility = Visibility.Visible;
                        }
                    }
                }, true, false, 0, "post", true);
        }

        /// <summary>
        /// 获取实验资源
        /// </summary>
        /// <param name="chapter"></param>
        /// <param name="currentPage"></param>
        private void GetNBExperimentResourcesFromNet(ChapterModel chapter, int currentPage)
        {
            // No request is sent. The type filter row is hidden and the panel shows the same
            // under-construction picture and text as an empty classic result.
            ResetTips();
            ResTypeSP.Visibility = Visibility.Collapsed;
            crvm.ComingSoonVisible = Visibility.Visible;
            if (crvm.ComingSoonVisible == Visibility.Visible)
            {
                // The loading indicator turned on by GetNetworkResource is hidden here, because no
                // callback will arrive to hide it.
                crvm.LoadingVisible = Visibility.Collapsed;
                crvm.ComingSoonImage =
                    new Uri(
                        "/TeacherAssistant.CoursewareEditor.Comm;component/Images/CallResource/NoClassicRes.png",
                        UriKind.RelativeOrAbsolute);
                crvm.ComingSoonImageWidth = 115;
                crvm.ComingSoonImageHeight = 125;
                crvm.ComingSoonText1 = "资源正在建设中，敬请期待";
                crvm.ComingSoonText2 = "";
            }
            if (this.QueryString != "")
            {
                this.ProcessKeywords(this.QueryString);
            }
        }

        /// <summary>
        /// 判断json中是否包含了正确的请求数据，以解决服务器异步返回时数据不正确的问题
        /// data：由ModelFactory返回的对象，而非ViewModel返回的对象
        /// </summary>
        private bool CheckDataIsRight(object data)
        {
            // data is the anonymous request object handed back by ModelFactory, not a view model
            // object; null means nothing can be matched.
            if (data == null)
            {
                return false;
            }
            Type t = data.GetType();
            // Relies on reflection returning the anonymous type's properties in declaration order,
            // so index 0 is JSON and indexes 1 to 4 are the echo fields.
            PropertyInfo[] pTypes = t.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            if (pTypes.Length < 1)
            {
                return false;
            }
            if (pTypes[0].Name == "JSON")
            {
                // Every field is compared as a string with the current state. Example: a request
                // sent with SourceType 1 while the user has since switched to My Resources gives
                // "0" != "1", so the response is rejected.
                if (SourceType.ToString() == pTypes[1].GetValue(data, null).ToString())
                    if (CurrentCatalogIndex.ToString() == pTypes[2].GetValue(data, null).ToString())
                        if (crvm.CurrentPageIndex.ToString() == pTypes[3].GetValue(data, null).ToString())
                            if (((this.ucChapterLevel.tvChapterLevel.SelectedItem as TreeViewItem).DataContext
                                 as ChapterModel).Id == pTypes[4].GetValue(data, null).ToString())
                                return true;
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 格式化JSON字符串
        /// </summary>
        /// <param name="data">数据字符串</param>
        /// <returns></returns>
        private string MakeGetResourcesListJsonString(object data)
        {
            // Null data yields "", otherwise the JObject text. A source type other than 0, 1 or 2
            // yields "{}", because neither branch adds anything.
            if (data != null)
            {
                var obj = new JObject();
                // The body's shape depends on SourceType at call time, not on which fetch method
                // is calling.
                if (SourceType == 0 || SourceType == 1)
                {
                    //对page属性的特殊处理。因为page（页码）属性需要放到"pageInfo"对象中。
                    var pageInfo = new JObject();
                    // pageInfo is added before the loop, so it is the first key. For type 0 the
                    // output looks like
                    // {"pageInfo":{"currPage":1,"pageSize":N},"userSessionId":...}.
                    obj.Add("pageInfo", pageInfo);
                    var t = data.GetType();
                    var pTypes = t.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                    // ReSharper disable once LoopCanBeConvertedToQuery
                    foreach (var p in pTypes)
                    {
                        // Each public property of the anonymous object becomes a JSON property
                        // under its C# name, so renaming a property changes the wire name.
                        var jp = new JProperty(p.Name, p.GetValue(data, null));
                        if (p.Name == "currPage" || p.Name == "pageSize")
                        {
                            pageInfo.Add(jp);
                        }
                        else
                        {
                            obj.Add(jp);
                        }
                    }
                }
                else if (SourceType == 2)
                {
                    //对page属性的特殊处理。因为page（页码）属性需要放到"page"对象中。
                    var pageInfo = new JObject();
                    //对query属性的特殊处理。因为对象中存在queryString和queryType属性。query属性需要放到query对象中。
                    var query = new JObject();

                    // For classic resources, "page" gets curPage and numPerPage, the user and
                    // platform fields stay at the top level, and every other field goes into
                    // "query".
                    obj.Add("page", pageInfo);
                    obj.Add("query", query);
                    var t = data.GetType();
                    var pTypes = t.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                    // ReSharper disable once LoopCanBeConvertedToQuery
                    foreach (var p in pTypes)
                    {
                        var jp = new JProperty(p.Name, p.GetValue(data, null));
                        if (p.Name == "curPage" || p.Name == "numPerPage")
                        {
                            pageInfo.Add(jp);
                        }
                        else if (p.Name == "userSessionId" || p.Name == "userId" || p.Name == "loginPlatformCode" ||
                                 p.Name == "platformCode" || p.Name == "isLocal")
                        {
                            obj.Add(jp);
                        }
                        else
                        {
                            query.Add(jp);
                        }
                    }
                }
                return obj.ToString();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 当前教材的网络资源
        /// </summary>
        /// <param name="currentPage">当前页码</param>
        private void GetNetworkResource(int currentPage, bool isSourcesTypeChange = false)
        {
            // Without the force flag, a request for the page already shown returns at once.
            // Chapter, type, search, clear and retry calls pass true so they always reload.
            if (!isSourcesTypeChange && crvm.CurrentPageIndex == currentPage)
            {
                return;
            }

            try
            {
                // The old tips and items are cleared and the loading indicator shown before any
                // data source is chosen.
                ResetTips();
                crvm.NetworkResources.Clear();
                crvm.ComingSoonVisible = Visibility.Collapsed;
                crvm.LoadingVisible = Visibility.Visible;
                crvm.RsConstructVisible = Visibility.Collapsed;
                this.gdRsrList.Visibility = Visibility.Visible;

                TreeViewItem item = this.ucChapterLevel.tvChapterLevel.SelectedItem as TreeViewItem;
                // With no selected chapter, nothing is fetched.
                if (item == null)
                {
                    return;
                }
                ChapterModel chapter = (item).DataContext as ChapterModel;
                // The actual load is queued on the dispatcher, and CurrentPageIndex is updated
                // inside it so that CheckDataIsRight compares against the page actually requested.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    crvm.CurrentPageIndex = currentPage;
                    //没有网络时：我的资源读取离线资源，其他资源显示离线提示
                    if (!IsNetWorking.IsConectNet)
                    {
                        if (this.SourceType == 0)
                        {
                            // Catalog 0 means no class filter and is passed as ""; any other
                            // catalog is passed as its digit, so catalog 3 becomes "3".
                            var filterClassName = this.CurrentCatalogIndex == 0
                                ? ""
                                : this.CurrentCatalogIndex.ToString();
                            var myResourceExs = MyResourceManager.GetOfflineResource(
                                CoursewareEditorApp.ShowUser.UserID,
                                chapter.Id,
                                CoursewareEditorApp.ShowUser.Platform.LoginPlatformID,
                                filterClassName,
                                null,
                                this.QueryString);
                            // Tips are reset again before binding, then the offline tip is shown
                            // only when the offline result is empty.
                            ResetTips();
                            crvm.InitBindDataEx(myResourceExs);
                            tbkServerOfflineImageTips.Visibility = crvm.NetworkResources.Count == 0 ? Visibility.Visible : Visibility.Collapsed;

                            if (!string.IsNullOrEmpty(this.QueryString))
                            {
                                this.ProcessKeywords(this.QueryString);
                            }
                        }
                        else
                        {
                            // Other source types have no offline data, so the list area is hidden
                            // and only the offline tip remains.
                            this.gdRsrList.Visibility = Visibility.Collapsed;
                            tbkServerOfflineImageTips.Visibility = Visibility.Visible;
                        }
                    }
                    else if (SourceType == 0)
                    {
                        GetMyResourcesFromNet(chapter, currentPage);
                    }
                    else if (SourceType == 1)
                    {
                        GetShareResourcesFromNet(chapter, currentPage);
                    }
                    else if (SourceType == 2)
                    {
                        GetClassicResourcesFromNet(chapter, currentPage);
                    }
                    else if (SourceType == 3)
                    {
                        GetNBExperimentResourcesFromNet(chapter, currentPage);
                    }
                    // Each load scrolls the resource list back to the top.
                    svRsrList.ScrollToHome();
                }));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 搜索点击
        /// </summary>
        void SearchClick(object sender, RoutedEventArgs e)
        {
            this.Search();
        }
        public void Search()
        {
            // Whitespace-only input becomes an empty query, which turns off highlighting.
            string queryString = tbxQueryString.Text.Trim();
            if (string.IsNullOrEmpty(queryString))
            {
                this.QueryString = "";
            }
            else
            {
                this.QueryString = queryString;
            }

            // Queued so that the forced reload of page 1 and the paging control's button reset run
            // after the current input event.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                GetNetworkResource(1, true);
                //重置“确认按钮”
                this.ucResSelectPageCtrl.InitButtons();
            }));
        }

        /// <summary>
        /// 搜索框旁「X」按钮点击
        /// </summary>
        void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            this.tbxQueryString.Text = "";
            this.QueryString = "";
            btnClear.Visibility = Visibility.Collapsed;
            // Queued at Background priority, so the reload runs after pending input and rendering
            // work.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                GetNetworkResource(1, true);
                //清空搜索之前，重置回第一页
            }), DispatcherPriority.Background);
        }

        /// <summary>
        /// 搜索框内容发生变化
        /// </summary>
        void tbxQueryString_TextChanged(object sender, TextChangedEventArgs e)
        {
            var curText = tbxQueryString.Text;
            // QueryString follows the raw, untrimmed box text on every keystroke, so a page change
            // after typing already uses the new text even before Search runs.
            this.QueryString = curText;
            if (curText == string.Empty)
            {
                btnClear.Visibility = Visibility.Collapsed;
            }
            else
            {
                btnClear.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 搜索框内键盘回车事件
        /// </summary>
        void tbxQueryString_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter triggers a search, and Search is queued on the dispatcher rather than run
            // inside the key handler.
            if (e.Key == Key.Enter)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.Search();
                }));
            }
        }

        /// <summary>
        /// 关键词高亮
        /// </summary>
        /// <param name="keywordString"></param>
        private void ProcessKeywords(string keywordString)
        {
            //关键词通过“空格”符分隔成若干关键字
            string[] keywords = keywordString.Split(new[] { ' ' });
            // Split never returns null; the method returns early when there are no loaded
            // resources.
            if (keywords == null || crvm.NetworkResources == null || crvm.NetworkResources.Count <= 0)
                return;

            //剔除关键字首尾的空格
            List<string> processedKeywords = new List<string>();
            // Consecutive spaces produce empty tokens, which are dropped here after trimming.
            foreach (string k in keywords)
            {
                string trimmed = k.Trim();
                if (!string.IsNullOrEmpty(trimmed))
                {
                    processedKeywords.Add(trimmed);
                }
            }
            foreach (NetworkResourceModel m in crvm.NetworkResources)
            {
                // ShowName is rebuilt from ResourceName for each resource; with no usable
                // keywords, sections stays empty and ShowName equals the plain name.
                string source = m.ResourceName;
                Dictionary<int, int> sections = new Dictionary<int, int>();
                //计算并存储每一个关键词在原串中的首尾
                for (int i = 0; i < processedKeywords.Count; i++)
                {
                    // Finds non-overlapping occurrences of each keyword from left to right. For
                    // "aaa" with "aa", it finds index 0, moves cur to 2, then finds nothing more,
                    // giving {0:2}.
                    int cur = 0;
                    while (cur < source.Length)
                    {
                        int res = source.IndexOf(processedKeywords[i], cur);
                        if (res < 0)
                            break;
                        // When two keywords start at the same index, the longer length is kept.
                        if (sections.ContainsKey(res))
                        {
                            if (sections[res] < processedKeywords[i].Length)
                                sections[res] = processedKeywords[i].Length;
                        }
                        else
                        {
                            sections.Add(res, processedKeywords[i].Length);
                        }
                        cur = res + processedKeywords[i].Length;
                    }
                }
                // Sorting by start index is required for the forward merge pass and for the
                // left-to-right rebuild below.
                sections = sections.OrderBy<KeyValuePair<int, int>, int>(info => info.Key).ToDictionary(o => o.Key, p => p.Value);
                // The keys are copied into an array, so removing merged spans from the dictionary
                // inside the loop does not disturb the indexes being walked.
                int[] cPreHead = sections.Keys.ToArray();
                // The loop walks from the first span to the last and folds each span into the
                // last kept span when it starts inside it or exactly at its end. Example: "abcab"
                // with keywords "ab" and "bc" gives spans {0:2, 1:2, 3:2}. Span 1 merges into 0
                // (length 3), then 3 merges into 0 (length 5), so the result is "@abcab#".
                int last = 0;
                for (int j = 1; j < cPreHead.Length; j++)
                {
                    int pHead = cPreHead[last];
                    int pTail = cPreHead[last] + sections[cPreHead[last]];
                    int cHead = cPreHead[j];
                    int cTail = cPreHead[j] + sections[cPreHead[j]];
                    if (cHead >= pHead && cHead <= pTail)
                    {
                        // The kept span grows to cTail - pHead only when the folded span extends
                        // past it; a span fully inside it, such as {0:5, 1:2}, is just removed and
                        // 0 keeps length 5.
                        if (cTail > pTail)
                        {
                            sections[cPreHead[last]] = cTail - pHead;
                        }
                        sections.Remove(cPreHead[j]);
                    }
                    else
                    {
                        // A gap ends the current group, and the next comparisons are made against
                        // this span.
                        last = j;
                    }
                }
                int CurFoot = 0;
                StringBuilder handled = new StringBuilder();
                // ElementAt walks the dictionary in its enumeration order, which this rebuild
                // expects to be ascending by start index after the sort and merge.
                for (int k = 0; k < sections.Count; k++)
                {
                    int curHead = sections.Keys.ElementAt(k);
                    int curLength = sections[curHead];
                    // Copies the unmarked text between the previous span's end and this span's
                    // start, then wraps the span in '@' and '#'. For "abcde" with {1:2} the result
                    // is "a@bc#de".
                    handled.Append(source.Substring(CurFoot, curHead - CurFoot));
                    handled.Append('@');
                    handled.Append(source.Substring(curHead, curLength));
                    handled.Append('#');
                    CurFoot = curHead + curLength;
                }
                // Appends whatever follows the last span, or the whole name when there are no
                // spans.
                handled.Append(source.Substring(CurFoot));
                m.ShowName = handled.ToString();
            }
        }

        /// <summary>
        /// 清空当前界面的所有查询条件
        /// </summary>
        private void ClearAll()
        {
            // Unlike ClearAtChangeMainType, this also resets SourceType to 0 and checks the My
            // Resources button.
            this.tbxQueryString.Text = "";
            btnClear.Visibility = Visibility.Collapsed;
            this.rbnDefaultCatalog.IsChecked = true;
            this.QueryString = "";
            this.CurrentCatalogIndex = 0;
            this.SourceType = 0;
            this.rbnMyRs.IsChecked = true;
        }

        /// <summary>
        /// 变换主类型时，清空搜索框、目录等查询条件，主类型保留为变换后的内容
        /// </summary>
        private void ClearAtChangeMainType()
        {
            // Clears the query and catalog but keeps SourceType, so the newly chosen type
            // survives.
            this.tbxQueryString.Text = "";
            btnClear.Visibility = Visibility.Collapsed;
            this.rbnDefaultCatalog.IsChecked = true;
            this.QueryString = "";
            this.CurrentCatalogIndex = 0;
        }

        /// <summary>
        /// 重置提示页
        /// </summary>
        private void ResetTips()
        {
            // Hides all three tip panels; it is called before each load so that at most one tip
            // shows afterwards.
            tbkNetworkStateTips.Visibility = Visibility.Collapsed;
            tbkServerTimeoutImageTips.Visibility = Visibility.Collapsed;
            tbkServerOfflineImageTips.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 服务器超时（或连接异常）提示刷新
        /// </summary>
        private void RetrySearchResource(object sender, MouseButtonEventArgs e)
        {
            // Retrying forces page 1 with the current filters, bypassing the same-page guard.
            GetNetworkResource(1, true);
        }

        /// <summary>
        /// 资源列表鼠标滚轮响应，作用:鼠标滚轮可以上下滚动
        /// </summary>
        private void MyTBookListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Copies the device, timestamp and delta into new event arguments and raises them as a
            // MouseWheel event on lstDownloadsControl, with the original sender as source. The
            // original preview event is not marked handled.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            lstDownloadsControl.RaiseEvent(eventArg);
        }
    }
}
