/*
 * Builds and maintains the list of courseware themes that the editor shows, and previews or
 * reverts a theme on the current page. Two constructors fill the list in different ways. The
 * subject/section constructor fills Source and BigSource from ThemeStaticSources. The
 * parameterless constructor scans local default theme folders and appends a trailing non-normal
 * item. LoadThemeBitmapImage then loads local thumbnails on a background thread and starts paged
 * server requests, first for the subject and then for common themes. Each reply is merged into
 * Source before the trailing item on the list's dispatcher; on a failed request, themes come from
 * local folders instead and are tracked in tempList so the next reply can remove them. ThemesModel
 * is the bindable item shared by all of these paths.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.PageManager;
using System.Windows.Media;
using System.Configuration;
using TeacherAssistant.CoursewareEditor.SaveAndLoad;
using System.Xml;
using Newtonsoft.Json.Linq;
using Quanevel.Common.Network;
using Quanevel.Common.Events;
using System.Linq;

namespace TeacherAssistant.CoursewareEditor.ViewModel   
{
    #region ThemesViewModel
    /// <summary>
    /// Base view model whose IniImage hook does nothing unless a derived class overrides it.
    /// </summary>
    public class ThemesViewModelBase : ObservableObject
    {
        protected virtual void IniImage()
        { 
        }
    }
    #endregion

    #region ThemeViewModel
    /// <summary>
    /// View model behind the theme picker; it holds the displayed collections, the preview/revert
    /// commands and the online paging state.
    /// </summary>
    public class ThemesViewModel : ThemesViewModelBase
    {
        /// <summary>
        /// Must be assigned before either command runs, because both handlers read
        /// Course.CurrentPage without a null check on Course.
        /// </summary>
        public Courseware Course;

        /// <summary>
        /// Set by ShowCurrentTheme_Executed and cleared by RevertTheme_Executed, each only when
        /// Course.CurrentPage is non-null.
        /// </summary>
        private bool _currentPageIsPreview = false;
        /// <summary>
        /// Id of the theme being previewed on the current page; empty when no preview is active.
        /// </summary>
        public string PreviewId
        {
            get { return _previewId; }
        }
        public bool CurrentPageIsPreview
        {
            get
            {
                return _currentPageIsPreview;
            }
        }

        /// <summary>
        /// Downloaded subject themes live in subfolders named by theme id; being a field
        /// initializer, this reads OutsideSubjectID before any constructor body runs.
        /// </summary>
        public readonly string ThemesBasePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images\\Theme",CoursewareEditorApp.OutsideSubjectID);

        /// <summary>
        /// Folder for downloaded themes whose server record has an empty or missing subjectId.
        /// </summary>
        public readonly string ThemesCommonPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images\\Theme\\common"); 

        /// <summary>
        /// Scanned by InitDefaultThemesData; each subfolder whose name parses as a Guid becomes one
        /// theme.
        /// </summary>
        public readonly string ThemesDefaultPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images\\Theme\\default"); 

        /// <summary>
        /// The default theme whose folder name equals this id is inserted at index 0 of Source
        /// instead of appended.
        /// </summary>
        private readonly string WhiteThemeId = "1EFEA964E1604D4B9C872382E561F331";

        /// <summary>
        /// Placeholder {0} is the theme name, {1}/{2} are the Title Left/Top and {3}/{4} the
        /// SubTitle Left/Top; elements are separated by "\r".
        /// </summary>
        public readonly string ThemeConfigXmlTemplate = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r<ThemesConfig>\r<Theme ThemeName=\"{0}\"/>\r<Title_SubTitle>\r<Title Left=\"{1}\" Top=\"{2}\"></Title>\r<SubTitle Left=\"{3}\" Top=\"{4}\"></SubTitle>\r</Title_SubTitle>\r</ThemesConfig>";

        /// <summary>
        /// Each entry is a string of four comma-separated integers.
        /// </summary>
        public readonly string[] ThemeTextPositions = { "50,134,50,298","50,134,50,298", "50,134,50,298", "50,134,50,298", "50,134,50,298", "50,134,50,298", "50,134,50,298", "50,188,50,352", "50,120,50,284",
        "50,134,50,298","50,134,50,298","50,134,50,298","50,110,50,274","50,120,50,284","50,195,50,359","50,120,50,284","50,134,50,298","50,134,50,298","50,120,50,284",  "50,134,50,298","50,134,50,298","50,187,50,351","50,134,50,298","50,120,50,284","50,131,50,295","50,195,50,359","50,215,50,379","50,175,50,339","50,195,50,359",  "50,180,50,344","50,161,50,325","50,134,50,298","50,134,50,298","50,120,50,284","50,120,50,284","50,134,50,298","50,120,50,284","50,134,50,298","50,134,50,298",  "50,195,50,359","50,134,50,298","50,120,50,284","50,187,50,351","50,134,50,298","50,195,50,359","50,134,50,298","50,134,50,298","50,134,50,298","50,134,50,298",  "50,135,50,299","50,134,50,298","50,134,50,298","50,134,50,298","50,187,50,351","50,134,50,298","50,134,50,298","50,134,50,298"};
        /// <summary>
        /// Page size sent to the server; together with the page number it decides whether another
        /// page is requested.
        /// </summary>
        public readonly int PerPageCountFromNet = 8;

        //存储客户端配置的主题名
        public List<string> ThemeSourceList = null;
        //存储客户端配置的主题名前的语文图标名
        public List<string> ThemeNameList = null;
        //语文图标、主题名和ID的对应关系
        public List<ThemesInfo> ThemeInfoList = null;

        //客户端默认主题ID配置
        private Dictionary<string, string[]> DefaultThemesID = new Dictionary<string, string[]>();

        /// <summary>
        /// Filled from OutsideSubjectID only by the parameterless constructor, and sent as
        /// subjectId for non-common requests.
        /// </summary>
        private string SubjectID = "";
        //当前是否在获取通用课件主题
        public bool CurrentIsGetCommon = false;

        /// <summary>
        /// A theme folder counts as downloaded only when all five of these files are present in it.
        /// </summary>
        readonly string ThemeBigShowImageName = "BigShow.png";
        readonly string ThemeMainImageName = "Main.png";
        readonly string ThemeChildImageName = "Child.png";
        readonly string ThemeSmallShowImageName = "SmallShow.png";
        readonly string ThemeConfigFileName = "config.xml";
        string _previewId = string.Empty;

        #region ctor
        /// <summary>
        /// Leaves SubjectID empty and adds no trailing item; InitImageShow reads index 0 of both
        /// static lists, so each must hold at least one entry.
        /// </summary>
        public ThemesViewModel(string subject, string section)
        {
            _subject = subject;
            _section = section;
            ThemeSourceList = ThemeStaticSources.GetStaticThemeList(subject, section);
            ThemeNameList = ThemeStaticSources.GetThemeNameList(ThemeSourceList);
            InitImageShow();


            ShowCurrentTheme = new DelegateCommand<string>(ShowCurrentTheme_Executed);
            RevertTheme = new DelegateCommand<string>(RevertTheme_Executed);
        }

        bool _isBSImage = true;

        /// <summary>
        /// Reads the subject id and loads local default themes; nothing is fetched from the server
        /// until LoadThemeBitmapImage is called.
        /// </summary>
        public ThemesViewModel(bool IsBSImage = true)
        {
            _isBSImage = IsBSImage;
            SubjectID = CoursewareEditorApp.OutsideSubjectID;
            InitDefaultThemesData();

            ShowCurrentTheme = new DelegateCommand<string>(ShowCurrentTheme_Executed);
            RevertTheme = new DelegateCommand<string>(RevertTheme_Executed);
        }
        #endregion
        string _subject;
        string _section;
        /// <summary>
        /// Rebuilds both lists only when subject or section differs from the stored pair, and
        /// reports whether it did. Calling it twice with ("a","b") returns true then false, and the
        /// second call leaves the lists untouched.
        /// </summary>
        public bool RefreashThemeList(string subject, string section)
        {
            if (_subject != subject || _section != section)
            {
                _subject = subject;
                _section = section;
                ThemeSourceList = ThemeStaticSources.GetStaticThemeList(subject, section);
                ThemeNameList = ThemeStaticSources.GetThemeNameList(ThemeSourceList);
                InitImageShow();
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Stores the page's background brush, image path and IsBKChangeWithThemeChange flag before
        /// applying the previewed plate, so RevertTheme_Executed can restore them. Course.ThemeId
        /// is not changed, so a revert applies the plate from the previewed id back to
        /// Course.ThemeId.
        /// </summary>
        private void ShowCurrentTheme_Executed(string id)
        {
            // This is set even when there is no current page, so a later revert still passes the
            // guard.
            IsNeedRevertTheme = true;
            if (Course.CurrentPage != null)
            {
                this.backgroundImagePath = Course.CurrentPage.BackgroundImagePath;
                tempBK = Course.CurrentPage.DesingerCanvas.Background;
                this.bkImgPath = Course.CurrentPage.BackgroundImagePath;
                pageIsBKChangeWithThemeChange = Course.CurrentPage.IsBKChangeWithThemeChange;
                // Called after the capture above, so the stored values are those from before this
                // plate is applied; a null brush and empty path are passed here.
                AddPlateToPage.SetOnePagePlate(Course.ThemeId, id, Course, Course.CurrentPage, null, "");//第一个参数意义不大
                _currentPageIsPreview = true;
                _previewId = id;
            }
        }
        /// <summary>
        /// 还原当前主题
        /// </summary>
        /// <param name="id"></param>
        public void RevertTheme_Executed(string id)
        {
            // When IsNeedRevertTheme is false the call does nothing, and the preview state and the
            // page stay as they are.
            if (!IsNeedRevertTheme)  
            {
                return;
            }
            if (Course.CurrentPage != null)
            {
                // Mirrors the preview call: it goes from the given id back to Course.ThemeId and
                // hands over the brush and path saved at preview time. The flag is restored after
                // the plate call. IsNeedRevertTheme is not reset here.
                AddPlateToPage.SetOnePagePlate(id, Course.ThemeId, Course, Course.CurrentPage, tempBK, bkImgPath);//第一个参数意义不大
                Course.CurrentPage.IsBKChangeWithThemeChange = pageIsBKChangeWithThemeChange;
                tempBK = null;
                _currentPageIsPreview = false;
                _previewId = string.Empty;
            }
        }

        /// <summary>
        /// Brush captured by the last preview; cleared to null after a revert.
        /// </summary>
        private Brush tempBK;

        /// <summary>
        /// Background image path captured by the last preview and passed back by the revert.
        /// </summary>
        private string bkImgPath = "";

        private string backgroundImagePath = "";

        /// <summary>
        /// Themes added from local folders after a failed request; the next reply removes them from
        /// Source before handling its result.
        /// </summary>
        private List<ThemesModel> tempList = new List<ThemesModel>();

        public DelegateCommand<string> ShowCurrentTheme { get; private set; }
        public DelegateCommand<string> RevertTheme { get; private set; }

        /// <summary>
        /// IsBKChangeWithThemeChange value of the page before the preview, written back on revert.
        /// </summary>
        bool pageIsBKChangeWithThemeChange = false;

        /// <summary>
        /// The displayed list. In online mode its last element is the non-normal trailing item, and
        /// server and fallback themes are inserted at Count - 1 so that item stays last.
        /// </summary>
        ObservableCollection<ThemesModel> source = new ObservableCollection<ThemesModel>();
        public ObservableCollection<ThemesModel> Source
        {
            get
            {
                return source;
            }
            set
            {
                source = value;
                Notify("Source");
            }
        }

        /// <summary>
        /// Filled only by InitImageShow, with separate ThemesModel instances from those in Source.
        /// </summary>
        ObservableCollection<ThemesModel> bigSource = new ObservableCollection<ThemesModel>();
        public ObservableCollection<ThemesModel> BigSource
        {
            get
            {
                return bigSource;
            }
            set
            {
                bigSource = value;
                Notify("BigSource");
            }
        }

        /// <summary>
        /// Public switch checked by RevertTheme_Executed; the preview handler sets it to true.
        /// </summary>
        public bool IsNeedRevertTheme = true;

        /// <summary>
        /// 原有业务逻辑
        /// </summary>
        private void InitImageShow()
        {
            // The same collection instances are cleared and refilled, so bound views get Clear/Add
            // notifications and no Source or BigSource property change.
            Source.Clear(); BigSource.Clear();

            string ThemesBasePath1 = System.IO.Path.Combine(CoursewareEditorApp.EditorRootPath, "Images\\Theme\\");

            {
                // The first pair is added before the loop, which starts at 1, so the result
                // matches a loop from 0. With three static entries, each list gets three items,
                // item i pairing ThemeNameList[i] with ThemeSourceList[i]. An empty
                // ThemeSourceList throws here.
                var smallShow = new ThemesModel();
                smallShow.ShowName = ThemeNameList[0];
                smallShow.ThemeIndex = ThemeSourceList[0];
                Source.Add(smallShow);

               var bigShow = new ThemesModel();
                bigShow.ShowName = ThemeNameList[0];
                bigShow.ThemeIndex = ThemeSourceList[0];
                BigSource.Add(bigShow);

                for (var i = 1; i < ThemeSourceList.Count; i++)
                {
                    var smallShowIn = new ThemesModel();
                    smallShowIn.ShowName = ThemeNameList[i];
                    smallShowIn.ThemeIndex = ThemeSourceList[i];

                    Source.Add(smallShowIn);

                   var bigShowIn = new ThemesModel();
                    bigShowIn.ShowName = ThemeNameList[i];
                    bigShowIn.ThemeIndex = ThemeSourceList[i];

                    BigSource.Add(bigShowIn);
                }
            }
        }
        /// <summary>
        /// 初始化时获取客户端默认ID主题
        /// </summary>
        private void InitDefaultThemesData()
        {
            // Only subfolder names that Guid.TryParse accepts become themes; that parser accepts
            // both hyphenated ids and plain 32-hex-digit ids.
            Source.Clear();
            if (Directory.Exists(ThemesDefaultPath))
            {
                var themeDefaults = Directory.GetDirectories(ThemesDefaultPath);
                for (var i = 0; i < themeDefaults.Length; i++)
                {
                    Guid theGuid = Guid.Empty;
                    var themeId = Path.GetFileName(themeDefaults[i]);
                    // Example: with three Guid-named folders, one of which equals WhiteThemeId,
                    // that one goes to index 0 and the other two follow in
                    // Directory.GetDirectories order.
                    if (Guid.TryParse(themeId, out theGuid))
                    {
                        var themePath = themeDefaults[i];
                        var theme = new ThemesModel();
                        theme.ThemeId = themeId;
                        theme.ShowName = GetThemeName(System.IO.Path.Combine(themePath, ThemeConfigFileName));
                        theme.ShowImage = System.IO.Path.Combine(themePath, ThemeBigShowImageName);
                        // Default themes start as downloaded and loaded without a bitmap; the
                        // background loader later reads ShowImage to set ShowBitmapImage.
                        theme.IsDownloaded = true;
                        theme.IsOnlineThemeLoaded = true;
                        if (themeId == WhiteThemeId)
                        {
                            Source.Insert(0, theme);
                        }
                        else
                            Source.Add(theme);
                    }
                }
            }

            //创建通知最后一项
            Source.Add(new ThemesModel()
            {
                IsNormalItem = false,
                IsDownloaded = true,
                IsOnlineThemeLoaded = true
            });
        }
        /// <summary>
        /// 获取主题名称
        /// </summary>
        /// <param name="configPath"></param>
        /// <returns></returns>
        private string GetThemeName(string configPath)
        {
            // Returns the value of the first attribute on the first Theme element, which is
            // ThemeName in the template above. A missing file, a load error or an element without
            // attributes gives "", and errors are not logged.
            string themeName = "";
            if (File.Exists(configPath))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(configPath);
                    XmlNodeList nodes = doc.GetElementsByTagName("Theme");
                    if (nodes != null && nodes.Count > 0)
                    {
                        if (nodes[0].Attributes.Count > 0)
                        {
                            themeName = nodes[0].Attributes[0].Value;
                        }
                    }
                }
                catch (System.Exception)
                {
                    return themeName;
                }
            }
            return themeName;
        }
        /// <summary>
        /// 检测是否已下载
        /// </summary>
        /// <param name="themePath"></param>
        /// <returns></returns>
        private bool CheckThemeIsDownloaded(string themePath)
        {
            // A partly filled folder, for example one lacking Child.png, counts as not downloaded,
            // and its theme keeps the server thumbnail and download address.
            var result = false;
            var bigPath = System.IO.Path.Combine(themePath, ThemeBigShowImageName);
            var mainPath = System.IO.Path.Combine(themePath, ThemeMainImageName);
            var childPath = System.IO.Path.Combine(themePath, ThemeChildImageName);
            var smallPath = System.IO.Path.Combine(themePath, ThemeSmallShowImageName);
            var configPath = System.IO.Path.Combine(themePath, ThemeConfigFileName);
            if (File.Exists(bigPath) && File.Exists(mainPath) && File.Exists(childPath) && File.Exists(smallPath) && File.Exists(configPath))
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// 加载本地主题略缩图
        /// </summary>
        /// <param name="list"></param>
        public void LoadThemeBitmapImage(ListView list)
        {
            // Uses a background thread, so file reads do not block the UI; IsBackground keeps this
            // thread from holding the process open on exit.
            Thread bitmapThread = new Thread(loadThemeBitmapThreadDo);
            bitmapThread.IsBackground = true;
            bitmapThread.Start(list);
        }
        /// <summary>
        /// 加载本地主题缩略图线程
        /// </summary>
        /// <param name="parm"></param>
        private void loadThemeBitmapThreadDo(object parm)
        {
            // Any argument that is not a ListView does nothing, and no online request is made
            // either.
            if (parm is ListView)
            {
                var list = parm as ListView;
                // A snapshot of list.Items is taken on the dispatcher, so changes to Source do not
                // disturb the enumeration on this background thread.
                var items = list.Dispatcher.Invoke(new Func<object[]>(() => list.Items.Cast<object>().ToArray()));
                // Each thumbnail is read on this thread. CreateThemesLocalThumbnail freezes the
                // bitmap so it can be handed to the UI thread, and the bound properties are set
                // through BeginInvoke. An item with an empty ShowImage gets a null bitmap but its
                // tip is still collapsed.
                foreach (object themeOb in items)
                {
                    if (themeOb is ThemesModel)
                    {
                        var tm = themeOb as ThemesModel;
                        var bmp = CreateThemesLocalThumbnail(tm);
                        list.Dispatcher.BeginInvoke(new Action<BitmapImage>((BitmapImage image) =>
                        {
                            tm.ShowBitmapImage = image;
                            tm.ShowTip = Visibility.Collapsed;
                        }), bmp);
                    }
                }
                // After all local thumbnails are queued, paging starts at page 1 for the subject;
                // common themes follow from the reply handler.
                GetOnlineThemesList(1, list,false);
            }
        }
        /// <summary>
        /// 本地预加载本地主题大缩略图
        /// </summary>
        /// <returns></returns>
        public BitmapImage CreateThemesLocalThumbnail(ThemesModel tm)
        {
            // Returns null when ShowImage is null or empty, and logs read errors. OnLoad caching
            // decodes the whole image inside EndInit, so the stream can be closed by the using
            // block afterwards.
            if (!string.IsNullOrEmpty(tm.ShowImage))
            {
                BitmapImage bImage = null;
                try
                {
                    using (FileStream fs = new FileStream(tm.ShowImage, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        bImage = new BitmapImage();
                        bImage.BeginInit();
                        bImage.CacheOption = BitmapCacheOption.OnLoad;
                        bImage.StreamSource = fs;
                        bImage.EndInit();
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("加载本地主题缩略图出错" + ex.Message);
                }
                if (bImage != null && bImage.CanFreeze)
                {
                    // A frozen bitmap can be used from threads other than the one that created it,
                    // which the background loader needs.
                    bImage.Freeze();
                }
                return bImage;
            }
            return null;
        }
        /// <summary>
        /// 当前已加载的页码
        /// </summary>
        public int CurrentPageNum { get; set; }
        /// <summary>
        /// 去服务端获取主题列表
        /// </summary>
        /// <param name="pageNum"></param>
        public void GetOnlineThemesList(int pageNum, ListView list, bool isGetCommon = false)
        {
            //打开进度条
            ChangeLoadTip(true);
            // Common themes are requested with subjectId "COMMON"; otherwise the subject id from
            // the app is sent.
            string tempSuindd = "COMMON";
            if (isGetCommon == false)
                tempSuindd = SubjectID;
            CurrentIsGetCommon = isGetCommon;
            CurrentPageNum = pageNum;
            // The endpoint is the HTDomain and OnlineThemesList appSettings values concatenated as
            // they are.
            string themesUri = System.Configuration.ConfigurationManager.AppSettings["HTDomain"] + System.Configuration.ConfigurationManager.AppSettings["OnlineThemesList"];
            JObject paramData = new JObject(
                new JProperty("studyPeriod", ""),
                new JProperty("subjectId", tempSuindd)
                , new JProperty("currPage", pageNum)
                , new JProperty("pageSize", PerPageCountFromNet)
                );
            Log.Debug("课件编辑器内部获取课件主题：" + themesUri + "\r" + paramData.ToString());
            // The request is a POST with a 30000 timeout; the callback receives the response body
            // and an error object, with error null on success.
            HttpHelperEx.HttpForAsy(themesUri, paramData.ToString(), (str, error) =>
            {
                list.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Fallback themes from an earlier failure are removed first, so a successful
                    // reply can add them again with server data and a second failure does not
                    // duplicate them.
                    if (tempList.Count > 0)
                    {
                        foreach (ThemesModel themeModel in tempList)
                        {
                            Source.Remove(themeModel);
                        }
                        tempList.Clear();
                    }
                    // The load tip was turned on before the request; only the error branch below
                    // turns it off.
                    if (error == null)
                    {
                        // The parse and the casts of "count" and "data" run on the UI thread; a
                        // malformed body is logged and treated as a failed reply. When result is not
                        // "000000" nothing is added and the load tip stays on.
                        JObject jsonObj = null;
                        try
                        {
                            jsonObj = JObject.Parse(str);
                        }
                        catch (Exception ex)
                        {
                            Log.Error("获取在线主题列表解析失败" + ex.Message);
                        }
                        string result = jsonObj == null ? null : (string)jsonObj["result"];
                        int count = jsonObj == null ? 0 : ((int?)jsonObj["count"] ?? 0);
                        // Only result "000000" adds themes or continues paging; any other value
                        // ends the chain for this request.
                        if (result == "000000")
                        {

                            // Each element of "data" is read for id, subjectId, themeName,
                            // thumbnailPath and filePath.
                            var datas = ((JArray)jsonObj["data"]).ToList();
                            foreach (var item in datas)
                            {
                                var themeId = (string)item["id"];
                                // Themes already in Source, such as default themes or those from
                                // earlier pages, are skipped, so repeated pages do not create
                                // duplicates.
                                var themeLocalModel = Source.FirstOrDefault(x => x.ThemeId == themeId);
                                if (themeLocalModel == null)//如果已存在当前项则直接跳过刷新
                                {
                                    // Example: an id with subjectId "" is looked up in
                                    // ThemesCommonPath/id; with a non-empty subjectId it is looked
                                    // up in ThemesBasePath/id.
                                    var themePath = System.IO.Path.Combine(ThemesBasePath, themeId);
                                    var theme = new ThemesModel();
                                    theme.ThemeId = themeId;
                                    theme.SubjectId = (string)item["subjectId"];
                                    theme.ShowName = (string)item["themeName"];
                                    theme.ShowImage = (string)item["thumbnailPath"];
                                    theme.ThemeDownloadUri = (string)item["filePath"];
                                    if (string.IsNullOrEmpty(theme.SubjectId))
                                    {
                                        themePath = System.IO.Path.Combine(ThemesCommonPath, themeId);
                                    }
                                    theme.IsDownloaded = CheckThemeIsDownloaded(themePath);
                                    
                                    // A downloaded theme shows its local BigShow.png and has no
                                    // download address. Otherwise the bitmap is created from the
                                    // thumbnailPath URI, which WPF fetches itself.
                                    if (theme.IsDownloaded)
                                    {
                                        theme.ShowImage = System.IO.Path.Combine(themePath, ThemeBigShowImageName);
                                        theme.ThemeDownloadUri = "";
                                        theme.ShowBitmapImage = CreateThemesLocalThumbnail(theme);
                                    }
                                    else
                                    {
                                        //下载图片地址
                                        theme.ShowBitmapImage = new BitmapImage(new Uri((string)item["thumbnailPath"], UriKind.RelativeOrAbsolute));
                                    }
                                    // Inserted at Count - 1 so the trailing item stays last.
                                    Source.Insert(Source.Count - 1, theme);
                                    theme.IsOnlineThemeLoaded = true;
                                }   
                            }
                            // With count 20 and page size 8: page 1 (8 < 20) and page 2 (16 < 20)
                            // each request the next page; page 3 (24 ≥ 20) ends the phase.
                            if (pageNum * PerPageCountFromNet < count)
                            {
                                GetOnlineThemesList(pageNum + 1, list, isGetCommon);
                            }
                            else
                            {
                                if (isGetCommon)
                                {
                                    // After the last common page, the last item of Source is
                                    // removed, which is the trailing item when it is still at the
                                    // end.
                                    Source.RemoveAt(Source.Count - 1);
                                }
                                else
                                {
                                    // The subject phase is done, so common paging starts at page
                                    // 1; that call sets CurrentIsGetCommon to true.
                                    GetOnlineThemesList(1, list, true);
                                }
                              
                            }
                        }

                    }
                    else
                    {
                        // Fallback: subject theme folders and then common theme folders are
                        // scanned. Each Guid-named folder not already in Source is added as
                        // downloaded, without checking that its files exist.
                        var subjectList = new List<string>();
                        if (Directory.Exists(ThemesBasePath))
                        {
                            subjectList = Directory.GetDirectories(ThemesBasePath).ToList();
                        }
                        var commonList = new List<string>();
                        if (Directory.Exists(ThemesCommonPath))
                        {
                            commonList = Directory.GetDirectories(ThemesCommonPath).ToList();
                        }
                        foreach (var item in commonList)
                        {
                            subjectList.Add(item);
                        }
                     
                        // Each added theme is recorded in tempList so a later reply can remove it;
                        // no further pages are requested on this path.
                        tempList.Clear();
                        foreach (var themePath in subjectList)
                        {
                            var themeId = Path.GetFileName(themePath);
                            Guid theGuid = Guid.Empty;
                            if (Guid.TryParse(themeId, out theGuid))
                            {
                                if (Source.FirstOrDefault(x => x.ThemeId == themeId) == null)//如果已存在当前项则直接跳过刷新
                                {
                                    var theme = new ThemesModel();
                                    theme.ThemeId = themeId;
                                    theme.ShowName = GetThemeName(System.IO.Path.Combine(themePath, ThemeConfigFileName));
                                    theme.ShowImage = System.IO.Path.Combine(themePath, ThemeBigShowImageName);
                                    theme.ThemeDownloadUri = "";
                                    theme.IsDownloaded = true;
                                    theme.ShowBitmapImage = CreateThemesLocalThumbnail(theme);
                                    Source.Insert(Source.Count - 1, theme);
                                    theme.IsOnlineThemeLoaded = true;
                                    tempList.Add(theme);
                                }
                            }
                        }
                        // On this path the trailing item's IsCurrentPageLoadOver becomes false.
                        ChangeLoadTip(false);
                    }

                }));
            }, 30000, "post");
        }
        /// <summary>
        /// 更改通知按钮状态
        /// </summary>
        /// <param name="isLoadSuccess"></param>
        private void ChangeLoadTip(bool isLoadSuccess)
        {
            // Touches only a non-normal last item; when Source is empty or its last item is a
            // normal theme, nothing changes.
            if (Source != null && Source.Count > 0 && !Source[Source.Count - 1].IsNormalItem)
            {
                Source[Source.Count - 1].IsCurrentPageLoadOver = isLoadSuccess;
            }
        }

        /// <summary>
        /// 写主题名称
        /// </summary>
        public void WriteThemeNameConfig()
        {
            // ThemeInfoList is null unless assigned, and this check sits outside the try block. An
            // empty list returns without writing, so any existing file is kept.
            if (ThemeInfoList.Count == 0)
                return;
            try
            {
                // Overwrites ThemeNameConfig.xml under the app's theme folder as indented UTF-8;
                // each ThemesInfo becomes a Name element with id, index and value attributes.
                XmlTextWriter xtWriter = new XmlTextWriter(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images\\Theme\\ThemeNameConfig.xml"), System.Text.Encoding.UTF8);
                xtWriter.Formatting = Formatting.Indented;
                xtWriter.WriteStartDocument();
                xtWriter.WriteStartElement("ThemeNames");
                foreach (ThemesInfo ti in ThemeInfoList)
                {
                    xtWriter.WriteStartElement("Name");
                    xtWriter.WriteAttributeString("id", ti.id);
                    xtWriter.WriteAttributeString("index", ti.index);
                    xtWriter.WriteAttributeString("value", ti.name);
                    xtWriter.WriteEndElement();
                }
                xtWriter.Close();

            }
            catch(Exception ex)
            {
                // Write errors are logged and not rethrown, so the caller gets no signal of
                // failure.
                Log.Error("保存主题名称配置文件失败" + ex.Message);
            }
        }
    }


    //主题信息类
    public class ThemesInfo
    {
        public string id { get; set; }
        public string name { get; set; }
        public string index { get; set; }

    }
    #endregion

    #region ThemesModel
    /// <summary>
    /// Bindable theme tile. Most setters notify only when the value changes. ShowTip, ShowImage,
    /// ShowName, ShowBitmapImage and ThemeIndex notify on every set, and SubjectId and ThemeId
    /// never notify.
    /// </summary>
    public class ThemesModel : ObservableObject
    {
        #region public properties
        /// <summary>
        /// True for every real theme; only the trailing item is false.
        /// </summary>
        private bool isNormalItem = true;
        /// <summary>
        /// 是否为正常显示项
        /// </summary>
        public bool IsNormalItem
        {
            get
            {
                return isNormalItem;
            }
            set
            {
                if (value != isNormalItem)
                {
                    isNormalItem = value;
                    Notify("IsNormalItem");
                }
            }
        }

        /// <summary>
        /// Filled from the server's subjectId. It raises no change notification, so bindings do not
        /// see later changes.
        /// </summary>
        private string subjectId = "";
        public string SubjectId
        {
            get {
                return subjectId;
            }
            set {
                subjectId = value ;
            }
        }

        /// <summary>
        /// On the trailing item this follows ChangeLoadTip: true while a request is running and
        /// false after the fallback path.
        /// </summary>
        private bool isCurrentPageLoadOver = true;
        /// <summary>
        /// 当前主题是否加载完毕
        /// </summary>
        public bool IsCurrentPageLoadOver
        {
            get
            {
                return isCurrentPageLoadOver;
            }
            set
            {
                if (value != isCurrentPageLoadOver)
                {
                    isCurrentPageLoadOver = value;
                    Notify("IsCurrentPageLoadOver");
                }
            }
        }

        /// <summary>
        /// Defaults to Visible, the zero value of Visibility; the background loader collapses it
        /// once a thumbnail has been handled.
        /// </summary>
        private Visibility showTip;
        /// <summary>
        /// 显示主题提示
        /// </summary>
        public Visibility ShowTip
        {
            get
            {
                return showTip;
            }
            set
            {
                showTip = value;
                Notify("ShowTip");
            }
        }

        /// <summary>
        /// Set from CheckThemeIsDownloaded for server themes and set to true for default and
        /// fallback themes.
        /// </summary>
        private bool isDownloaded;
        /// <summary>
        /// 是否已经下载
        /// </summary>
        public bool IsDownloaded
        {
            get
            {
                return isDownloaded;
            }
            set
            {
                if (value != isDownloaded)
                {
                    isDownloaded = value;
                    Notify("IsDownloaded");
                }
            }
        }

        private bool isDownloadError;
        /// <summary>
        /// Set by InitImageShow from ThemeSourceList; the backing field is declared at the end of
        /// the class.
        /// </summary>
        public string ThemeIndex { get { return themeIndex; } set { themeIndex = value; Notify("ThemeIndex"); } }

        /// <summary>
        /// 下载失败状态判断
        /// </summary>
        public bool IsDownloadError
        {
            get
            {
                return isDownloadError;
            }
            set
            {
                if (value != isDownloadError)
                {
                    isDownloadError = value;
                    Notify("IsDownloadError");
                }
            }
        }

        /// <summary>
        /// Set to true after a theme is placed in Source, including default themes and the trailing
        /// item.
        /// </summary>
        private bool isOnlineThemeLoaded = false;
        /// <summary>
        /// 当前主题已被加载
        /// </summary>
        public bool IsOnlineThemeLoaded
        {
            get
            {
                return isOnlineThemeLoaded;
            }
            set
            {
                if (value != isOnlineThemeLoaded)
                {
                    isOnlineThemeLoaded = value;
                    Notify("IsOnlineThemeLoaded");
                }
            }
        }

        private bool isDownloading = false;
        /// <summary>
        /// 是否正在下载
        /// </summary>
        public bool IsDownloading
        {
            get
            {
                return isDownloading;
            }
            set
            {
                if (value != isDownloading)
                {
                    isDownloading = value;
                    Notify("IsDownloading");
                }
            }
        }

        /// <summary>
        /// Holds the server's filePath; it is emptied when the theme is already present locally.
        /// </summary>
        private string themeDownloadUri = "";
        /// <summary>
        /// 当前主题的下载地址
        /// </summary>
        public string ThemeDownloadUri
        {
            get
            {
                return themeDownloadUri;
            }
            set
            {
                if (value != themeDownloadUri)
                {
                    themeDownloadUri = value;
                    Notify("ThemeDownloadUri");
                }
            }
        }

        /// <summary>
        /// 当前主题的唯一标识
        /// </summary>
        public string ThemeId { get; set; }

        /// <summary>
        /// Frozen when loaded from a local file; when created from a thumbnail URI it is left
        /// unfrozen.
        /// </summary>
        private BitmapImage showBitmapImage;
        public BitmapImage ShowBitmapImage
        {
            get
            {
                return showBitmapImage;
            }
            set
            {
                showBitmapImage = value;
                Notify("ShowBitmapImage");
            }
        }

        /// <summary>
        /// A local BigShow.png path for downloaded themes, or the server thumbnail address for
        /// themes not yet downloaded.
        /// </summary>
        private string showImage;
        public string ShowImage
        {
            get
            {
                return showImage;
            }
            set
            {
                showImage = value;
                Notify("ShowImage");
            }
        }

        private string showName;
        public string ShowName
        {
            get
            {
                return showName;
            }
            set
            {
                showName = value;
                Notify("ShowName");
            }
        }

        /// <summary>
        /// Starts as "" so ThemeIndex is empty for items not built by InitImageShow.
        /// </summary>
        private string themeIndex = "";
        #endregion
    }
    #endregion
}
