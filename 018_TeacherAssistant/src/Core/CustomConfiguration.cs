/*
 * Exposes application settings as static properties backed by one IniFile opened on Config.dat, in
 * the directory of the executing assembly. The static constructor creates that IniFile once,
 * before any member is first used, so every property can rely on it existing. Each stored getter
 * calls IniReadValue with a section and key, and its setter calls IniWriteValue with the same
 * pair. Nothing is cached here, so the next read asks for exactly what the last write stored.
 * SentEventCount and AuthorisedModelList are the exceptions: they live only in memory for the life
 * of the process and are never written to the file.
 */
namespace TeacherAssistant.Core
{
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;


    using Quanevel.Common.Utility;
    using Quanevel.Common.Model;

    /// <summary>
    /// Class CustomConfiguration.
    /// </summary>
    public static class CustomConfiguration
    {
        /// <summary>
        /// The dat name
        /// </summary>
        private const string DatName = "Config.dat";

        /// <summary>
        /// The ini file
        /// </summary>
        private static IniFile iniFile;

        /// <summary>
        /// Backing field for SentEventCount. It starts at 0 in each process and is never saved to
        /// Config.dat.
        /// </summary>
        private static int sentEventCount;

        /// <summary>
        /// Backing field for AuthorisedModelList. It stays null until a caller assigns it, so
        /// readers must handle null.
        /// </summary>
        private static List<AuthorisedModel> authorisedModelList;

        /// <summary>
        /// Initializes static members of the <see cref="CustomConfiguration" /> class.
        /// </summary>
        static CustomConfiguration()
        {
            //加载Config.dat配置文件
            var executingLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The path comes from the assembly's own location, not the working directory, so the
            // same file is found however the program is launched. If this constructor throws, the
            // type initializer fails and every later access to any member of this class throws
            // TypeInitializationException.
            iniFile = new IniFile(Path.Combine(executingLocation, DatName));

        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is used guide.
        /// </summary>
        /// <value><c>true</c> if this instance is used guide; otherwise, <c>false</c>.</value>
        public static bool IsUsedGuide
        {
            get
            {
                // The default of false covers a missing key, an empty value and any text TryParse
                // rejects. For example, "yes" reads as false, while "True" or "true" read as true.
                var istrue = false;
                // The bool returned by TryParse is ignored because a failed parse already leaves
                // istrue at false.
                bool.TryParse(iniFile.IniReadValue("Guide", "One"), out istrue);
                return istrue;
            }

            set
            {
                // bool.ToString writes "True" or "False", which bool.TryParse in the getter
                // accepts, so the flag round-trips.
                iniFile.IniWriteValue("Guide", "One", value.ToString());
            }
        }

        /// <summary>
        /// 上一次打开的教材编码
        /// </summary>
        /// <value>上一次打开的教材编码.</value>
        public static string LastTextBookId
        {
            get
            {
                // The section is built per platform and per user. For example, LoginPlantFormCode
                // "P1" and UserId 42 give section "P1_42_Teaching", so each login keeps its own
                // last textbook. App.User and its PlatformData must be set before this runs, or a
                // NullReferenceException is thrown.
                return iniFile.IniReadValue(string.Format("{0}_{1}_Teaching", App.User.PlatformData.LoginPlantFormCode, App.User.UserId), "TextBookId");
            }

            set
            {
                // The setter must build the same section string as the getter, or the value would
                // be written where the getter never looks. Passing null throws at
                // value.ToString().
                iniFile.IniWriteValue(string.Format("{0}_{1}_Teaching", App.User.PlatformData.LoginPlantFormCode, App.User.UserId), "TextBookId", value.ToString());
            }

        }

        /// <summary>
        /// 上一次打开的章节编码
        /// </summary>
        /// <value>上一次打开的章节编码.</value>
        public static string LastChapterId
        {
            get
            {
                // Uses the same per-user section as LastTextBookId but the key ChapterId, so both
                // last-opened values sit together under one section.
                return iniFile.IniReadValue(string.Format("{0}_{1}_Teaching", App.User.PlatformData.LoginPlantFormCode, App.User.UserId), "ChapterId");
            }
            set
            {
                // Keeps the section format in step with the getter and with LastTextBookId.
                iniFile.IniWriteValue(string.Format("{0}_{1}_Teaching", App.User.PlatformData.LoginPlantFormCode, App.User.UserId), "ChapterId", value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the help center URL.
        /// </summary>
        /// <value>The help center URL.</value>
        public static string HelpCenterUrl
        {
            get
            {
                // All three help links share the Help section and differ only by key.
                return iniFile.IniReadValue("Help", "HelpCenterUrl");
            }

            set
            {
                // As with every string setter in this class, value.ToString() makes a null value
                // throw instead of clearing the entry.
                iniFile.IniWriteValue("Help", "HelpCenterUrl", value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the qq customer URL.
        /// </summary>
        /// <value>The qq customer URL.</value>
        public static string QQCustomerUrl
        {
            get
            {
                // Same Help section as HelpCenterUrl, with a different key.
                return iniFile.IniReadValue("Help", "QQCustomerUrl");
            }

            set
            {
                iniFile.IniWriteValue("Help", "QQCustomerUrl", value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the find password URL.
        /// </summary>
        /// <value>The find password URL.</value>
        public static string FindPasswordUrl
        {
            get
            {
                // The third key in the Help section.
                return iniFile.IniReadValue("Help", "FindPasswordUrl");
            }

            set
            {
                iniFile.IniWriteValue("Help", "FindPasswordUrl", value.ToString());
            }
        }


        /// <summary>
        /// Gets or sets the offline login days.
        /// </summary>
        /// <value>The offline login days.</value>
        public static string OfflineLoginDays
        {
            get
            {
                // Returned as raw text. Callers that need a number of days must parse it
                // themselves.
                var value = iniFile.IniReadValue("LoginLimmit", "OfflineLoginDays");
                return value;
            }

            set
            {
                // Reads and writes meet only if the section name LoginLimmit stays spelled exactly
                // as it is here, in both places.
                iniFile.IniWriteValue("LoginLimmit", "OfflineLoginDays", value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the offline login count.
        /// </summary>
        /// <value>The offline login count.</value>
        public static string OfflineLoginCount
        {
            get
            {
                // Shares the LoginLimmit section with OfflineLoginDays and is likewise returned
                // unparsed.
                var value = iniFile.IniReadValue("LoginLimmit", "OfflineLoginCount");
                return value;
            }

            set
            {
                iniFile.IniWriteValue("LoginLimmit", "OfflineLoginCount", value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the length of the comments.
        /// </summary>
        /// <value>The length of the comments.</value>
        public static string CommentsLength
        {
            get
            {
                // The section and key use the same name. Most of the properties below follow this
                // one-key-per-section pattern.
                return iniFile.IniReadValue("CommentsLength", "CommentsLength");
            }

            set
            {
                iniFile.IniWriteValue("CommentsLength", "CommentsLength", value.ToString());
            }
        }


        /// <summary>
        /// Gets or sets the submit cansai zuopin URL.
        /// </summary>
        /// <value>The submit cansai zuopin URL.</value>
        public static string SubmitCansaiZuopinUrl
        {
            get
            {
                // Returned as stored, with no check that the text is a well-formed address.
                return iniFile.IniReadValue("SubmitCansaiZuopinUrl", "SubmitCansaiZuopinUrl");
            }

            set
            {
                iniFile.IniWriteValue("SubmitCansaiZuopinUrl", "SubmitCansaiZuopinUrl", value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the cancel cansai URL.
        /// </summary>
        /// <value>The cancel cansai URL.</value>
        public static string CancelCansaiUrl
        {
            get
            {
                // Uses its own section named after the property, like the neighbouring URL
                // settings.
                return iniFile.IniReadValue("CancelCansaiUrl", "CancelCansaiUrl");
            }

            set
            {
                iniFile.IniWriteValue("CancelCansaiUrl", "CancelCansaiUrl", value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the check activity is register URL.
        /// </summary>
        /// <value>The check activity is register URL.</value>
        public static string CheckActivityIsRegisterUrl
        {
            get
            {
                // Same-name section and key, read fresh on every access.
                return iniFile.IniReadValue("CheckActivityIsRegisterUrl", "CheckActivityIsRegisterUrl");
            }

            set
            {
                iniFile.IniWriteValue("CheckActivityIsRegisterUrl", "CheckActivityIsRegisterUrl", value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the cansai register web site URL.
        /// </summary>
        /// <value>The cansai register web site URL.</value>
        public static string CansaiRegisterWebSiteUrl
        {
            get
            {
                // Another same-name section and key, returned unparsed.
                return iniFile.IniReadValue("CansaiRegisterWebSiteUrl", "CansaiRegisterWebSiteUrl");
            }

            set
            {
                iniFile.IniWriteValue("CansaiRegisterWebSiteUrl", "CansaiRegisterWebSiteUrl", value.ToString());
            }
        }

        /// <summary>
        /// 是否用户已报名或已处理报名信息
        /// </summary>
        public static string IsApplyActivity
        {
            get
            {
                // Stored as text rather than parsed like IsUsedGuide, so callers compare the
                // string themselves. The other flag-like properties below work the same way.
                return iniFile.IniReadValue("IsApplyActivity", "IsApplyActivity");
            }

            set
            {
                iniFile.IniWriteValue("IsApplyActivity", "IsApplyActivity", value.ToString());
            }
        }

        /// <summary>
        /// 是否弹出报名窗口
        /// </summary>
        public static string IsPopupBaomingWindow
        {
            get
            {
                // Returned as raw text. Whatever string the setter wrote is what callers will
                // compare against.
                return iniFile.IniReadValue("IsPopupBaomingWindow", "IsPopupBaomingWindow");
            }

            set
            {
                iniFile.IniWriteValue("IsPopupBaomingWindow", "IsPopupBaomingWindow", value.ToString());
            }
        }

        /// <summary>
        /// 活动Id
        /// </summary>
        public static string ActivityId
        {
            get
            {
                // The identifier is kept as a string in its own section, with no parsing.
                return iniFile.IniReadValue("ActivityId", "ActivityId");
            }

            set
            {
                iniFile.IniWriteValue("ActivityId", "ActivityId", value.ToString());
            }
        }

        /// <summary>
        /// 活动是否有效
        /// </summary>
        public static string ActivityIsValid
        {
            get
            {
                // Validity is stored as text. This class does not interpret it.
                return iniFile.IniReadValue("ActivityIsValid", "ActivityIsValid");
            }

            set
            {
                iniFile.IniWriteValue("ActivityIsValid", "ActivityIsValid", value.ToString());
            }
        }

        public static string IsHaveActivity
        {
            get
            {
                // Another text flag in a same-name section, read on every access.
                return iniFile.IniReadValue("IsHaveActivity", "IsHaveActivity");
            }

            set
            {
                iniFile.IniWriteValue("IsHaveActivity", "IsHaveActivity", value.ToString());
            }
        }

        public static string IsHaveYouShiYouKe
        {
            get
            {
                // Text flag read directly from Config.dat each time.
                return iniFile.IniReadValue("IsHaveYouShiYouKe", "IsHaveYouShiYouKe");
            }

            set
            {
                iniFile.IniWriteValue("IsHaveYouShiYouKe", "IsHaveYouShiYouKe", value.ToString());
            }
        }

        public static string YouShiYouKeTempTicket
        {
            get
            {
                // The temporary ticket is kept in Config.dat like any other setting, so it lasts
                // across restarts until it is overwritten.
                return iniFile.IniReadValue("YouShiYouKeTempTicket", "YouShiYouKeTempTicket");
            }

            set
            {
                iniFile.IniWriteValue("YouShiYouKeTempTicket", "YouShiYouKeTempTicket", value.ToString());
            }
        }

        public static string GetYouShiYouKeTempTicketUrl
        {
            get
            {
                // Holds the address used to fetch the temporary ticket stored by
                // YouShiYouKeTempTicket. The two values live in separate sections.
                return iniFile.IniReadValue("GetYouShiYouKeTempTicketUrl", "GetYouShiYouKeTempTicketUrl");
            }

            set
            {
                iniFile.IniWriteValue("GetYouShiYouKeTempTicketUrl", "GetYouShiYouKeTempTicketUrl", value.ToString());
            }
        }

        public static string YouShiYouKeBaoMingUrl
        {
            get
            {
                // Returned as stored, in its own same-name section.
                return iniFile.IniReadValue("YouShiYouKeBaoMingUrl", "YouShiYouKeBaoMingUrl");
            }

            set
            {
                iniFile.IniWriteValue("YouShiYouKeBaoMingUrl", "YouShiYouKeBaoMingUrl", value.ToString());
            }
        }

        public static string CurrentDayNotRaiseBaomingWindow
        {
            get
            {
                // Kept as an opaque string. This class attaches no date logic to it, so any
                // per-day meaning belongs to the code that writes and compares it.
                return iniFile.IniReadValue("CurrentDayNotRaiseBaomingWindow", "CurrentDayNotRaiseBaomingWindow");
            }

            set
            {
                iniFile.IniWriteValue("CurrentDayNotRaiseBaomingWindow", "CurrentDayNotRaiseBaomingWindow", value.ToString());
            }
        }
        #region 未读消息读取限制
        /// <summary>
        /// A plain static wrapper with no locking and no saving. The value resets to 0 whenever the
        /// process restarts.
        /// </summary>
        public static int SentEventCount { get { return CustomConfiguration.sentEventCount; } set { CustomConfiguration.sentEventCount = value; } }
        #endregion

        #region 授权范围
        /// <summary>
        /// Returns the stored list reference itself, so changes a caller makes to the list are seen
        /// by every other reader until the property is reassigned.
        /// </summary>
        public static List<AuthorisedModel> AuthorisedModelList { get { return CustomConfiguration.authorisedModelList; } set { CustomConfiguration.authorisedModelList = value; } }
        #endregion


    }
}
