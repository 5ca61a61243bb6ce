/*
 * Runs a web-launched startup from values held in static App properties. The constructor first
 * resolves the signed-in teacher from one of three sources: a nation service when a marker file
 * sits beside the assembly, a configured third-party OAuth partner, or the web login service. It
 * then checks service authorization, fills UserManager's shared state and App.User, and opens
 * MainWindow on the module chosen by App.StartType. Failures are reported with a message box and
 * usually end with KillWebStartLeading, which ends the separate launcher process. Order matters:
 * LoginLocal must fill UserCacheData before GetWebChapterPoint reads its ChapterDict.
 * ReturnToMainWindow runs first, so a repeated launch reuses an already open view instead of
 * opening another window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Runtime.InteropServices;
using TeacherAssistant.Models;
using TeacherAssistant.Services;
using TeacherAssistant.Core;
using Newtonsoft.Json.Linq;
using Quanevel.Common.Network;
using System.Configuration;
using TeacherAssistant.Model;
using Quanevel.Common.Utility.Logger;
using Quanevel.Common.Controls;
using TeacherAssistant.Modules.Beike;
using Quanevel.Common.Utility;
using TeacherAssistant.Modules.Classroom;
using Quanevel.Common.ManageUserBehavior;
using System.Windows.Interop;
using TeacherAssistant.Modules.PreLearning;


namespace TeacherAssistant.Modules.WebStart
{
    /// <summary>
    /// All startup work happens in the constructor, so creating an instance runs the whole
    /// sequence; the public methods are its steps.
    /// </summary>
    public class ProgramArgStart
    {
        /// <summary>
        /// SW_SHOWMINIMIZED
        /// </summary>
        private const Int32 SW_SHOWMINIMIZED = 2;

        /// <summary>
        /// P/Invoke into user32 ShowWindow; it takes the native handle from WindowInteropHelper,
        /// which is zero until the WPF window has been created.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "ShowWindow")]
        static extern bool ShowWindow(IntPtr hWnd, Int32 cmdShow);

        /// <summary>
        /// Records the window through ProcessHelper.SaveWindowHandle before hiding it by its native
        /// handle, so the handle is stored while the window is still known.
        /// </summary>
        protected void HideWindow(Window win)
        {
            ProcessHelper. SaveWindowHandle(win);
            IntPtr localHandle = new WindowInteropHelper(win).Handle; // Get unmanaged hWnd
            ShowWindow(localHandle, 0); // SW_HIDE
        }

        public ProgramArgStart()
        {
            // When ReturnToMainWindow reports a reusable window, it has already killed the
            // launcher, and nothing else runs.
            if (ReturnToMainWindow())
                return;
            WebUser webuser = null;
            User user = new User();
            
            //== CountryEdition判断是否是华南版本
            bool isCountryEdition = File.Exists(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "CountryEdition"));
            /////判断是否是第三方登陆//////
            UserManager.Instance.IsThirdPartLogin = (!string.IsNullOrEmpty(App.Uid)&& !string.IsNullOrEmpty(App.AccessToken));
            // Anything not handled by the inner blocks lands in the outer catch: the launcher is
            // killed, a generic failure message is shown and the exception is logged.
            try
            {
                //////是否是华南版本
                if (isCountryEdition)
                {
                    // With the marker file present, the nation service supplies the user and the
                    // flag records the route for UserManager; GetNationUserInfo shows its own
                    // message and returns null on failure.
                    UserManager.Instance.IsCountryPlantLogin = true;
                    user = this.GetNationUserInfo();
                }
                else
                {
                    // IsThirdPartLogin is true only when both App.Uid and App.AccessToken are
                    // non-empty.
                    if (UserManager.Instance.IsThirdPartLogin)//第三方登陆
                    {
                        // The first partner in the config section whose PlatFormCode equals
                        // App.PlatformCode supplies the app id, key and URL for the OAuth client,
                        // and the loop stops there.
                        var configSection = (ThirdPartnerConfig)ConfigurationManager.GetSection("ThirdPartnerConfig");
                        if (configSection != null)
                        {
                            foreach (ThirdPartnerElement partner in configSection.Partners)
                            {
                                if (partner.PlatFormCode == App.PlatformCode)
                                {
                                    UserManager.Instance.OAuthClient = new OpenAuth.TYOpenAuthClient(partner.AppId, partner.AppKey, partner.AppUrl,
                                        "http://www.eduplatform.example", App.AccessToken, App.Uid);
                                    UserManager.Instance.OAuthClient.PlatFormCode = App.PlatformCode;
                                    break;
                                }
                            }
                            
                        }
                        // If no client is set, for example when the section is missing or no
                        // partner matches, startup stops with a message naming the platform code.
                        if (UserManager.Instance.OAuthClient != null)
                        {
                            //如果配置了第三方登陆平台，则使用第三方登陆，否则使用  教育云 登陆方式API
                            user = UserManager.Instance.ThirdPartLogin(UserManager.Instance.OAuthClient);
                        }
                        else
                        {
                            Msg.ShowInfo("启动失败：未配置该平台数据 : " + App.PlatformCode);
                            KillWebStartLeading();
                            return;
                        }
                    }
                    else
                    {
                        UserManager.Instance.IsCountryPlantLogin = false;
                        // GetUserInfo has already logged, killed the launcher and shown its own
                        // message before returning null, so this branch adds a second message and
                        // stops.
                        webuser = this.GetUserInfo();
                        if (webuser == null)
                        {
                            Msg.ShowInfo("启动失败：获取不到用户数据");
                            KillWebStartLeading();
                            return;
                        }
                        // Field-by-field copy from WebUser to User: UserId becomes Personid and
                        // RealName becomes Name. A new WebUser field is lost unless it is added
                        // here.
                        user.TeachingInfoList = webuser.TeachingInfoList;
                        user.Status = webuser.Status;
                        user.SemesterType = webuser.SemesterType;
                        user.Singature = webuser.Singature;
                        user.Personid = webuser.UserId;
                        user.UserName = webuser.UserName;
                        user.OrgName = webuser.OrgName;
                        user.OrgId = webuser.OrgId;
                        user.ProvinceCode = webuser.ProvinceCode;
                        user.CityCode = webuser.CityCode;
                        user.CityName = webuser.CityName;
                        user.ProvinceName = webuser.ProvinceName;
                        user.PlatformCode = webuser.PlatformCode;
                        user.PlatformData = webuser.PlatformData;
                        user.USessionId = webuser.USessionId;
                        user.WorkspaceUrl = webuser.WorkspaceUrl;
                        user.UserType = webuser.UserType;
                        user.UserLevel = webuser.UserLevel;
                        user.UserLogoList = webuser.UserLogoList;
                        user.Name = webuser.RealName;
                        user.PlatformResTag = webuser.PlatformResTag;
                    }
                }

                //授权判断
                var rs = UserManager.Instance.CheckServicesAuthorization(user);
                // Only "000000" counts as authorized. The five listed codes get specific messages,
                // and any other code falls through with an empty msg before startup stops.
                if (!rs.Equals("000000"))
                {
                    user.HasAuthorization = false;
                    string msg = "";
                    if (rs == "001001") msg = "用户未授权，请联系在线客服";
                    if (rs == "001002") msg = "授权过期或生效时间没到，请联系在线客服";
                    if (rs == "002001") msg = "未授权，请先进行购买";
                    if (rs == "002002") msg = "授权过期或生效时间没到，请联系在线客服";
                    if (rs == "111111") msg = "系统错误";
                    Quanevel.Common.Controls.Msg.ShowInfo(msg);
                    KillWebStartLeading();
                    return;
                }
                else
                {
                    user.HasAuthorization = true;
                }

                // Both flags come from pattern checks on the user name.
                user.IsEmailLogin = UserManager.Instance.IsEmail(user.UserName);
                user.IsTelephoneLogin = UserManager.Instance.IsTelephone(user.UserName);
              
                // The class list and the saved password are optional here: any exception is only
                // logged and startup continues.
                try
                {
                    if (user.TeachingInfoList != null && user.TeachingInfoList.Count > 0)
                    {
                        // ClassList is rebuilt only when teaching info exists; otherwise
                        // UserManager keeps whatever list it held. Example: entries with ClassId
                        // A, B, A give [A, B], keeping the first entry's ClassName for A.
                        UserManager.Instance.ClassList = new List<Class>();
                        foreach (var item in user.TeachingInfoList)
                        {
                            Class tempclass = UserManager.Instance.ClassList.FirstOrDefault(r => r.ClassId == item.ClassId);
                            if (tempclass == null)
                            {
                                Class _class = new Class();
                                _class.ClassId = item.ClassId;
                                _class.ClassName = item.ClassName;
                                UserManager.Instance.ClassList.Add(_class);
                            }
                        }
                    }
                    //暂时自动登陆
                    ObservableCollection<LocalUser> localUsers = UserManager.Instance.GetLocalUser();
                    if (localUsers != null && localUsers.Count > 0)
                    {
                        // A locally saved account whose UserAccount equals user.UserId lends its
                        // password to the user, giving an automatic login.
                        LocalUser loginUser = localUsers.FirstOrDefault(r => r.UserAccount == user.UserId);
                        if (loginUser != null)
                        {
                            user.PassWord = loginUser.Password;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log.Error(ex);
                }

                //如果是华南版本，则不获取上次登陆平台的信息
                if (!isCountryEdition &&!UserManager.Instance.IsThirdPartLogin)
                {
                    // Web-login route only: builds a one-item platform list from App.PlatformCode
                    // and asks UserManager for the matching client interface info.
                    try
                    {
                        List<PlantForm> platFormList = new List<PlantForm>();
                        PlantForm ctlPlantform = new PlantForm();
                        ctlPlantform.LoginPlantFormCode = App.PlatformCode;
                        platFormList.Add(ctlPlantform);
                        user.PlatFormList = platFormList;

                        //获取本次登陆接口
                        UserManager.Instance.PlatFormList = new ObservableCollection<PlantForm>(platFormList);//获取平台code 列表
                        var clientInterfaceList = UserManager.Instance.GetUserLoginInterfaceInfo(platFormList);
                        if (clientInterfaceList != null && clientInterfaceList.Count> 0)
                        {
                            // The first entry becomes the current interface, and its WorkspaceUrl
                            // is rewritten by GetWorkspaceUrl for this user. The list is then
                            // copied into two separate collections, one on the user and one on
                            // UserManager.
                            user.ClientCurrentInterfaceInfo = clientInterfaceList[0];
                            user.ClientCurrentInterfaceInfo.WorkspaceUrl = UserManager.Instance.GetWorkspaceUrl(user.ClientCurrentInterfaceInfo.WorkspaceUrl, user);
                            user.ClientInterfaceList = new ObservableCollection<ClientInterfaceInfo>(clientInterfaceList);
                            //上传数据文件位置到  UserManager 中去
                            UserManager.Instance.ClientInterfaceList = new ObservableCollection<ClientInterfaceInfo>(clientInterfaceList);
                        }
                        else//
                        {
                            // An empty or null interface list is fatal here, unlike failures in
                            // the class-list block above.
                            Logger.Log.Error("获取ClientCurrentInterfaceInfo值为空！");
                            Msg.ShowInfo("启动失败：获取不到用户数据");
                            KillWebStartLeading();
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log.Error(ex);
                        Msg.ShowInfo("启动失败：获取不到用户数据");
                        KillWebStartLeading();
                        return;
                    }
                }

                // App.User is set before the cache and chapters are loaded. A failure in
                // LoginLocal is logged and shown, and startup stops; one in the rest is only logged.
                App.User = user;
                try
                {
                    UserManager.Instance.UserCacheData = LoginLocal(user);
                }
                catch (Exception ex)
                {
                    Logger.Log.Error(ex);
                    KillWebStartLeading();
                    // LoginLocal throws ApplicationException for a null user or a non-teacher
                    // type, and that message is shown as is; any other exception gets the generic
                    // text.
                    Msg.ShowInfo(ex is ApplicationException ? ex.Message : "启动失败，请稍后再试！");
                    return;
                }
                try
                {
                    // signed in as from the login window: the usage queues and the tool center's list
                    UserManager.Instance.StartUsageQueues(user);
                    // InitTool reads App.User, so it relies on the assignment made above.
                    ToolCenter.ToolCenterView.InitTool(App.User, CustomConfiguration.AuthorisedModelList);
                    // Fills AssociateBookManager's chapter list from every root teaching chapter
                    // UserManager returns.
                    AssociateBookManager.Instance.TeacherChapterList = new ObservableCollection<TeachingChapter>(UserManager.Instance.GetAllRootTeachingChapter());

                    string queryPlantUrl = App.User.PlatformData.PlantFormUrl + AppConfig.queryClassStudentReq;                   
                }
                catch (Exception ex)
                {
                    Logger.Log.Error(ex);
                }
                Logger.Log.Info(App.StartType);
                //启动我的资源
                if (App.StartType == "3")
                {
                    Logger.Log.Info("准备调用我的资源啦：" + DateTime.Now.ToString());
                    // StartType "3" skips the chapter lookup and passes a new empty
                    // TeachingChapter, so no textbook id has to be in the cache.
                    StartUpTeacherAssistant(new TeachingChapter(), user, App.StartType);
                }
                else
                {
                    // The chapter is resolved from App.BookId and App.SectionId against the
                    // ChapterDict that LoginLocal has just stored.
                    TeachingChapter selectedChapter = this.GetWebChapterPoint();
                    if (selectedChapter != null)
                    {
                        StartUpTeacherAssistant(selectedChapter, user, App.StartType);
                        // A message code is queued only after a chapter-based start.
                        MessageQueueManage.MessageQueue("DL-PC011");
                    }
                    else
                    {
                        // Reached when the book is missing, after GetWebChapterPoint has already
                        // killed the launcher and shown its own message, and also when the book
                        // has no chapters, where the launcher is not killed.
                        Msg.ShowInfo("启动失败：获取不到对应教材数据");
                    }
                }

            }
            catch (Exception ex)
            {
                KillWebStartLeading();
                Msg.ShowInfo("启动失败，请稍后再试！");
                Logger.Log.Error(ex);
            }

        }


        /// <summary>
        /// Builds the user cache. Example: UserType "10002" gets ChapterDict from
        /// GetAllTeachingChapter and is returned with the user, while UserType "2" throws.
        /// </summary>
        private UserManager.UserCache LoginLocal(User userInfo)
        {
            if (userInfo != null)
            {
                UserManager.UserCache userCacheData = new UserManager.UserCache();

                if (userInfo.UserType == "1" || userInfo.UserType == "10002")
                {
                    userCacheData.ChapterDict = UserManager.Instance.GetAllTeachingChapter(userInfo);
                    userCacheData.UserInfo = userInfo;
                    return userCacheData;
                }
                else
                {
                    throw new ApplicationException("当前登录用户不是教师！");
                }
            }
            else
            {
                // The messages thrown here are the ones the constructor displays verbatim.
                throw new ApplicationException("用户名或密码错误！");
            }
        }

        /// <summary>
        /// Kills the first running process with the fixed launcher name and stops scanning; if none
        /// is found, nothing happens. Errors are swallowed, so any path can call it, even more than
        /// once.
        /// </summary>
        public void KillWebStartLeading()
        {
            try
            {
                System.Diagnostics.Process[] processName = System.Diagnostics.Process.GetProcesses();
                foreach (System.Diagnostics.Process process in processName)
                {
                    if (process.ProcessName == "TeacherAssistant.WebStart")
                    {
                        process.Kill();
                        break;
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Returns true when startup should stop because an existing window is being reused. Only
        /// StartType "1" is examined; for other types it returns false unless an exception is
        /// thrown.
        /// </summary>
        private bool ReturnToMainWindow()
        {
            try
            {
                if (App.StartType == "1")
                {
                    var windows = TWindow.AllOpenedWindow;
                    if (windows != null)
                    {
                        foreach (var win in windows)
                        { 
                            // Exact type comparison, so a subclass of MainWindow would not match.
                            if(win.GetType() == typeof(MainWindow))
                            {
                                // A MainWindow whose shell content is AddBeiKeView means a
                                // lesson-preparation view is already open.
                                if ((win as MainWindow).shellContent.Content is AddBeiKeView)
                                {
                                    Logger.Log.Info("已经存在AddBeiKeView界面");
                                    KillWebStartLeading();
                                    return true;
                                }
                            }
                        }

                    }
                    
                    // When the editor plugin reports an open editor, every window with the
                    // editor's full type name is restored from minimized. The launch is absorbed
                    // even if no such window is found.
                    if (PluginsBusiness.IsOpenCoursewareEditor())
                    {
                        Logger.Log.Info("已经打开了课件编辑器");
                        WindowCollection allWindows = System.Windows.Application.Current.Windows;
                        for (int i = 0; i < allWindows.Count; i++)
                        {
                            if (allWindows[i].GetType().FullName == "TeacherAssistant.CoursewareEditor.EditorWindow")
                            {
                                System.Windows.Window window = allWindows[i];
                                if (window != null && window.WindowState == WindowState.Minimized)
                                    window.WindowState = WindowState.Normal;
                            }
                        }
                        KillWebStartLeading();
                        return true;
                    }
                }
            }
            catch (Exception ex) 
            { 
                // Any error is treated like a match: it is logged, the launcher is killed, and
                // true is returned so startup stops.
                Quanevel.Common.Utility.Logger.Log.Error(ex);
                KillWebStartLeading();
                return true;
            }    
            return false;
        }

        /// <summary>
        /// 获取华南接口的登陆参数
        /// </summary>
        /// <returns></returns>
        public User GetNationUserInfo()
        {
            Quanevel.Common.Network.JsonResultAgent agent = null;

            User user = null;
            string postData = string.Empty;
            string url = string.Empty;

            try
            {
                // The URL is two app settings plus the session id, fetched by GET with a 30 second
                // timeout; a network exception returns null after killing the launcher and showing
                // a message.
                url = ConfigurationManager.AppSettings["CountryBaseUrl"] + ConfigurationManager.AppSettings["WebLoginNationUrl"] +App.UsessionId;
                agent = HttpHelperEx.HttpGet(url, 30000, "");
            }
            catch (Exception ex)
            {
                Logger.Log.Error("网络错误:" + ex.Message);
                KillWebStartLeading();
                Msg.ShowInfo("网络发生错误!");
                return null;
            }
            try
            {
                // A missing "result" or "userinfo" value throws inside this try and is handled by
                // the catch below.
                if ("000000".Equals(agent.JObject.GetValue("result").ToString()))
                {
                    //当返回结果成功的时候
                    user = ((JObject)agent.JObject.GetValue("userinfo")).ToObject<User>();
                    // This route uses a fixed PlatformCode and PlatformData. WorkspaceUrl is the
                    // configured base plus query parameters carrying the user id.
                    user.PlatformData = new PlantForm { LoginPlantFormCode = "000000", PlantFormUrl = ConfigurationManager.AppSettings["CountryBaseUrl"]
                    };   //用户的链接地址
                    user.PlatformCode = "000000";//暂定链接协议码000000
                    string workspaceUrl = ConfigurationManager.AppSettings["WorkspaceUrl"];
                    string auth_key_uid_usid = string.Format("&auth_key=YOUR_AUTH_KEY&uid={0}&usid=",user.UserId);
                    user.WorkspaceUrl = workspaceUrl + auth_key_uid_usid;
                    user.UserLogoDomain= ConfigurationManager.AppSettings["Userlogodomain"];
                    // All seven fields must be non-empty. PlatformCode was set just above, so six
                    // are checked from the response. The log line also prints USessionId, which is
                    // only assigned at the end.
                    if (string.IsNullOrEmpty(user.UserId) || string.IsNullOrEmpty(user.RealName) || string.IsNullOrEmpty(user.UserType) || string.IsNullOrEmpty(user.UserName)
                        || string.IsNullOrEmpty(user.SchoolId) || string.IsNullOrEmpty(user.SchoolName) || string.IsNullOrEmpty(user.PlatformCode))
                    {
                        //如果传入人员信息不全，则启动失败！
                        string parameter = string.Format("UserId={0},RealName={1},UserType={2},UserName={3},SchoolId={4},SchoolName={5},USessionId={6},PlatformCode={7}",
                            user.UserId, user.RealName, user.UserType, user.UserName, user.SchoolId, user.SchoolName, user.USessionId, user.PlatformCode);
                        Logger.Log.Error("启动失败：获取用户信息不全：" + parameter);
                        KillWebStartLeading();
                        Msg.ShowInfo("启动失败：获取用户信息不全");
                        return null;
                    }
                }
                else//不成功
                {
                    KillWebStartLeading();
                    Logger.Log.Error("接口获取数据失败：" + ConfigurationManager.AppSettings["CountryBaseUrl"] + ConfigurationManager.AppSettings["WebLoginNationUrl"] + "\r\n" + agent.JsonString);
                    Msg.ShowInfo("验证失败");
                    return null;
                }
            }
            catch (Exception ex)
            {
                string parameter = string.Format("UserId={0},RealName={1},UserType={2},UserName={3},SchoolId={4},SchoolName={5},USessionId={6},PlatformCode={7}",
                     user.UserId, user.RealName, user.UserType, user.UserName, user.SchoolId, user.SchoolName, user.USessionId, user.PlatformCode);
                Logger.Log.Error("启动失败：" + ex.Message + "------参数解析异常：" + parameter);
                KillWebStartLeading();
                Msg.ShowInfo("启动失败，请稍后再试！");
                return null;
            }
            // The session id is set only on the success path that reaches here.
            user.USessionId = App.UsessionId;
            return user;
        }

        public WebUser GetUserInfo()
        { 
            Quanevel.Common.Network.JsonResultAgent agent = null;
            WebUser user = null;
            string postData = string.Empty;
            try
            {
                // The request body is a JSON object with usessionid and platformCode, posted with
                // a 10 second timeout and a JSON content type.
                var param = new JObject(new JProperty("usessionid", App.UsessionId),
                    new JProperty("platformCode", App.PlatformCode));
                postData = param.ToString();
                agent = Quanevel.Common.Network.HttpHelperEx.HttpPost(TeacherAssistant.Core.AppConfig.WebLoginUrl, postData, 10000, "application/json;charset=utf-8");
            }
            catch (Exception ex)
            {
                Logger.Log.Error("网络错误:" + ex.Message);
                KillWebStartLeading();
                Msg.ShowInfo("网络发生错误!");
                return null;
            }
            try
            {
                if ("000000".Equals(agent.JObject.GetValue("result").ToString()))
                {
                    //当返回结果成功的时候
                    JObject userInfo = (JObject)agent.JObject.GetValue("userInfo");
                    JObject platFormInfo = (JObject)agent.JObject.GetValue("platformData");
                    // The userInfo and platformData objects are deserialized to WebUser and
                    // PlantForm, and platformResTag is read as an optional string.
                    user = ((JObject)agent.JObject.GetValue("userInfo")).ToObject<WebUser>();
                    user.PlatformData = ((JObject)agent.JObject.GetValue("platformData")).ToObject<PlantForm>();
                    user.PlatformResTag = agent.JObject.Value<string>("platformResTag");  //获取平台资源领域标识
                    // Same seven-field check as the nation route, but here PlatformCode comes from
                    // the response itself.
                    if (string.IsNullOrEmpty(user.UserId) || string.IsNullOrEmpty(user.RealName) || string.IsNullOrEmpty(user.UserType) || string.IsNullOrEmpty(user.UserName)
                        || string.IsNullOrEmpty(user.SchoolId) || string.IsNullOrEmpty(user.SchoolName) || string.IsNullOrEmpty(user.PlatformCode))
                    {
                        //如果传入人员信息不全，则启动失败！
                        string parameter = string.Format("UserId={0},RealName={1},UserType={2},UserName={3},SchoolId={4},SchoolName={5},USessionId={6},PlatformCode={7}",
                            user.UserId, user.RealName, user.UserType, user.UserName, user.SchoolId, user.SchoolName, user.USessionId, user.PlatformCode);
                        Logger.Log.Error("启动失败：获取用户信息不全：" + parameter);
                        KillWebStartLeading();
                        Msg.ShowInfo("启动失败：获取用户信息不全");
                        return null;
                    }
                }
                else
                {
                    KillWebStartLeading();
                    Logger.Log.Error("接口获取数据失败：" + TeacherAssistant.Core.AppConfig.WebLoginUrl + "\r\n" + agent.JsonString);
                    Msg.ShowInfo("验证失败");
                    return null;
                }
            }
            catch (Exception ex)
            {
                string parameter = string.Format("UserId={0},RealName={1},UserType={2},UserName={3},SchoolId={4},SchoolName={5},USessionId={6},PlatformCode={7}",
                     user.UserId, user.RealName, user.UserType, user.UserName, user.SchoolId, user.SchoolName, user.USessionId, user.PlatformCode);
                Logger.Log.Error("启动失败：" + ex.Message + "------参数解析异常：" + parameter);
                KillWebStartLeading();
                Msg.ShowInfo("启动失败，请稍后再试！");
                return null;
            }
            return user;
        }

        /// <summary>
        /// Example: for BookId "B1" with SectionId "S9" absent from its chapters, the first chapter
        /// of B1 is returned. For a book missing from ChapterDict, the launcher is killed and null
        /// is returned.
        /// </summary>
        public TeachingChapter GetWebChapterPoint()
        {
            string chapterId = App.SectionId;
            string textBookId = App.BookId;
            TeachingChapter ctlChapter = null;
            if (!UserManager.Instance.UserCacheData.ChapterDict.ContainsKey(textBookId))
            {
                Logger.Log.Error("启动失败：获取不到对应教材数据，教材Id:" + textBookId);
                KillWebStartLeading();
                Msg.ShowInfo("启动失败：获取不到对应教材数据");
                return null;
            }
            IList<TeachingChapter> chapterlist = UserManager.Instance.GetTeachingChapterByRootId(textBookId);
            ctlChapter = chapterlist.FirstOrDefault(r => r.ChapterId == chapterId);

            if (ctlChapter == null)
                ctlChapter = chapterlist.FirstOrDefault();
            return ctlChapter;

        }
        /// <summary>
        /// 启动备课助手主页面
        /// </summary>
        /// <param name="selectedChapter">选中章节</param>
        /// <param name="user">用户</param>
        /// <param name="StartType">启动类型</param>
        public void StartUpTeacherAssistant(TeachingChapter selectedChapter, User user, string StartType)
        {
            // Same early exit as the constructor, checked before any window is created.
            if (ReturnToMainWindow())
                return;

            // An empty or whitespace StartType stops startup with a message.
            if (string.IsNullOrWhiteSpace(StartType))
            {
                Msg.ShowInfo("启动失败,请稍后再试！");
                KillWebStartLeading();
                return;
            }
            else
            {
                if (StartType != "3")
                {
                    // Remembers the book and chapter as last used. This is skipped for "3", where
                    // the chapter passed in is a new empty TeachingChapter.
                    CustomConfiguration.LastTextBookId = App.BookId;
                    CustomConfiguration.LastChapterId = selectedChapter.ChapterId;
                }

            }
            // MainWindow becomes the application's main window and is shown before a module is
            // selected; the ShowWindow call in case "0" needs the handle that showing creates.
            MainWindow win = new MainWindow();
            App.Current.MainWindow = win;
            win.Show();
            try
            {
                // The message window is shown and then hidden; a failure here is only logged and
                // startup continues.
                UserManager.Instance.WebMessageWindow = new GetMessageWindow();
                UserManager.Instance.WebMessageWindow.Show();
                UserManager.Instance.WebMessageWindow.Visibility = Visibility.Hidden;
                
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
            switch (StartType)
            {
                // Minimizes the main window, selects the pre-learning board and has its
                // MyListViewModel open the learning view for the chapter. The launcher is killed
                // afterwards whether or not this succeeded.
                case "0"://导学
                    {
                        try
                        {
                            //最小化winows主界面
                            ShowWindow(new WindowInteropHelper(win).Handle, SW_SHOWMINIMIZED);
                            Logger.Log.Info("进行选中导学模块");
                            MyListViewModel myListViewModel = win.Select(ShellViewEnum.PreLearningBoard, 0).DataContext as MyListViewModel;
                            //打开导学界面
                            myListViewModel.ShowWeikeLearningView(selectedChapter);
                        }
                        catch (Exception ex)
                        {
                            Logger.Log.Error(ex);
                        }
                        KillWebStartLeading();
                        break;
                    }
                case "1":// 微课备课
                    {
                        // Checked once more before opening AddBeiKeView, so a second such view is
                        // not created.
                        if (ReturnToMainWindow())
                            return;
                        try
                        {
                            Logger.Log.Debug("进行选中备课模块");
                            win.Select(ShellViewEnum.WeikeEdit, 0);
                            // The view gets every chapter of the selected chapter's textbook
                            // together with the selected one.
                            List<TeachingChapter> chapterlist = UserManager.Instance.GetTeachingChapterByRootId(selectedChapter.TextbookId).ToList();
                            AddBeiKeView addBeiKeView = new AddBeiKeView(chapterlist, selectedChapter);
                            addBeiKeView.Show();
                        }
                        catch (Exception ex)
                        {
                            Logger.Log.Error(ex);
                        }
                        KillWebStartLeading();
                        break;
                    }
                case "2":// 互动课堂
                    {
                        try
                        {
                            Logger.Log.Info("进行选中互动课堂模块");
                            win.Select(ShellViewEnum.Interaction, 0);
                            // Here the launcher is killed only if this start throws.
                            Classroom.MyClassroomViewListModel.StartNewPreLearning(selectedChapter, null, false, true);
                        }
                        catch (Exception ex)
                        {
                            KillWebStartLeading();
                            Logger.Log.Error(ex);
                        }
                        break;
                    }
                case "3":// 我的资源
                    {
                        try
                        {
                            // The resource view is selected only when the cache holds chapters;
                            // the launcher is killed either way.
                            if (UserManager.Instance.UserCacheData.ChapterDict != null &&
                                UserManager.Instance.UserCacheData.ChapterDict.Count > 0)
                            {
                                Logger.Log.Info("进行选中我的资源模块");
                                win.Select(ShellViewEnum.LocalMyResource, 0);
                            }
                            KillWebStartLeading();
                        }
                        catch (Exception ex)
                        {
                            KillWebStartLeading();
                            Logger.Log.Error(ex);
                        }
                        break;
                    }

                // Any other StartType value kills the launcher and shows an upgrade message.
                default:
                    KillWebStartLeading();
                    Msg.ShowInfo("您的客户端版本暂不支持该功能，请升级客户端！");
                    break;
            }
        }
    }


}
