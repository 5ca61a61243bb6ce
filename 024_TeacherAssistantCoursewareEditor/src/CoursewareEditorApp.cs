/*
 * Holds the editor's process-wide state in static members: subject and section IDs, version, the
 * logged-in user, product and chapter lists, and the shared Subject, so every window reads the
 * same values. It converts the plugin context's user into a UserInfo and writes login and
 * preference data to the local CourseEntities store. It finds open EditorWindows, saves all of
 * them when a relogin message closes the app, and logs unhandled dispatcher exceptions before
 * showing a dialog and carrying on. Dispose clears editor references and the shared Subject, so
 * the next access builds a new one.
 */
using System;
using System.Linq;
using System.Windows;
using System.IO;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.UIBaseLib;
using TeacherAssistant.CoursewareEditor.Model.ShowUserInfo;
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using Quanevel.Common.Data.Interface;
using TeacherAssistant.Plugins;
using System.Windows.Threading;
using Quanevel.Common.Network;
using Quanevel.Common.ManageUserBehavior;
using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
namespace TeacherAssistant.CoursewareEditor
{
    public class CoursewareEditorApp
    {
        //插件建课  在此种情况下，此为中间变量，使用后赋予空值
        public static ITeachingChapter OutSelectedChapter;
        /// <summary>
        /// Overwritten as a side effect of every UserInfoConvertor call, which includes every read
        /// of ShowUser.
        /// </summary>
        public static IUser OutUser;
        #region 成员变量
        const string NET_IS_WORKING = "网络连接正常!";
        const string CANNOT_LINKTO_SERVER = "无法连接到服务器";
        const string LINKTO_SERVER_OUTOFTIME = "连接服务器超时";
        const string SERVERWRONG = "服务器内部错误";
        const string REQUEST_SUCCESS = "000000";
        const string PASSWORDWRONG = "000005";
        const string OTHEONE_RLOGIN = "000001";
        const string CHECK_OUTOFTIME = "000002";
        private readonly string Theme = "";
        private static Subject _subject = null;//课程对象
        /// <summary>
        /// This is what Version and VersionCode return until the Version setter replaces it.
        /// </summary>
        static string version = "0.1.0.0";
        static UserPurviewStatus _userPurviewStatus;
        public static Action<EditorWindow> SetMainWindow;
        public static EditorWindow Editor;
        static string section = "";
        static string subjectID = "";
        static string outsideSubjectID = "";
        static string outsidePeriodId = "";
        public static bool IsLoadedRes = false;
        static string editingID = string.Empty;
        static string gradeID = "";
        static string volumeID = "";
        public static bool IsAutoUpdate = true;
        /// <summary>
        /// 是否没有联网登录
        /// </summary>
        public static bool IsLoginWithoutNet = false;

        /// <summary>
        /// 判断是不是第一次登陆,用于实时更新
        /// </summary>
        public static bool IsLoginFirst = false;

        /// <summary>
        /// 服务器是否故障的标记  true 服务器故障  false 服务器正常
        /// </summary>
        public static bool IsServerFailed = false;
        /// <summary>
        /// 检测服务器是否故障的对象
        /// </summary>
        public static bool IsLoginInServerFailed = false;

        /// <summary>
        /// 省份更新时间
        /// </summary>
        public static DateTime? PrivinceUpdatetime = DateTime.Now;
        /// <summary>
        /// Captured once, when the type is initialised.
        /// </summary>
        public static string EditorRootPath = AppDomain.CurrentDomain.BaseDirectory;
        public static string Version
        {
            get { return CoursewareEditorApp.version; }
            set { CoursewareEditorApp.version = value; }
        }
        public static string Section
        {
            get { return CoursewareEditorApp.section; }
            set { CoursewareEditorApp.section = value; }
        }
        public static string SubjectID
        {
            get { return CoursewareEditorApp.subjectID; }
            set { CoursewareEditorApp.subjectID = value; }
        }
        public static string OutsideSubjectID
        {
            get
            {
                return CoursewareEditorApp.outsideSubjectID;
            }
            set
            {
                CoursewareEditorApp.outsideSubjectID = value;
            }
        }
        public static string OutsidePeriodId
        {
            get
            {
                return CoursewareEditorApp.outsidePeriodId;
            }
            set
            {
                CoursewareEditorApp.outsidePeriodId =value;
            }
        }
        public static string EditingID
        {
            get { return editingID; }
            set { editingID = value; }
        }
        public static string GradeID
        {
            get { return gradeID; }
            set { gradeID = value; }
        }
        public static string VolumeID
        {
            get { return volumeID; }
            set { volumeID = value; }
        }
        #endregion
        #region 实例属性
        public static Subject subject
        {
            get
            {
                // Created lazily on first read; after Dispose nulls the field, the next read
                // builds a new Subject.
                if (_subject == null)
                {
                    _subject = new Subject();
                }
                return _subject;
            }
        }
        /// <summary>
        /// Scans the application's windows in order and returns the first EditorWindow whose course
        /// has the given CoursewareID, or null if none does.
        /// </summary>
        public static EditorWindow GetEditor(Guid id)
        {
            var ws = Application.Current.Windows;
            for (int i = 0, l = ws.Count; i < l; i++)
            {
                var w = ws[i] as EditorWindow;
                if (w != null && w.VM.Course.CoursewareID == id)
                    return w;
            }
            return null;
        }

        public static void LoadResources()
        {
            // The flag is set only after LoadAllResources returns, so a throw leaves it false and
            // the next call tries again.
            if (IsLoadedRes == false)
            {
                ThemeManager.LoadAllResources();
                IsLoadedRes = true;
            }
        }

        /// <summary>
        /// 产品列表
        /// </summary>
        private static List<ProductBaseInfo> _productList = new List<ProductBaseInfo>();
        /// <summary>
        /// 产品列表
        /// </summary>
        public static List<ProductBaseInfo> ProductList
        {
            get { return CoursewareEditorApp._productList; }
            set { CoursewareEditorApp._productList = value; }
        }

        /// <summary>
        /// A new GUID is generated once per process when the type initialises; it is exposed
        /// read-only.
        /// </summary>
        private static string _userGUID = Guid.NewGuid().ToString();
        /// <summary>
        /// USerGuid
        /// </summary>
        public static string UserGUID
        {
            get { return _userGUID; }
        }

        /// <summary>
        /// 用户权限状态
        /// </summary>
        public static UserPurviewStatus UserPurviewStatus
        {
            get { return _userPurviewStatus; }
            set { _userPurviewStatus = value; }
        }
        private static DateTime _systemTime = DateTime.MinValue;

        /// <summary>
        /// 用于广告统计的网站时间
        /// </summary>
        public static DateTime SystemTime
        {
            get
            {
                // DateTime.MinValue serves as "not set": until a time is assigned, reads fall back
                // to the local clock, and assigning MinValue restores that fallback.
                if (_systemTime == DateTime.MinValue)
                {
                    return DateTime.Now;
                }
                return _systemTime;
            }
            set { _systemTime = value; }
        }
        /// <summary>
        /// 暴露登录反回的个人详细信息
        /// </summary>
        public static UserInfo ShowUser
        {
            get
            {
                // Getter and setter use different stores. Each read builds a new UserInfo from
                // PluginContext.Current.User, while writes go to User.ShowUser.
                return UserInfoConvertor(PluginContext.Current.User);
            }
            set
            {
                User.ShowUser = value;
            }
        }


        /// <summary>
        /// Copies the plugin user's name, real name, ID, session and platform codes into a new
        /// UserInfo. data must be non-null, and it is also stored in OutUser.
        /// </summary>
        public static UserInfo UserInfoConvertor(IUser data)
        {
            OutUser = data;
            UserInfo user = new UserInfo() {
                UserAccount = data.UserName,
                UserName = data.UserName,
                ShowAccount = data.RealName,
                UserID = data.UserId,
                UserSessionId = data.USessionId,      
            };
            user.Platform.PlatformID = data.PlatformCode;
            user.Platform.LoginPlatformID = data.LoginPlatformCode;
            return user;
        }
        /// <summary>
        /// 用户信息
        /// </summary>
        /// <remarks>
        /// 只是为网络接口服务
        /// </remarks>
        public UserInfo NetCallShowUser
        {
            // Reads User.ShowUser, the store that the ShowUser setter writes.
            get { return User.ShowUser; }
        }
        /// <summary>
        /// 版本学科类型
        /// </summary>
        /// <remarks>
        /// 只是为网络接口服务
        /// </remarks>
        public static string NetSection
        {
            get { return Section; }
        }

        #region [下载章节相关 2014-12-01]
        /// <summary>
        /// 当前版本学科章节型中选择的章节
        /// </summary>
        public static ChapterModel SelectedChapter { get; set; }
        /// <summary>
        /// 当前版本学科章节树
        /// </summary>
        public static List<ChapterModel> ChapterTree { get; set; }
        #endregion
        #region [加载当前模板端版本]
        /// <summary>
        ///获取当前模板端版本
        ///主要提供网络接口使用，用于通知服务端告知客户端的版本
        /// </summary>
        public string VersionCode
        {
            get
            {
                return CoursewareEditorApp.Version;
            }
        }
        /// <summary>
        /// 获取当前实物试验室的序列
        /// </summary>   
        public static int ExpIndex
        {
            get
            {
                int expIndex = 6;
                // Maps SubjectID to an index: "1" gives 7, "3" gives 5, and anything else,
                // including the empty default, gives 6.
                switch (SubjectID)
                {
                    case ("1"):
                        {
                            expIndex = 7;//语文
                        }
                        break;
                    case ("3"):
                        {
                            expIndex = 5;//英语
                        }
                        break;
                    default:
                        {
                            expIndex = 6;//理科
                        }
                        break;
                }
                return expIndex;
            }
        }
        #endregion
        #endregion
        private void Application_Startup(object sender, StartupEventArgs e)
        {
           
        }

        /// <summary>
        /// 显示重登录原因
        /// </summary>
        /// <param name="message">消息内容</param>
        static void ShowMessageOfReLogin(string message)
        {
            // Invoke runs synchronously on the UI dispatcher. The order is: save every editor,
            // activate the main window, show the message box, then close the main window.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                SaveEidtor();//保存课件
                Application.Current.MainWindow.Activate();//激活登录主窗口
                LocalMessageBoxShow.Show("登录失败", message, true, Application.Current.MainWindow);
                CloseApp();//退出应用
            }));
        }

        public static void SaveEidtor()
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {

                // Every open editor window is saved in turn.
                foreach (Window win in Application.Current.Windows.Cast<Window>().Where(w => w is EditorWindow).ToList())
                {
                    // Each window is activated before its save handler is called with null sender
                    // and arguments.
                    win.Activate();
                    if (win is EditorWindow)
                    {
                        ((win as EditorWindow).SaveButtonClick_ForBusy)(null, null);
                    }
                }
            }));
        }

        /// <summary>
        /// 关闭应用程序
        /// </summary>
        private static void CloseApp()
        {
            if (Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.Close();
            }


        }

        #region 检查用户信息的时长为10s
        public static DispatcherTimer CheckLoginStatusTimer;
        public static void BeginCheckLoadStatus()
        {
            // Creates the timer at ApplicationIdle priority on the UI dispatcher with a 10-second
            // interval and starts it at once. Each call replaces the stored reference with a new
            // timer.
            CheckLoginStatusTimer = new DispatcherTimer(DispatcherPriority.ApplicationIdle, Application.Current.Dispatcher);
            CheckLoginStatusTimer.Interval = new TimeSpan(0, 0, 10);
            CheckLoginStatusTimer.Start();
        }

        /// <summary>
        /// 判断是否第一次建课
        /// </summary>
        void CheckIsLoginFirst()
        {
            // Absence of a marker file named IsLoginFirst in the base directory means this is the
            // first login; SetIsLoginFirstTag creates that file.
            string filepath = AppDomain.CurrentDomain.BaseDirectory + "IsLoginFirst";
            if (!File.Exists(filepath))
            {
                IsLoginFirst = true;
            }

        }

        /// <summary>
        /// 如果是第一次登陆就设置标记，使实时更新启用
        /// </summary>
        public static void SetIsLoginFirstTag()
        {
            // The marker is written only when the first-login flag is set and the file does not
            // already exist, so later runs find it and leave the flag false.
            if (IsLoginFirst)
            {
                string filepath = AppDomain.CurrentDomain.BaseDirectory + "IsLoginFirst";
                if (!File.Exists(filepath))
                    File.Create(filepath);
            }

        }
        #endregion
        #region SaveUserInfo
        private static object obj = new Object();
        private static bool isLogining = false;//用于标记  

        static string LastOffLineGUID = "";
        #endregion
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // Queued messages are sent before user info is saved. Both flags are false, so the
            // save only updates an existing record.
            MessageQueueManage.SendAllMsg();
            CoursewareEditorApp.SaveUserInfo(false, false);
        }
        /// <summary>
        /// 计算服务器故障的时长
        /// </summary>
        private static int CheckStatusServerFailedCount = 0;
        /// <summary>
        /// A record matches when its PersonID equals the current user's ID, or when its PersonID is
        /// empty and its account matches; only the first match is used. With IsSaveByLogin, the
        /// match is filled with login data, or a new row is added if there is none. Otherwise,
        /// preference fields are copied onto the match, and nothing changes when there is no match.
        /// Any exception is logged and swallowed.
        /// </summary>
        public static void SaveUserInfo(bool IsChangeUser,bool IsSaveByLogin=false)
        {
            try
            {
                DAL.CourseEntities Data = new DAL.CourseEntities();
                // With no user table available, the method returns without saving anything.
                if (Data.UserInfoes == null)
                {
                    return;
                }
                List<DAL.UserInfo> userList = Data.UserInfoes.ToList();

                DAL.UserInfo curUser=null;
                foreach (DAL.UserInfo user in userList)
                {
                    if (user.PersonID == ShowUser.UserID || (string.IsNullOrEmpty(user.PersonID) && user.UserAccount == ShowUser.UserAccount))
                    {
                        if (IsSaveByLogin)
                        {
                            curUser = user;
                            break;
                        }
                        user.ShowAccount = ShowUser.ShowAccount;
                        user.LogoURL = ShowUser.LogoUrl;
                        user.GridID = ShowUser.GridID;
                        user.VersionType = ShowUser.VersionType;
                        user.ChapterID = ShowUser.ChapterID;
                        user.IsAutoUpdate = CoursewareEditorApp.IsAutoUpdate;
                        user.IsAutoLogin = ShowUser.IsAutoLogin;
                        // Auto-login forces the saved-password flag on. A user change then turns
                        // auto-login off, so IsAutoLogin true with IsChangeUser true ends as
                        // IsSavePassWord true and IsAutoLogin false.
                        if (user.IsAutoLogin == true)
                        {
                            user.IsSavePassWord = true;
                        }
                        if (IsChangeUser)
                        {
                            user.IsAutoLogin = false;
                            ShowUser.IsAutoLogin = false;
                        }
                        break;
                    }
                }
                if (IsSaveByLogin)
                {
                    bool needAdd = false;
                    if (curUser == null)
                    {
                        curUser = new DAL.UserInfo();
                        curUser.PersonID = ShowUser.UserID;
                        curUser.UserAccount = ShowUser.UserAccount;
                        needAdd = true;
                    }
                    curUser.IsDisplay = true;
                    curUser.UserName = ShowUser.UserName;
                    curUser.LogoURL = ShowUser.LogoUrl;
                    // The login time comes from SystemTime: the assigned time if there is one,
                    // otherwise local now. LastToNet copies that same value.
                    curUser.LastLoginTime = SystemTime;
                    curUser.ShowAccount = ShowUser.ShowAccount;
                    curUser.LastToNet = curUser.LastLoginTime;

                    curUser.PlatformID = ShowUser.Platform.PlatformID;
                    curUser.PlatformName = ShowUser.Platform.PlatformName;
                    // Stores the current process ID as a string on the record.
                    curUser.ProcessID= System.Diagnostics.Process.GetCurrentProcess().Id.ToString();
                    if (needAdd)
                    {
                        Data.UserInfoes.AddObject(curUser);
                    }
                }
                // One SaveChanges call commits the result of either mode, including a newly added
                // row.
                Data.SaveChanges();
            }
            catch(Exception ex) {
                Logger.Log.Error(ex);
            }
        }
      
        #region 应用程序事件和版本信息
        #region 异常处理

        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                try
                {
                    // Joins the OS version string and the runtime version with ";" and passes them
                    // together with the exception to the SystemErrorLogs model factory.
                    var systemVersions = System.Environment.OSVersion.VersionString + ";" + System.Environment.Version.ToString();
                    var task = new Quanevel.Common.Network.NetTask<int, Exception, string>(1, e.Exception, systemVersions);
                    DAL.NetModel.ModelFactory<DAL.NetModel.SystemErrorLogs>.GetModel(task);
                    Logger.Log.Error(e.Exception);
                }
                catch (Exception ex1)
                {
                    // A failure while reporting is logged itself, so the finally block still runs.
                    Logger.Log.Error(ex1);
                }


            }
            finally
            {
                // Marking the exception handled keeps the application running after the modal
                // dialog is closed.
                e.Handled = true;
                View.DialogView dialog = new View.DialogView("系统提示", "系统遇到异常错误\r\n如您再次遇到，请尝试重启本软件。", false);
                dialog.ShowDialog();
            }
        }

        #endregion


        #endregion

        /// <summary>
        /// Clears the editor references held here and in CommonData and resets EditingID. It then
        /// disposes the shared Subject, if one exists, and nulls it so the subject getter creates a
        /// fresh one.
        /// </summary>
        public static void Dispose()
        {
            Editor = null;
            CommonData.Editor = null;
            EditingID = string.Empty;
            if (CoursewareEditorApp._subject != null)
            {
                CoursewareEditorApp._subject.Dispose();
            }
            CoursewareEditorApp._subject = null;

        }
       

      
    }


}
