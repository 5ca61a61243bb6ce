/*
 * Keeps the signed-in teacher's session in one shared UserManager instance and runs login,
 * relogin, logout and per-user local storage around it. When AppState.IsOnline is true, Login
 * picks the password, QR-code or third-party path. The password path first lets
 * GetPlatFormAndInterfaceInfo fill the shared PlatFormList, ClientInterfaceList and
 * IsMultiPlatForm, then GetPlatFormUserInfo logs into one platform; network-type failures can drop
 * into OffLineLogin, which rebuilds the user from the LocalUser list that SaveUserInfo keeps in
 * UsersInfo.Dat. After a user is obtained, Login enriches it, checks service authorization,
 * rejects non-teacher types, fixes interface data, builds ClassList and starts the usage queues.
 * State is plain instance fields with a lock only around the chapter cache, so per-user helpers
 * need AppState.User set and login helpers need the lists filled first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Web;
using System.Windows;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Threading.Tasks;
using System.Diagnostics;
using TeacherAssistant.Models;
using TeacherAssistant.Model;
using TeacherAssistant.Core;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quanevel.Common.Utility;
using Quanevel.Common.Network;
using Quanevel.Common.NetTask;
using Quanevel.Common.Model;
using Quanevel.Common.Authorization;
using Quanevel.Common.ManageUserBehavior;
using System.Configuration;
using TeacherAssistant.Plugins.Interface.Events;
using System.Windows.Media;
using Quanevel.Common.Business.Trees;
using System.Windows.Controls;
using System.Web.Security;
using System.Windows.Threading;
using TeacherAssistant.OpenAuth;
using TeacherAssistant.Modules;
using TeacherAssistant.Modules.PreLearning;

namespace TeacherAssistant.Services
{
    /// <summary>
    /// All login state lives in instance fields of the single instance. Static members are limited
    /// to EncodeBase64, getRandomString, EndPath and the GDI import. The only lock is the one
    /// around AllChapterDict, so the other fields are read and written from the UI thread and from
    /// AsyncHelper workers without synchronization.
    /// </summary>
    public class UserManager
    {
        /// <summary>
        /// Releases the HBITMAP handle that GenerateQRCode gets from Bitmap.GetHbitmap. Creating
        /// the WPF BitmapSource from that handle does not free it, so every generated QR code would
        /// keep one GDI object alive without this call.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        #region Singleton

        /// <summary>
        /// Built eagerly by the static initializer. The constructor is private, so Instance is the
        /// only way to reach the state, and members that write Instance.X and X in pairs are
        /// touching the same object.
        /// </summary>
        private static readonly UserManager _Instance = new UserManager();
        public static UserManager Instance { get { return _Instance; } }

        #region init

        private UserManager()
        {
            // Seeds EncryptPasswordMD5 with the MD5 hex of a fixed string. NormalLogin,
            // QRCodeLogin and UpdateClientInterfaceInfo later pass this value, not the typed
            // password, to GetPlatFormAndInterfaceInfo when they refresh the platform lists.
            EncryptPasswordMD5 = GetEncryptPasswordMD5("123456");
            IsShowScoreTask = false;
            IsShowThirdParter = false;
            // True means the interface data in use did not come from the server in this session.
            // GetPlatFormAndInterfaceInfo, GetBindUserInfo and ThirdPartLogin set it false. Login
            // then decides from it whether to rewrite the fetched list or to reuse the LocalUser's
            // saved PlatformResTag and interface list.
            IsGetLocalClientInterfanceInfo = true;
            // Password login is the default mode. LoginOut resets cLoginMode to this value, and
            // IsQRCLogin and IsThirdPartLogin are both derived from it.
            cLoginMode = ClientLoginMode.UserNameAndPwd;
        }

        #endregion init

        #endregion Singleton

        #region  common

        /// <summary>
        /// Counts offline attempts. OffLineLogin adds one before any check and sets it back to 0 on
        /// every rejection, so a successful offline login leaves it at 1. The catch blocks in
        /// NormalLogin and Login rethrow instead of retrying offline while it is at least 1: a
        /// first failure goes 0 to 1 through OffLineLogin, and a second failure at 1 resets it to 0
        /// and rethrows.
        /// </summary>
        public int OffLineLoginTimes { get; set; }//离线登录次数

        public bool IsShowScoreTask { get; set; }//是否需要提示任务

        public List<Class> ClassList { get; set; }//班级

        public Action CloseAction { get; set; }//关闭窗口的事件

        public Action UpdateUserImageAction { get; set; }//更新页面的头像

        public bool IsGetLocalClientInterfanceInfo { get; set; } //是否获取本地的服务器地址

        /// <summary>
        /// There is no separate QR flag; the value is read from cLoginMode. Setting cLoginMode is
        /// therefore the only way to enter QR mode.
        /// </summary>
        public bool IsQRCLogin//是否为二维码登录
        {
            get
            {
                return cLoginMode == ClientLoginMode.QRCode;
            }
        }

        /// <summary>
        /// The setter maps true to ThirdPart and false to UserNameAndPwd. Writing false while in
        /// QRCode mode also leaves QR mode, because it overwrites cLoginMode with UserNameAndPwd.
        /// </summary>
        public bool IsThirdPartLogin//是否为三方登录
        {
            get
            {
                return cLoginMode == ClientLoginMode.ThirdPart;
            }
            set
            {
                if (value)
                    cLoginMode = ClientLoginMode.ThirdPart;
                else
                    cLoginMode = ClientLoginMode.UserNameAndPwd;
            }
        }



        /// <summary>
        /// Login passes this value to QRCodeLogin in QRCode mode, so it must be assigned before
        /// Login runs; LoginOut sets it back to null.
        /// </summary>
        private QRCLoginUserInfo qRCUserInfo;
        public QRCLoginUserInfo QRCodeUserInfo//二维码登录的时候将个人的信息保存进来，可能还要传给服务器走流程
        {
            get { return qRCUserInfo; }
            set { qRCUserInfo = value; }
        }

        /// <summary>
        /// Login hands this client to ThirdPartLogin in ThirdPart mode. QueryClassMember uses it
        /// instead of the HTTP class query when third-party login is active and the client is not
        /// null.
        /// </summary>
        public OpenAuth.TYOpenAuthClient OAuthClient { get; set; }

        public ClientLoginMode cLoginMode { get; set; }//登录方式，用户名密码登录还是二维码登录

        /// <summary>
        /// The directory of the executing assembly. SaveUserInfo creates it when missing, and the
        /// Users\ subfolders used by the other save methods are built from the same location.
        /// </summary>
        public string BaseUsersPath
        {
            get
            {
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
        }

        /// <summary>
        /// Recomputed on every read; this is the file in which SaveUserInfo and GetLocalUser keep
        /// the LocalUser list under the LocalUserName key.
        /// </summary>
        public string UsersPath//用户本地路径
        {
            get
            {
                return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "UsersInfo.Dat");
            }
        }
        
        /// <summary>
        /// Read from the "Version" app setting on every access, so it is null when the key is
        /// absent. It is sent to the login check and placed under key 3 of the usage-queue values.
        /// </summary>
        public string VersionCode
        {
            get
            {
                return ConfigurationManager.AppSettings["Version"];
            }
        }

        private ClientInterfaceInfo platformUrlInfo;
        public ClientInterfaceInfo PlatformUrlInfo//获取到的平台参数信息
        {
            get
            {
                return platformUrlInfo;
            }
            set
            {
                platformUrlInfo = value;
            }
        }

        /// <summary>
        /// Created lazily by GetLocalUser or SaveUserInfo from UsersPath and then kept, so both
        /// methods work through one DatEx object.
        /// </summary>
        private DatEx _SaveUserInstance = null;
        public DatEx SaveUserInstance//保存用户信息的本地对象
        {
            get { return _SaveUserInstance; }
            set { _SaveUserInstance = value; }
        }

        /// <summary>
        /// Shared by GetStudentsLocal and SaveStudentsInfo and created only when null, so the first
        /// caller's path decides how it is constructed. LoginOut sets it back to null so the next
        /// user gets a new one.
        /// </summary>
        private DatEx _SaveStuInstance = null;
        public DatEx SaveStuInstance//保存班级学生的本地对象
        {
            get { return _SaveStuInstance; }
            set { _SaveStuInstance = value; }
        }

        /// <summary>
        /// Treated as scratch storage: SavePlatformUrlInfo and GetPlatformUrlInfoFromLocal assign
        /// it, use it and set it back to null within one call.
        /// </summary>
        private DatEx _SavePlatformUrlInstance = null;
        public DatEx SavePlatformUrlInstance//保存平台参数信息的本地对象
        {
            get { return _SavePlatformUrlInstance; }
            set { _SavePlatformUrlInstance = value; }
        }

        private int _ContinuedFailTimes = 0;
        private int ContinuedFailTimes { get { return _ContinuedFailTimes; } set { _ContinuedFailTimes = value; } }//连续失败次数

        /// <summary>
        /// Read by SetLoginState, which resets OffLineLoginTimes only while this is false; LoginOut
        /// sets it back to false.
        /// </summary>
        public bool HasEnterMainView = false;

        /// <summary>
        /// Login clears it at the start, and the offline fallbacks set it just before calling
        /// OffLineLogin. When OffLineLogin then finds no saved user, it throws code
        /// "OnlineToOfflineLogin" instead of "999999".
        /// </summary>
        public bool IsLineToOffLogin = false;

        // Held as object: a window-typed field would make loading the manager need WPF.
        private object webMessageWindow;
        /// <summary>
        /// The getter casts the stored object back to the window type. LoginOut calls Close on it
        /// and then clears it.
        /// </summary>
        public TeacherAssistant.Modules.WebStart.GetMessageWindow WebMessageWindow { get { return (TeacherAssistant.Modules.WebStart.GetMessageWindow)webMessageWindow; } set { webMessageWindow = value; } }//平台推送的消息通知窗口

        /// <summary>
        /// Key under which the LocalUser collection is stored inside UsersInfo.Dat. GetLocalUser
        /// and SaveUserInfo must use the same key to see each other's data.
        /// </summary>
        private string LocalUserName = "loginUsers";

        /// <summary>
        /// NormalLogin throws "777777" for a saved multi-platform account only while this is true.
        /// LoginOut sets it back to true.
        /// </summary>
        private bool _isFirstLocalLogin = true;//是否为第一次登录

        public bool IsFirstLocalLogin
        {
            get { return _isFirstLocalLogin; }
            set
            {
                if (value != _isFirstLocalLogin)
                {
                    _isFirstLocalLogin = value;
                }
            }
        }

        /// <summary>
        /// Set true only by OffLineLogin on success and cleared at the start of each online Login.
        /// Login skips CheckServicesAuthorization when it is true, since the offline path has
        /// already checked the locally saved authorization.
        /// </summary>
        public bool IsOfflineLoginAction = false;

        private string _platFormCode;
        public string PlatFormCode
        {
            get { return _platFormCode; }
            set
            {
                _platFormCode = value;
            }
        }

        private bool isShowThirdParter;
        /// <summary>
        /// When true, GetPlatFormAndInterfaceInfo skips the login-check request and builds a single
        /// platform from configuration. GetPlatFormUserInfo fills user fields from config, and
        /// Login skips the interface-refresh block.
        /// </summary>
        public bool IsCountryPlantLogin { get; set; }

        public bool IsShowThirdParter { get => isShowThirdParter; set => isShowThirdParter = value; }

        #endregion common

        #region QRCodeLoginInfo

        #region property

        #region 国级平台

        /// <summary>
        /// Read from app settings on each access. GetPlatFormUserInfo assigns it as the user's
        /// PlatformCode for country-level logins.
        /// </summary>
        public string Nation_PlatformCode
        {
            get
            {
                return ConfigurationManager.AppSettings["Nation_PlatformCode"];
            }
        }

        /// <summary>
        /// The login platform code given to the single platform that GetPlatFormAndInterfaceInfo
        /// creates for country-level login.
        /// </summary>
        public string Nation_LoginPlatformCode
        {
            get
            {
                return ConfigurationManager.AppSettings["Nation_LoginPlatformCode"];
            }
        }

        #endregion 国级平台

        /// <summary>
        /// OffLineLogin copies these two from the LocalUser it accepts, and SaveUserInfo continues
        /// the count while offline. With offCount 2 and offDate D, the saved entry gets 3 times and
        /// keeps D; with offCount 0 it gets today's date and 1.
        /// </summary>
        private int offCount = 0;
        private string offDate = null;

        private string _loginGuid = null;

        /// <summary>
        /// Generated on first read by GetClientGuid, which stores it in _loginGuid, so later reads
        /// return the same value until GetClientGuid is called again.
        /// </summary>
        public string LoginGuid
        {
            get { return _loginGuid ?? GetClientGuid(); }
        }

        #endregion property

        #endregion QRCodeLoginInfo

        #region UserPlatFormInfo

        #region property

        private ObservableCollection<PlantForm> _platFormList;

        public ObservableCollection<PlantForm> PlatFormList
        {
            // The getter never hands out null: a null assigned through the setter is replaced by a
            // new empty collection on the next read.
            get { return _platFormList ?? (_platFormList = new ObservableCollection<PlantForm>()); }
            set
            {
                if (value != _platFormList)
                {
                    _platFormList = value;
                }
            }
        }

        private ObservableCollection<ClientInterfaceInfo> _clientInterfaceList;
        public ObservableCollection<ClientInterfaceInfo> ClientInterfaceList
        {
            get
            {
                // Same lazy rule as PlatFormList. GetUserInfoFromLocal can assign a null saved
                // list here, and the next read returns an empty collection instead.
                return _clientInterfaceList ?? (_clientInterfaceList = new ObservableCollection<ClientInterfaceInfo>());
            }
            set
            {
                if (value != _clientInterfaceList)
                {
                    _clientInterfaceList = value;
                }
            }
        }

        private bool _isMultiPlatForm = false;

        /// <summary>
        /// GetPlatFormAndInterfaceInfo sets it to true only for result "301000" and to false for
        /// "000000" and "000010". NormalLogin's online branch and OffLineLogin choose between
        /// single- and multi-platform handling by it.
        /// </summary>
        public bool IsMultiPlatForm
        {
            get { return _isMultiPlatForm; }
            set
            {
                if (value != _isMultiPlatForm)
                {
                    _isMultiPlatForm = value;
                }
            }
        }

        private bool _isOnlyOne = false;

        public bool IsOnlyOne
        {
            get { return _isOnlyOne; }
            set
            {
                if (value != _isOnlyOne)
                {
                    _isOnlyOne = value;
                }
            }
        }

        private bool hasAction = false;

        public bool HasAction
        {
            get { return hasAction; }
            set
            {
                if (value != hasAction)
                {
                    hasAction = value;
                }
            }
        }

        #endregion property

        #endregion UserPlatFormInfo

        #region  Chapters

        private UserCache _UserCacheData = null;//缓存数据
        /// <summary>
        /// The setter publishes UserChanagedEvent with the new UserInfo, or null when the cache is
        /// cleared, and only when the reference changes. Publish is called before the field is
        /// assigned, so assigning the same cache twice publishes once.
        /// </summary>
        internal UserCache UserCacheData
        {
            get { return _UserCacheData; }
            set
            {
                //如果用户信息发生变化，则发布
                if (value != _UserCacheData)
                {
                    AppState.GetEvent<UserChanagedEvent>().Publish(value == null ? null : value.UserInfo);
                    _UserCacheData = value;
                }
            }
        }

        /// <summary>
        /// Login creates it with only UserInfo set; ChapterDict, ClassDict and GroupDict start
        /// null. GetClassStudentsInfo fills ClassDict by ClassId, and UpdateTeachingChapterCache
        /// edits ChapterDict keyed by textbook id.
        /// </summary>
        public class UserCache//本地缓存管理
        {
            private User userInfo;
            private Dictionary<string, TeachingChapter> chapterDict;
            private Dictionary<string, Class> classDict;
            private Dictionary<string, Group> groupDict;

            public User UserInfo
            {
                get { return userInfo; }
                set { userInfo = value; }
            }

            public Dictionary<string, TeachingChapter> ChapterDict
            {
                get { return chapterDict; }
                set { chapterDict = value; }
            }

            public Dictionary<string, Class> ClassDict
            {
                get { return classDict; }
                set { classDict = value; }
            }

            public Dictionary<string, Group> GroupDict
            {
                get { return groupDict; }
                set { groupDict = value; }
            }
        }

        #endregion  Chapters

        #region LocalUser

        #region get

        private ObservableCollection<LocalUser> _LocalUserList = null;
        /// <summary>
        /// Filled by GetLocalUser from UsersInfo.Dat. GetUserImage uses it as an image fallback,
        /// SaveUserInfo merges the new entry with it, and ModifyDirectory looks up saved user names
        /// in it.
        /// </summary>
        public ObservableCollection<LocalUser> LocalUserList
        {
            get { return _LocalUserList; }
            set { _LocalUserList = value; }
        }

        private LocalUser currentLocalUser;
        /// <summary>
        /// Login stores the LocalUser it was given. UpdateClientInterfaceInfo compares that user's
        /// saved interface list with the fresh one, so it needs this set with a
        /// ClientInterfaceList.
        /// </summary>
        public LocalUser CurrentLocalUser
        {
            get { return currentLocalUser; }
            set { currentLocalUser = value; }
        }

        bool _IsChangeLogin = false;
        public bool IsChangeLogin
        {
            get { return _IsChangeLogin; }
            set
            {
                if (value != _IsChangeLogin)
                {
                    _IsChangeLogin = value;
                }
            }
        }

        #endregion get

        #region password

        private string _EncryptPasswordMD5 = null;

        /// <summary>
        /// Holds the hash seeded by the constructor; the platform-list refreshes send this value as
        /// their password field.
        /// </summary>
        public string EncryptPasswordMD5
        {
            get { return _EncryptPasswordMD5; }
            set { _EncryptPasswordMD5 = value; }
        }

        private string _EncryptPassword = null;

        /// <summary>
        /// Holds the last value produced by getPwdByEncryptType, which Login copies to
        /// loginUser.EncrptionPassword after a successful login.
        /// </summary>
        public string EncryptPassword
        {
            get { return _EncryptPassword; }
            set { _EncryptPassword = value; }
        }

        #endregion password

        #endregion LocalUser

        #region Method

        /// <summary>
        /// Converts the text to bytes with the given encoding and returns their Base64 form; for
        /// example "ab" in UTF-8 gives "YWI=". A null source throws from GetBytes, which is outside
        /// the try.
        /// </summary>
        public static string EncodeBase64(Encoding encode, string source)
        {
            byte[] bytes = encode.GetBytes(source);

            string str;
            try
            {
                str = Convert.ToBase64String(bytes);
            }
            catch
            {
                str = source;
            }
            return str;
        }

        /// <summary>
        /// Fills a buffer with random bytes and maps each to a digit as byte % 9, so every
        /// character is 0 to 8 and len 0 gives an empty string. getPwdByEncryptType appends nine of
        /// these digits in its "SHA1" case.
        /// </summary>
        public static string getRandomString(int len)
        {
            StringBuilder sb = new StringBuilder(len);
            byte[] buffer = new byte[Math.Max(len, 0)];
            using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                rng.GetBytes(buffer);
            }
            for (int i = 0; i < len; i++)
            {
                sb.Append(buffer[i] % 9);
            }
            return sb.ToString();
        }

        /// <summary>
        /// In QR mode the raw password is RC4-encoded whatever the type. Otherwise "MD5" gives the
        /// MD5 hex, "SHA1" gives Base64 of the password plus nine random digits (so "ab" becomes
        /// Base64 of 11 bytes), and any other type, including null, gives RC4 of the MD5 hex. The
        /// result is also stored in EncryptPassword.
        /// </summary>
        public string getPwdByEncryptType(string password, string type)
        {
            if (IsQRCLogin)
                return EncryptPassword = RC4Crypto.Instance.encode(password);

            string str = "";
            switch (type)
            {
                case "MD5":
                    str = GetEncryptPasswordMD5(password);
                    break;

                case "SHA1":
                    str = EncodeBase64(System.Text.Encoding.UTF8, password + getRandomString(9));
                    break;

                default:
                    str = RC4Crypto.Instance.encode(GetEncryptPasswordMD5(password));
                    break;
            }
            EncryptPassword = str;
            return str;
        }

        /// <summary>
        /// Concatenated directly onto AAM_url or CountryBaseUrl with no separator, so those values
        /// need a trailing slash to form the login path.
        /// </summary>
        public static string EndPath = @"commonAccount/login";

        /// <summary>
        /// Offline it returns null at once; online it returns the "userinfo" object only when
        /// CheckIsSucceed is true. Request or parse errors are logged and also give null, so Login
        /// treats every failure as "no extra profile data".
        /// </summary>
        public UserInfo_2 UpdateUserInfomation(string aam_url_user)
        {
            //如果网络不可达，则返回
            if (!AppState.IsOnline) { return null; }

            UserInfo_2 m = null;
            try
            {
                JsonResultAgent result = HttpHelperEx.HttpGet(aam_url_user, 0, "");
                if (result.CheckIsSucceed == true)
                {
                    m = result.JObject.GetValue("userinfo").ToObject<UserInfo_2>();
                }
            }
            catch (Exception e)
            {
                Logger.Log.Error(e);
            }

            return m;
        }

        #region 正常登录

        /// <summary>
        /// 获取用户所在平台和打开平台页面的参数列表
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        public void GetPlatFormAndInterfaceInfo(string userName, string password, string versionCode)
        {
            // Posts user name, version code and the given password to the login-check URL; country
            // login skips the request and acts as if the result were "000000". For the three
            // accepted codes it replaces PlatFormList, fetches the interface list, links each
            // platform to its entry and clears IsGetLocalClientInterfanceInfo. The method returns
            // nothing: callers read PlatFormList, ClientInterfaceList and IsMultiPlatForm
            // afterwards.
            var result = string.Empty;
            JsonResultAgent result2 = null;
            if (!IsCountryPlantLogin)
            {
                JObject Json = new JObject(new JProperty("userName", userName),
                new JProperty("versionCode", versionCode),
                new JProperty("password", password));
                result2 = HttpHelperEx.HttpPost(AppConfig.LoginUrl, Json.ToString());//登录检查
                // An empty body throws an ApplicationException whose message is the agent's text.
                // Unless that text matches one of the messages IsCanOfflineLogin lists, the
                // calling login path may fall back to offline login.
                if (string.IsNullOrEmpty(result2.JsonString))
                {
                    throw new ApplicationException(result2.ToString());
                }
                result = result2.Result;
            }
            else
            {
                result = "000000";
            }

            // Only these three codes continue. "301000" marks the account as multi-platform, and
            // the other two clear the flag, so IsMultiPlatForm always reflects the latest check.
            if (result == "000000" || result == "000010" || result == "301000")
            {
                if (result == "301000")
                {
                    IsMultiPlatForm = true;
                }
                else
                {
                    IsMultiPlatForm = false;
                }
                List<PlantForm> pfList = null;
                if (!IsCountryPlantLogin)
                {
                    // result2 exists only on the non-country path, which is why the platforms are
                    // read from its "data" array here and built by hand below.
                    pfList = result2.JObject.GetValue("data").ToObject<List<PlantForm>>();
                }
                else
                {
                    // Country login gets exactly one platform whose LoginUrl is the configured
                    // CountryBaseUrl followed by EndPath.
                    pfList = new List<PlantForm>();
                    PlantForm nPlantForm = new PlantForm();
                    nPlantForm.LoginPlantFormCode = Nation_LoginPlatformCode;
                    nPlantForm.PlantFormUrl = ConfigurationManager.AppSettings["CountryBaseUrl"];
                    nPlantForm.LoginUrl = nPlantForm.PlantFormUrl + EndPath;
                    pfList.Add(nPlantForm);
                }

                // With an empty or null platform list, PlatFormList, ClientInterfaceList and
                // IsGetLocalClientInterfanceInfo keep their earlier values.
                if (pfList != null && pfList.Count > 0)
                {
                    //获取用户所在的平台列表
                    PlatFormList = new ObservableCollection<PlantForm>(pfList);
                    //根据平台标志，获取对应平台接口参数列表
                    List<ClientInterfaceInfo> cinfoList = GetUserLoginInterfaceInfo(pfList);
                    if (cinfoList != null && cinfoList.Count > 0)
                    {
                        ClientInterfaceList = new ObservableCollection<ClientInterfaceInfo>(cinfoList);
                        foreach (var pf in PlatFormList)
                        {
                            // A platform whose code has no interface entry gets a null
                            // InterfaceInfo. NormalLogin and QRCodeLogin fill such gaps from
                            // ClientInterfaceList before calling GetPlatFormUserInfo, which reads
                            // InterfaceInfo first.
                            pf.InterfaceInfo = ClientInterfaceList.FirstOrDefault(r => r.PlatformCode == pf.LoginPlantFormCode);
                        }
                    }
                    IsGetLocalClientInterfanceInfo = false;
                }

                // In password and third-party modes a multi-platform result ends by throwing
                // "301000", but only after the lists are stored, so the later login with
                // IsMultiPlatForm true picks the platform from them. QR mode returns normally
                // because the scan already names the platform.
                if (!IsQRCLogin)//如果不是二维码登录的，则进入下面的判断,二维码登录是另外的状态了
                {
                    if (IsMultiPlatForm)
                    {
                        throw new LoginException(result, result2.ResultMsg);//301000 返回用户多平台标识码
                    }
                }
            }
            else
            {
                // Reached only after a real request, since country mode fixes result to "000000",
                // so result2 is always set here and its ResultMsg carries the server's reason.
                throw new LoginException(result, result2.ResultMsg);//此处结果是错误的包括平台信息未分配等提示
            }
        }

        /// <summary>
        /// 通过用户名，密码和平台编号获取到对应的用户信息
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="platform"></param>
        /// <returns></returns>
        public User GetPlatFormUserInfo(string userName, string password, PlantForm platform)
        {
            // Logs into one platform. It builds the request from the account, portaltype "11", the
            // platform code and the password encoded by the platform's SecretType. It posts to
            // AAM_url + EndPath, or to the platform's LoginUrl when AAM_url is blank, and maps
            // "userinfo" and "usessionid" into a User. platform.InterfaceInfo must be set, since
            // it is read before any request.
            var result = string.Empty;
            var loginDesUrl = string.Empty;

            JObject Json = new JObject(new JProperty("account", userName),
                 new JProperty("portaltype", "11"),
                 new JProperty("platformcode", platform.LoginPlantFormCode),
                 new JProperty("password", getPwdByEncryptType(password, platform.InterfaceInfo.SecretType)));
            result = Json.ToString();

            #region 消息应用机制修改

            if (!string.IsNullOrWhiteSpace(platform.InterfaceInfo.AAM_url))
            {
                loginDesUrl = platform.InterfaceInfo.AAM_url + EndPath;
            }
            else
            {
                loginDesUrl = platform.LoginUrl;
            }

            #endregion 消息应用机制修改

            // An empty body throws ApplicationException; a body whose IsSucceed is false throws
            // LoginException with the server's result code, which IsCanOfflineLogin then checks
            // against its list.
            JsonResultAgent result2 = HttpHelperEx.HttpPost(loginDesUrl, result);
            if (string.IsNullOrEmpty(result2.JsonString))
            {
                throw new ApplicationException(result2.JsonString);
            }
            if (result2.IsSucceed)
            {
                User loginUser = result2.JObject.GetValue("userinfo").ToObject<User>();
                loginUser.USessionId = result2.JObject.Value<string>("usessionid");
                // The plain password is stored on the user so getNewUserInfo can repeat this login
                // later from AppState.User alone.
                loginUser.PassWord = password;

                if (IsCountryPlantLogin)//如果是国级平台登录的，则用默认的国级平台数据赋值并巷添加日志中心
                {
                    // Country logins take the logo domain and platform code from configuration.
                    // The workspace URL is the configured base followed by a fixed query holding
                    // the user id and an empty usid, which Login leaves as is because it skips the
                    // rewrite block for country login.
                    loginUser.UserLogoDomain = ConfigurationManager.AppSettings["Userlogodomain"];
                    loginUser.PlatformData = platform;
                    loginUser.PlatformCode = Nation_PlatformCode;
                    string workNationUrl = ConfigurationManager.AppSettings["WorkspaceUrl"];
                    string workNationUrlParams = string.Format("&auth_key=YOUR_AUTH_KEY&uid={0}&usid=", loginUser.UserId);
                    loginUser.WorkspaceUrl = workNationUrl + workNationUrlParams;

                    loginUser.ClientCurrentInterfaceInfo = platform.InterfaceInfo;
                }
                else
                {
                    loginUser.PlatformData = platform;
                    loginUser.ClientCurrentInterfaceInfo = platform.InterfaceInfo;
                }

                return loginUser;
            }
            else
            {
                throw new LoginException(result2.Result, result2.ResultMsg);//登录结果封装传回
            }
        }

        /// <summary>
        /// 获取玩家当前平台可访问的页面url地址
        /// </summary>
        /// <param name="loginPlatformList">登录的平台编号列表</param>
        /// <returns></returns>
        public List<ClientInterfaceInfo> GetUserLoginInterfaceInfo(List<PlantForm> loginPlatformList)
        {
            // Sends every login platform code in one loginPlatformCode array, and an empty array
            // when the list is null. Success returns the "clientInterface" list, an empty one
            // included; failure logs the request and throws LoginException. Callers pair entries
            // with platforms by PlatformCode == LoginPlantFormCode.
            JArray platforms = new JArray();
            List<ClientInterfaceInfo> rs = new List<ClientInterfaceInfo>();
            if (loginPlatformList != null)
            {
                foreach (var pl in loginPlatformList)
                {
                    platforms.Add(pl.LoginPlantFormCode);
                }
            }
            JObject Json = new JObject(new JProperty("loginPlatformCode", platforms));
            var result = HttpHelperEx.HttpPost(AppConfig.ClientInterfaceUrl, Json.ToString());//返回平台信息
            if (string.IsNullOrEmpty(result.JsonString))
            {
                throw new ApplicationException(result.ToString());
            }

            if (result.IsSucceed)
            {
                rs = result.JObject.GetValue("clientInterface").ToObject<List<ClientInterfaceInfo>>();
                // An empty list is only logged and still returned. GetPlatFormAndInterfaceInfo and
                // GetBindUserInfo then leave ClientInterfaceList as it was.
                if (rs.Count <= 0)
                {
                    Logger.Log.Error(AppConfig.ClientInterfaceUrl + Json + result);
                }
                return rs;
            }
            else
            {
                Logger.Log.Error(AppConfig.ClientInterfaceUrl + Json + result);
                throw new LoginException(result.Result, result.ResultMsg);
            }
        }

        /// <summary>
        /// 在线获取平台参数信息
        /// </summary>
        /// <returns></returns>
        public ClientInterfaceInfo GetPlatformUrlOnline()
        {
            // Asks for the signed-in user's interface parameters using AppState.User's own and
            // login platform codes, with 3000 passed as the timeout argument. AppState.User and
            // its PlatformData must be set. Every failure is logged in the catch and rethrown, so
            // callers such as UpdatePlatformUrlInfo must handle it.
            try
            {
                ClientInterfaceInfo platformUrlInfo = null;
                JObject Json = new JObject(new JProperty("userPlatformCode", AppState.User.PlatformCode),
                    new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode));
                JsonResultAgent result = HttpHelperEx.HttpPost(AppConfig.GetUserPlatformParamsUrl, Json.ToString(), 3000);
                if (string.IsNullOrEmpty(result.JsonString))
                {
                    throw new ApplicationException(result.ToString());
                }
                if (result.IsSucceed)
                {
                    platformUrlInfo = result.JObject.GetValue("data").ToObject<ClientInterfaceInfo>();
                    return platformUrlInfo;
                }
                else
                {
                    Logger.Log.Error(AppConfig.ClientInterfaceUrl + Json + result);
                    var resultstr = result.JObject.Value<string>("result");
                    throw new LoginException(resultstr, result.ResultMsg);
                }
            }
            catch (Exception e)
            {
                Logger.Log.Error(e);
                throw e;
            }
        }

        /// <summary>
        /// 获取平台参数信息
        /// </summary>
        /// <returns></returns>
        public ClientInterfaceInfo GetPlatformUrlInfo()
        {
            // Prefers the copy on disk and calls the server only when GetPlatformUrlInfoFromLocal
            // returns null. The new object created first is replaced in either case, and
            // exceptions from the online call reach the caller.
            ClientInterfaceInfo result = new ClientInterfaceInfo();
            result = GetPlatformUrlInfoFromLocal();
            if (result == null)
            {
                result = GetPlatformUrlOnline();
            }
            return result;
        }

        /// <summary>
        /// 保存平台参数信息
        /// </summary>
        /// <param name="platformUrlInfo"></param>
        public void SavePlatformUrlInfo(ClientInterfaceInfo platformUrlInfo)
        {
            try
            {
                // The file sits under Users\{UserId}\{PlatformCode}, the same layout
                // GetPlatformUrlInfoFromLocal reads, so the two must stay in step. The directory
                // is created first because DatEx is given a file path inside it.
                string paramsPath = string.Format("Users\\{0}\\{1}\\PlatformUrlInfo.Dat", AppState.User.UserId, AppState.User.PlatformCode);
                string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), paramsPath);

                string dirpath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), string.Format("Users\\{0}\\{1}", AppState.User.UserId, AppState.User.PlatformCode));
                if (!Directory.Exists(dirpath))
                {
                    Directory.CreateDirectory(dirpath);
                }
                // The shared instance is cleared after saving, so the next read builds a fresh
                // DatEx from the file. Save errors are only logged.
                SavePlatformUrlInstance = new DatEx(path); ;
                SavePlatformUrlInstance.SetData("platformInfo", platformUrlInfo);
                SavePlatformUrlInstance.SaveDataInfo(path);
                SavePlatformUrlInstance = null;
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }

        /// <summary>
        /// 从本地获取平台参数信息
        /// </summary>
        /// <returns></returns>
        public ClientInterfaceInfo GetPlatformUrlInfoFromLocal()
        {
            // Returns null when the file or its "platformInfo" key is missing, which
            // GetPlatformUrlInfo takes as the signal to go online. There is no try, so read errors
            // reach the caller.
            ClientInterfaceInfo platformUrlInfo = null;
            string paramsPath = string.Format("Users\\{0}\\{1}\\PlatformUrlInfo.Dat", AppState.User.UserId, AppState.User.PlatformCode);
            string UsersPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), paramsPath);
            SavePlatformUrlInstance = new DatEx(UsersPath);
            if (File.Exists(UsersPath))
            {
                SavePlatformUrlInstance = new DatEx(UsersPath);
                SavePlatformUrlInstance.LoadDataInfo("platformInfo");
                if (SavePlatformUrlInstance.IsExist("platformInfo"))
                {
                    platformUrlInfo = SavePlatformUrlInstance.GetData("platformInfo") as ClientInterfaceInfo;
                    SavePlatformUrlInstance = null;
                }
            }
            return platformUrlInfo;
        }

        /// <summary>
        /// 更新平台参数信息
        /// </summary>
        public void UpdatePlatformUrlInfo()
        {
            try
            {
                // Runs in the background and returns at once. It writes the fresh parameters when
                // no local copy exists or when UpdateTime differs, so equal UpdateTime values
                // leave the file untouched. Errors inside the worker are logged there; the outer
                // catch only covers scheduling.
                AsyncHelper.DoAsync(() =>
                {
                    try
                    {
                        ClientInterfaceInfo newInfo = Instance.GetPlatformUrlOnline();
                        ClientInterfaceInfo oldInfo = Instance.GetPlatformUrlInfoFromLocal();

                        if (newInfo != null)
                        {
                            if (oldInfo == null)
                            {
                                Instance.SavePlatformUrlInfo(newInfo);
                            }
                            else
                            {
                                if (newInfo.UpdateTime != oldInfo.UpdateTime)
                                {
                                    Instance.SavePlatformUrlInfo(newInfo);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Log.Error(e);
                    }
                });
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }

        /// <summary>
        /// 获取三方合作平台列表
        /// </summary>
        /// <returns></returns>
        public List<PartnerPlatForm> GetParterPlatFormInfo()
        {
            // Fetches partner platforms, then overlays AppId, AppKey and AppUrl from the
            // ThirdPartnerConfig section on entries with the same PlatFormCode. Partners missing
            // from the config keep the server's values, and config entries with no server match
            // are ignored. A non-success reply returns null; exceptions are logged and rethrown.
            List<PartnerPlatForm> partplatformeList = null;
            try
            {
                var result = HttpHelperEx.HttpGet(AppConfig.QueryPartner, 0);//返回平台信息
                if (result.IsSucceed)
                {
                    partplatformeList = result.JObject.GetValue("data").ToObject<List<PartnerPlatForm>>();
                    ThirdPartnerConfig thirdPartConfig = (ThirdPartnerConfig)ConfigurationManager.GetSection("ThirdPartnerConfig");
                    if (thirdPartConfig != null)
                    {
                        PartnerPlatForm partPlatform;
                        foreach (ThirdPartnerElement ele in thirdPartConfig.Partners)
                        {
                            partPlatform = partplatformeList.FirstOrDefault(r => r.PlatFormCode == ele.PlatFormCode);
                            if (partPlatform != null)
                            {
                                partPlatform.AppId = ele.AppId;
                                partPlatform.AppKey = ele.AppKey;
                                partPlatform.AppUrl = ele.AppUrl;
                            }
                        }
                    }
                }
                return partplatformeList;
            }
            catch (Exception ex)
            {
                Quanevel.Common.Utility.Logger.Log.Error(ex);

                throw ex;
            }
        }

        #endregion 正常登录

        #region 二维码登录

        /// <summary>
        /// OperType "3" sends the third-party account under "qq" and "4" under "wechat"; any other
        /// type throws before a request is made. On success PlatFormList becomes a single platform
        /// from data.platformCode, and the interface list is fetched for it. The user's
        /// PlatformData and ClientCurrentInterfaceInfo are set only when that list is not empty.
        /// </summary>
        public User GetBindUserInfo(QRCLoginUserInfo user)
        {
            User bindUserInfo = null;
            JProperty ThreadPart = null;

            switch (user.OperType)
            {
                case "3":
                    ThreadPart = new JProperty("qq", user.ThirdAccount);
                    break;

                case "4":
                    ThreadPart = new JProperty("wechat", user.ThirdAccount);
                    break;

                default:
                    throw new ApplicationException("未知的类型！");
            }

            JObject Json = new JObject(ThreadPart);

            //这个参数是写死的，所以在App.Config里边增加一个配置项，一并交给系统初始化完成后进行处理（交换到应用代码集合里边的字典里边）
            var dequrl = ConfigurationManager.AppSettings["AAMtyDomain"] + @"/aamty/accountBind/login";

            var result = HttpHelperEx.HttpPost(dequrl, Json.ToString());
            if (string.IsNullOrEmpty(result.JsonString))
            {
                throw new ApplicationException(result.JsonString);
            }

            if (result.IsSucceed)
            {
                bindUserInfo = result.JObject.GetValue("userinfo").ToObject<User>();
                bindUserInfo.USessionId = result.JObject.Value<string>("usessionid");

                PlatFormList = new ObservableCollection<PlantForm>();
                PlatFormList.Add(new PlantForm() { LoginPlantFormCode = result.JObject["data"].Value<string>("platformCode") });

                List<ClientInterfaceInfo> cinfoList = GetUserLoginInterfaceInfo(PlatFormList.ToList());
                if (cinfoList != null && cinfoList.Count > 0)
                {
                    ClientInterfaceList = new ObservableCollection<ClientInterfaceInfo>(cinfoList);
                    foreach (var pf in PlatFormList)
                    {
                        pf.InterfaceInfo = ClientInterfaceList.FirstOrDefault(r => r.PlatformCode == pf.LoginPlantFormCode);
                    }
                    IsGetLocalClientInterfanceInfo = false;
                    bindUserInfo.PlatformData = PlatFormList[0];
                    // Takes the first interface entry directly rather than the one matched by
                    // code. With the single platform requested above, this is the entry the
                    // request was asked for.
                    bindUserInfo.ClientCurrentInterfaceInfo = ClientInterfaceList[0];
                }
            }
            else
            {
                throw new LoginException(result.Result, result.ResultMsg);
            }
            return bindUserInfo;
        }

        #endregion 二维码登录

        #region 登录控制

        /// <summary>
        /// Chooses among three paths from the saved LocalUser. A saved multi-platform account on
        /// its first local login ends with "777777". A saved single-platform account with interface
        /// data logs in with the saved lists. Anything else takes the online path. The latter two
        /// can fall back to OffLineLogin when IsCanOfflineLogin accepts the failure and no offline
        /// attempt is counted yet.
        /// </summary>
        public User NormalLogin(string userName, string password, string loginPlatFormCode, LocalUser luser)
        {
            User loginUser = null;

            #region 登录账户及平台列表处理

            // A multi-platform saved user with no saved interface list skips this block. It also
            // fails the single-platform test below, so it ends up on the online path.
            if (luser != null && luser.PlatFormList != null && luser.PlatFormList.Count > 1 && IsFirstLocalLogin)
            {
                //如果是当前本地用户信息账号，平台大于1且为第一次登录
                if (luser.ClientInterfaceList != null && luser.ClientInterfaceList.Count > 0)
                {
                    PlatFormList = luser.PlatFormList;
                    ClientInterfaceList = luser.ClientInterfaceList;
                    foreach (var item in ClientInterfaceList)
                    {
                        if (string.IsNullOrWhiteSpace(item.AAM_url) || string.IsNullOrEmpty(item.AAM_url_user))
                        {
                            // Refreshes the lists when a saved entry lacks either URL. For a
                            // multi-platform account that call can itself throw "301000", which
                            // leaves before the "777777" below.
                            GetPlatFormAndInterfaceInfo(userName, EncryptPasswordMD5, VersionCode);
                            break;
                        }
                    }
                    throw new ApplicationException("777777");//777777表示多平台账户并且是第一次登录
                }
            }

            #endregion 登录账户及平台列表处理

            #region 离线时登录处理

            // Needs exactly one saved platform and a non-empty saved interface list; only this
            // branch reuses the saved lists instead of asking the server first.
            if (luser != null && luser.PlatFormList != null && luser.PlatFormList.Count == 1 && luser.ClientInterfaceList != null && luser.ClientInterfaceList.Count > 0)
            {
                try
                {
                    // A saved entry without AAM_url or AAM_url_user is refreshed from the server,
                    // and the login then targets the first platform of the fresh list.
                    if (string.IsNullOrWhiteSpace(luser.ClientInterfaceList[0].AAM_url) || string.IsNullOrEmpty(luser.ClientInterfaceList[0].AAM_url_user))
                    {
                        GetPlatFormAndInterfaceInfo(userName, EncryptPasswordMD5, VersionCode);
                        loginUser = GetPlatFormUserInfo(userName, password, PlatFormList[0]);
                    }
                    else
                    {
                        PlatFormList = luser.PlatFormList;
                        ClientInterfaceList = luser.ClientInterfaceList;
                        // Fills a missing platform-to-interface link from the first saved entry,
                        // because GetPlatFormUserInfo reads InterfaceInfo before sending anything.
                        if (PlatFormList[0].InterfaceInfo == null)
                        {
                            PlatFormList[0].InterfaceInfo = ClientInterfaceList[0];
                        }
                        loginUser = GetPlatFormUserInfo(userName, password, PlatFormList[0]);
                    }
                }
                catch (Exception e)
                {
                    Logger.Log.Error(e);

                    //可离线登录则进行离线登录
                    if (IsCanOfflineLogin(e))
                    {
                        // A counter of 1 or more means an offline attempt already ran since the
                        // last reset, so this failure is rethrown and the counter cleared.
                        if (OffLineLoginTimes >= 1)
                        {
                            OffLineLoginTimes = 0;
                            throw e;
                        }
                        IsLineToOffLogin = true;
                        //进行离线登录
                        loginUser = OffLineLogin(luser, password, loginUser, loginPlatFormCode);
                    }
                    else//不可离线登录则抛出异常给登录页面提示，并将离线登录次数设置为0
                    {
                        OffLineLoginTimes = 0;
                        throw e;
                    }
                }
            }

            #endregion 离线时登录处理

            #region 在线时登录处理

            else
            {
                try
                {
                    //单平台登录处理
                    if (!IsMultiPlatForm)
                    {
                        // The single-platform online path: fetch the lists, then log into the
                        // first platform. If the server now reports "301000",
                        // GetPlatFormAndInterfaceInfo throws that code out of this try.
                        GetPlatFormAndInterfaceInfo(userName, EncryptPasswordMD5, VersionCode);
                        loginUser = GetPlatFormUserInfo(userName, password, PlatFormList[0]);
                    }
                    else
                    {
                        //多平台登录处理
                        var pf = PlatFormList.FirstOrDefault(r => r.LoginPlantFormCode == loginPlatFormCode);
                        // The platform is found by loginPlatFormCode among the lists stored by the
                        // earlier "301000" round. If no platform has that code, pf is null and the
                        // dereference throws into the catch below like any other failure.
                        if (pf.InterfaceInfo == null)
                        {
                            pf.InterfaceInfo = ClientInterfaceList.FirstOrDefault(r => r.PlatformCode == loginPlatFormCode);
                        }
                        loginUser = GetPlatFormUserInfo(userName, password, pf);
                    }
                }
                catch (Exception e)
                {
                    Logger.Log.Error(e);

                    // Unlike the saved-account branch, the fallback here also needs a LocalUser,
                    // since OffLineLogin rebuilds the user from it.
                    if (luser != null && IsCanOfflineLogin(e))
                    {
                        if (OffLineLoginTimes >= 1)
                        {
                            OffLineLoginTimes = 0;
                            throw e;
                        }
                        IsLineToOffLogin = true;
                        //进行离线登录
                        loginUser = OffLineLogin(luser, password, loginUser, loginPlatFormCode);
                    }
                    else//不可离线登录则抛出异常给登录页面提示，并将离线登录次数设置为0
                    {
                        OffLineLoginTimes = 0;
                        throw e;
                    }
                }
            }

            #endregion 在线时登录处理

            return loginUser;
        }

        /// <summary>
        /// The entry point for every login mode. Online it gets a user for the current mode,
        /// enriches it, and checks authorization unless an offline fallback already happened;
        /// offline it tries OffLineLogin except in QR mode. It then rejects non-teachers, sets
        /// AppState.User, refreshes interface data, builds ClassList and starts the usage queues.
        /// The returned cache holds only UserInfo.
        /// </summary>
        public UserCache Login(string userName, string password, string loginPlatFormCode, LocalUser luser)
        {
            // Reset first so that only a fallback started during this call marks the attempt as
            // online-to-offline.
            IsLineToOffLogin = false;
            Logger.Log.Info("开始获取用户信息");
            User loginUser = null;

            // Stored before anything can throw; UpdateClientInterfaceInfo later reads this
            // LocalUser's saved interface list.
            CurrentLocalUser = luser;

            #region 登录获取

            if (AppState.IsOnline)
            {
                IsOfflineLoginAction = false;
                switch (cLoginMode)
                {
                    case ClientLoginMode.UserNameAndPwd:
                        loginUser = NormalLogin(userName, password, loginPlatFormCode, luser);
                        break;

                    case ClientLoginMode.QRCode:
                        loginUser = QRCodeLogin(QRCodeUserInfo, luser);
                        break;

                    case ClientLoginMode.ThirdPart:
                        loginUser = ThirdPartLogin(OAuthClient);
                        break;

                    default:
                        throw new ApplicationException("未知的登录模式！");
                }
                #region 获取实名化信息
                // Fills AAM_url_user as AAM_url + "user/" when empty, then requests that URL
                // followed by the user id. After an offline fallback AppState.IsOnline is false,
                // so UpdateUserInfomation returns null and nothing is copied.
                if (loginUser != null && loginUser.ClientCurrentInterfaceInfo != null)
                {
                    if (string.IsNullOrEmpty(loginUser.ClientCurrentInterfaceInfo.AAM_url_user))
                        loginUser.ClientCurrentInterfaceInfo.AAM_url_user = loginUser.ClientCurrentInterfaceInfo.AAM_url + "user/";
                    UserInfo_2 xxuser = UpdateUserInfomation(loginUser.ClientCurrentInterfaceInfo.AAM_url_user + loginUser.UserId);
                    if (xxuser != null)
                    {
                        #region 更新缺少的个人信息

                        loginUser.Personid = xxuser.Personid;
                        loginUser.Email = xxuser.Email;
                        loginUser.Birthday = xxuser.Birthday;
                        loginUser.Gender = xxuser.Gender;
                        loginUser.Name = xxuser.Name;
                        loginUser.UserType = xxuser.Usertype;
                        loginUser.FnasCount = xxuser.Fnascount;
                        loginUser.IsLeader = xxuser.Isleader;
                        loginUser.IsfamousTeacher = xxuser.Isfamousteacher;
                        loginUser.TeachingInfoList = xxuser.TeachingInfoList;
                        loginUser.UserLogoList = xxuser.UserLogoList;
                        loginUser.OrgId = xxuser.Orgaid;
                        loginUser.OrgName = xxuser.Organame;
                        loginUser.ProvinceName = xxuser.Provicename;
                        loginUser.CityName = xxuser.Cityname;
                        loginUser.ProvinceCode = xxuser.Provicecode;
                        loginUser.CityCode = xxuser.Citycode;
                        loginUser.Accountid = xxuser.Account;
                        // The mobile number is the only field filled just when the login reply
                        // left it empty; the other profile fields are overwritten by the fetched
                        // values.
                        if (!string.IsNullOrEmpty(xxuser.MobileNumber) && string.IsNullOrEmpty(loginUser.MobileNumber))
                        {
                            loginUser.MobileNumber = xxuser.MobileNumber;
                        }

                        #endregion 更新缺少的个人信息
                    }
                }

                #endregion 获取实名化信息

                #region 获取用户权限服务

                // Skipped after an offline fallback, because OffLineLogin has already required
                // HasAuthorization from the saved data.
                if (!IsOfflineLoginAction)
                {
                    try
                    {
                        // Any code other than "000000" marks the user unauthorized and throws
                        // LoginException with a message chosen from the list below; unlisted codes
                        // get an empty message. The listed codes are all in IsCanOfflineLogin's
                        // block list, so they are rethrown rather than retried offline.
                        var authCode = CheckServicesAuthorization(loginUser);
                        if (!authCode.Equals("000000"))
                        {
                            loginUser.HasAuthorization = false;
                            var authMessage = "";
                            if (authCode == "001001") authMessage = "用户未授权，请联系在线客服";
                            if (authCode == "001002") authMessage = "授权过期或生效时间没到，请联系在线客服";
                            if (authCode == "002001") authMessage = "未授权，请先进行购买";
                            if (authCode == "002002") authMessage = "授权过期或生效时间没到，请联系在线客服";
                            if (authCode == "111111") authMessage = "系统错误";
                            throw new LoginException(authCode, authMessage);//获取用户权限服务
                        }

                        // Set only when the code is exactly "000000"; SaveUserInfo copies this
                        // flag into the LocalUser, and OffLineLogin later requires it.
                        loginUser.HasAuthorization = true;
                    }
                    catch (Exception e)
                    {
                        Logger.Log.Error(e);

                        //可离线登录则进行离线登录
                        if (IsCanOfflineLogin(e))
                        {
                            // Same single-retry rule as in NormalLogin: with an offline attempt
                            // already counted, the error is rethrown and the counter cleared.
                            if (OffLineLoginTimes >= 1)
                            {
                                OffLineLoginTimes = 0;
                                throw e;
                            }
                            IsLineToOffLogin = true;
                            //进行离线登录
                            loginUser = OffLineLogin(luser, password, loginUser, loginPlatFormCode);
                        }
                        else//不可离线登录则抛出异常给登录页面提示，并将离线登录次数设置为0
                        {
                            OffLineLoginTimes = 0;
                            throw e;
                        }
                    }
                }

                #endregion 获取用户权限服务
            }
            else
            {
                // Without a network connection only password users try offline login. In QR mode
                // loginUser stays null and the method ends in the ApplicationException at the
                // bottom.
                IsLineToOffLogin = false;
                //仅让非二维码的进行离线登录
                if (!IsQRCLogin)
                {
                    loginUser = OffLineLogin(luser, password, loginUser, loginPlatFormCode);
                }
            }

            #endregion 登录获取

            #region 登录处理结束

            Logger.Log.Info("获取用户信息结束！");
            if (loginUser != null)
            {
                // Only user types "1" and "10002" pass. The message thrown here is one of the four
                // that IsCanOfflineLogin refuses to retry offline.
                if (!(loginUser.UserType == "1" || loginUser.UserType == "10002"))
                {
                    throw new ApplicationException("当前登录用户不是教师！");
                }
                // EncryptPassword holds the value from the last getPwdByEncryptType call, so after
                // an offline login it may come from an earlier attempt.
                loginUser.EncrptionPassword = EncryptPassword;
                // AppState.User is set before the cache work below, because GetWorkspaceUrl and
                // the later per-user helpers read it.
                AppState.User = loginUser;

                var ucache = new UserCache();

                //更新平台参数
                #region 缓存信息获取

                if (!IsCountryPlantLogin && !IsThirdPartLogin)
                {
                    // Runs only for normal and QR logins. Every failure inside is logged and login
                    // continues with whatever interface data was already attached.
                    try
                    {
                        // When the lists came from the server in this session, every entry's
                        // workspace URL is rewritten with the new uid and usid, and the list is
                        // attached to the user.
                        if (!IsGetLocalClientInterfanceInfo)
                        {
                            if (ClientInterfaceList != null && ClientInterfaceList.Count > 0)
                            {
                                foreach (var userinterinfo in ClientInterfaceList)
                                {
                                    userinterinfo.WorkspaceUrl = GetWorkspaceUrl(userinterinfo.WorkspaceUrl, loginUser);
                                }
                                loginUser.ClientInterfaceList = ClientInterfaceList;
                                loginUser.PlatformResTag = loginUser.ClientCurrentInterfaceInfo.PlatformResTag;
                            }
                        }
                        else
                        {
                            // When the interface data came from local storage, a saved
                            // PlatformResTag means the saved list is reused. Without it the list
                            // is fetched again and the current entry re-chosen.
                            if (!string.IsNullOrWhiteSpace(loginUser.ClientCurrentInterfaceInfo.PlatformResTag))
                            {
                                loginUser.PlatformResTag = loginUser.ClientCurrentInterfaceInfo.PlatformResTag;
                                loginUser.ClientInterfaceList = luser.ClientInterfaceList;
                            }
                            else
                            {
                                // With exactly one entry it becomes the current interface;
                                // otherwise the entry is matched by loginPlatFormCode. A blank
                                // PlatformResTag falls back to "0".
                                ClientInterfaceList = new ObservableCollection<ClientInterfaceInfo>(GetUserLoginInterfaceInfo(PlatFormList.ToList()));//返回平台信息
                                loginUser.ClientInterfaceList = ClientInterfaceList;
                                //当平台信息只有一套的时候就直接赋值
                                if (ClientInterfaceList != null && ClientInterfaceList.Count == 1)
                                {
                                    loginUser.ClientCurrentInterfaceInfo = ClientInterfaceList[0];
                                }
                                else
                                {
                                    loginUser.ClientCurrentInterfaceInfo = ClientInterfaceList.FirstOrDefault(r => r.PlatformCode == loginPlatFormCode);
                                }

                                if (!string.IsNullOrWhiteSpace(loginUser.ClientCurrentInterfaceInfo.PlatformResTag))
                                {
                                    loginUser.PlatformResTag = loginUser.ClientCurrentInterfaceInfo.PlatformResTag;
                                }
                                else
                                {
                                    loginUser.PlatformResTag = "0";
                                }
                            }
                        }

                        // GetWorkspaceUrl cuts any old "&uid=" tail and appends the current user
                        // id and session id, so the URL always carries this login's session.
                        loginUser.ClientCurrentInterfaceInfo.WorkspaceUrl = GetWorkspaceUrl(loginUser.ClientCurrentInterfaceInfo.WorkspaceUrl, loginUser);
                        string expurl = null;
                        // Everything from "&userid=" onward is replaced by the current user id and
                        // usertype 1, so the experience URL points at this user.
                        if (!string.IsNullOrWhiteSpace(loginUser.ClientCurrentInterfaceInfo.Edu_User_Experience))
                        {
                            var itemlength = loginUser.ClientCurrentInterfaceInfo.Edu_User_Experience.Length;
                            var index = loginUser.ClientCurrentInterfaceInfo.Edu_User_Experience.IndexOf("&userid=");
                            expurl = loginUser.ClientCurrentInterfaceInfo.Edu_User_Experience.Substring(0, index);
                            expurl += string.Format("&userid={0}&usertype=1", loginUser.UserId);
                            loginUser.ClientCurrentInterfaceInfo.Edu_User_Experience = expurl;
                        }

                        try
                        {
                            // Copies the temporary-ticket and sign-up URLs into global
                            // configuration; a failure here is logged separately so the rest of
                            // the block still counts as done.
                            ClientInterfaceInfo inf = loginUser.ClientCurrentInterfaceInfo;
                            if (inf != null)
                            {
                                //更新优师优课请求临时票据的地址和报名地址
                                CustomConfiguration.GetYouShiYouKeTempTicketUrl = inf.TempTicket;
                                CustomConfiguration.YouShiYouKeBaoMingUrl = inf.EsekUrl;
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.Log.Error(e);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Log.Error(e);
                    }
                }

                #endregion 缓存信息获取

                ucache.UserInfo = loginUser;

                //将班级信息读取到缓存中
                try
                {
                    // Builds one Class per distinct ClassId, keeping the first name seen. Entries
                    // for class A twice and class B once give two classes. A null TeachingInfoList
                    // throws, is logged, and leaves ClassList empty.
                    ClassList = new List<Class>();
                    foreach (var item in loginUser.TeachingInfoList)//这个loginuser的赛格属性和实际值是对不上的，是json序列化后不相应的，到时候要注意引用
                    {
                        var result = ClassList.FirstOrDefault(r => r.ClassId == item.ClassId);
                        if (result == null)
                        {
                            var stum = new Class();
                            stum.ClassId = item.ClassId;
                            stum.ClassName = item.ClassName;
                            ClassList.Add(stum);
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Log.Error(e);
                }

                // Started last, so the usage queues get the final user id and platform codes. The
                // returned cache has only UserInfo; its dictionaries stay null until filled
                // elsewhere.
                StartUsageQueues(loginUser);
                return ucache;
            }
            else
            {
                // Reached when no user was produced, such as an offline start in QR mode. This
                // exact message is also one that IsCanOfflineLogin blocks.
                throw new ApplicationException("用户名或密码错误！");
            }

            #endregion 登录处理结束
        }

        /// <summary>
        /// The usage queues (034) send as the signed-in user from now on (id, login guid, version,
        /// platform, account, login time, the events sent at once); the first login starts their
        /// senders, App.OnExit sends what is left and stops them.
        /// </summary>
        public void StartUsageQueues(User user)
        {
            // The queues count as started once UserIdAndGuidValues is non-null. Every call
            // replaces keys 1 to 5 (user id, LoginGuid, version, platform code, user name), the
            // login time and the platform code. Only the first call starts both queues, so a
            // second login reuses the running senders with the new values.
            bool started = MessageQueueManage.UserIdAndGuidValues != null;
            MessageQueueManage.UserIdAndGuidValues = new Dictionary<int, string> { { 1, user.UserId }, { 2, LoginGuid }, { 3, VersionCode }, { 4, user.PlatformCode }, { 5, user.UserName } };
            MessageQueueManage.LoginTime = DateTime.Now;
            MessageQueueManage.Login_Platform_Code = user.LoginPlatformCode;
            MessageQueueManage.IntiEffectiveActivity(user.LoginPlatformCode, user.PlatformCode);
            if (started) return;
            MessageQueueManage.StartQueue(0);
            ResMessageQueueManage.StartQueue(0);
        }

        /// <summary>
        /// 更新客户端平台服务器接口列表的信息
        /// </summary>
        public void UpdateClientInterfaceInfo()
        {
            // Runs in the background and refreshes the lists with the seeded hash as password.
            // Each saved entry of CurrentLocalUser is compared with the fresh entry of the same
            // code; if any UpdateTime differs, AppState.User gets the fresh list. SaveUserInfo
            // runs on both the success and the error path, so the local account list is rewritten
            // either way.
            try
            {
                Action refreshInterfaceInfo = () =>
                {
                    try
                    {
                        var addPlatformCount = 0;

                        GetPlatFormAndInterfaceInfo(AppState.User.UserName, EncryptPasswordMD5, VersionCode);
                        if (ClientInterfaceList != null && ClientInterfaceList.Count > 0)
                        {
                            ClientInterfaceInfo olderInfo;
                            foreach (var lc in CurrentLocalUser.ClientInterfaceList)
                            {
                                olderInfo = ClientInterfaceList.FirstOrDefault(r => r.PlatformCode == lc.PlatformCode);
                                // A saved code missing from the fresh list makes olderInfo null
                                // and throws; the catch still saves the user and logs the error.
                                if (olderInfo.UpdateTime != lc.UpdateTime)
                                {
                                    addPlatformCount++;
                                }
                            }
                            if (addPlatformCount > 0)
                            {
                                AppState.User.ClientInterfaceList = new ObservableCollection<ClientInterfaceInfo>(ClientInterfaceList);
                            }
                        }
                        SaveUserInfo(AppState.User);
                    }
                    catch (Exception e)
                    {
                        SaveUserInfo(AppState.User);
                        Logger.Log.Error(e);
                    }
                };
                AsyncHelper.DoAsync(refreshInterfaceInfo);
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }

        /// <summary>
        /// 检测用户是否被授权
        /// </summary>
        public string CheckServicesAuthorization(User u)
        {
            // Posts six user fields with nulls replaced by "", using a 10000 timeout. The returned
            // string is the server's "result" code, which Login compares with "000000". Errors in
            // the activity and interval handling are logged only, while failures of the request
            // itself are logged and rethrown.
            try
            {
                JObject Json = new JObject(new JProperty("userId", u.UserId == null ? "" : u.UserId),
                                            new JProperty("account", u.UserName == null ? "" : u.UserName),
                                            new JProperty("userPlatformCode", u.PlatformCode == null ? "" : u.PlatformCode),
                                            new JProperty("loginPlatformCode", u.LoginPlatformCode == null ? "" : u.LoginPlatformCode),
                                            new JProperty("areaCode", u.AreaId == null ? "" : u.AreaId),//此处需要注意的
                                            new JProperty("orgId", u.OrgId == null ? "" : u.OrgId)
                    );//此处应该是返回数据的Orgcode或者是OrgId
                var result = HttpHelperEx.HttpPost(AppConfig.ServicesAuthorization, Json.ToString(), 10000);
                var checkResult = result.JObject.Value<string>("result");

                //获取活动信息
                try
                {
                    dynamic msgdata = result.JObject;
                    //参赛活动特殊处理
                    CustomConfiguration.IsHaveActivity = "0";

                    // These two flags are set on every check, whatever the server answers.
                    CustomConfiguration.IsHaveYouShiYouKe = "1";
                    // On success the authorised module list goes into global configuration at
                    // once. A background task then writes it to AuthorisedModels.Dat under the
                    // user id, which OffLineLogin reads back later.
                    if (result.IsSucceed)
                    {
                        //请求一个，将授权的模块写入到本地文件中
                        var re = result.GetData<AuthorisedInfo>();
                        //write to app's domain
                        CustomConfiguration.AuthorisedModelList = re.ModelList;
                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                var path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "AuthorisedModels.Dat");
                                var dat = new DatEx(path);
                                if (File.Exists(path))
                                {
                                    try
                                    {
                                        // When the file exists it is loaded and DicAll copied into
                                        // Dic before SetData, so the save starts from the file's
                                        // content; load errors are swallowed here.
                                        dat.LoadDataInfo(u.UserId);
                                        dat.Dic = dat.DicAll;
                                    }
                                    catch
                                    {
                                    }
                                }
                                dat.SetData(u.UserId, re.ModelList);
                                dat.SaveDataInfo(path);
                            }
                            catch (Exception ex)
                            {
                                Logger.Log.Error(ex);
                            }
                        });
                    }


                    //获取消息机制开关的code、推送消息和读取消息的间隔时间
                    string interval = string.Format("{0},{1}", msgdata.data.check_msg, msgdata.data.check_msg_time);
                    // The interval setting is built as "check_msg,check_msg_time" from the reply's
                    // data. The exe config is rewritten and the section refreshed only when that
                    // string differs from the current value. Missing data makes the dynamic access
                    // throw, which the inner catch logs.
                    if (interval != ConfigurationManager.AppSettings["ReadMessageInterval"])
                    {
                        var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                        config.AppSettings.Settings["ReadMessageInterval"].Value = interval;
                        config.Save();
                        ConfigurationManager.RefreshSection("appSettings");
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log.Error("获取参赛活动Tag出错", ex);
                }
                return checkResult;
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
                throw ex;//此处抛出异常在主页面接到并返回登录页面
            }
        }

        /// <summary>
        /// 获取用户头像
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        public BitmapImage GetUserLogo(byte[] b)
        {
            // Decodes the bytes when there are any and falls back to the packaged default avatar
            // when they are empty or decoding gives null, so callers always get an image object.
            BitmapImage logo = null;
            if (b != null && b.Length > 0)
            {
                logo = Utils.GetUserLogo(b);
            }
            if (logo == null)
                logo = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../Images/Login/头像.png", System.UriKind.RelativeOrAbsolute));
            return logo;
        }

        #endregion 登录控制

        #region 三方登录
        /// <summary>
        /// 获取三方登录的用户信息
        /// </summary>
        /// <param name="OAuth"></param>
        /// <returns></returns>
        public User ThirdPartLogin(OpenAuth.TYOpenAuthClient OAuth)//传递获取到的数据进来，开始后续的处理
        {
            // Builds a User from the OAuth profile. Fields the profile lacks are empty strings,
            // the access token serves as session id, and the avatar URL becomes a type "2" logo.
            // Classes are fetched only for user type 10002. The interface info is a new object
            // carrying just the workspace URL, which Login's refresh block leaves alone for
            // third-party logins.
            User loginUser = null;

            ElreLorUserInfo info = OAuth.GetUserInfo<ElreLorUserInfo>();

            List<TeachingInfo> classlist = new List<TeachingInfo>();

            //10002是老师，10001是学生，这个类型是写死的，如果要修改传参就需要对参数进行修改
            if (info.UserType == 10002)
            {
                // Each class object supplies "id" and "name", which become ClassId and ClassName
                // of a TeachingInfo entry.
                JArray classes = OAuth.GetClassesInfo(info.UId);//classes是班级信息,classes的id是classid,classesn是班级名称classname
                if (classes != null)
                {
                    //处理数据
                    foreach (var c in classes)
                    {
                        classlist.Add(new TeachingInfo() { ClassId = c.Value<string>("id"), ClassName = c.Value<string>("name") });
                    }
                }
            }

            if (info != null)
            {
                // The OAuth client's platform code fills the profile's LoginPlatformCode, which
                // then serves as both PlatformCode and the platform name below.
                info.LoginPlatformCode = OAuth.PlatFormCode;
                loginUser = new User()
                {
                    Personid = info.UId,

                    UserName = info.LoginName,

                    PassWord = "",
                    AreaCode="",
                    CityCode = "",
                    CityName = "",
                    ProvinceCode = "",
                    ProvinceName ="",
                    Birthday = "",

                    MobileNumber = "",

                    Email = info.Email,

                    UserType = info.UserType.ToString(),

                    Name = info.RealName,

                    Gender = info.Gender.ToString(),

                    OrgId = info.UnitId.ToString(),
                    
                    OrgName = info.UnitName,

                    IdCardno = info.IdCard,

                    Accountid = info.UId,

                    WorkspaceUrl = info.SpaceUrl,

                    USessionId = OAuth.AccessToken,

                    TeachingInfoList = new ObservableCollection<TeachingInfo>(classlist),//班级信息，学科信息，那几个id是组成个唯一标识的

                    UserLogoList = new ObservableCollection<UserLogo>() { new UserLogo() { UserLogoType = "2", UserLogoUrl = OAuth.GetUserImageUrl() } },

                    PlatformCode = info.LoginPlatformCode,

                    PlatformData = new PlantForm() { PlantFormName = info.LoginPlatformCode, LoginPlantFormCode = info.LoginPlatformCode },

                    ClientCurrentInterfaceInfo = new ClientInterfaceInfo(),

                };

                // Repeats the space URL on the new interface info, since GetUserImage and other
                // readers look at ClientCurrentInterfaceInfo rather than the user field.
                loginUser.ClientCurrentInterfaceInfo.WorkspaceUrl = info.SpaceUrl;

                //. 设置为已经获取过了，接下来需要进行内网外网的判断
                IsGetLocalClientInterfanceInfo = false;
            }
            return loginUser;
        }

        /// <summary>
        /// 二维码登录用户信息获取
        /// </summary>
        /// <returns></returns>
        public User QRCodeLogin(QRCLoginUserInfo user, LocalUser luser)
        {
            // Bound third-party accounts go through GetBindUserInfo. Other scans pick the platform
            // named by the scan's LoginPlatformCode from the saved lists, refreshed from the
            // server when a saved entry lacks a URL, or from a fresh server list. They then log in
            // with the scanned password, which getPwdByEncryptType RC4-encodes in QR mode.
            User loginUser = null;

            #region 进入windows登陆流程

            if (user.IsBindUser)
            {
                loginUser = GetBindUserInfo(user);
            }
            else
            {
                PlantForm param = null;
                if (luser != null && luser.PlatFormList != null && luser.PlatFormList.Count > 0)
                {
                    if (luser.ClientInterfaceList != null && luser.ClientInterfaceList.Count > 0)
                    {
                        PlatFormList = luser.PlatFormList;
                        ClientInterfaceList = luser.ClientInterfaceList;
                        //这里是针对授权模式的在app.config的配置文件中开启强制更新平台参数行为为了呈现效果
                        foreach (var item in ClientInterfaceList)
                        {
                            if (string.IsNullOrWhiteSpace(item.AAM_url) || string.IsNullOrEmpty(item.AAM_url_user))
                            {
                                GetPlatFormAndInterfaceInfo(user.UserName, EncryptPasswordMD5, VersionCode);
                                break;
                            }
                        }
                        // The platform and interface entry are both chosen by the scanned code;
                        // the interface is attached only when the platform has none yet.
                        param = PlatFormList.FirstOrDefault(r => r.LoginPlantFormCode == user.LoginPlatformCode);
                        var ccinfo = ClientInterfaceList.FirstOrDefault(r => r.PlatformCode == user.LoginPlatformCode);
                        if (param != null && param.InterfaceInfo == null)
                        {
                            param.InterfaceInfo = ccinfo;
                        }
                    }
                    else
                    {
                        // No usable saved interface list means the server lists are fetched and
                        // the platform is picked from them.
                        GetPlatFormAndInterfaceInfo(user.UserName, EncryptPasswordMD5, VersionCode);
                        param = PlatFormList.FirstOrDefault(r => r.LoginPlantFormCode == user.LoginPlatformCode);
                    }
                }
                else//如果是第一次测试登录就进入此段程序
                {
                    GetPlatFormAndInterfaceInfo(user.UserName, EncryptPasswordMD5, VersionCode);
                    param = PlatFormList.FirstOrDefault(r => r.LoginPlantFormCode == user.LoginPlatformCode);
                }
                loginUser = GetPlatFormUserInfo(user.UserName, user.Password, param);
            }

            #endregion 进入windows登陆流程
            return loginUser;
        }

        #endregion 三方登录

        #region Chapters

        /// <summary>
        /// 获取当前用户的所有教材根节点信息
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.IList<TeachingChapter> GetAllRootTeachingChapter()
        {
            // Returns a copy of the root chapters made by SerializableHelper.Clone. It gives an
            // empty list when there is no cache, no chapter dictionary, or an error.
            try
            {
                if (UserCacheData != null && UserCacheData.ChapterDict != null)
                    return SerializableHelper.Clone<System.Collections.Generic.List<TeachingChapter>>(Enumerable.ToList(UserCacheData.ChapterDict.Values));
                return new System.Collections.Generic.List<TeachingChapter>();
            }
            catch (Exception e)
            {
                Logger.Log.Error(e);
                return new System.Collections.Generic.List<TeachingChapter>();
            }
        }

        /// <summary>
        /// Builds a root chapter from the book, with Id and TextbookId both set to FolderId. Adding
        /// keeps an existing entry with that key, and removing drops it only when present. A null
        /// cache is skipped silently; a null ChapterDict throws and is logged.
        /// </summary>
        public void UpdateTeachingChapterCache(Models.AssociateBook.Book book, bool isAdd)
        {
            try
            {
                if (UserCacheData != null)
                {
                    TeachingChapter chapter = new TeachingChapter()
                    {
                        GradeId = string.Empty,
                        SubjectId = book.SubjectId,
                        ChapterId = string.Empty,
                        ParentId = string.Empty,
                        SubjectName = book.SubjectName,

                        EditionId = book.EditionId,
                        EditionName = book.EditionName,

                        TextbookId = book.FolderId,
                        TextbookName = book.FolderName,
                        ObjectName = book.FolderName,

                        VolumeId = book.VolumeId,
                        VolumeName = book.VolumeName,

                        IsExpanded = true,

                        //此处的ID必须不一样
                        Id = book.FolderId,
                        BookId = book.Id,
                        PeriodId = book.PeriodId
                    };

                    // The dictionary key is TextbookId while GetTeachingChapterByRootId looks
                    // chapters up by Id; the two lookups agree only because both are FolderId
                    // here.
                    if (isAdd)
                    {
                        if (!UserCacheData.ChapterDict.ContainsKey(chapter.TextbookId))
                        {
                            UserCacheData.ChapterDict[chapter.TextbookId] = chapter;
                        }
                    }
                    else
                    {
                        if (UserCacheData.ChapterDict.ContainsKey(chapter.TextbookId))
                        {
                            UserCacheData.ChapterDict.Remove(chapter.TextbookId);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log.Error(e);
            }
        }

        /// <summary>
        /// 获取指定教材节点的所有子元素
        /// </summary>
        /// <param name="chapter"></param>
        /// <returns></returns>
        public System.Collections.Generic.IList<TeachingChapter> GetTeachingChapterByRoot(TeachingChapter chapter)
        {
            return GetTeachingChapterByRootId(chapter.Id);
        }

        /// <summary>
        /// Maps a root chapter id to the root followed by its children. Entries are only added
        /// here, so a root fetched once is served from memory on later calls.
        /// </summary>
        private Dictionary<string, System.Collections.Generic.List<TeachingChapter>> AllChapterDict = new Dictionary<string, List<TeachingChapter>>();

        /// <summary>
        /// Guards only the final insert into AllChapterDict; the fetch of children happens outside
        /// the lock.
        /// </summary>
        private object lockObj = new object();

        /// <summary>
        /// （同步获取）获取指定教材节点的所有子元素
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public System.Collections.Generic.IList<TeachingChapter> GetTeachingChapterByRootId(string id)
        {
            // On a miss the root must be present in ChapterDict, and its children must be
            // non-empty, or an ApplicationException is thrown. Two threads missing the same id
            // both fetch children; the re-check inside the lock keeps the first list stored.
            // Callers receive a clone, so changes to the result do not reach the cache.
            if (AllChapterDict.ContainsKey(id) == false)
            {
                if (UserCacheData == null || UserCacheData.ChapterDict == null || UserCacheData.ChapterDict.ContainsKey(id) == false)
                {
                    throw new ApplicationException("加载章节信息发生异常！");
                }

                var children = AssociateBookManager.Instance.GetBookChapers(UserCacheData.ChapterDict[id]);

                if (children == null || children.Count == 0)
                    throw new ApplicationException("加载章节信息失败！");

                lock (lockObj)
                {
                    // Inserting the root at index 0 is what lets
                    // GetNoRootTeachingChapterTreeByRoot remove it again by Id.
                    children.Insert(0, UserCacheData.ChapterDict[id]);

                    if (AllChapterDict.ContainsKey(id) == false)
                        AllChapterDict.Add(id, children);
                }
            }
            return SerializableHelper.Clone<List<TeachingChapter>>(AllChapterDict[id]);
        }

        public IList<TeachingChapter> GetTeachingChapterTreeByRoot(TeachingChapter chapter)
        {
            // Builds the tree from the root together with its children, as returned by
            // GetTeachingChapterByRoot.
            return TreeHelper.GenerateTree(GetTeachingChapterByRoot(chapter));
        }

        public IList<TeachingChapter> GetNoRootTeachingChapterTreeByRoot(TeachingChapter chapter)
        {
            // Delegates to the id overload with the chapter's Id.
            return GetNoRootTeachingChapterTreeByRoot(chapter.Id);
        }

        public IList<TeachingChapter> GetNoRootTeachingChapterTreeByRoot(string id)
        {
            try
            {
                // Filters out the root by Id before building the tree, so only its descendants
                // form the result. Errors are logged and rethrown.
                var list = GetTeachingChapterByRootId(id).Where(r => r.Id != id).ToList();
                return TreeHelper.GenerateTree(list);
            }
            catch (Exception e)
            {
                Logger.Log.Error(e);
                throw e;
            }
        }

        /// <summary>
        /// Uses textbooks saved on disk first; only when none exist and the client is online are
        /// they fetched, marked as fetched and saved. The dictionary is keyed by Id, and the first
        /// duplicate wins. Any error returns null rather than an empty dictionary.
        /// </summary>
        public Dictionary<string, TeachingChapter> GetAllTeachingChapter(User user)
        {
            Dictionary<string, TeachingChapter> teachers = new Dictionary<string, TeachingChapter>();
            try
            {
                List<TeachingChapter> TextBookList = AssociateBookManager.Instance.GetTextBookInfoFromLocal(user);
                if (TextBookList == null || TextBookList.Count <= 0)
                {
                    if (AppState.IsOnline)
                    {
                        TextBookList = AssociateBookManager.Instance.GetMyTeachingBooks(user);
                        if (TextBookList != null && TextBookList.Count > 0)
                        {
                            AssociateBookManager.Instance.HasGetTextBookOnline = true;
                            AssociateBookManager.Instance.SaveTextBookListInfo(new ObservableCollection<TeachingChapter>(TextBookList));
                        }
                    }
                }
                if (TextBookList != null)
                {
                    foreach (var item in TextBookList)
                    {
                        if (!teachers.ContainsKey(item.Id))
                            teachers[item.Id] = item;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log.Error(e);
                return null;
            }
            return teachers;
        }
        #endregion Chapters

        #region ClassStudent

        /// <summary>
        /// 获取缓存中所有班级的学生
        /// </summary>
        /// <returns></returns>
        public List<Student> GetAllStudent()
        {
            List<Student> students = new List<Student>();
            // Needs UserCacheData and its ClassDict to be filled, as GetClassStudentsInfo does; it
            // flattens every class's StudentList in dictionary order.
            foreach (var item in UserCacheData.ClassDict.Values)
            {
                students.AddRange(item.StudentList);
            }
            return students;
        }

        /// <summary>
        /// 获取所有班级信息
        /// </summary>
        /// <returns></returns>
        public List<Class> GetAllClass()
        {
            try
            {
                // Returns the cached classes when there are any, otherwise rebuilds them through
                // GetClassStudentsInfo. Any error, including a null cache, is logged and gives
                // null.
                if (UserCacheData.ClassDict != null && UserCacheData.ClassDict.Count > 0)
                {
                    return UserCacheData.ClassDict.Values.ToList();
                }
                return GetClassStudentsInfo();
            }
            catch (Exception e)
            {
                Logger.Log.Error(e);
                return null;
            }
        }

        /// <summary>
        /// 获取所需的老师班级和学生信息
        /// </summary>
        /// <returns></returns>
        public List<Class> GetClassStudentsInfo()
        {
            Class stum;
            ObservableCollection<Student> stuList;
            List<Student> queryStudents;
            List<String> sids;
            try
            {
                // Replaced at the start, so a failure part-way leaves only the classes handled so
                // far. The exception is logged and rethrown.
                UserCacheData.ClassDict = new Dictionary<string, Class>();
                if (AppState.User != null && AppState.User.TeachingInfoList != null && AppState.User.TeachingInfoList.Count > 0)
                {
                    foreach (var item in AppState.User.TeachingInfoList)
                    {
                        stum = new Class();
                        stum.ClassId = item.ClassId;
                        stum.ClassName = item.ClassName;

                        if (!UserCacheData.ClassDict.ContainsKey(stum.ClassId))
                        {
                            // Students come from disk first and from the class query only when
                            // none are stored locally and the client is online.
                            stuList = GetStudentsLocal(stum.ClassId);
                            if (stuList == null || stuList.Count <= 0)
                            {
                                if (AppState.IsOnline)
                                {
                                    queryStudents = QueryClassMember(stum.ClassId, AppState.User.PlatformData.PlantFormUrl + AppConfig.queryClassStudentReq);
                                    if (queryStudents != null && queryStudents.Count > 0)
                                        stuList = new ObservableCollection<Student>(queryStudents);
                                }
                            }
                            if (stuList != null && stuList.Count > 0)
                            {
                                foreach (var stuItem in stuList)
                                {
                                    stuItem.ClassId = stum.ClassId;
                                    stuItem.ClassName = stum.ClassName;
                                    // Students are tagged with the class and added once per
                                    // UserId: a list holding u1, u2, u1 yields u1 and u2. A class
                                    // with no students is still added, with an empty list.
                                    sids = stum.StudentList.Select(r => r.UserId).ToList();
                                    if (!sids.Contains(stuItem.UserId))
                                    {
                                        stum.StudentList.Add(stuItem);
                                    }
                                }
                            }
                            UserCacheData.ClassDict.Add(stum.ClassId, stum);
                        }
                    }
                }

                return UserCacheData.ClassDict.Values.ToList();
            }
            catch (Exception e)
            {
                Logger.Log.Error("加载班级学生信息发生异常", e);
                throw e;
            }
        }

        /// <summary>
        /// 本地保存学生信息
        /// </summary>
        /// <param name="stuList"></param>
        public void SaveStudentsInfo(ObservableCollection<Student> stuList, string classId)
        {
            // Writes one class's students into
            // Users\{UserId}\{LoginPlantFormCode}\StudentsInfo.Dat under the key
            // "{LoginPlantFormCode}_{classId}". GetStudentsLocal reads that same key, so the two
            // must use the same format.
            string paramsPath = string.Format("Users\\{0}\\{1}\\StudentsInfo.Dat", AppState.User.UserId, AppState.User.PlatformData.LoginPlantFormCode);
            string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), paramsPath);

            string dirpath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), string.Format("Users\\{0}\\{1}", AppState.User.UserId, AppState.User.PlatformData.LoginPlantFormCode));
            if (!Directory.Exists(dirpath))
            {
                Directory.CreateDirectory(dirpath);
            }
            if (SaveStuInstance == null)
            {
                SaveStuInstance = new DatEx(path);
            }
            SaveStuInstance.SetData(AppState.User.PlatformData.LoginPlantFormCode+"_"+classId, stuList);
            SaveStuInstance.SaveDataInfo(path);
        }

        /// <summary>
        /// 获取本地的学生信息
        /// </summary>
        public ObservableCollection<Student> GetStudentsLocal(string classId)
        {
            // Looks in the platform-specific file first and then in the older per-user file. It
            // returns an empty collection, not null, when no file or key exists or on error, which
            // GetClassStudentsInfo treats as "ask the server".
            ObservableCollection<Student> userList = new ObservableCollection<Student>();
            try
            {
                string paramsPath = string.Format("Users\\{0}\\StudentsInfo.Dat", AppState.User.UserId);
                string UsersPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), paramsPath);

                string paramsPath2 = string.Format("Users\\{0}\\{1}\\StudentsInfo.Dat", AppState.User.UserId, AppState.User.PlatformData.LoginPlantFormCode);
                string UsersPath2 = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), paramsPath2);

                string path = string.Empty;
                if (File.Exists(UsersPath2))
                {
                    path = UsersPath2;
                }
                else if (File.Exists(UsersPath))
                {
                    path = UsersPath;
                }

                if (SaveStuInstance == null)
                {
                    SaveStuInstance = new DatEx(path);
                }
                if (File.Exists(path))
                {
                    SaveStuInstance.LoadDataInfo(AppState.User.PlatformData.LoginPlantFormCode+"_"+classId);
                    if (SaveStuInstance.IsExist(AppState.User.PlatformData.LoginPlantFormCode+"_"+ classId))
                    {
                        var re = SaveStuInstance.GetData(AppState.User.PlatformData.LoginPlantFormCode+"_" + classId) as ObservableCollection<Student>;
                        if (re != null && re.Count > 0)
                            userList = re;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log.Error(e);
            }
            return userList;
        }

        /// <summary>
        /// 线上更新学生信息
        /// </summary>
        public void UpdateStudentInfo()
        {
            try
            {
                // Runs only while online. Every teaching class is queried in the background, and
                // non-empty results are saved to disk; ClassDict is left as it is.
                if (AppState.IsOnline)
                {
                    Action saveClassStudents = () =>
                    {
                        try
                        {
                            if (AppState.User != null && AppState.User.TeachingInfoList != null && AppState.User.TeachingInfoList.Count > 0)
                            {
                                Class teachingClass;
                                foreach (var item in AppState.User.TeachingInfoList)
                                {
                                    teachingClass = new Class();
                                    teachingClass.ClassId = item.ClassId;
                                    teachingClass.ClassName = item.ClassName;
                                    var queryStudents = QueryClassMember(teachingClass.ClassId, AppState.User.PlatformData.PlantFormUrl + AppConfig.queryClassStudentReq);
                                    if (queryStudents != null && queryStudents.Count > 0)
                                    {
                                        SaveStudentsInfo(new ObservableCollection<Student>(queryStudents), teachingClass.ClassId);
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.Log.Error(e);
                        }
                    };
                    AsyncHelper.DoAsync(saveClassStudents);
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }

        /// <summary>
        /// 查询班级学生列表
        /// </summary>
        /// <param name="classId">班级编号</param>
        /// <returns></returns>
        public List<Student> QueryClassMember(string classId, string url)
        {
            List<Student> rs = null;
            try
            {
                // Third-party logins read students from the OAuth client using "userId" and
                // "userTrueName". A null array there returns null.
                if (IsThirdPartLogin && OAuthClient != null)
                {
                    JArray z = OAuthClient.GetStudentsInfo(classId);
                    if (z != null)
                    {
                        //把数组数据添加到studentlist中，强制将studentlist转换为List进步基础json序列化才能即可
                        rs = new List<Student>();
                        foreach (var item in z)
                        {
                            var m = (JObject)item;
                            rs.Add(new Student() { UserId = m.Value<string>("userId"), RealName = m.Value<string>("userTrueName") });
                        }
                    }
                }
                else
                {
                    // The query asks for rows 0 to 1000 of the class with a 30000 timeout. Any
                    // failure on either path is logged and replaced by one ApplicationException.
                    JObject Json = new JObject(new JProperty("classid", classId),
                                               new JProperty("start", 0),
                                               new JProperty("end", 1000));
                    JsonResultAgent result = HttpHelperEx.HttpPost(url, Json.ToString(), 30000);

                    rs = result.JObject.GetValue("userinfo").ToObject<List<Student>>();
                }

                return rs;
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);

                throw new ApplicationException("加载学生数据失败！");
            }
        }
        #endregion ClassStudent

        #region UserInfo
        public User GetCurrentUserInfo()
        {
            // Null until a cache has been assigned and again after LoginOut clears it.
            return UserCacheData != null ? UserCacheData.UserInfo : null;
        }

        /// <summary>
        /// Read once, when the singleton is built, so a later change to the setting is not seen by
        /// UserFeedback.
        /// </summary>
        public string userFeedbackUrl = System.Configuration.ConfigurationManager.AppSettings["UserFeedbackUrl"];

        /// <summary>
        /// 反馈用户信息
        /// </summary>
        /// <param name="feedContext"></param>
        /// <returns></returns>
        public bool UserFeedback(string feedContext)
        {
            // Posts the user id and text, returning the reply's IsSucceed. Request errors are not
            // caught here.
            JObject Json = new JObject(new JProperty("userId", AppState.User.UserId),
                new JProperty("feedContext", feedContext)
                );
            JsonResultAgent result = HttpHelperEx.HttpPost(userFeedbackUrl, Json.ToString(), 10000);
            return result.IsSucceed;
        }

        /// <summary>
        /// 获取用户头像信息
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public byte[] GetUserImage(User user)
        {
            byte[] imageData = null;
            try
            {
                string imgUrl = string.Empty;
                // Uses the first logo of type "2". Web starts and country logins prefix the user's
                // logo domain, third-party logins use the URL as is, and others prefix the current
                // interface's logo domain. The chosen URL is stored on the user as LogoUrl.
                if (user != null && user.UserLogoList != null && user.UserLogoList.Count > 0)//web访问状态
                {
                    foreach (UserLogo logo in user.UserLogoList)
                    {
                        if (logo.UserLogoType == "2")
                        {
                            if (AppState.IsStartFromWeb || Instance.IsCountryPlantLogin)//网页启动 国级平台
                                imgUrl=user.UserLogoDomain + logo.UserLogoUrl;
                            else if(IsThirdPartLogin)
                                imgUrl = logo.UserLogoUrl;
                            else
                                imgUrl = user.ClientCurrentInterfaceInfo.Userlogodomain + logo.UserLogoUrl;
                            user.LogoUrl = imgUrl;
                            break;
                        }
                    }
                }

                 WebDownload wclient= new WebDownload(5000);
                try
                {
                    // Downloads only while online and with a URL; a failed download is logged and
                    // leads to the local fallback below.
                    if (AppState.IsOnline && !string.IsNullOrWhiteSpace(imgUrl))
                    {
                            imageData = wclient.DownloadData(new Uri(imgUrl, UriKind.RelativeOrAbsolute));
                     }
                }
                catch (Exception ex)
                {
                    Logger.Log.Error(ex);
                }
                // The fallback uses the image bytes of the saved account whose UserAccount equals
                // the user id, or the packaged default when there is none. A matching saved
                // account whose bytes are null gives null.
                if (imageData == null || imageData.Length <= 0)
                {
                    //发生异常或网络不正常或图片Url地址不存在，则取本地信息
                    if (LocalUserList != null && LocalUserList.Count > 0)
                    {
                        var localuser = LocalUserList.FirstOrDefault(r => r.UserAccount == user.UserId);
                        if (localuser != null)
                            imageData = localuser.ImageByte;
                        else
                        {
                            imageData = ImageToBytes();
                        }
                    }
                    else
                    {
                        imageData = ImageToBytes();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
            return imageData;
        }

        /// <summary>
        /// Reads the packaged default avatar with one Read of its whole length; failures are logged
        /// and give null.
        /// </summary>
        public byte[] ImageToBytes()
        {
            try
            {
                Stream ri = Application.GetResourceStream(new Uri("../../Images/Login/头像.png", UriKind.Relative)).Stream;//取资源
                byte[] bt = new byte[ri.Length];
                ri.Read(bt, 0, bt.Length);
                return bt;
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// 获取用户体验等级信息
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public UserLevel GetUserLevel(User user)
        {
            // Posts to the current user's Edu_User_Experience URL, the one Login rewrote with the
            // user id. Errors are logged and give null.
            try
            {
                JObject Json = new JObject(new JProperty("userId", user.UserId),
                    new JProperty("userType", user.UserType),
                    new JProperty("loginPlatformCode", user.PlatformData.LoginPlantFormCode)
                    );
                JsonResultAgent result = HttpHelperEx.HttpPost(AppState.User.ClientCurrentInterfaceInfo.Edu_User_Experience, Json.ToString(), 10000);
                return result.GetData<UserLevel>();
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex.Message);
                return null;
            }
        }
        #endregion UserInfo

        #region Logout Operation

        /// <summary>
        /// 退出登录时需要处理的逻辑
        /// </summary>
        public void LoginOut()
        {
            // Tears down the session in order: transfers and version cleanup, the user cache
            // (publishing a null user), the message window, transfer queues, flags and cached book
            // data. The mode then goes back to password login. A single try covers everything, so
            // a failure stops the remaining steps. Each Instance.X line targets the same field as
            // the line before it.
            try
            {
                TransportService.CloseDownloadTask();
                Update.UpdateService.CleanVersion();

                //清空缓存
                UserCacheData = null;
                Instance.UserCacheData = null;

                WebMessageWindow.Close();
                WebMessageWindow = null;
                Instance.WebMessageWindow = null;

                TransportManager<Uploader, UploadManager>.Instance.Clear();
                TransportManager<Downloader, DownloadManager>.Instance.Clear();

                IsFirstLocalLogin = true;
                Instance.IsFirstLocalLogin = true;

                AssociateBookManager.Instance.HasGetTextBookOnline = false;
                AssociateBookManager.Instance.TeacherChapterList = null;
                SaveStuInstance = null;
                Instance.SaveStuInstance = null;

                AssociateBookManager.Instance.SaveBookInstance = null;
                AssociateBookManager.Instance.SaveChaptersInstance = null;
                AssociateBookManager.Instance.SavePeridInstance = null;
                AssociateBookManager.Instance.SaveSubjectInstance = null;
                AssociateBookManager.Instance.SaveEidtionInstance = null;
                AssociateBookManager.Instance.SaveVolumeInstance = null;

                // Cleared here even though a new instance starts with true, so after a logout
                // Login treats interface data as already fetched until a fetch runs again.
                IsGetLocalClientInterfanceInfo = false;
                Instance.IsGetLocalClientInterfanceInfo = false;

                IsOfflineLoginAction = false;
                Instance.IsOfflineLoginAction = false;
                OffLineLoginTimes = 0;
                Instance.OffLineLoginTimes = 0;
                HasEnterMainView = false;
                Instance.HasEnterMainView = false;
                Instance.cLoginMode = ClientLoginMode.UserNameAndPwd;
                QRCodeUserInfo = null;

                MyListViewModel.ClearInstance();
                GC.Collect();
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }

        #endregion Logout Operation

        #endregion Method

        #region Methods

        /// <summary>
        /// Null or empty input gives null. Otherwise FormsAuthentication returns the MD5 as an
        /// uppercase hex string, which OffLineLogin compares with the saved password.
        /// </summary>
        private string GetEncryptPasswordMD5(string password)
        {
            if (string.IsNullOrEmpty(password))
                return null;
            else
            {
                var p = FormsAuthentication.HashPasswordForStoringInConfigFile(password, "MD5");
                return p;
            }
        }

        /// <summary>
        /// 判断进程是否存在(true:存在  false:不存在)
        /// </summary>
        /// <param name="processName"></param>
        /// <returns></returns>
        public bool GetRuntimeProcess(string processName)
        {
            // GetProcessesByName takes the process name without the ".exe" extension; any match
            // means the process exists.
            Process[] processes = Process.GetProcessesByName(processName);
            return processes.Count() == 0 ? false : true;//true:存在  false:不存在
        }

        /// <summary>
        /// 验证是否为手机
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public bool IsTelephone(string userName)
        {
            // Only the start is anchored, so a 1, one or more of the listed characters and nine
            // digits are enough, and trailing text is still accepted.
            if (string.IsNullOrEmpty(userName))
                return false;
            bool rs = false;
            rs = System.Text.RegularExpressions.Regex.IsMatch(userName, @"^[1]+[3,5,7,8]+\d{9}");
            return rs;
        }

        /// <summary>
        /// 验证是否为邮箱
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public bool IsEmail(string userName)
        {
            if (string.IsNullOrEmpty(userName))
                return false;
            return System.Text.RegularExpressions.Regex.IsMatch(userName, @"^[\w-]+(\.[\w-]+)*@[\w-]+(\.[\w-]+)+$");
        }

        #region 用户行为统计

        //用户行为基础数据统计，用户登录时调用，更新登录次数，新增系统信息
        public void UserBehaviorLogin(User user)
        {
            try
            {
                // Sends the login event without waiting, with an empty callback. The system info
                // is the OS version string, ";" and the CLR version, and the guid is LoginGuid,
                // matching the one given to the usage queues.
                string syinfo = System.Environment.OSVersion.VersionString + ";" + System.Environment.Version.ToString();
                JObject Json = new JObject(new JProperty("event_code", @"STATIS_E_0001"),
                    new JProperty("client_guid", Instance.LoginGuid),
                    new JProperty("user_id", user.UserId),
                    new JProperty("user_name", user.UserName),
                    new JProperty("real_name", user.RealName),
                    new JProperty("org_id", user.OrgId),
                    new JProperty("org_name", user.OrgName),
                    new JProperty("user_type", user.UserType),
                    new JProperty("system_info", syinfo));
                HttpHelperEx.HttpForAsy(AppConfig.UserBehaviorAdd, Json.ToString(), (ss, ee) => { });
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }

        //用户行为基础数据统计，用户正常退出客户端时调用，更新注销时间，
        public void UserBehaviorUpdate()
        {
            try
            {
                // Sends the update event with the same event code and guid as the login event, and
                // only when a user is signed in.
                if (AppState.User != null)
                {
                    JObject Json = new JObject(
                        new JProperty("event_code", @"STATIS_E_0001"),
                        new JProperty("client_guid", Instance.LoginGuid),
                        new JProperty("user_id", AppState.User.UserId)
                    );
                    HttpHelperEx.HttpForAsy(AppConfig.UserBehaviorUpdate, Json.ToString(), (ss, ee) => { });
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }

        #endregion 用户行为统计

        #region 异常处理及异常用户重连

        /// <summary>
        /// 当前用户的联网心跳判断机制，当前发生调用平台接口获取用户信息失败时必须调用本方法
        /// 先校验USessionId，失败时再次采用用户名密码正常登陆交由平台处理逻辑
        /// </summary>
        /// <returns>
        /// false表示重试后发生的连续登录失败,将会终止所有依赖云端服务的请求到登录界面,
        /// 需要当前请求可以重试
        /// 当无法连接云端服务时无法重连
        /// true表示一切正常
        /// </returns>
        public bool UserHeartbeat()
        {
            // Third-party logins always count as healthy. Otherwise the session id is checked
            // against Aam_Usessionid_Check; a failed check or missing data leads to a full relogin
            // through getNewUserInfo. Any exception, or no signed-in user, gives false.
            if (IsThirdPartLogin)//每一方的使用的都将会终止到三方登陆界面
                return true;

            var r = false;
            try
            {
                if (AppState.User != null)
                {
                    if (!string.IsNullOrWhiteSpace(AppState.User.USessionId) && AppState.User.ClientCurrentInterfaceInfo != null)
                    {
                        JsonResultAgent result = HttpHelperEx.HttpGet(AppState.User.ClientCurrentInterfaceInfo.Aam_Usessionid_Check + AppState.User.USessionId, 0);
                        if (result.IsSucceed)
                        {
                            //用户信息验证通过代表本次连接正常
                            return true;
                        }
                    }
                    r = getNewUserInfo(AppState.User);
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
            return r;
        }

        /// <summary>
        /// Repeats the platform login with the saved name, plain password and platform. Only the
        /// session id and, outside country login, the workspace URL are copied onto AppState.User,
        /// so the rest of the signed-in user stays as it was. Login errors reach the caller.
        /// </summary>
        public bool getNewUserInfo(User user)
        {
            //获取用户数据
            User u = GetPlatFormUserInfo(user.UserName, user.PassWord, user.PlatformData);//进入
            if (u != null)
            {
                if (!string.IsNullOrWhiteSpace(u.USessionId))
                {
                    AppState.User.USessionId = u.USessionId;
                }
                else
                {
                    Logger.Log.Error("获取的USessionId为空值");
                }

                if (!IsCountryPlantLogin)
                {
                    AppState.User.ClientCurrentInterfaceInfo.WorkspaceUrl = GetWorkspaceUrl(AppState.User.ClientCurrentInterfaceInfo.WorkspaceUrl, AppState.User);
                }
                return true;
            }
            return false;
        }

        #endregion 异常处理及异常用户重连

        /// <summary>
        /// 获取客户端平台登录生成的GUID
        /// </summary>
        /// <returns></returns>
        public String GetClientGuid()
        {
            // Formats the current time as "yyyy-MM-dd hh:mm:ss.fff" and removes the space, giving
            // a value shaped like "yyyy-MM-ddhh:mm:ss.fff". Each call overwrites the cached
            // LoginGuid, and "hh" is a 12-hour clock.
            string guid = string.Empty;
            string juid = System.DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.fff").Trim();
            string[] juidlist = juid.Split(' ');
            foreach (var e in juidlist)
            {
                guid += e;
            }

            _loginGuid = guid.Trim();
            return guid.Trim();
        }

        #region 离线登录相关

        /// <summary>
        /// 获取本地的账户列表信息
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<LocalUser> GetLocalUser()
        {
            // Loads the saved account list only when the file and its key exist; otherwise
            // LocalUserList keeps its earlier value, null included. Read errors are logged, and
            // the method returns whatever the field holds.
            try
            {
                if (string.IsNullOrWhiteSpace(UsersPath))
                    return null;

                if (SaveUserInstance == null)
                {
                    SaveUserInstance = new DatEx(UsersPath);
                }
                if (File.Exists(UsersPath))
                {
                    SaveUserInstance.LoadDataInfo(LocalUserName);
                    if (SaveUserInstance.IsExist(LocalUserName))
                    {
                        var re = SaveUserInstance.GetData(LocalUserName) as ObservableCollection<LocalUser>;
                        LocalUserList = re;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log.Error(e);
            }
            return LocalUserList;
        }

        /// <summary>
        /// 保存登录账户列表
        /// </summary>
        /// <param name="UserEntity"></param>
        public void SaveUserInfo(User UserEntity)
        {
            //针对三方登录不进行模块的配置文件信息保存
            if(IsThirdPartLogin)
            {
                // Third-party sessions never reach the account file, so they leave no offline data
                // or saved password.
                return;
            }

            // Builds a LocalUser from the user and merges it with the saved list, moving it to the
            // front. It writes the result to UsersInfo.Dat. Every error is logged, not thrown.
            try
            {
                if (!Directory.Exists(BaseUsersPath))
                {
                    Directory.CreateDirectory(BaseUsersPath);
                }

                //保存账户信息
                if (UserEntity == null)
                    return;

                ObservableCollection<LocalUser> UsersList = new ObservableCollection<LocalUser>();
                LocalUser luser = new LocalUser();

                #region 离线保存逻辑

                // Online saves clear the offline record; offline saves continue the count that
                // OffLineLogin copied from the accepted account.
                if (AppState.IsOnline)
                {
                    luser.OfflineLoginDate = null;
                    luser.OfflineLoginTimes = 0;
                }
                else
                {
                    if (offCount <= 0)
                    {
                        luser.OfflineLoginDate = DateTime.Now.ToString("yyyy-MM-dd");
                        luser.OfflineLoginTimes = 1;
                    }
                    else
                    {
                        luser.OfflineLoginDate = offDate;
                        luser.OfflineLoginTimes = offCount + 1;
                    }
                }

                #endregion 离线保存逻辑

                #region 是否允许登录保存逻辑

                // Auto-login also turns on password saving by changing the passed user's
                // IsSavePassWord.
                if (UserEntity.IsAutoLogin)
                {
                    luser.IsAutoLogin = UserEntity.IsAutoLogin;

                    UserEntity.IsSavePassWord = true;//如果自动登录成功，将会进行密码保存
                }
                else
                {
                    luser.IsAutoLogin = false;
                }

                #endregion 是否允许登录保存逻辑

                #region 是否保存密码保存逻辑

                if (UserEntity.IsSavePassWord)
                {
                    if (!Instance.IsQRCLogin)//二维码登录时自始至终都不保存密码
                    {
                        luser.SavePassword = UserEntity.IsSavePassWord;
                    }
                    else
                    {
                    }

                    luser.SavePassword = UserEntity.IsSavePassWord;
                }
                else
                {
                    luser.SavePassword = false;
                }

                // The password is copied whatever SavePassword says; the QR branches below replace
                // it with the saved one or with "".
                luser.Password = UserEntity.PassWord;

                #endregion 是否保存密码保存逻辑

                #region 登录用户名类型记录

                luser.IsEmailLogin = UserEntity.IsEmailLogin;

                luser.IsTelephoneLogin = UserEntity.IsTelephoneLogin;

                #endregion 登录用户名类型记录

                #region 更改为登录账户列表的记录逻辑（更新用户的实时信息）

                //登录账户列表
                luser.UserAccount = UserEntity.UserId;
                luser.UserName = UserEntity.UserName;
                luser.RealName = UserEntity.RealName;
                luser.LogoUrl = UserEntity.LogoUrl;
                luser.MobilePhone = UserEntity.MobileNumber;
                luser.SchoolId = UserEntity.SchoolId;
                luser.SchoolName = UserEntity.SchoolName;
                luser.ClassId = UserEntity.ClassId;
                luser.ClassName = UserEntity.ClassName;
                luser.Email = UserEntity.Email;
                luser.Birthday = UserEntity.Birthday;
                luser.Address = UserEntity.Address;
                luser.Gender = UserEntity.Gender;
                luser.Status = UserEntity.Status;
                luser.UserType = UserEntity.UserType;
                luser.UserLevel = UserEntity.UserLevel;
                luser.OrgId = UserEntity.OrgId;
                luser.OrgName = UserEntity.OrgName;
                luser.AreaId = UserEntity.AreaId;
                luser.AreaName = UserEntity.AreaName;

                luser.ImageByte = UserEntity.ImageByte;
                luser.PlatformCode = UserEntity.PlatformCode;

                if (LocalUserList != null)//第二个账号登录
                {
                    // The saved entry is looked up by Personid against UserAccount.
                    var localuser = LocalUserList.FirstOrDefault(r => r.UserAccount == UserEntity.Personid);
                    if (localuser != null)
                    {
                        //此处需要处理一下二维码登录的异常情况
                        if (Instance.IsQRCLogin)//如果是以二维码登录的密码本地将会随机伪造，故此处需要替换
                        {
                            luser.Password = localuser.Password;
                            if (string.IsNullOrWhiteSpace(luser.Password))
                            {
                                luser.SavePassword = false;
                            }
                        }

                        // For multi-platform accounts, the per-platform users saved before are
                        // copied onto the current list, and the current platform's entry gets this
                        // user. OffLineLogin later swaps in PlatformData.UserInfo from these
                        // entries.
                        if (localuser.PlatFormList != null && localuser.PlatFormList.Count > 1)//为账户保存多平台账户信息
                        {
                            foreach (var p in localuser.PlatFormList)
                            {
                                var param = Instance.PlatFormList.FirstOrDefault(r => r.LoginPlantFormCode == p.LoginPlantFormCode);
                                if (param != null)
                                {
                                    if (p.LoginPlantFormCode != UserEntity.PlatformData.LoginPlantFormCode)
                                    {
                                        if (p.UserInfo != null)
                                        {
                                            if (param != null)
                                            {
                                                param.UserInfo = p.UserInfo;//通过原信息备份其他平台用户信息在当前大集合中
                                            }
                                        }
                                    }
                                    else//此处的原是网络平台格式参数的版本，现在更正为当前用户登陆的构建，将它做成最新
                                    {
                                        param.UserInfo = UserEntity;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        //此处需要处理一下二維碼登錄的異常情況
                        if (Instance.IsQRCLogin)//如果是以二维码登录的密码本地将会随机伪造，故此处需要替换
                        {
                            luser.IsAutoLogin = false;
                            luser.SavePassword = false;
                            luser.Password = "";
                        }
                    }
                }
                else//第一次登录
                {
                    // On the first save of a multi-platform account only the current platform's
                    // entry receives this user.
                    if (Instance.PlatFormList != null && Instance.PlatFormList.Count > 1)
                    {
                        var param = Instance.PlatFormList.FirstOrDefault(r => r.LoginPlantFormCode == UserEntity.PlatformData.LoginPlantFormCode);
                        if (param != null)
                        {
                            param.UserInfo = UserEntity;
                        }
                    }

                    //此处需要处理一下二維碼登錄的異常情況
                    if (Instance.IsQRCLogin)//如果是以二维码登录的密码本地将会随机伪造，故此处需要替换
                    {
                        luser.IsAutoLogin = false;
                        luser.SavePassword = false;
                        luser.Password = "";
                    }
                }

                // The saved account takes the manager's current lists, so whatever the login left
                // in PlatFormList and ClientInterfaceList is what offline login sees later.
                luser.PlatFormList = Instance.PlatFormList;

                luser.HasAuthorization = UserEntity.HasAuthorization;//是否被授权
                luser.PlatformData = UserEntity.PlatformData;//默认登录的平台接口列表
                luser.ClientInterfaceList = Instance.ClientInterfaceList;//平台的访问参数集合
                luser.USessionId = UserEntity.USessionId;

                luser.TeachingInfoList = UserEntity.TeachingInfoList;//班级信息

                luser.PlatformResTag = UserEntity.PlatformResTag;

                if(UserEntity.PlatformData!=null)
                {
                    luser.LoginPlatformCode = UserEntity.PlatformData.LoginPlantFormCode;
                }

                #endregion 更改为登录账户列表的记录逻辑（更新用户的实时信息）

                /////////////////Users Save///////////////////////////////////////////////////////////////////
                
                #region Users.dat保存逻辑

                try
                {
                    // Loads the file first when the in-memory list is empty, so older saved
                    // accounts are kept.
                    if (LocalUserList == null || LocalUserList.Count <= 0)
                        GetLocalUser();
                }
                catch (Exception ex)
                {
                    Logger.Log.Error(ex);
                }
                if (LocalUserList != null)
                {
                    foreach (var item in LocalUserList)
                    {
                        var i = item;
                        UsersList.Add(i);
                    }
                    //排除当前登录账户的前一登录账户，以替换最后一次登录的方式
                    var userluser = UsersList.FirstOrDefault(r => r.UserAccount == UserEntity.Personid);
                    if (userluser != null)
                    {
                        UsersList.Remove(userluser);//排除账户，以便当前账户设置为最后一次登录的用户
                    }
                }
                UsersList.Insert(0, luser);

                #endregion Users.dat 保存逻辑

                if (string.IsNullOrWhiteSpace(UsersPath))
                    return;

                if (SaveUserInstance == null)
                {
                    SaveUserInstance = new DatEx(UsersPath);
                }
                SaveUserInstance.SetData(LocalUserName, UsersList);
                SaveUserInstance.SaveDataInfo("");
            }
            catch (Exception e)
            {
                Logger.Log.Error(e);
            }
        }

        /// <summary>
        /// 在登录的时候设置登录的状态，在线、离线或者用户被T等
        /// </summary>
        public bool SetLoginState()
        {
            // Online, it relogs in through getNewUserInfo. On success it publishes
            // UpdateTotalScoreEvent and marks the app online on the UI thread; on false it marks
            // it offline. An exception from the relogin is logged and returns false with no UI
            // change. Offline, every flag is set to offline at once and true is returned.
            var rs = false;
            try
            {
                if (AppState.IsOnline)
                {
                    rs = getNewUserInfo(AppState.User);
                    if (rs)
                    {
                        AppState.GetEvent<UpdateTotalScoreEvent>().Publish(null);
                        if (AppState.User != null)
                        {

                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                try
                                {
                                    // Switching back to online while the main view has not been
                                    // entered clears OffLineLoginTimes, so the next failure may
                                    // fall back offline again.
                                    NetworkConnectivityHelper.IsOnline = true;
                                    AppState.SetResIsOnline(true);
                                    //当第一次网络状态为时离线时，在线则不建立联网客户端的流程，切换登录要求建立
                                    //第二次通过在线状态返回重新建立
                                    if (HasEnterMainView == false && OffLineLoginTimes >= 1)
                                        OffLineLoginTimes = 0;
                                    if (AppState.ChangeUIState != null)
                                        AppState.ChangeUIState(true);
                                }
                                catch (Exception ex)
                                {
                                    Logger.Log.Error(ex);
                                }
                            }));
                        }
                    }
                    else
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                // The counter is cleared only when AppState.IsOnline is still
                                // true; the offline flags and the offline bar follow.
                                if (HasEnterMainView == false && AppState.IsOnline && OffLineLoginTimes >= 1)
                                    OffLineLoginTimes = 0;

                                NetworkConnectivityHelper.IsOnline = false;
                                AppState.SetResIsOnline(false);
                                AppState.ShowUnOnlineSb();
                                if (AppState.ChangeUIState != null)
                                {
                                    AppState.ChangeUIState(false);
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Log.Error(ex);
                            }
                        }));
                    }
                }
                else  //true:online  false:offline
                {
                    //当第一次网络状态为时离线时，在线则不建立联网客户端的流程，切换登录要求建立
                    //第二次通过在线状态返回重新建立
                    if (HasEnterMainView == false && AppState.IsOnline && OffLineLoginTimes >= 1)
                        OffLineLoginTimes = 0;
                    // The offline branch updates the state synchronously, not through the
                    // dispatcher, because no network call precedes it.
                    AppState.IsOnline = false;
                    NetworkConnectivityHelper.IsOnline = false;
                    AppState.SetResIsOnline(false);
                    AppState.ShowUnOnlineSb();
                    if (AppState.ChangeUIState != null)
                        AppState.ChangeUIState(false);
                    rs = true;
                }
            }
            catch (Exception e)
            {
                Logger.Log.Error("setLoginState....." + e);
            }
            return rs;
        }

        /// <summary>
        /// 从本地获取用户信息
        /// </summary>
        /// <param name="luser"></param>
        /// <returns></returns>
        private User GetUserInfoFromLocal(LocalUser luser)
        {
            User loginUser = new User();
            try
            {
                if (luser != null)
                {
                    // The session id is a single space.
                    loginUser.USessionId = " ";

                    loginUser.IsEmailLogin = luser.IsEmailLogin;

                    loginUser.IsTelephoneLogin = luser.IsTelephoneLogin;

                    // OrgId and OrgName are first set from the school fields and then overwritten
                    // by the saved organization fields below.
                    loginUser.OrgId = luser.SchoolId;
                    loginUser.OrgName = luser.SchoolName;
                    loginUser.Personid = luser.UserAccount;
                    loginUser.UserName = luser.UserName;
                    loginUser.Name = luser.RealName;
                    loginUser.LogoUrl = luser.LogoUrl;
                    loginUser.MobileNumber = luser.MobilePhone;
                    loginUser.ClassId = luser.ClassId;
                    loginUser.ClassName = luser.ClassName;
                    loginUser.Email = luser.Email;
                    loginUser.Birthday = luser.Birthday;
                    loginUser.Address = luser.Address;
                    loginUser.Gender = luser.Gender;
                    loginUser.Status = luser.Status;
                    loginUser.UserType = luser.UserType;
                    loginUser.UserLevel = luser.UserLevel;
                    loginUser.OrgId = luser.OrgId;
                    loginUser.OrgName = luser.OrgName;
                    loginUser.PassWord = luser.Password;

                    loginUser.ImageByte = luser.ImageByte;
                    loginUser.PlatformCode = luser.PlatformCode;

                    // Overwrites the manager's PlatFormList only when the saved list has entries.
                    // ClientInterfaceList is overwritten in every case, and a null there reads
                    // back as empty.
                    if (luser.PlatFormList != null && luser.PlatFormList.Count > 0)
                    {
                        PlatFormList = luser.PlatFormList;
                        loginUser.PlatFormList = luser.PlatFormList.ToList();
                    }

                    ClientInterfaceList = luser.ClientInterfaceList;

                    loginUser.HasAuthorization = luser.HasAuthorization;//是否是被授权
                    loginUser.PlatformData = luser.PlatformData;
                    loginUser.ClientInterfaceList = luser.ClientInterfaceList;
                    loginUser.TeachingInfoList = luser.TeachingInfoList;//班级信息添加
                    loginUser.PlatformResTag = luser.PlatformResTag;
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
            return loginUser;
        }

        /// <summary>
        /// 将登录用户黑白化
        /// </summary>
        /// <param name="img"></param>
        public void SetGrayscale(System.Windows.Controls.Image img)
        {
            // Disables the image and converts its current source to Gray32Float. The source must
            // be a BitmapSource or the cast throws. The swap is queued at Background priority.
            img.IsEnabled = false;

            FormatConvertedBitmap bitmap = new FormatConvertedBitmap();
            bitmap.BeginInit();
            bitmap.Source = (BitmapSource)img.Source;
            bitmap.DestinationFormat = PixelFormats.Gray32Float;
            bitmap.EndInit();

            img.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
            {
                img.Source = bitmap;
            }));
        }

        /// <summary>
        /// 将登录用户复原
        /// </summary>
        /// <param name="img"></param>
        public void SetDefalut(System.Windows.Controls.Image img)
        {
            // Re-enables the image and rebuilds the avatar from AppState.User's bytes, using the
            // default image when there are none.
            img.IsEnabled = true;
            img.Source = Instance.GetUserLogo(AppState.User.ImageByte);
        }

        /// <summary>
        /// 离线登录次数是否超过登录预配时限
        /// </summary>
        /// <param name="times">本地记录的当前天数登录次数</param>
        /// <returns></returns>
        public bool HasOutTimes(int times, int timesLimmite)
        {
            // Strictly greater: with a limit of 3, a count of 3 still passes and 4 is out.
            return times > timesLimmite;
        }

        /// <summary>
        /// 离线登录时间是否超出执行时间（单位：天）
        /// </summary>
        /// <param name="firstTime">首次离线登录的起始时间</param>
        /// <param name="nowTime">本地计算机器当前系统时间</param>
        /// <returns></returns>
        public bool HasOutDate(string firstTime, string nowTime, int limmiteDays)
        {
            // Counts whole days between the two dates: first date D, now D plus 8 days and limit 7
            // give 8 > 7, so the limit is exceeded. A missing date gives false, and a parse error
            // gives true, which blocks offline login.
            try
            {
                if (!string.IsNullOrEmpty(firstTime) && !string.IsNullOrEmpty(nowTime))
                {
                    DateTime date1 = Convert.ToDateTime(firstTime);
                    DateTime date2 = Convert.ToDateTime(nowTime);
                    //转换成只有年月日的时间格式
                    string sdate2 = date2.ToString("yyyy-MM-dd", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                    DateTime newDate2 = Convert.ToDateTime(sdate2);
                    TimeSpan sp = date2 - date1;
                    return sp.Days > limmiteDays;
                }
                return false;
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
                return true;
            }
        }

        /// <summary>
        /// 离线登录
        /// </summary>
        /// <param name="luser"></param>
        /// <param name="password"></param>
        public User OffLineLogin(LocalUser luser, string password, User userInfo, string loginPlatFormCode)
        {
            // Every call counts as an attempt before any check, and every rejection resets the
            // counter to 0. QR mode and a missing saved user are refused with "999999", except
            // that an online-to-offline attempt without a saved user gets "OnlineToOfflineLogin".
            // The QR and web-start refusals also set AppState.IsOnline back to true.
            OffLineLoginTimes += 1;

            if (Instance.IsQRCLogin)
            {
                OffLineLoginTimes = 0;
                AppState.IsOnline = true;
                throw new LoginException("999999", "网络连接失败，请检查网络设置");//设置状态为在线
            }

            if (luser == null)
            {
                if (AppState.IsStartFromWeb)
                {
                    OffLineLoginTimes = 0;
                    AppState.IsOnline = true;
                    throw new LoginException("999999", "网络连接失败，请检查网络设置");//设置状态为在线
                }

                if (IsLineToOffLogin)
                {
                    OffLineLoginTimes = 0;
                    throw new LoginException("OnlineToOfflineLogin", "登录异常，请稍后再试");
                }

                OffLineLoginTimes = 0;
                throw new LoginException("999999", "网络连接失败，请检查网络设置");//设置状态为在线
            }

            //检查密码项
            if (password != luser.Password && GetEncryptPasswordMD5(password) != luser.Password)//如果是以二维码登录的话本地用户信息密码栏是不存密码，但是加了密的密码
            {
                //密码出错时提示
                OffLineLoginTimes = 0;
                // Reached when the typed password matches the saved one neither directly nor as
                // its MD5 hex, so saved plain and saved hashed passwords are both accepted.
                throw new LoginException("301003", "密码错误，请重新输入");
            }
            // The count and day limits apply only when both settings are set. The saved count and
            // first offline date are compared against them.
            if (!string.IsNullOrEmpty(CustomConfiguration.OfflineLoginDays) && !string.IsNullOrEmpty(CustomConfiguration.OfflineLoginCount))
                if (HasOutTimes(luser.OfflineLoginTimes, Convert.ToInt32(CustomConfiguration.OfflineLoginCount))
                || HasOutDate(luser.OfflineLoginDate, DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.DateTimeFormatInfo.InvariantInfo), Convert.ToInt32(CustomConfiguration.OfflineLoginDays)))
                {
                    OffLineLoginTimes = 0;
                    throw new LoginException("cannotOffLogin", "离线登录过期，无法登录");
                }
            // Kept so SaveUserInfo can continue the offline count and first date when it runs
            // while offline.
            offCount = luser.OfflineLoginTimes;
            offDate = luser.OfflineLoginDate;
            userInfo = GetUserInfoFromLocal(luser);

            try
            {
                //从本地文件中读取权限
                var path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "AuthorisedModels.Dat");
                // Reloads the authorised modules that CheckServicesAuthorization saved under this
                // user id; a read error leaves the module list unchanged.
                var dat = new DatEx(path);
                dat.LoadDataInfo(userInfo.UserId);
                CustomConfiguration.AuthorisedModelList = dat.GetData(userInfo.UserId) as List<AuthorisedModel>;
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }

            //对权限进行验证
            if (!userInfo.HasAuthorization)
            {
                // The saved flag comes from the last online login, so a user not authorized then
                // cannot log in offline.
                Logger.Log.Error("离线登录用户未授权");
                OffLineLoginTimes = 0;
                throw new LoginException("001001", "用户未授权，请联系在线客服");
            }

            #region 离线的进行平台ClientInterface.GetSession请求取出session然后用户名密码登录取给平台的code

            //如果为国级平台登录，则不进行离线登录获取平台参数列表
            if (IsCountryPlantLogin)
            {
                // Country logins are accepted right away with the saved platform data, without
                // choosing a platform.
                AppState.IsOnline = false;
                IsOfflineLoginAction = true;
                NetworkConnectivityHelper.IsOnline = false;
                AppState.SetResIsOnline(false);
                return userInfo;
            }

            if (!IsMultiPlatForm)
            {
                if (luser.PlatFormList.Count > 1)
                {
                    //二维码登录判断平台是否为绑定账户登录，也即是loginPlatFormCode是否为空值
                    if (Instance.IsQRCLogin)
                    {
                        if (!string.IsNullOrWhiteSpace(loginPlatFormCode))
                        {
                            userInfo.PlatformData = luser.PlatFormList.FirstOrDefault(r => r.LoginPlantFormCode == loginPlatFormCode);
                            if (PlatFormList.Count > 1)
                            {
                                userInfo = userInfo.PlatformData.UserInfo;
                            }
                            userInfo.ClientCurrentInterfaceInfo = luser.ClientInterfaceList.FirstOrDefault(r => r.PlatformCode == loginPlatFormCode);
                        }
                        else
                        {
                            userInfo.PlatformData = luser.PlatFormList[0];
                            userInfo.ClientCurrentInterfaceInfo = luser.ClientInterfaceList[0];
                        }
                    }
                    else
                    {
                        // A password-mode account with more than one saved platform but no
                        // multi-platform flag ends with "777777", which IsCanOfflineLogin blocks.
                        throw new ApplicationException("777777");
                    }
                }
            }

            // The platform is chosen by code when one is given, and with several platforms the
            // per-platform user saved by SaveUserInfo replaces the rebuilt one. Without a code the
            // first saved platform and interface are used. Counts come from the manager lists that
            // GetUserInfoFromLocal just filled, lookups from the LocalUser's own lists.
            if (PlatFormList != null && PlatFormList.Count >= 1 && ClientInterfaceList != null && ClientInterfaceList.Count > 0)
            {
                if (!string.IsNullOrWhiteSpace(loginPlatFormCode))
                {
                    userInfo.PlatformData = luser.PlatFormList.FirstOrDefault(r => r.LoginPlantFormCode == loginPlatFormCode);
                    if (PlatFormList.Count > 1)
                    {
                        userInfo = userInfo.PlatformData.UserInfo;
                    }
                    userInfo.ClientCurrentInterfaceInfo = luser.ClientInterfaceList.FirstOrDefault(r => r.PlatformCode == loginPlatFormCode);
                }
                else
                {
                    userInfo.PlatformData = luser.PlatFormList[0];
                    userInfo.ClientCurrentInterfaceInfo = luser.ClientInterfaceList[0];
                }
            }
            else//这里发生了异常，在线的情况下会造成本地平台的账号列表格式被破坏
            {
                // Missing lists end the attempt: online callers get "OnlineToOfflineLogin",
                // offline starts get "999999".
                if (AppState.IsOnline)
                {
                    OffLineLoginTimes = 0;
                    throw new LoginException("OnlineToOfflineLogin", "登录异常，请稍后再试");
                }
                OffLineLoginTimes = 0;
                throw new LoginException("999999", "网络连接失败，请检查网络设置");
            }

            //到此可以离线登录
            AppState.IsOnline = false;
            // Success switches the whole app to offline, which makes Login skip the authorization
            // check.
            IsOfflineLoginAction = true;
            NetworkConnectivityHelper.IsOnline = false;
            AppState.SetResIsOnline(false);
            return userInfo;

            #endregion 离线的进行平台ClientInterface.GetSession请求取出session然后用户名密码登录取给平台的code
        }

        #endregion 离线登录相关

        /// <summary>
        /// 修改目录名称
        /// </summary>
        public void ModifyDirectory()
        {
            // Renames Users\{login name} to Users\{UserId}. Email and phone logins look up the
            // saved user name by user id first. If the target exists nothing is moved; if the
            // source is missing the target is created. Errors are logged.
            try
            {
                if (AppState.User == null)
                    return;
                //获取当前登录的对象名称
                var uname = AppState.User.UserName;//这里的用于登录的用户名需要修改
                /////获取本地登录过的用户自动登录列表
                if (LocalUserList != null && (AppState.User.IsEmailLogin || AppState.User.IsTelephoneLogin))
                {
                    var luser = LocalUserList.FirstOrDefault(r => r.UserAccount == AppState.User.UserId);
                    if (luser != null)
                    {
                        uname = luser.UserName;
                    }
                }

                var srcpath = string.Format(@"{0}\Users\{1}", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), uname);//这里需要用到登录框的当前用户名
                var despath = string.Format(@"{0}\Users\{1}", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), AppState.User.UserId);
                if (Directory.Exists(srcpath))
                {
                    if (!Directory.Exists(despath))
                        Directory.Move(srcpath, despath);
                }
                else
                {
                    if (!Directory.Exists(despath))
                        Directory.CreateDirectory(despath);
                }
            }
            catch (Exception e)
            {
                Logger.Log.Error(e);
            }
        }

        /// <summary>
        /// 移动文件
        /// </summary>
        /// <param name="sourceFileName"></param>
        /// <param name="destFileName"></param>
        public void MoveFile(string sourceFileName, string destFileName)
        {
            // Moves the directory's files into the destination, which must already exist for
            // File.Move. Names without a dot past position 1 go through the recursive call
            // instead. A missing source creates the destination directory.
            if (Directory.Exists(sourceFileName))
            {
                DirectoryInfo dir = new DirectoryInfo(sourceFileName);
                foreach (FileInfo f in dir.GetFiles())
                {
                    string destFile = Path.Combine(destFileName, f.Name);
                    string sourceFile = Path.Combine(sourceFileName, f.Name);
                    //做一下判断是文件还是目录
                    int dotIndex = f.Name.LastIndexOf(".");
                    if (dotIndex > 1)
                    {
                        File.Move(sourceFile, destFile);
                    }
                    else
                    {
                        MoveFile(sourceFile, destFile);
                    }
                }
            }
            else
            {
                //如果没有文件路径则重建一个路径
                Directory.CreateDirectory(destFileName);
            }
        }

        /// <summary>
        /// 升级用户本地名称后更新本地课件数据
        /// </summary>
        public void UpdateLocalCoursewareData()
        {
            // For each local courseware item of the user, it sets the login platform code, deletes
            // the record, replaces the user name with the user id in both paths and inserts it
            // again. The completion flag is written to the exe config only after every item
            // succeeds; an error is logged and the flag stays unset.
            try
            {
                List<TeacherAssistant.Models.Beike.LocalCourseware> list = CoursewareManager.Instance.QueryAllLocalCourseware(AppState.User.UserId);
                foreach (var item in list)
                {
                    TeacherAssistant.Models.Beike.LocalCourseware model = item;
                    model.LoginPlantFormCode = AppState.User.PlatformData.LoginPlantFormCode;
                    CoursewareManager.Instance.DeleteLocalCourseware(item);
                    if (item.FilePath != null)
                        model.FilePath = item.FilePath.Replace(AppState.User.UserName, AppState.User.UserId);//课件路径 课件的OSSID来替换
                    if (item.ThumbnailPath != null)
                        model.ThumbnailPath = item.ThumbnailPath.Replace(AppState.User.UserName, AppState.User.UserId);//缩略图路径
                    CoursewareManager.Instance.InsertLocalCourseware(model);
                }
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                config.AppSettings.Settings["IsUpdateLocalCoursewareDataComplelte"].Value = "true";
                config.Save();
                ConfigurationManager.RefreshSection("appSettings");
            }
            catch (Exception e)
            {
                Logger.Log.Error("迁移本地课件数据出错", e);
            }
        }

        /// <summary>
        /// Keeps the part before "&amp;uid=" and appends the current user id and session id:
        /// "P&amp;uid=old&amp;usid=old" becomes "P&amp;uid={UserId}&amp;usid={USessionId}". Without
        /// the marker the pair is appended to the whole URL. A blank URL or null user gives null.
        /// </summary>
        public string GetWorkspaceUrl(string sourceUrl, User user)
        {
            try
            {
                string workspaceurl = null;
                if (!string.IsNullOrWhiteSpace(sourceUrl) && user != null)
                {
                    var itemlength = sourceUrl.Length;
                    var index = sourceUrl.IndexOf("&uid=");
                    workspaceurl = index >= 0 ? sourceUrl.Substring(0, index) : sourceUrl;
                    workspaceurl += string.Format("&uid={0}&usid={1}", user.UserId, user.USessionId);
                }
                return workspaceurl;
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// 保存返回成功用户信息
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public bool SaveSynUserInfo(User user, string syntime)
        {
            // Appends one record to Users\syninfo.dat under the application base directory;
            // earlier records for the same user are not replaced. Area code and name are first
            // refreshed from the org-info endpoint under AAM_url, and that failure is only logged
            // at info level. Nulls become "". It returns true once the file is written.
            try
            {
                string filepath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Users");
                if (!Directory.Exists(filepath))
                    Directory.CreateDirectory(filepath);
                //先读取已有的数据
                List<SynUser> synlist = null;
                string path = Path.Combine(filepath, "syninfo.dat");
                DatEx synx = new DatEx(path);
                if (File.Exists(path))
                {
                    synx.LoadDataInfo("synlist");
                    synlist = synx.GetData("synlist") as List<SynUser>;

                }
                if (synlist == null)
                {
                    synlist = new List<SynUser>();
                }

                //机构信息
                var url = System.Configuration.ConfigurationManager.AppSettings["QueryUserOrgInfo"];
                try
                {
                    url = user.ClientCurrentInterfaceInfo.AAM_url + url;
                    JObject jt = new JObject(new JProperty("personid", user.Personid));
                    var re = HttpHelperEx.HttpPost(url, jt.ToString(), 10000);
                    if (re.CheckIsSucceed)
                    {
                        var tuser = re.JObject.GetValue("userInfo").ToObject<User>();
                        if (tuser != null)
                        {
                            if (!string.IsNullOrWhiteSpace(tuser.AreaCode))
                            {
                                user.AreaCode = tuser.AreaCode;
                            }
                            if (!string.IsNullOrWhiteSpace(tuser.AreaName2))
                            {
                                user.AreaName2 = tuser.AreaName2;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log.Info("获取用户机构信息失败！");
                }
                var su = new SynUser();
                su.UserId = user.UserId;
                su.Account = user.UserName;
                su.LoginPlatformCode = user.PlatformData.LoginPlantFormCode;
                su.UserPlatformCode = user.PlatformCode;
                su.MobilNumber = user.MobileNumber == null ? "" : user.MobileNumber;
                su.Email = user.Email == null ? "" : user.Email;
                su.RealName = user.RealName;
                su.Password = user.PassWord == null ? "" : user.PassWord;
                su.UserType = user.UserType;
                su.Gender = user.Gender == null ? "" : user.Gender;
                su.Birthday = user.Birthday == null ? "" : user.Birthday;

                su.OrgaId = user.OrgId;
                su.OrgaName = user.OrgName;
                su.AreaId = user.AreaCode == null ? "" : user.AreaCode;
                su.AreaName = user.AreaName2 == null ? "" : user.AreaName2;
                su.IdCardNumber = user.IdCardno == null ? "" : user.IdCardno;
                su.CityName = user.CityName == null ? "" : user.CityName;
                su.ProvinceName = user.ProvinceName == null ? "" : user.ProvinceName;
                su.UserSessionId = user.USessionId;

                su.CreateTime = syntime;
                synlist.Add(su);
                synx.SetData("synlist", synlist);
                synx.SaveDataInfo("");
                return true;
            }
            catch (Exception e)
            {
                Logger.Log.Error(e);
            }
            return false;
        }

        /// <summary>
        /// 批量同步用户信息
        /// </summary>
        /// <returns></returns>
        public bool SynUserInfo()
        {
            // Posts every pending record in one batch. Success clears the list and saves it empty;
            // failure keeps the file for the next call. An empty or missing list counts as
            // success; for example three pending records that sync leave an empty list behind.
            try
            {
                Logger.Log.Info("开始同步用户信息...");
                string filepath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Users");
                if (!Directory.Exists(filepath))
                    Directory.CreateDirectory(filepath);
                //先读取已有的数据
                List<SynUser> synlist = null;
                string path = Path.Combine(filepath, "syninfo.dat");
                DatEx synx = new DatEx(path);
                if (File.Exists(path))
                {
                    synx.LoadDataInfo("synlist");
                    synlist = synx.GetData("synlist") as List<SynUser>;
                }

                //同步用户信息
                bool issucc = false;
                if (synlist != null && synlist.Count > 0)
                {
                    var result = HttpHelperEx.HttpPost(AppConfig.BatchSynUserInfoUrl, JsonHelper.Serialize(synlist), 10000);
                    issucc = result.CheckIsSucceed;
                    if (!issucc)
                    {
                        Logger.Log.Error("同步用户信息失败！" + result);
                    }
                    else
                    {
                        Logger.Log.Info("同步用户信息成功!");
                        synlist.Clear();
                        synx.SetData("synlist", synlist);
                        synx.SaveDataInfo("");
                    }
                }
                else
                {
                    issucc = true;
                }
                return issucc;
            }
            catch (Exception e)
            {
                Logger.Log.Error(e);
            }
            return false;
        }

        /// <summary>
        /// Decides whether a login failure may fall back to offline login. QR and third-party
        /// logins never may. The four listed ApplicationException messages and the listed
        /// LoginException codes are refused; any other exception, such as a timeout or a null
        /// dereference, allows it.
        /// </summary>
        public bool IsCanOfflineLogin(Exception e)
        {
            if (IsQRCLogin || IsThirdPartLogin)//针对二维码登录时及三方登录没有离线登录的机制
            {
                return false;
            }

            bool rs = true;
            if (e is ApplicationException)
            {
                //为了兼容离线登录
                if (e.Message == "当前登录用户不是教师！" ||
                    e.Message == "777777" ||
                    e.Message == "非老师帐号不能登录" || e.Message == "用户名或密码错误")
                {
                    rs = false;
                }
            }
            else if (e is LoginException)
            {
                LoginException le = e as LoginException;

                //为了兼容离线登录
                switch (le.Code)
                {
                    case "301003":
                    case "301000":
                    case "cannotOffLogin":
                    case "301001":
                    case "000006":
                    case "000008":
                    case "000001":
                    case "301004":
                    case "000005":
                    case "301005":
                    case "000009":
                    case "001001":
                    case "001002":
                    case "002001":
                    case "002002":
                    case "111111":
                    case "999999":
                        rs = false;
                        break;
                }
            }
            return rs;
        }

        #endregion Methods


        #region Activity相关

        /// <summary>
        /// 获取客户端活动信息
        /// </summary>
        /// <returns></returns>
        public List<ClientActivityInfo> GetClientActivityInfo()
        {
            // Takes the first activity only and copies its interface parameters into global
            // configuration. It fixes the activity id at "8" and asks whether the user has
            // registered: code "000000" stores the reply's isRegister, other codes store "0". No
            // activity, or any error, sets the defaults "0", "0" and "-1"; an error also returns
            // an empty list.
            try
            {
                JObject param = new JObject(new JProperty("platformCode", AppState.User.PlatformCode));
                var result = HttpHelperEx.HttpPost(AppConfig.QueryClientActivityInfo, param.ToString(), 10000);
                //API返回的也是DateEx参数列表，待客户端更新后则删除该属性
                var list = result.GetListData<ClientActivityInfo>();
                var info = list.FirstOrDefault();
                if (info != null)
                {
                    //设置活动参数
                    dynamic infomodel = info.InterfaceParam;
                    //活动上交作品
                    CustomConfiguration.SubmitCansaiZuopinUrl = infomodel.activity_syncCourse;
                    //检查活动是否已经报名了
                    CustomConfiguration.CheckActivityIsRegisterUrl = infomodel.activity_getIsRegister;
                    //活动报名地址
                    CustomConfiguration.CansaiRegisterWebSiteUrl = infomodel.activity_getRegisterUrl;
                    //取消参赛
                    CustomConfiguration.CancelCansaiUrl = infomodel.activity_delCourse;
                    //是否弹出参赛窗口
                    CustomConfiguration.IsPopupBaomingWindow = info.PopTag;
                    //活动编号
                    CustomConfiguration.ActivityId = "8";
                    //检查活动是否已经报名了
                    JObject activityParam = new JObject(new JProperty("params",
                                                                      new JObject(
                                                                          new JProperty("activityId", CustomConfiguration.ActivityId),
                                                                          new JProperty("userId", AppState.User.UserId))));
                    var result2 = HttpHelperEx.HttpPost(CustomConfiguration.CheckActivityIsRegisterUrl, activityParam.ToString(), 10000);
                    dynamic state = JObject.Parse(result2.JsonString);
                    if (state.code == "000000")
                    {
                        //记录报名状态
                        CustomConfiguration.IsApplyActivity = Convert.ToString(state.isRegister);
                    }
                    else
                    {
                        CustomConfiguration.IsApplyActivity = "0";
                    }
                }
                else
                {
                    CustomConfiguration.IsPopupBaomingWindow = "0";
                    CustomConfiguration.ActivityIsValid = "0";
                    CustomConfiguration.IsApplyActivity = "-1";
                }

                return list;
            }
            catch (Exception ex)
            {
                CustomConfiguration.IsPopupBaomingWindow = "0";
                CustomConfiguration.ActivityIsValid = "0";
                CustomConfiguration.IsApplyActivity = "-1";
                Logger.Log.Error("获取活动信息出错", ex);

                return new List<ClientActivityInfo>();
            }
        }

        /// <summary>
        /// 获取客户端活动信息
        /// </summary>
        /// <returns></returns>
        public List<ClientActivityInfo> GetNewActivities()
        {
            // Fetches the same list without touching configuration; errors are logged and give
            // null.
            List<ClientActivityInfo> list = null;
            try
            {
                JObject param = new JObject(new JProperty("platformCode", AppState.User.PlatformCode));
                var result = HttpHelperEx.HttpPost(AppConfig.QueryClientActivityInfo, param.ToString(), 10000);
                //API返回的也是DateEx参数列表，待客户端更新后则删除该属性
                list = result.GetListData<ClientActivityInfo>();
            }
            catch (Exception ex)
            {
                Logger.Log.Error("获取活动信息出错", ex);
            }
            return list;
        }

        /// <summary>
        /// 将活动信息保存到本地缓存中
        /// </summary>
        /// <param name="list">活动列表</param>
        public void SaveActivity(List<ClientActivityInfo> list)
        {
            try
            {
                //paltform
                string dirpath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), string.Format("Users\\{0}\\{1}", AppState.User.UserId, AppState.User.PlatformCode));
                if (!Directory.Exists(dirpath))
                {
                    Directory.CreateDirectory(dirpath);
                }

                string activityPath = Path.Combine(dirpath, "ActivityInfo.dat");
                DatEx datex = new DatEx(activityPath);
                datex.SetData("activityInfo", list);
                datex.SaveDataInfo(activityPath);
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }

        /// <summary>
        /// 获取本地缓存的活动信息
        /// </summary>
        public List<ClientActivityInfo> GetCachedActivity()
        {
            List<ClientActivityInfo> infolist = null;
            try
            {
                // Returns null when the file or key is missing or on error.
                string activityPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), string.Format("Users\\{0}\\{1}\\ActivityInfo.dat", AppState.User.UserId, AppState.User.PlatformCode));
                if (File.Exists(activityPath))
                {
                    DatEx datex = new DatEx(activityPath);
                    datex.LoadDataInfo("activityInfo");
                    if (datex.IsExist("activityInfo"))
                    {
                        infolist = datex.GetData("activityInfo") as List<ClientActivityInfo>;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
            return infolist;
        }

        #endregion Activity相关


        #region 活动生成二维码
        /// <summary>
        /// 生成二维码
        /// </summary>
        /// <param name="codeMsg">码中要写入的内容</param>
        public BitmapSource GenerateQRCode(string codeMsg)
        {
            BitmapSource bitmapSource = null;
            try
            {
                // Uses byte mode, scale 5, automatic version and error correction level M.
                ThoughtWorks.QRCode.Codec.QRCodeEncoder qRCodeEncoder = new ThoughtWorks.QRCode.Codec.QRCodeEncoder()
                {
                    //编码方式  B：二进制  A:字母型   n：数字型
                    QRCodeEncodeMode = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.BYTE,
                    //每一点的尺码，大小在1和50间．默认为4，　
                    QRCodeScale = 5,
                    //二维码验证信息的长度，在1到40间,为0时为自动　
                    QRCodeVersion = 0,
                    //差错等级 L 可纠错7% M15% Q25% H30 ,  M   L   M   H 
                    QRCodeErrorCorrect = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.M//錯误校正程度--设置是为了方便识别

                };
                //根据传参进行生成二维码
                Bitmap bitmap = qRCodeEncoder.Encode(codeMsg);
                if (bitmap != null)
                {
                    // The GDI handle is converted to a WPF BitmapSource and then released with
                    // DeleteObject. Encoding failures are logged and give null.
                    IntPtr image = bitmap.GetHbitmap();
                    bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(image, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    DeleteObject(image);
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
            return bitmapSource;
        }
        #endregion


        #region 根据savePath读取二维码信息
        /// <summary>
        /// 根据savePath读取二维码信息
        /// </summary>
        /// <param name="savePath">二维码图片路径</param>
        public string DeQRCode(string savePath)
        {
            string strs = string.Empty;
            try
            {
                // Decodes the QR code in the image file at the given path; a missing file or
                // unreadable code is logged and gives an empty string.
                ThoughtWorks.QRCode.Codec.QRCodeDecoder decode = new ThoughtWorks.QRCode.Codec.QRCodeDecoder();
                strs = decode.decode(new ThoughtWorks.QRCode.Codec.Data.QRCodeBitmapImage(new Bitmap(savePath)));
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
            return strs;
        }
        #endregion

        #region 根据loginFlag校验扫码结果
        /// <summary>
        /// 根据loginFlag校验扫码结果
        /// </summary>
        /// <param name="loginFlag"></param>
        /// <returns></returns>
        public QRCLoginUserInfo GetQRCLoginInfo(string loginFlag)
        {
            // Posts the scan's login flag and maps the reply's data to QRCLoginUserInfo. Request
            // errors are not caught here.
            JObject param = new JObject(new JProperty("loginFlag", loginFlag));
            var result = HttpHelperEx.HttpPost(AppConfig.LoginFlagCheck, param.ToString(), 10000);
            return result.GetData<QRCLoginUserInfo>();
        }

        #endregion
    }
}
