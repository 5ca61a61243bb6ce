/*
 * Handles a web-page launch that arrives while the client is already running. The constructor
 * copies the WebParam fields into App's static properties and stops early when ReturnToMainWindow
 * finds lesson preparation or the courseware editor already busy. Otherwise it resolves the user
 * through one of three lookups: the country-edition service, a configured third-party OAuth
 * partner, or the web login service. If that user id differs from the signed-in App.User it offers
 * a user switch. Otherwise SetChapterPoint picks a chapter and StartUpTeacherAssistant brings
 * MainWindow forward and opens the module named by StartType. Most exit paths, success or failure,
 * call KillWebStartLeading to end the separate TeacherAssistant.WebStart process.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TeacherAssistant.Controls;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using TeacherAssistant.Modules.Beike;
using TeacherAssistant.Modules.Classroom;
using TeacherAssistant.Modules.Login;
//using TeacherAssistant.Modules.PreLearning;
using TeacherAssistant.OpenAuth;
using TeacherAssistant.Services;
using Quanevel.Common.Business;
using Quanevel.Common.Controls;
using Quanevel.Common.Controls.Windows;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;

namespace TeacherAssistant.Modules.WebStart
{
    public class ReActivedExcuteProgram
    {
        /// <summary>
        /// 最小化
        /// </summary>
        private const int SW_SHOWMINIMIZED = 2;

        /// <summary>
        /// Backing field for the webParam property; the constructor sets it before any other method
        /// reads BookId, SectionId, UsessionId or StartType from it.
        /// </summary>
        private WebParam _WebParam;

        #region 外部接口

        /// <summary>
        /// Win32 ShowWindow, used with SW_SHOWMINIMIZED to minimise MainWindow and with 0 (hide) in
        /// HideWindow.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int cmdShow);
        #endregion

        #region 构造函数


        /// <summary>
        /// 已存在客户端Web启动
        /// </summary>
        /// <param name="param"></param>
        public ReActivedExcuteProgram(WebParam param)
        {
            // The launch values must reach the App statics before ReturnToMainWindow runs, because
            // that check reads App.StartType rather than the parameter.
            Logger.Log.Info("开始激活已有客户端");
            webParam = param;
            App.UsessionId = param.UsessionId;
            App.PlatformCode = param.PlatformCode;
            App.SectionId = param.SectionId;
            App.BookId = param.BookId;
            App.StartType = param.StartType;
            App.Uid = param.Uid;
            App.AccessToken = param.AccessToken;

            // A true result means the launch has already been handled or abandoned, and the
            // launcher process has already been killed.
            if (ReturnToMainWindow())
            {
                return;
            }

            var userInfo = default(WebUser);
            var nationUser = default(User);
            // Country edition is chosen only by a marker file named CountryEdition in the same
            // folder as the running assembly; its contents are not read.
            var isCountryEdition = File.Exists(Path.Combine(
                Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "CountryEdition"));
            //存储启动时是否为第三方登录
            UserManager.Instance.IsThirdPartLogin = !string.IsNullOrEmpty(App.Uid) && !string.IsNullOrEmpty(App.AccessToken);
            try
            {
                // With no cached chapters and no CloseAction there is nothing to hand the launch
                // over to, so the launcher is killed and nothing opens. If the cache exists but
                // ChapterDict is empty while CloseAction is set, this test lets execution fall
                // through.
                if (UserManager.Instance.UserCacheData == null || UserManager.Instance.UserCacheData.ChapterDict == null || UserManager.Instance.UserCacheData.ChapterDict.Count <= 0)
                {
                    //缓存目录为空 || Action为空
                    if (UserManager.Instance.CloseAction == null)
                    {
                        KillWebStartLeading(); return;
                    }
                }
                //如果第二次使用网页客户端启动
                if (UserManager.Instance.UserCacheData == null && UserManager.Instance.CloseAction != null)
                {
                    UserManager.Instance.CloseAction();
                    new ProgramArgStart();
                    return;
                }
                //国家版登录
                if (isCountryEdition)
                {
                    nationUser = GetNationUserInfo();
                    // GetNationUserInfo has already logged, shown a message and killed the
                    // launcher on failure, so a bare return is enough here.
                    if (nationUser == null) return;
                }
                else if (UserManager.Instance.IsThirdPartLogin)//第三方登录
                {
                    ThirdPartnerConfig config = ConfigurationManager.GetSection("ThirdPartnerConfig") as ThirdPartnerConfig;
                    if (config != null)
                    {
                        // Only the first partner whose PlatFormCode equals App.PlatformCode is
                        // used; any later duplicates are ignored because of the break.
                        foreach (ThirdPartnerElement pf in config.Partners)
                        {
                            if (pf.PlatFormCode == App.PlatformCode)
                            {
                                UserManager.Instance.OAuthClient = new TYOpenAuthClient(pf.AppId, pf.AppKey, pf.AppUrl, "http://www.fenvera.cn", App.AccessToken, App.Uid);
                                UserManager.Instance.OAuthClient.PlatFormCode = App.PlatformCode;
                                break;
                            }
                        }
                    }
                    // OAuthClient is checked on the singleton, so a client left over from an
                    // earlier launch also satisfies this test when no partner matches now.
                    if (UserManager.Instance.OAuthClient != null)
                    {
                        nationUser = UserManager.Instance.ThirdPartLogin(UserManager.Instance.OAuthClient);
                    }
                    else
                    {
                        Quanevel.Common.Controls.Msg.ShowInfo("启动失败：未配置该平台数据 : " + App.PlatformCode);
                        KillWebStartLeading(); return;
                    }
                }
                else//正常网页服务使用登录
                {
                    userInfo = GetUserInfo();
                    // As with the country path, GetUserInfo has already reported the failure
                    // before returning null.
                    if (userInfo == null) return;
                }
                // Queues the behaviour-tracking message code DL-PC011, which runs only after one
                // of the three logins has completed.
                MessageQueueManage.MessageQueue("DL-PC011");

                var selfUserId = string.Empty;
                if (App.User != null) selfUserId = App.User.UserId;

                var urlUserId = string.Empty;
                // Only one of nationUser and userInfo is set on any path, but if both held an id
                // the web-login userInfo would win, because its assignment comes second.
                if (nationUser != null && !string.IsNullOrWhiteSpace(nationUser.UserId)) urlUserId = nationUser.UserId;
                if (userInfo != null && !string.IsNullOrWhiteSpace(userInfo.UserId)) urlUserId = userInfo.UserId;

                // Comparing against the signed-in user prevents a web link from one account
                // opening content inside another account's session. Empty strings stand in for
                // missing ids, so two missing ids also count as equal.
                if (urlUserId != selfUserId)
                {
                    var name = string.Empty;
                    if (nationUser != null && !string.IsNullOrWhiteSpace(nationUser.UserName)) name = nationUser.UserName;
                    if (userInfo != null && !string.IsNullOrWhiteSpace(userInfo.UserName)) name = userInfo.UserName;

                    // On a mismatch the user is only offered a switch through ChangerUserWindow;
                    // no module is opened.
                    new ChangerUserWindow(name).Show();
                    KillWebStartLeading();
                    return;
                }
                else
                {
                    // From here on the signed-in App.User is used for chapter lookup and module
                    // start-up, whichever login path was taken.
                    nationUser = App.User;
                }

                if (!string.IsNullOrWhiteSpace(webParam.StartType))
                {
                    // Start type 3 (my resources) needs no chapter, so it gets an empty
                    // TeachingChapter instead of going through SetChapterPoint.
                    if (webParam.StartType != "3")//启动不为我的资源
                    {
                        TeachingChapter chapter = SetChapterPoint(nationUser);
                        // SetChapterPoint returns null when the book cannot be loaded or contains
                        // no chapters.
                        if (chapter == null)
                        {
                            Quanevel.Common.Controls.Msg.ShowPrompt("获取章节信息异常！", PromptEnum.Error);
                            KillWebStartLeading(); return;
                        }
                        StartUpTeacherAssistant(chapter, nationUser, webParam.StartType);
                    }
                    else
                    {
                        StartUpTeacherAssistant(new TeachingChapter(), nationUser, webParam.StartType);
                    }
                }
                else
                {
                    Quanevel.Common.Controls.Msg.ShowPrompt("启动失败，请稍后再试", PromptEnum.Error);
                    KillWebStartLeading(); return;
                }

            }
            catch (Exception ex)
            {
                if (nationUser != null)
                {
                    // The session id is masked as *** so it does not reach the log; the user
                    // fields are logged only if the user was resolved before the exception.
                    string arg = string.Format("UserId={0},RealName={1},UserType={2},UserName={3},SchoolId={4},SchoolName={5},USessionId={6},PlatformCode={7}",
                        nationUser.UserId, nationUser.RealName, nationUser.UserType, nationUser.UserName, nationUser.SchoolId, nationUser.SchoolName, "***",
                    nationUser.PlatformCode);
                    Logger.Log.Error("启动失败：" + ex.Message + "------参数解析异常：" + arg);
                }
                KillWebStartLeading();
                Quanevel.Common.Controls.Msg.ShowInfo("启动失败,请稍后再试！");
                return;
            }
        }
        #endregion
        /// <summary>
        /// Records the handle through ProcessHelper before hiding, with ShowWindow command 0
        /// (hide), presumably so it can be shown again by handle later.
        /// </summary>
        protected void HideWindow(Window win)
        {
            ProcessHelper.SaveWindowHandle(win);
            ShowWindow(new WindowInteropHelper(win).Handle, 0);
        }
        /// <summary>
        /// 如果已存在客户端则检查状态并回复主界面
        /// </summary>
        private bool ReturnToMainWindow()
        {
            // The checks below run only for start type 1 (lesson preparation); any other start
            // type returns false at once.
            try
            {
                //检查备课环境
                if (App.StartType == "1")//备课状态下
                {
                    //检查是否打开了新增备课界面
                    var wins = TWindow.AllOpenedWindow;
                    if (wins != null)
                    {
                        foreach (var win in wins)
                        {
                            // Exact type comparison, so a subclass of MainWindow would not be
                            // matched.
                            if (win.GetType() == typeof(MainWindow))
                            {
                                // An AddBeiKeView already in the shell means a preparation dialog
                                // is in progress, so the new launch is dropped rather than opening
                                // a second one.
                                if ((win as MainWindow).shellContent.Content is AddBeiKeView)
                                {
                                    Logger.Log.Info("已经存在AddBeiKeView界面");
                                    KillWebStartLeading(); return true;
                                }
                            }
                        }
                    }
                    //检查课件编辑器状态
                    if (PluginsBusiness.IsOpenCoursewareEditor())
                    {
                        Logger.Log.Info("已经打开了课件编辑器");
                        var windows = System.Windows.Application.Current.Windows;
                        foreach (var window in windows)
                        {
                            // The editor window is matched by its full type name as a string, so
                            // renaming or moving that type silently disables this restore.
                            if (window.GetType().FullName== "TeacherAssistant.CoursewareEditor.EditorWindow")
                            {
                                var win = window as Window;
                                if (win != null && win.WindowState == WindowState.Minimized)
                                    win.WindowState = WindowState.Normal;
                            }
                        }
                        // Returns true even when no editor window was found to restore, because
                        // IsOpenCoursewareEditor alone decides the outcome.
                        KillWebStartLeading(); return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
                // An error during the check is treated like a busy state: the launch is abandoned
                // instead of risking a second editor or dialog.
                KillWebStartLeading(); return true;
            }
            return false;
        }
        /// <summary>
        /// Web用户信息
        /// </summary>
        /// <returns></returns>
        public WebUser GetUserInfo()
        {
            // Network failures and response-parsing failures go through two separate try blocks,
            // so each shows its own message. Every failure path returns null after killing the
            // launcher.
            var postJObject = default(JsonResultAgent);
            var userInfo = default(WebUser);
            var url = string.Empty;
            var postJsonData = string.Empty;
            try
            {
                // The request body is JSON holding the session id and platform code taken from the
                // web parameters.
                JObject para = new JObject(new JProperty("usessionid", webParam.UsessionId),
                                      new JProperty("platformCode", webParam.PlatformCode));
                postJsonData = para.ToString();
                url = AppConfig.WebLoginUrl;
                // Posts to AppConfig.WebLoginUrl with 10000 as the timeout argument, a third of
                // the 30000 used by the country lookup.
                postJObject = HttpHelperEx.HttpPost(AppConfig.WebLoginUrl, postJsonData, 10000, "application/json;charset=utf-8");
            }
            catch (Exception ex)
            {
                Logger.Log.Error("网络错误:" + ex.Message);
                KillWebStartLeading();
                Quanevel.Common.Controls.Msg.ShowInfo("网络错误!");
                return null;
            }
            try
            {
                // Any result other than the string 000000 counts as a failed check. A response
                // with no result field throws on ToString and is handled by the catch below.
                if (!"000000".Equals(postJObject.JObject.GetValue("result").ToString()))
                {
                    KillWebStartLeading();
                    Logger.Log.Error("接口获取数据失败：" + url + "\r" + postJObject.JsonString);
                    Quanevel.Common.Controls.Msg.ShowInfo("验证失败");
                    return null;
                }
                var jobj = (JObject)postJObject.JObject.GetValue("userInfo");
                var pjobj = (JObject)postJObject.JObject.GetValue("platformData");
                userInfo = postJObject.JObject.GetValue("userInfo").ToObject<WebUser>();
                // The platform data comes from the separate platformData node and is attached to
                // the user object; if that node is missing the call throws into the catch.
                userInfo.PlatformData = postJObject.JObject.GetValue("platformData").ToObject<PlantForm>();
                // All seven fields must be non-empty. Convert.ToString turns a null non-string
                // field into an empty string, so null and empty are rejected alike.
                if (string.IsNullOrEmpty(userInfo.UserId) || string.IsNullOrEmpty(Convert.ToString(userInfo.RealName)) ||
                    string.IsNullOrEmpty(Convert.ToString(userInfo.UserType)) || string.IsNullOrEmpty(userInfo.UserName) ||
                    string.IsNullOrEmpty(Convert.ToString(userInfo.SchoolId)) || string.IsNullOrEmpty(Convert.ToString(userInfo.SchoolName)) || string.IsNullOrEmpty(Convert.ToString(userInfo.PlatformCode)))
                {
                    string arg = string.Format("UserId={0},RealName={1},UserType={2},UserName={3},SchoolId={4},SchoolName={5},USessionId={6},PlatformCode={7}",
                        userInfo.UserId, userInfo.RealName, userInfo.UserType, userInfo.UserName, userInfo.SchoolId, userInfo.SchoolName, "***",
                    userInfo.PlatformCode);
                    Logger.Log.Error("启动失败：获取用户信息不全：" + arg);
                    KillWebStartLeading();
                    Quanevel.Common.Controls.Msg.ShowInfo("启动失败：获取用户信息不全");
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (userInfo != null)
                {
                    string arg = string.Format("UserId={0},RealName={1},UserType={2},UserName={3},SchoolId={4},SchoolName={5},USessionId={6},PlatformCode={7}",
                            userInfo.UserId, userInfo.RealName, userInfo.UserType, userInfo.UserName, userInfo.SchoolId, userInfo.SchoolName, "***",
                        userInfo.PlatformCode);
                    Logger.Log.Error("启动失败：" + ex.Message + "------参数解析异常：" + arg);
                }
                KillWebStartLeading();
                Quanevel.Common.Controls.Msg.ShowInfo("启动失败，请稍后再试！");
                return null;
            }

            return userInfo;
        }
        /// <summary>
        /// 国家版用户信息
        /// </summary>
        /// <returns></returns>
        public User GetNationUserInfo()
        {
            // Same two-stage shape as GetUserInfo, but the country service is queried by GET with
            // the session id appended to the URL.
            var postJObject = default(JsonResultAgent);
            var userInfo = default(User);
            var postJsonData = string.Empty;
            var url = string.Empty;
            try
            {
                JObject para = new JObject(new JProperty("usessionid", App.UsessionId),
                                      new JProperty("platformCode", App.PlatformCode));
                postJsonData = para.ToString();
                // The URL is CountryBaseUrl plus WebLoginNationUrl from appSettings, followed by
                // the raw session id; the JSON built above is not sent.
                url = System.Configuration.ConfigurationManager.AppSettings["CountryBaseUrl"] + System.Configuration.ConfigurationManager.AppSettings["WebLoginNationUrl"] + webParam.UsessionId;
                postJObject = HttpHelperEx.HttpGet(url, 30000, "");
            }
            catch (Exception ex)
            {
                Logger.Log.Error("网络错误:" + ex.Message);
                KillWebStartLeading();
                Quanevel.Common.Controls.Msg.ShowInfo("网络发生错误!");
                return null;
            }
            try
            {
                if (!"000000".Equals(postJObject.JObject.GetValue("result").ToString()))
                {
                    KillWebStartLeading();
                    Logger.Log.Error("接口获取数据失败：" + postJObject.JsonString);
                    Quanevel.Common.Controls.Msg.ShowInfo("验证失败");

                    return null;
                }
                // This service uses the lowercase key userinfo, unlike the userInfo key read by
                // GetUserInfo.
                userInfo = postJObject.JObject.GetValue("userinfo").ToObject<User>();
                // Country-edition users get fixed platform data with code 000000 and the country
                // base URL. This also makes the PlatformCode check below always pass.
                userInfo.PlatformData = new PlantForm { LoginPlantFormCode = "000000", PlantFormUrl = ConfigurationManager.AppSettings["CountryBaseUrl"] };
                userInfo.PlatformCode = "000000";
                var workSpaceUrl = ConfigurationManager.AppSettings["WorkspaceUrl"];
                var para = string.Format("&auth_key=YOUR_AUTH_KEY&uid={0}&usid=", userInfo.UserId);
                // The workspace link is the configured WorkspaceUrl with a query that carries this
                // user's id appended.
                userInfo.WorkspaceUrl = workSpaceUrl + para;
                if (string.IsNullOrEmpty(userInfo.UserId) || string.IsNullOrEmpty(Convert.ToString(userInfo.RealName)) ||
                    string.IsNullOrEmpty(Convert.ToString(userInfo.UserType)) || string.IsNullOrEmpty(userInfo.UserName) ||
                    string.IsNullOrEmpty(Convert.ToString(userInfo.SchoolId)) || string.IsNullOrEmpty(Convert.ToString(userInfo.SchoolName)) || string.IsNullOrEmpty(Convert.ToString(userInfo.PlatformCode)))
                {
                    string arg = string.Format("UserId={0},RealName={1},UserType={2},UserName={3},SchoolId={4},SchoolName={5},USessionId={6},PlatformCode={7}",
                        userInfo.UserId, userInfo.RealName, userInfo.UserType, userInfo.UserName, userInfo.SchoolId, userInfo.SchoolName, "***",
                    userInfo.PlatformCode);
                    Logger.Log.Error("启动失败：获取用户信息不全：" + arg);
                    KillWebStartLeading();
                    Quanevel.Common.Controls.Msg.ShowInfo("启动失败：获取用户信息不全");
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (userInfo != null)
                {
                    string arg = string.Format("UserId={0},RealName={1},UserType={2},UserName={3},SchoolId={4},SchoolName={5},USessionId={6},PlatformCode={7}",
                           userInfo.UserId, userInfo.RealName, userInfo.UserType, userInfo.UserName, userInfo.SchoolId, userInfo.SchoolName, "***",
                       userInfo.PlatformCode);
                    Logger.Log.Error("启动失败：" + ex.Message + "------参数解析异常：" + arg);
                }
                KillWebStartLeading();
                Quanevel.Common.Controls.Msg.ShowInfo("启动失败，请稍后再试！");
                return null;
            }
            return userInfo;
        }



        /// <summary>
        /// 定位章节
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public TeachingChapter SetChapterPoint(User user)
        {
            // SectionId selects the chapter and BookId the root (book) entry in the chapter
            // dictionary.
            var chapterId = webParam.SectionId;

            string rootId = webParam.BookId;

            var chapter = default(TeachingChapter);
            var chapters = new List<TeachingChapter>();
            try
            {
                // When the book is not cached yet, the whole chapter dictionary is reloaded for
                // the user, and the book is announced to the rest of the app.
                if (!UserManager.Instance.UserCacheData.ChapterDict.ContainsKey(rootId))
                {
                    UserManager.Instance.UserCacheData.ChapterDict = UserManager.Instance.GetAllTeachingChapter(user);
                    // Throws KeyNotFoundException if the reloaded dictionary still lacks the book;
                    // the catch then leaves chapters empty and the method returns null.
                    var rootChapter = UserManager.Instance.UserCacheData.ChapterDict[rootId];
                    var book = new TeacherAssistant.Models.AssociateBook.Book {
                    GradeId = string.Empty,
                    SubjectId = rootChapter.SubjectId,
                    SubjectName = rootChapter.SubjectName,
                    EditionId = rootChapter.EditionId,
                    EditionName = rootChapter.EditionName,
                    FolderId = rootChapter.TextbookId,
                    FolderName = rootChapter.TextbookName,
                    VolumeId = rootChapter.VolumeId,
                    VolumeName = rootChapter.VolumeName,
                    Id = rootChapter.BookId
                };
                    // Publishing AssociateBookAddEvent lets listeners register the book that the
                    // browser opened; the shell is then restored so the user sees it.
                    App.GetEvent<AssociateBookAddEvent>().Publish(book);
                    App.Shell.Restore();
                    Logger.Log.Debug("从浏览器新增书籍：" + book.FolderName);
                }
                chapters = new List<TeachingChapter>(UserManager.Instance.GetTeachingChapterByRootId(rootId));
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }

            // Falls back to the book's first chapter when SectionId matches none. For example, a
            // book with chapters a and b and a SectionId of x gives a; an empty book gives null.
            chapter = chapters.FirstOrDefault(r => r.ChapterId == chapterId);

            if (chapter == null)
                chapter = chapters.FirstOrDefault();

            return chapter;
        }
        /// <summary>
        /// 启动教学助手
        /// </summary>
        /// <param name="selectedChapter"></param>
        /// <param name="user"></param>
        /// <param name="StartType"></param>
        public void StartUpTeacherAssistant(TeachingChapter selectedChapter, User user, string StartType)
        {
            // Checked again here because this public method can also be called directly, not only
            // from the constructor.
            if (ReturnToMainWindow()) return;

            // Start types other than 3 store the book and chapter as the last selection, so the
            // selector reopens on them.
            if (App.StartType != "3")//启动不为我的资源
            {
                //保存选中章节
                CustomConfiguration.LastTextBookId = webParam.BookId;
                TeachingSelectorControl.LastSelectedChapter = selectedChapter;
                CustomConfiguration.LastChapterId = selectedChapter.ChapterId;
            }
            // Assumes the application's MainWindow is a MainWindow instance; any other type gives
            // null and the Show call throws.
            var mainWindow = App.Current.MainWindow as MainWindow;
            mainWindow.Show();
            // Stray dialogs are closed before a module is selected, so the new view is not hidden
            // behind them.
            CloseToMainWindow();
            //启动教学助手后，自动选择模块和章节
            Logger.Log.Info("默认选择初始界面类型为：" + StartType + "  textbookid为：" + webParam.BookId + " 章节id为：" + selectedChapter.ChapterId);
            switch (StartType)
            {
                #region 导学
                case "0":
                    {
                        try
                        {
                            //最小化备课和课堂，这里其不影响主窗口的最小化操作
                            ShowWindow(new WindowInteropHelper(mainWindow).Handle, SW_SHOWMINIMIZED);
                            App.Shell.CloseShellWindow();
                            Logger.Log.Debug("进行选中已存在客户端的导学模块");
                            var listVm =
                                (mainWindow.Select(ShellViewEnum.PreLearing, 0).DataContext as Modules.PreLearning.MyListViewModel);
                            // DoEvents lets the newly selected view build its visual tree so
                            // SelectedChapter can find the TeachingSelectorControl.
                            WpfApplication.DoEvents();
                            SelectedChapter(mainWindow);
                            // The pre-learning view is opened after a one-second wait on a
                            // background thread, then marshalled back to the UI dispatcher; the
                            // launcher is killed only after that view has been shown.
                            Task.Factory.StartNew(() =>
                            {
                                Thread.Sleep(1000);
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    listVm.ShowWeikeLearningView(selectedChapter);
                                    KillWebStartLeading();
                                }));
                            });
                        }
                        catch (Exception ex)
                        {
                            KillWebStartLeading();
                            Logger.Log.Error(ex);
                            return;
                        }
                    }
                    break;
                #endregion
                #region 备课
                case "1":
                    {
                        try
                        {
                            // Rechecked inside this case as well, just before a new AddBeiKeView
                            // is opened.
                            if (ReturnToMainWindow()) return;
                            Logger.Log.Debug("进行选中已存在客户端的备课模块");
                            mainWindow.Select(ShellViewEnum.Beike, 0);
                            WpfApplication.DoEvents();
                            SelectedChapter(mainWindow);
                            // The dialog is given every chapter of the chapter's own textbook,
                            // with the selected chapter preset.
                            var chapters =
                            UserManager.Instance.GetTeachingChapterByRootId(selectedChapter.TextbookId).
                                ToList();
                            AddBeiKeView beikeWindow = new AddBeiKeView(chapters, selectedChapter);
                            // ShowDialog blocks until the dialog closes, so the launcher process
                            // stays alive for as long as the dialog is open.
                            beikeWindow.ShowDialog();
                            KillWebStartLeading();
                        }
                        catch (Exception ex)
                        {

                            Logger.Log.Error(ex);
                            KillWebStartLeading();
                        }
                    }
                    break;
                #endregion
                #region 互动课堂
                case "2":
                    {
                        try
                        {
                            Logger.Log.Debug("进行选中已存在客户端的互动课堂模块");
                            mainWindow.Select(ShellViewEnum.Classroom, 0);
                            WpfApplication.DoEvents();
                            SelectedChapter(mainWindow);
                            // Starts a new pre-learning session in the classroom module for the
                            // selected chapter, passing null and false for the remaining options.
                            MyClassroomViewListModel.StartNewPreLearning(selectedChapter, null, false, false);
                        }
                        catch (Exception ex)
                        {
                            KillWebStartLeading();
                            Logger.Log.Error(ex);
                        }
                    }
                    break;
                #endregion
                #region 我的资源
                case "3":
                    {
                        try
                        {
                            Logger.Log.Debug("进行选中我的资源模块");
                            App.Shell.CloseShellWindow();
                            mainWindow.Select(ShellViewEnum.MyResource, 0);
                            KillWebStartLeading();
                        }
                        catch (Exception ex)
                        {
                            KillWebStartLeading();
                            Logger.Log.Error(ex);
                        }
                    }
                    break;
                #endregion
                // Any start type other than 0 to 3 is refused with a prompt to upgrade the client.
                default:
                    {
                        KillWebStartLeading();
                        Msg.ShowInfo("您的客户端版本暂不支持该功能，请升级客户端！");
                    }
                    break;
            }
        }
        /// <summary>
        /// 关闭无用界面至主页面
        /// </summary>
        private void CloseToMainWindow()
        {
            try
            {
                // Closes windows from the most recently opened backwards, one per recursive call,
                // and stops at MainWindow, LoginView or an empty list. This relies on Close
                // removing the window from TWindow.AllOpenedWindow.
                var lastWindow = TWindow.AllOpenedWindow.LastOrDefault();
                if (lastWindow == null) return;
                if (lastWindow.GetType() == typeof(MainWindow) ||
                    lastWindow.GetType() == typeof(LoginView))
                {
                    return;
                }
                else
                {
                    lastWindow.Close();
                    CloseToMainWindow();
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }

        /// <summary>
        /// 选中章节
        /// </summary>
        /// <param name="mw"></param>
        private void SelectedChapter(MainWindow mw)
        {
            // Searches the main window's visual tree for the chapter selector, so it must run
            // after the module view has been laid out.
            var tsc = MireRa.VisualTreeExtensions.FindChild<TeachingSelectorControl>(mw);
            // The list box is refilled from the whole cached chapter dictionary before Select, so
            // that a book added by SetChapterPoint is among the items.
            var data = new ObservableCollection<TeachingChapter>(UserManager.Instance.UserCacheData.ChapterDict.Values.ToList());
            tsc.listBoxButton.listBox.ItemsSource = data;
            tsc.Select(webParam.BookId, webParam.SectionId);
        }

        /// <summary>
        /// Ends the helper process named TeacherAssistant.WebStart. Only the first process with
        /// that name is killed, and every exception is swallowed, so this is safe to call more than
        /// once on any exit path.
        /// </summary>
        public void KillWebStartLeading()
        {
            try
            {
                Process[] list = Process.GetProcesses();
                foreach (Process process in list)
                {
                    if (process.ProcessName == "TeacherAssistant.WebStart")
                    {
                        process.Kill();
                        break;
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Public access to the launch parameters; GetUserInfo, GetNationUserInfo, SetChapterPoint
        /// and StartUpTeacherAssistant all read from it.
        /// </summary>
        public WebParam webParam { get => _WebParam; set => _WebParam = value; }
    }
}
