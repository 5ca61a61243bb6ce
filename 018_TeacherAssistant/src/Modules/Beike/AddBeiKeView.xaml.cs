/*
 * Runs the window where a teacher creates a new courseware. The teacher picks a chapter, edits the
 * title and chooses a theme, and the selections are written into the shared
 * MyCoursewareViewListModel instance. The theme list in BigSource is built in stages. First come
 * the folders under the default theme path, then a placeholder item that always stays last. A
 * background thread then loads thumbnails and pages subject themes and then common themes from the
 * online service. If a request fails, locally downloaded theme folders are shown instead.
 * Selecting a theme that is not yet downloaded fetches its zip, extracts it, renames its images,
 * writes config.xml and may start creation if the user double-clicked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Automation;
using Quanevel.Common.Model;
using Quanevel.Common.Events;
using Quanevel.Common.Utility;
using Quanevel.Common.NetTaskCore;
using Downloader = Quanevel.Common.NetTaskCore.Downloader;
using DownloadManager = Quanevel.Common.NetTaskCore.DownloadManager;
using Quanevel.Common.Controls;
using Quanevel.Common.ManageUserBehavior;
using TeacherAssistant.Models;
using TeacherAssistant.Core;
using Newtonsoft.Json.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using System.Diagnostics;
using Quanevel.Common.NetTask;
using TeacherAssistant.Models.Beike;
using TeacherAssistant.Controls.Component;
using System.Threading;
using System.Xml;
using Quanevel.Common.Network;
using Quanevel.Common.Business;

namespace TeacherAssistant.Modules.Beike
{
    /// <summary>
    /// Interaction logic for AddBeiKeView.xaml
    /// </summary>
    public partial class AddBeiKeView : ShellWindow
    {
        //加载主题的基本路径
        private string ThemesBasePath = "";

        /// <summary>
        /// Every theme folder lives under this root. ThemesBasePath adds the subject id to it, and
        /// the common and default folders sit beside the subject folders.
        /// </summary>
        private readonly string ThemesRootPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Images\\Theme");
        private readonly string ThemesCommonPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Images\\Theme\\common");
        private readonly string ThemesDefaultPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Images\\Theme\\default");

        //白色版默认主题ID
        private readonly string WhiteThemeId = "1EFEA964E1604D4B9C872382E561F331";
        /// <summary>
        /// These four image names and the config file name make up a complete theme folder;
        /// CheckThemeIsDownloaded requires all five to exist.
        /// </summary>
        private static readonly string ThemeBigShowImageName = "BigShow.png";
        private static readonly string ThemeMainImageName = "Main.png";
        private static readonly string ThemeChildImageName = "Child.png";
        private static readonly string ThemeSmallShowImageName = "SmallShow.png";
        private static readonly string ThemeConfigFileName = "config.xml";
        /// <summary>
        /// The format arguments are {0} the theme name, {1}/{2} the title Left/Top and {3}/{4} the
        /// subtitle Left/Top. They are filled from one ThemeTextPositions entry split on commas.
        /// </summary>
        private readonly string ThemeConfigXmlTemplate = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r" +
                                                         "<ThemesConfig>\r" +
                                                         "<Theme ThemeName=\"{0}\"/>\r" +
                                                         "<Title_SubTitle>\r" +
                                                         "<Title Left=\"{1}\" Top=\"{2}\"></Title>\r" +
                                                         "<SubTitle Left=\"{3}\" Top=\"{4}\"></SubTitle>\r" +
                                                         "</Title_SubTitle>\r" +
                                                         "</ThemesConfig>";

        /// <summary>
        /// Indexed by a theme's numeric index. Each entry is split on commas into the four
        /// positions for ThemeConfigXmlTemplate. For example, index 7 gives Title Left 50 Top 188
        /// and SubTitle Left 50 Top 352. Indexes outside the array fall back to 50,134,50,298 in
        /// both places that use it.
        /// </summary>
        private readonly string[] ThemeTextPositions = {   "50,134,50,298",
                                                            "50,134,50,298",
                                                            "50,134,50,298",
                                                            "50,134,50,298",
                                                            "50,134,50,298",
                                                            "50,134,50,298",
                                                            "50,134,50,298",
                                                            "50,188,50,352",
                                                            "50,120,50,284",
                                                            "50,134,50,298",
                                                            "50,134,50,298",
                                                            "50,134,50,298",
                                                            "50,110,50,274",
                                                            "50,120,50,284",
                                                            "50,195,50,359",
                                                            "50,120,50,284",
                                                            "50,134,50,298",
                                                            "50,134,50,298",
                                                            "50,120,50,284",
                                                            "50,134,50,298",
                                                            "50,134,50,298",
                                                            "50,187,50,351",
                                                            "50,134,50,298",
                                                            "50,120,50,284",
                                                            "50,131,50,295",
                                                            "50,195,50,359",
                                                            "50,215,50,379",
                                                            "50,175,50,339",
                                                            "50,195,50,359",
                                                            "50,180,50,344",
                                                            "50,161,50,325",
                                                            "50,134,50,298",
                                                            "50,134,50,298",
                                                            "50,120,50,284",
                                                            "50,120,50,284",
                                                            "50,134,50,298",
                                                            "50,120,50,284",
                                                            "50,134,50,298",
                                                            "50,134,50,298",
                                                            "50,195,50,359",
                                                            "50,134,50,298",
                                                            "50,120,50,284",
                                                            "50,187,50,351",
                                                            "50,134,50,298",
                                                            "50,195,50,359",
                                                            "50,134,50,298",
                                                            "50,134,50,298",
                                                            "50,134,50,298",
                                                            "50,134,50,298",
                                                            "50,135,50,299",
                                                            "50,134,50,298",
                                                            "50,134,50,298",
                                                            "50,134,50,298",
                                                            "50,187,50,351",
                                                            "50,134,50,298",
                                                            "50,134,50,298",
                                                            "50,134,50,298"};
        //主题附加适用学科
        private readonly string[] ThemeAttachedSubjects = { "default",//默认主题
                                                            "jcsub01",//语文
                                                            "jcsub01",//语文
                                                            "jcsub13",//生物
                                                            "jcsub02",//数学
                                                            "jcsub14",//政治
                                                            "jcsub12",//地理
                                                            "jcsub03",//英语
                                                            "jcsub06",//物理
                                                            "jcsub03",//英语
                                                            "jcsub02",//数学
                                                            "jcsub03",//英语
                                                            "common",//通用
                                                            "jcsub18",//综合
                                                            "common",//通用
                                                            "jcsub18",//综合
                                                            "jcsub02",//数学
                                                            "jcsub02",//数学
                                                            "jcsub06",//物理
                                                            "jcsub09",//历史
                                                            "jcsub13",//生物
                                                            "jcsub11",//化学
                                                            "jcsub01",//语文
                                                            "jcsub07",//体育
                                                            "default",//默认主题
                                                            "common",//通用
                                                            "default",//默认主题
                                                            "common",//通用
                                                            "common",//通用
                                                            "jcsub08",//信息技术
                                                            "default",//默认主题
                                                            "jcsub03",//英语
                                                            "jcsub03",//英语
                                                            "jcsub12",//地理
                                                            "jcsub07",//体育
                                                            "common",//通用
                                                            "jcsub20",//心理健康
                                                            "common",//通用
                                                            "jcsub09",//历史
                                                            "common",//通用
                                                            "jcsub11",//化学
                                                            "jcsub20",//心理健康
                                                            "jcsub02",//数学
                                                            "jcsub02",//数学
                                                            "common",//通用
                                                            "jcsub03",//英语
                                                            "jcsub01",//语文
                                                            "jcsub09",//历史
                                                            "jcsub01",//语文
                                                            "jcsub15",//书法
                                                            "jcsub01",//语文
                                                            "jcsub01",//语文
                                                            "jcsub01",//语文
                                                            "jcsub01",//语文
                                                            "jcsub11",//化学
                                                            "jcsub01",//语文
                                                            "jcsub09"};//历史
        //白色版旧的默认8个主题的ID
        private readonly string[] OldDefaultThemesId = { "213F9F5029F2B5F80DD8AED78AF663FB",
                                                        "C7107B33E9CE72D0DF8448D2144ACAF9",
                                                        "EE1564DE3AA557FF64F388F026A6A1D7",
                                                        "DD40C408B277ED2C668A2A1277C50EAE",
                                                        "4B5EDCCFB7DEBF59154F410A89841A0F",
                                                        "7D59F9AD680217C2E492FE2818F2BE8F ",
                                                        "25792A6111ED1B2FFEA141C217AC64E5",
                                                        "91FAA54C27641B17B98C20BCB2B5DEDE"};

        /// <summary>
        /// The page size sent to the online list. It also drives paging: another page is requested
        /// while pageNum * 8 is less than the reported count.
        /// </summary>
        private readonly int PerPageCountFromNet = 8; //从网络每页加载主题的数量
        private string SubjectID = "";

        #region 大图资源
        /// <summary>
        /// Bound as listTheme's ItemsSource. InitDefaultThemesData appends a placeholder item with
        /// IsNormalItem false as the last element. Online and local themes are inserted at Count -
        /// 1 so the placeholder stays last until the common pages finish.
        /// </summary>
        private ObservableCollection<ThemesModel> bigSource = new ObservableCollection<ThemesModel>();
        public ObservableCollection<TeacherAssistant.Models.Beike.ThemesModel> BigSource
        {
            get { return bigSource; }
            set { bigSource = value; }
        }
        #endregion

        #region 白色版主题对应关系
        /// <summary>
        /// Filled from ThemeNameConfig.xml by InitThemeName and consumed only by ChangeOldThemes.
        /// </summary>
        private List<ThemesNameClass> thmemName = new List<ThemesNameClass>();
        public List<ThemesNameClass> ThemeName
        {
            get { return thmemName; }
            set { thmemName = value; }
        }
        #endregion

        #region 加载主题
        /// <summary>
        /// The page and subject/common mode of the last request, kept so RetryBTNClick can repeat
        /// exactly that request.
        /// </summary>
        int currentPageNum = 0; //当前主题加载页数
        bool currentIsGetCommon = false; //当前是否已经加载了通用
        /// <summary>
        /// Holds the local themes added after a failed request. The next response removes them from
        /// BigSource first, so a retry does not leave them mixed with online entries.
        /// </summary>
        List<ThemesModel> tempList = new List<ThemesModel>();
        /// <summary>
        /// Cached on the first selection change. DownloadEndedDo uses it later to check whether the
        /// finished theme is still selected.
        /// </summary>
        ListView themesListView = null;
        /// <summary>
        /// The last index of a real theme. Selecting the placeholder resets the selection back to
        /// this index.
        /// </summary>
        int oldSelectedIndex = 0;
        #endregion


        /// <summary>
        /// The call order matters. InitThemeName converts legacy images into subject folders first.
        /// InitDefaultThemesData then builds BigSource and binds it to listTheme.
        /// LoadThemeBitmapImage iterates that bound list.
        /// </summary>
        public AddBeiKeView(List<TeachingChapter> chapters, TeachingChapter SelectedChapter)
        {
            InitializeComponent();
            SubjectID = SelectedChapter.SubjectId;
            // A subject's themes are stored under Images\Theme\<SubjectId>. Themes with no subject
            // go to the common folder instead.
            ThemesBasePath = Path.Combine(ThemesRootPath, SubjectID);

            MyCoursewareViewListModel viewModel = MyCoursewareViewListModel.Instance;
            // The view model is a shared singleton, so the handler is removed before it is added.
            // This keeps a single subscription even if the same window instance runs this code
            // again.
            viewModel.CloseCoursewareShellWindow -= VMClose;
            viewModel.CloseCoursewareShellWindow += VMClose;
            this.Closed += AddBeiKeView_Closed;
            viewModel.AddChapter = SelectedChapter;
            EditionName.Text = SelectedChapter.TextbookName;

            this.DataContext = viewModel;

            chapterUserControl.tvChapterLevel.SelectedItemChanged -= new RoutedPropertyChangedEventHandler<object>(tvChapterLevel_SelectedItemChanged);
            chapterUserControl.tvChapterLevel.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(tvChapterLevel_SelectedItemChanged);

            chapterUserControl.RefreshData(chapters, SelectedChapter);

            InitThemeName();
            InitDefaultThemesData();
            LoadThemeBitmapImage(listTheme);

            // Characters not allowed in file names are replaced with underscores, and the name is
            // cut to 58 characters before the 3-character "-课件" suffix is added. A 70-character
            // chapter name therefore yields a 61-character title.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"[/\\"":*?<>|]");
            string title = SelectedChapter.ObjectName;
            title = regex.Replace(title, "_");
            if (title.Length > 58)
            {
                title = title.Remove(58, title.Length - 58);
            }
            viewModel.CoursewareTitle = txttitle.Text = title + "-课件";
        }

        /// <summary>
        /// The window is already closing here, so RealClose is told not to call Close again and
        /// only detaches the view-model handler.
        /// </summary>
        void AddBeiKeView_Closed(object sender, EventArgs e)
        {
            RealClose(false);
        }

        /// <summary>
        /// Detaches VMClose from the singleton view model so a closed window is not called again.
        /// It calls Close only when the request came from the view model rather than from the
        /// Closed event.
        /// </summary>
        private void RealClose(bool IsBaseClose = true)
        {
            if (this.DataContext is MyCoursewareViewListModel)
            {
                (this.DataContext as MyCoursewareViewListModel).CloseCoursewareShellWindow -= VMClose;
            }
            if (IsBaseClose)
            {
                Close();
            }
        }

        #region 加载主题
        private void VMClose()
        {
            RealClose(true);
        }

        #region 加载本地主题列表，一次性全部加载。
        /// <summary>
        /// 加载本地主题缩略图
        /// </summary>
        public void LoadThemeBitmapImage(ListView list)
        {
            // A background thread reads the thumbnail files so file IO stays off the UI thread.
            // The thread is marked background so it does not keep the process alive after the
            // window closes.
            Thread thread = new Thread(new ParameterizedThreadStart(loadThemeBitmapThreadDo))
            {
                IsBackground = true
            };
            thread.Start(list);
        }

        /// <summary>
        /// For each ThemesModel, builds a frozen bitmap on this thread and posts the assignment to
        /// the list's dispatcher, because the bound properties are set on the UI thread. When every
        /// item is queued, it starts the online fetch at page 1 for the subject.
        /// </summary>
        private void loadThemeBitmapThreadDo(object parm)
        {
            if (parm is ListView)
            {
                ListView lv = parm as ListView;
                foreach (var item in lv.Items)
                {
                    if (item is ThemesModel)
                    {
                        ThemesModel tm = item as ThemesModel;
                        // Returns null when ShowImage is empty or the file can't be read. In that
                        // case a null bitmap is posted and the tip is still hidden.
                        BitmapImage bmp = CreateThemesLocalThumbnail(tm);
                        lv.Dispatcher.BeginInvoke(new Action<BitmapImage>(bm =>
                        {
                            tm.ShowBitmapImage = bm;
                            tm.ShowTip = Visibility.Collapsed;
                        }), bmp);
                    }
                }
                GetOnlineThemesList(1, false);
            }
        }

        /// <summary>
        /// 创建本地主题缩略图
        /// </summary>
        /// <param name="tm"></param>
        /// <returns></returns>
        private BitmapImage CreateThemesLocalThumbnail(ThemesModel tm)
        {
            // Loads the image file into a BitmapImage. It returns null when the path is empty or
            // loading throws, and the error is only logged.
            if (!string.IsNullOrEmpty(tm.ShowImage))
            {
                BitmapImage bmi = null;
                try
                {
                    using (System.IO.FileStream stream = new System.IO.FileStream(tm.ShowImage, FileMode.Open))
                    {
                        bmi = new BitmapImage();
                        bmi.BeginInit();
                        // OnLoad makes EndInit read the whole stream, so the image stays usable
                        // after the using block closes the file and the file is not held open.
                        bmi.CacheOption = BitmapCacheOption.OnLoad;
                        // Make sure the image is loaded 
                        bmi.StreamSource = stream;
                        bmi.EndInit();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log.Error("加载本地主题缩略图出错" + ex.Message);
                }
                if (bmi != null)
                {
                    // A frozen BitmapImage can be used from threads other than the one that
                    // created it, which lets thumbnails built on worker threads be handed to the
                    // UI dispatcher.
                    if (bmi.CanFreeze)
                    {
                        bmi.Freeze();
                    }
                }
                return bmi;
            }
            return null;
        }
        #endregion

        #region 从网络获取主题
        /// <summary>
        /// 从网络获取主题列表
        /// </summary>
        private void GetOnlineThemesList(int pageNum, bool isGetCommon = false)
        {
            // Sets the placeholder's IsCurrentPageLoadOver to true before the request. The failure
            // branch sets it back to false.
            ChangeLoadTip(true); //换成加载中...

            string sbjId = "COMMON"; //通用主题

            // With isGetCommon false the request asks for this window's subject. Otherwise it asks
            // for the "COMMON" id, whose themes come back with an empty subjectId.
            if (!isGetCommon)
            {
                sbjId = SubjectID;
            }
            currentIsGetCommon = isGetCommon;
            currentPageNum = pageNum;
            JObject download = new JObject(
                new JProperty("studyPeriod", ""),
                new JProperty("subjectId", sbjId),
                new JProperty("currPage", pageNum),
                new JProperty("pageSize", PerPageCountFromNet)
            );
            Logger.Log.Debug("新建课件时获取课件主题：" + AppConfig.OnlineThemesList + "\r" + download.ToString());
            // The callback runs on the HTTP thread, so all list changes are posted to this
            // window's dispatcher. The request is a POST with a 30000 ms timeout, and e is
            // non-null when the request failed.
            HttpHelperEx.HttpForAsy(AppConfig.OnlineThemesList, download.ToString(), (s, e) =>
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Removes the local fallback themes added by an earlier failed attempt before
                    // this response is applied.
                    if (tempList.Count > 0)
                    {
                        foreach (ThemesModel t in tempList)
                        {
                            BigSource.Remove(t);
                        }
                        tempList.Clear();
                    }

                    if (e == null)
                    {
                        JObject themesJson = JObject.Parse(s);
                        string ret = (string)themesJson["result"];
                        int totalCount = (int)themesJson["count"];
                        // Any result code other than "000000" ends the chain silently. No further
                        // pages or common themes are requested and the placeholder stays in the
                        // list.
                        if (ret == "000000")
                        {
                            var items = themesJson["data"].ToList();
                            foreach (var item in items)
                            {
                                string themeId = (string)item["id"];
                                // Skips themes already in the list by ThemeId. These include
                                // default themes and themes from an earlier page or earlier
                                // attempt.
                                if (BigSource.FirstOrDefault(x => x.ThemeId == themeId) == null) //如果不重复添加
                                {
                                    // 加载主题的路径
                                    string themePath = Path.Combine(ThemesBasePath, themeId);

                                    ThemesModel bimage = new ThemesModel();
                                    bimage.ThemeId = themeId;
                                    bimage.SubjectId = (string)item["subjectId"];
                                    bimage.ShowName = (string)item["themeName"];
                                    bimage.ShowImage = (string)item["thumbnailPath"];
                                    bimage.ThemeDownloadUri = (string)item["filePath"];

                                    // A theme with an empty subjectId is a common theme, so its
                                    // local folder is under the common path rather than the
                                    // subject path.
                                    if (string.IsNullOrEmpty(bimage.SubjectId)) //判断是否通用主题
                                    {
                                        themePath = Path.Combine(ThemesCommonPath, themeId);
                                    }

                                    // A theme counts as downloaded only when its folder already
                                    // has all four images and config.xml. In that case the local
                                    // big image replaces the remote thumbnail and the download URI
                                    // is cleared.
                                    bimage.IsDownloaded = CheckThemeIsDownloaded(themePath);
                                    if (bimage.IsDownloaded) //该主题已经下载
                                    {
                                        bimage.ShowImage = Path.Combine(themePath, ThemeBigShowImageName);
                                        bimage.ThemeDownloadUri = "";
                                        //创建本地图片
                                        bimage.ShowBitmapImage = CreateThemesLocalThumbnail(bimage);
                                    }
                                    else
                                    {
                                        // Not downloaded yet, so the remote thumbnail URL is shown
                                        // directly and ThemeDownloadUri keeps the zip address for
                                        // DownloadThemes.
                                        bimage.ShowBitmapImage = new BitmapImage(new Uri((string)item["thumbnailPath"], UriKind.RelativeOrAbsolute));
                                    }

                                    // Inserting at Count - 1 keeps the placeholder as the final
                                    // element.
                                    BigSource.Insert(BigSource.Count - 1, bimage);
                                    bimage.IsOnlineThemeLoaded = true;
                                }
                            }

                            //判断是否还要继续加载
                            if (pageNum * PerPageCountFromNet < totalCount)
                            {
                                // Paging example with count 20: page 1 checks 8 < 20 and page 2
                                // checks 16 < 20, so both fetch the next page. Page 3 gives 24,
                                // which is not below 20, so paging stops.
                                GetOnlineThemesList(pageNum + 1, isGetCommon);
                            }
                            else
                            {
                                if (isGetCommon)
                                {
                                    // After the last common page the placeholder is removed,
                                    // because no more pages will be requested.
                                    BigSource.RemoveAt(BigSource.Count - 1);
                                }
                                else
                                {
                                    //加载通用主题
                                    GetOnlineThemesList(1, true);
                                }

                            }
                        }
                    }//获取大图网络资源
                    else
                    {
                        //获取主题下载路径主题
                        List<string> path = new List<string>();
                        // Fallback after a failed request. It gathers the subject folders, then
                        // the common folders, and adds each GUID-named folder not already listed
                        // as a downloaded theme, reading its name from config.xml.
                        if (Directory.Exists(ThemesBasePath))
                        {
                            path = Directory.GetDirectories(ThemesBasePath).ToList();
                        }

                        List<string> commonpath = new List<string>();
                        if (Directory.Exists(ThemesCommonPath))
                        {
                            commonpath = Directory.GetDirectories(ThemesCommonPath).ToList();
                        }

                        foreach (string p in commonpath)
                        {
                            path.Add(p);
                        }

                        tempList.Clear();
                        foreach (string p in path)
                        {
                            string themeId = Path.GetFileName(p);
                            Guid outId = Guid.Empty;
                            // Only folder names that parse as a Guid are treated as themes. Other
                            // folders under these paths are ignored.
                            if (Guid.TryParse(themeId, out outId))
                            {
                                if (this.BigSource.FirstOrDefault(x => x.ThemeId == themeId) != null)
                                {
                                    continue;
                                }

                                ThemesModel bimage = new ThemesModel();
                                bimage.ThemeId = themeId;
                                bimage.ShowName = GetThemeName(Path.Combine(p, ThemeConfigFileName));
                                bimage.ShowImage = Path.Combine(p, ThemeBigShowImageName);
                                bimage.ThemeDownloadUri = "";
                                bimage.IsDownloaded = true;
                                //创建本地图片
                                bimage.ShowBitmapImage = CreateThemesLocalThumbnail(bimage);
                                BigSource.Insert(BigSource.Count - 1, bimage);
                                bimage.IsOnlineThemeLoaded = true;
                                // Remembered in tempList so the next response, on retry or on a
                                // later page, removes these entries again.
                                tempList.Add(bimage);
                            }
                        }
                        ChangeLoadTip(false);
                    }
                }));
            }, 30000, "post");
        }

        /// <summary>
        /// 当加载失败了重试
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RetryBTNClick(object sender, RoutedEventArgs e)
        {
            // Repeats the last request with the stored page and mode. A failure on common page 3,
            // for example, retries common page 3.
            GetOnlineThemesList(currentPageNum, currentIsGetCommon);
        }


        /// <summary>
        /// 改变加载中...和加载更多提示
        /// </summary>
        /// <param name="isLoadSuccess"></param>
        private void ChangeLoadTip(bool isLoadSuccess)
        {
            // Only touches the last element when it is still the placeholder (IsNormalItem false).
            // Once the common pages finish and the placeholder is gone, this does nothing.
            if (BigSource != null && BigSource.Count > 0 && (!BigSource[BigSource.Count - 1].IsNormalItem))
            {
                BigSource[BigSource.Count - 1].IsCurrentPageLoadOver = isLoadSuccess;
            }
        }

        /// <summary>
        /// 解压缩一个主题压缩包
        /// </summary>
        /// <param name="FileToUpZip"></param>
        /// <param name="UnZipedFolder"></param>
        public static string UnZipThemes(string FileToUpZip, string UnZipedFolder)
        {
            if (!System.IO.File.Exists(FileToUpZip))
            {
                return "-1";
            }

            string password = "THEME_ZIP_PASSWORD";

            if (!Directory.Exists(UnZipedFolder))
            {
                Directory.CreateDirectory(UnZipedFolder);
            }

            ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry = null;
            string targetFolder;
            string targetIndex = "-1"; //缩略图位置
            string sourceName = string.Empty;
            try
            {
                using (FileStream fileStreamIn = new FileStream(FileToUpZip, FileMode.Open))
                {
                    using (ICSharpCode.SharpZipLib.Zip.ZipInputStream zipInStream = new ZipInputStream(fileStreamIn))
                    {
                        zipInStream.Password = password;
                        // Entries are read one at a time. For each file entry, the loop below
                        // copies bytes from the stream's current entry until Read returns 0.
                        while ((theEntry = zipInStream.GetNextEntry()) != null)
                        {
                            if (theEntry.Name != String.Empty)
                            {
                                sourceName = theEntry.Name;
                                // The big-show image name carries the theme index. For example,
                                // "x/BS_All_Common_12.PNG" yields "12" after the prefix is
                                // removed, the name is lowercased and ".png" is removed.
                                if (sourceName.Contains("BS_All_Common_"))
                                {
                                    targetIndex = Path.GetFileName(sourceName).Replace("BS_All_Common_", "");
                                    targetIndex = targetIndex.ToLower().Replace(".png", "");
                                }
                                // The entry's leading folder is dropped by keeping everything from
                                // the first separator onward. For example,
                                // "pkg/BS_All_Common_3.png" becomes UnZipedFolder +
                                // "/BS_All_Common_3.png". When both separator kinds appear, the
                                // earlier one decides.
                                if (sourceName.IndexOf('\\') != -1)
                                {
                                    if (sourceName.IndexOf('/') != -1 && sourceName.IndexOf('/') < sourceName.IndexOf('\\'))
                                    {
                                        targetFolder = UnZipedFolder + sourceName.Substring(sourceName.IndexOf('/'), sourceName.Length - sourceName.IndexOf('/'));
                                    }
                                    else
                                    {
                                        targetFolder = UnZipedFolder + sourceName.Substring(sourceName.IndexOf('\\'), sourceName.Length - sourceName.IndexOf('\\'));
                                    }
                                }
                                else if (sourceName.IndexOf('/') != -1)
                                {
                                    targetFolder = UnZipedFolder + sourceName.Substring(sourceName.IndexOf('/'), sourceName.Length - sourceName.IndexOf('/'));
                                }
                                else
                                {
                                    targetFolder = Path.Combine(UnZipedFolder, (sourceName));
                                }

                                // Entries whose resolved path falls outside the target folder are
                                // logged and skipped, so no file is written elsewhere.
                                if (!IsPathInsideFolder(targetFolder, UnZipedFolder))
                                {
                                    Logger.Log.Error("主题包中的条目路径超出解压目录，已跳过：" + sourceName);
                                    continue;
                                }

                                if (theEntry.Name.EndsWith("/")
                                    || theEntry.Name.EndsWith("\\")) //创建文件夹
                                {
                                    if (!System.IO.File.Exists(targetFolder))
                                    {
                                        System.IO.Directory.CreateDirectory(targetFolder);
                                    }
                                }
                                else
                                {
                                    //创建文件
                                    //重命名压缩包中的图片名
                                    string fileName = Path.GetFileName(targetFolder);
                                    // Files with the four known prefixes are saved under BigShow,
                                    // Child, Main or SmallShow.png. This is the layout
                                    // CheckThemeIsDownloaded and the thumbnail code expect. All
                                    // other files keep their names.
                                    string targetName = fileName;
                                    if (fileName.Contains("BS_All_Common_"))
                                    {
                                        targetName = ThemeBigShowImageName;
                                    }
                                    else if (fileName.Contains("Child_All_Common_"))
                                    {
                                        targetName = ThemeChildImageName;
                                    }
                                    else if (fileName.Contains("Main_All_Common_"))
                                    {
                                        targetName = ThemeMainImageName;
                                    }
                                    else if (fileName.Contains("SS_All_Common_"))
                                    {
                                        targetName = ThemeSmallShowImageName;
                                    }
                                    targetFolder = targetFolder.Replace(fileName, targetName);
                                    // Creates the parent folder, because a file entry can appear
                                    // without a separate directory entry before it.
                                    Directory.CreateDirectory(Path.GetDirectoryName(targetFolder));
                                    using (FileStream fileStreamOut = new FileStream(targetFolder, FileMode.Create))
                                    {
                                        int size = 2048;
                                        byte[] data = new byte[size];
                                        while (true)
                                        {
                                            size = zipInStream.Read(data, 0, data.Length);
                                            if (size > 0)
                                            {
                                                fileStreamOut.Write(data, 0, size);
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error("解压课件主题包时出错" + ex.Message);
                // A null result tells DownloadEndedDo that extraction failed, and it then marks
                // the download as errored.
                targetIndex = null;
            }
            theEntry = null;
            // Forces collections of every generation and waits for pending finalizers before the
            // index is returned.
            GC.Collect();
            GC.Collect(1);
            GC.Collect(2);
            GC.WaitForPendingFinalizers();
            return targetIndex;
        }

        /// <summary>
        /// 判断路径是否位于指定目录之内
        /// </summary>
        private static bool IsPathInsideFolder(string path, string folder)
        {
            // A trailing separator is added to the root before the prefix test. Without it,
            // C:\a\bc\file would wrongly match C:\a\b. The full-path resolution also collapses
            // ".." segments before the comparison, and the comparison ignores case.
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 初始化白色版本主题名字
        /// </summary>
        private void InitThemeName()
        {
            // Replaces the list with the entries read from ThemeNameConfig.xml, then converts any
            // legacy images those entries describe.
            ThemeName.Clear();
            ThemeName = ReadThemeNameConfig();
            ChangeOldThemes();
        }

        /// <summary>
        /// 转换白色版本旧的主题主题配置文件
        /// </summary>
        private void ChangeOldThemes()
        {
            // Each entry whose index maps to a non-"default" subject and whose four prefixed
            // images exist in the root folder is copied into Images\Theme\<subject>\<id> with the
            // standard names. A config.xml is then written for it. Entries with a non-numeric
            // index, an index past ThemeAttachedSubjects, or a "default" mapping are skipped.
            foreach (var t in ThemeName)
            {
                int index = 0;
                if (int.TryParse(t.index, out index))
                {
                    if (index <= ThemeAttachedSubjects.Length - 1)
                    {
                        if (ThemeAttachedSubjects[index] == "default")
                        {
                            continue;
                        }
                    }
                    else
                    {
                        continue;
                    }

                    //是否能够找到对应的大缩略图
                    string BigShowImagePath = Path.Combine(ThemesRootPath, "BS_All_Common_" + t.index + ".png");
                    //是否能找到中缩略图
                    string ChildImagePath = Path.Combine(ThemesRootPath, "Child_All_Common_" + t.index + ".png");
                    //是否能找到主图
                    string MainImagePath = Path.Combine(ThemesRootPath, "Main_All_Common_" + t.index + ".png");
                    //是否能找到小缩略图
                    string SmallShowImagePath = Path.Combine(ThemesRootPath, "SS_All_Common_" + t.index + ".png");

                    if (File.Exists(BigShowImagePath) &&
                        File.Exists(ChildImagePath) &&
                        File.Exists(MainImagePath) &&
                        File.Exists(SmallShowImagePath))
                    {
                        // Indexes 1 to 8 take their id from OldDefaultThemesId[index - 1], so
                        // index 1 gets the first id. Other indexes keep the id from the config
                        // file.
                        if (index >= 1 && index <= 8) //转换前8张默认图片
                        {
                            t.id = OldDefaultThemesId[index - 1];
                        }

                        //移动缩略图到相应的学科目录，并重命名为规范命名
                        string ConvertPath = Path.Combine(ThemesRootPath, ThemeAttachedSubjects[index], t.id);
                        if (!Directory.Exists(ConvertPath))
                        {
                            Directory.CreateDirectory(ConvertPath);
                        }

                        // The copies overwrite existing files, and any old config.xml is deleted
                        // and rewritten, so a repeated conversion replaces the earlier output.
                        File.Copy(BigShowImagePath, Path.Combine(ConvertPath, ThemeBigShowImageName), true);
                        File.Copy(ChildImagePath, Path.Combine(ConvertPath, ThemeChildImageName), true);
                        File.Copy(MainImagePath, Path.Combine(ConvertPath, ThemeMainImageName), true);
                        File.Copy(SmallShowImagePath, Path.Combine(ConvertPath, ThemeSmallShowImageName), true);

                        //增加主题配置文件(XML)
                        string[] TextPositions = { "50", "134", "50", "298" };
                        if (index >= 0 && index < ThemeTextPositions.Count())
                        {
                            TextPositions = ThemeTextPositions[index].Split(',');
                        }
                        string ThemeConfigFile = Path.Combine(ConvertPath, ThemeConfigFileName);
                        if (File.Exists(ThemeConfigFile))
                        {
                            File.Delete(ThemeConfigFile);
                        }
                        File.WriteAllText(ThemeConfigFile, string.Format(ThemeConfigXmlTemplate, t.name, TextPositions[0], TextPositions[1], TextPositions[2], TextPositions[3]), Encoding.UTF8);
                    }
                }
            }
            // Deletes every file lying directly in the root folder, including the source images
            // and ThemeNameConfig.xml. Subfolders are left alone, and later runs find nothing to
            // convert.
            string[] files = Directory.GetFiles(ThemesRootPath);
            foreach (string f in files) //清理文件
            {
                if (File.Exists(f))
                {
                    File.Delete(f);
                }
            }
        }


        /// <summary>
        /// 读取果主题名字配置
        /// </summary>
        private List<ThemesNameClass> ReadThemeNameConfig()
        {
            // Reads each Name element's attributes by position: the first is the id, the second
            // the index and the third the name. If anything throws, including a Name with fewer
            // than three attributes, the entries read so far are returned.
            List<ThemesNameClass> ThemeNameList = new List<ThemesNameClass>();
            string path = Path.Combine(ThemesRootPath, "ThemeNameConfig.xml");
            if (File.Exists(path))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(path);
                    XmlNodeList list = doc.GetElementsByTagName("Name");
                    for (int i = 0; i < list.Count; i++)
                    {
                        ThemeNameList.Add(new ThemesNameClass() { id = list[i].Attributes[0].Value, index = list[i].Attributes[1].Value, name = list[i].Attributes[2].Value });
                    }
                }
                catch (Exception)//出现异常了就不使用此功能
                {
                    return ThemeNameList;
                }
            }
            return ThemeNameList;
        }

        /// <summary>
        /// 初始化默认的主题
        /// </summary>
        private void InitDefaultThemesData()
        {
            // Rebuilds BigSource from the GUID-named folders in the default theme path. The white
            // theme goes first, the others follow in directory order, and the non-selectable
            // placeholder is appended at the end before binding.
            BigSource.Clear();
            if (Directory.Exists(ThemesDefaultPath))
            {
                string[] defaultThemesPath = Directory.GetDirectories(ThemesDefaultPath);
                for (int i = 0; i < defaultThemesPath.Length; i++)
                {
                    Guid outGuid = Guid.Empty;
                    string themeId = Path.GetFileName(defaultThemesPath[i]);
                    if (Guid.TryParse(themeId, out outGuid))
                    {
                        string ConfigPath = defaultThemesPath[i];
                        ThemesModel tm = new ThemesModel();
                        tm.ThemeId = themeId;
                        tm.ShowName = GetThemeName(Path.Combine(ConfigPath, ThemeConfigFileName));
                        tm.ShowImage = Path.Combine(ConfigPath, ThemeBigShowImageName);
                        tm.IsDownloaded = true;
                        tm.IsOnlineThemeLoaded = true;
                        if (themeId == WhiteThemeId)
                        {
                            // The white theme is inserted at position 0 so it leads the list
                            // regardless of directory order.
                            BigSource.Insert(0, tm);
                        }
                        else
                        {
                            BigSource.Add(tm);
                        }
                    }
                }
            }
            // The placeholder has IsNormalItem false. ListTheme_OnSelectionChanged refuses to
            // select it, and ChangeLoadTip stores the loading state on it.
            BigSource.Add(new ThemesModel() { IsNormalItem = false, IsDownloaded = true, IsOnlineThemeLoaded = true });
            listTheme.ItemsSource = BigSource;
        }

        /// <summary>
        /// 读取主题配置
        /// </summary>
        /// <param name="configPath"></param>
        /// <returns></returns>
        private string GetThemeName(string configPath)
        {
            // Returns the value of the first attribute of the first Theme element, which is
            // ThemeName in files written from ThemeConfigXmlTemplate. It returns an empty string
            // when the file is missing, unreadable or has no such element.
            string showName = "";
            if (File.Exists(configPath))
            {
                try
                {

                    XmlDocument doc = new XmlDocument();
                    doc.Load(configPath);
                    XmlNodeList list = doc.GetElementsByTagName("Theme");
                    if (list != null && list.Count > 0)
                    {
                        if (list[0].Attributes.Count > 0)
                        {
                            showName = list[0].Attributes[0].Value;
                        }
                    }
                }
                catch (Exception)
                {//出现异常了就不使用此功能
                    return showName;
                }
            }
            return showName;
        }


        /// <summary>
        /// 判断某一个主题是否已经下载过，根据是否存在BigShow.png、Child.png、Main.png、SmallShow.png、config.xml
        /// </summary>
        /// <param name="themePath"></param>
        private bool CheckThemeIsDownloaded(string themePath)
        {
            // Requires all five files. A folder holding only the images, for example after an
            // extraction that wrote no config, is not treated as downloaded.
            bool result = false;
            string BigShowPath = Path.Combine(themePath, ThemeBigShowImageName);
            string MainPath = Path.Combine(themePath, ThemeMainImageName);
            string ChildPath = Path.Combine(themePath, ThemeChildImageName);
            string SmallShowPath = Path.Combine(themePath, ThemeSmallShowImageName);
            string ConfigPath = Path.Combine(themePath, ThemeConfigFileName);
            if (File.Exists(BigShowPath) &&
                File.Exists(MainPath) &&
                File.Exists(ChildPath) &&
                File.Exists(SmallShowPath) &&
                File.Exists(ConfigPath))
            {
                result = true;
            }

            return result;
        }
        #endregion
        #endregion
        void tvChapterLevel_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            MessageQueueManage.MessageQueue("TBBK-PC037");
            // Applies the same title rule as the constructor to the newly selected chapter:
            // illegal characters become underscores, the name is cut to 58 characters and the
            // suffix is added. It returns early when no tree item or no chapter is selected.
            TreeViewItem selectedItem = chapterUserControl.tvChapterLevel.SelectedItem as TreeViewItem;
            if (selectedItem == null)
            {
                return;
            }
            TeachingChapter chapter = selectedItem.DataContext as TeachingChapter;
            if (chapter != null)
            {
                MyCoursewareViewListModel model = DataContext as MyCoursewareViewListModel;
                if (model != null)
                {
                    model.AddChapter = chapter;
                    string title = chapter.ObjectName;
                    System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"[/\\"":*?<>|]");
                    title = regex.Replace(title, "_");
                    if (title.Length > 58)
                    {
                        title = title.Remove(58, title.Length - 58);
                    }
                    model.CoursewareTitle = txttitle.Text = title + "-课件";
                }
            }
        }

        private void txttitle_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Clears the hint and resets the text colour on any edit. The text is then cleaned
                // and copied into the view model.
                TextBox tb = sender as TextBox;
                if (tb != null)
                {
                    tb.Foreground = new SolidColorBrush(Colors.Black);
                    TipnameBlock.Visibility = Visibility.Hidden;
                    TextChange[] changeAry = new TextChange[e.Changes.Count];
                    e.Changes.CopyTo(changeAry, 0);
                    System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"[/\\"":*?<>|]");
                    bool isIllegle = false;
                    // If the text now contains an illegal character, the text added by the first
                    // change is removed at its offset and the caret is placed there. Pasting "a:b"
                    // at offset 5 removes all three characters, not just the colon.
                    if (regex.IsMatch(tb.Text))
                    {
                        isIllegle = true;
                    }

                    if (isIllegle)
                    {
                        tb.Text = tb.Text.Remove(changeAry[0].Offset, changeAry[0].AddedLength);
                        tb.Select(changeAry[0].Offset, 0);
                    }
                    // Longer titles are cut back to 60 characters.
                    if (tb.Text.Length > 60)
                    {
                        tb.Text = tb.Text.Remove(60, tb.Text.Length - 60);
                    }

                    MyCoursewareViewListModel model = this.DataContext as MyCoursewareViewListModel;
                    if (model != null)
                    {
                        model.CoursewareTitle = tb.Text;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }

        /// <summary>
        /// Closing fires the Closed event, which runs RealClose(false) to detach from the view
        /// model.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ListTheme_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The view model's theme id is updated before the placeholder check. The placeholder
            // id is assigned briefly and then replaced when the selection reverts below.
            MyCoursewareViewListModel model = this.DataContext as MyCoursewareViewListModel;
            if (themesListView == null)
            {
                themesListView = sender as ListView;
            }

            if (model != null && themesListView != null && themesListView.SelectedItem != null)
            {
                model.CoursewareThemeId = (themesListView.SelectedItem as ThemesModel).ThemeId;
            }

            if (themesListView == null || themesListView.SelectedItem == null)
            {
                return;
            }

            ThemesModel tmodel = themesListView.SelectedItem as ThemesModel;
            // Selecting the placeholder is undone by restoring the last real selection.
            if (!tmodel.IsNormalItem)
            {
                themesListView.SelectedIndex = oldSelectedIndex;
                return;
            }
            oldSelectedIndex = themesListView.SelectedIndex;
            MessageQueueManage.MessageQueue("TBBK-PC038");
            // Creation is allowed only for a downloaded theme. DownloadEndedDo enables the button
            // later if the download finishes while the theme is still selected.
            CreateBTN.IsEnabled = (themesListView.SelectedItem as ThemesModel).IsDownloaded;
            // Starts a download only once per theme: it must be listed, not already downloading
            // and not on disk. The press time is recorded so a following double-click can be
            // compared with it after the download.
            if (tmodel.IsOnlineThemeLoaded && (!tmodel.IsDownloading) && (!tmodel.IsDownloaded))
            {
                tmodel.ItemPressTime = DateTime.Now;
                tmodel.IsDownloading = true;
                DownloadThemes(tmodel);
            }
        }

        /// <summary>
        /// Double-clicking a ready theme creates the courseware at once. For a theme still
        /// downloading, the first double-click time is stored so DownloadEndedDo can create it on
        /// completion. A theme whose download failed is downloaded again.
        /// </summary>
        private void Control_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is ContentControl && (sender as ContentControl).Content is ThemesModel)
            {
                ThemesModel theme = (sender as ContentControl).Content as ThemesModel;
                if (!theme.IsNormalItem)
                {
                    return;
                }
                // Restarting a failed download sets both press and double-click times to now, so
                // the double-click after completion is measured from this moment.
                if (theme.IsDownloadError)
                {
                    theme.ItemPressTime = DateTime.Now;
                    theme.ItemDoubleClickTime = DateTime.Now;
                    theme.IsDownloading = true;
                    DownloadThemes(theme);
                }

                // Only the first double-click during a download is recorded. The flag is cleared
                // again when a download fails.
                if (!theme.IsGetDClickTime)
                {
                    theme.ItemDoubleClickTime = DateTime.Now;
                    theme.IsGetDClickTime = true;
                }


                // While the theme isn't available locally, the event is marked handled and
                // creation is left to DownloadEndedDo.
                if ((!theme.IsOnlineThemeLoaded) || theme.IsDownloading || (!theme.IsDownloaded))
                {
                    e.Handled = true;
                    return;
                }

            }
            // Reached for a ready theme, or when the sender is not a ContentControl holding a
            // ThemesModel.
            MessageQueueManage.MessageQueue("TBBK-PC039");
            MyCoursewareViewListModel model = this.DataContext as MyCoursewareViewListModel;
            if (model != null)
            {
                model.CreateCoursewareInstance();
                e.Handled = true;
            }
        }

        #region 加载主题
        /// <summary>
        /// The zip is saved as &lt;ThemeId&gt;.zip in the common folder when the theme has no
        /// subject, otherwise in the subject folder. downloader_StateChanged finds the model again
        /// by matching loader.Guid with ThemeId.
        /// </summary>
        private void DownloadThemes(ThemesModel themesModel)
        {
            ResourceLocation dURL = new ResourceLocation();
            dURL.URL = themesModel.ThemeDownloadUri;
            string basePath = string.IsNullOrEmpty(themesModel.SubjectId) ? ThemesCommonPath : ThemesBasePath;
            Downloader downloader = new Downloader(dURL, null, System.IO.Path.Combine(basePath, themesModel.ThemeId + ".zip"), 1, "-1", themesModel.ThemeId, 0);
            downloader.StateChanged += new EventHandler(downloader_StateChanged);
            themesModel.IsDownloadError = false;
            DownloadManager.Instance.Add(downloader, true, "-1", "");
        }

        /// <summary>
        /// Only the error and ended states are handled. An error marks the theme failed and
        /// re-enables double-click capture. It also removes the downloader, and later a
        /// double-click can start the download again.
        /// </summary>
        void downloader_StateChanged(object sender, EventArgs e)
        {
            if (sender is Downloader)
            {
                var loader = sender as Downloader;
                // The model is found by ThemeId in BigSource, so each theme needs a unique id in
                // the list.
                ThemesModel tm = BigSource.FirstOrDefault(x => x.ThemeId == loader.Guid);
                switch (loader.State)
                {
                    case DownloaderState.EndedWithError:
                        tm.IsDownloadError = true;
                        tm.IsDownloading = false;
                        tm.IsDownloaded = false;
                        tm.IsGetDClickTime = false; //是否获取了双击点击时间，为了行能双击
                        DownloadManager.Instance.RemoveDownload(loader);
                        break;
                    case DownloaderState.Ended:
                        DownloadEndedDo(loader, tm);
                        break;
                }
            }
        }

        /// <summary>
        /// 主题下载完这处理下载后的解压、用户操作等
        /// </summary>
        private void DownloadEndedDo(Downloader loader, ThemesModel tm)
        {
            // Extraction, config writing and thumbnail loading run before the dispatcher call.
            // Only the model updates, UI changes and zip deletion are posted to the UI thread.
            string themePath = string.IsNullOrEmpty(tm.SubjectId) ? Path.Combine(ThemesCommonPath, tm.ThemeId) : Path.Combine(ThemesBasePath, tm.ThemeId);
            string targetIndex = UnZipThemes(loader.LocalFile, themePath);
            tm.ThemeIndex = targetIndex;
            string ConfigPath = Path.Combine(themePath, ThemeConfigFileName);
            int index = 0;
            // Writes config.xml only when the returned index is numeric and no config came with
            // the zip. For example, "12" uses ThemeTextPositions[12], while "-1" parses but fails
            // the range check and uses the default positions.
            if (int.TryParse(targetIndex, out index))
            {
                //生成一个 config.xml(XML)
                string[] TextPositions = { "50", "134", "50", "298" };
                if (index >= 0 && index < ThemeTextPositions.Count())
                {
                    TextPositions = ThemeTextPositions[index].Split(',');
                }
                if (!File.Exists(ConfigPath))
                {
                    File.WriteAllText(ConfigPath, string.Format(ThemeConfigXmlTemplate, tm.ShowName, TextPositions[0], TextPositions[1], TextPositions[2], TextPositions[3]), Encoding.UTF8);
                }
            }

            // Success needs a non-null index and all five files. An exception during extraction
            // returns null, so it always counts as failure.
            bool extracted = targetIndex != null && CheckThemeIsDownloaded(themePath);
            tm.ShowImage = Path.Combine(themePath, ThemeBigShowImageName);

            BitmapImage image = CreateThemesLocalThumbnail(tm);
            Dispatcher.BeginInvoke(new Action(() =>
            {
                tm.IsDownloaded = extracted;
                tm.IsDownloadError = !extracted;
                if (!extracted)
                {
                    tm.IsGetDClickTime = false;
                }
                tm.ShowBitmapImage = image;
                tm.ShowTip = Visibility.Collapsed;
                tm.IsDownloading = false;
                DownloadManager.Instance.RemoveDownload(loader);
                // The zip is deleted whether or not extraction succeeded. A retry therefore
                // downloads it again.
                if (File.Exists(loader.LocalFile))
                {
                    File.Delete(loader.LocalFile);
                }

                //如果用户在下载期间还未取消选择，自动切换该模板
                if (themesListView != null && themesListView.SelectedItem != null && themesListView.SelectedItem is ThemesModel)
                {
                    // Acts only if this theme is still the selected one. It then selects the theme
                    // in the view model and enables or disables the create button.
                    if ((themesListView.SelectedItem as ThemesModel).ThemeId == loader.Guid)
                    {
                        (this.DataContext as MyCoursewareViewListModel).CoursewareThemeId = tm.ThemeId;
                        CreateBTN.IsEnabled = tm.IsDownloaded; //启动该主题的创建按钮
                        //查看是否转发双击事件
                        if (tm.IsDownloaded && tm.ItemDoubleClickTime > tm.ItemPressTime && (tm.ItemDoubleClickTime - tm.ItemPressTime < TimeSpan.FromMilliseconds(200)))
                        {
                            MessageQueueManage.MessageQueue("TBBK-PC039");
                            MyCoursewareViewListModel model = this.DataContext as MyCoursewareViewListModel;
                            if (model != null)
                            {
                                model.CreateCoursewareInstance();
                            }
                        }
                    }
                }
            }));
        }
        #endregion

        /// <summary>
        /// Copies the current box text into the view model's title on each change reported through
        /// this handler.
        /// </summary>
        private void Txttitle_OnTextChanged(object sender, TextChangeEventArgs e)
        {
            MessageQueueManage.MessageQueue("TBBK-PC036");
            MyCoursewareViewListModel model = this.DataContext as MyCoursewareViewListModel;
            if (model != null)
            {
                model.CoursewareTitle = txttitle.Text;
            }
        }

    }
}
