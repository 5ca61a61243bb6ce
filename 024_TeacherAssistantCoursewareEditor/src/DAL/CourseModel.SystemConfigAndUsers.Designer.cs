using System;
using System.Data.EntityClient;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[assembly: EdmSchemaAttribute()]
namespace TeacherAssistant.CoursewareEditor.DAL
{
    #region Entities
    [EdmEntityTypeAttribute(NamespaceName="CourseModel", Name="SystemConfig")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class SystemConfig : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// 创建新的 SystemConfig 对象。
        /// </summary>
        /// <param name="configType">ConfigType 属性的初始值。</param>
        /// <param name="configName">ConfigName 属性的初始值。</param>
        public static SystemConfig CreateSystemConfig(global::System.String configType, global::System.String configName)
        {
            SystemConfig systemConfig = new SystemConfig();
            systemConfig.ConfigType = configType;
            systemConfig.ConfigName = configName;
            return systemConfig;
        }

        #endregion
        #region Simple Properties
        private string _ConfigType;
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public string ConfigType
        {
            get
            {
                return this._ConfigType;
            }
            set
            {
                if (this._ConfigType != value)
                {
                    this.ReportPropertyChanging("ConfigType");
                    this._ConfigType = StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("ConfigType");
                }
            }
        }
        private string _ConfigName;
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public string ConfigName
        {
            get
            {
                return this._ConfigName;
            }
            set
            {
                if (this._ConfigName != value)
                {
                    this.ReportPropertyChanging("ConfigName");
                    this._ConfigName = StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("ConfigName");
                }
            }
        }
        private string _ConfigValue;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ConfigValue
        {
            get
            {
                return this._ConfigValue;
            }
            set
            {
                this.ReportPropertyChanging("ConfigValue");
                this._ConfigValue = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("ConfigValue");
            }
        }
        private string _ConfigDescription;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ConfigDescription
        {
            get
            {
                return this._ConfigDescription;
            }
            set
            {
                this.ReportPropertyChanging("ConfigDescription");
                this._ConfigDescription = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("ConfigDescription");
            }
        }

        #endregion

    }
    
    [EdmEntityTypeAttribute(NamespaceName="CourseModel", Name="UserInfo")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class UserInfo : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// 创建新的 UserInfo 对象。
        /// </summary>
        /// <param name="no">No 属性的初始值。</param>
        /// <param name="userAccount">UserAccount 属性的初始值。</param>
        /// <param name="lastLoginTime">LastLoginTime 属性的初始值。</param>
        /// <param name="lastToNet">LastToNet 属性的初始值。</param>
        public static UserInfo CreateUserInfo(global::System.Int64 no, global::System.String userAccount, global::System.DateTime lastLoginTime, global::System.DateTime lastToNet)
        {
            UserInfo userInfo = new UserInfo();
            userInfo.No = no;
            userInfo.UserAccount = userAccount;
            userInfo.LastLoginTime = lastLoginTime;
            userInfo.LastToNet = lastToNet;
            return userInfo;
        }

        #endregion
        #region Simple Properties
        private long _No;
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long No
        {
            get
            {
                return this._No;
            }
            set
            {
                if (this._No != value)
                {
                    this.ReportPropertyChanging("No");
                    this._No = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("No");
                }
            }
        }
        private string _UserAccount;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string UserAccount
        {
            get
            {
                return this._UserAccount;
            }
            set
            {
                this.ReportPropertyChanging("UserAccount");
                this._UserAccount = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("UserAccount");
            }
        }
        private string _UserName;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string UserName
        {
            get
            {
                return this._UserName;
            }
            set
            {
                this.ReportPropertyChanging("UserName");
                this._UserName = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("UserName");
            }
        }
        private string _PassWord;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string PassWord
        {
            get
            {
                return this._PassWord;
            }
            set
            {
                this.ReportPropertyChanging("PassWord");
                this._PassWord = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PassWord");
            }
        }
        private string _LogoURL;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string LogoURL
        {
            get
            {
                return this._LogoURL;
            }
            set
            {
                this.ReportPropertyChanging("LogoURL");
                this._LogoURL = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("LogoURL");
            }
        }
        private Nullable<bool> _IsSavePassWord;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> IsSavePassWord
        {
            get
            {
                return this._IsSavePassWord;
            }
            set
            {
                this.ReportPropertyChanging("IsSavePassWord");
                this._IsSavePassWord = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsSavePassWord");
            }
        }
        private Nullable<bool> _IsAutoLogin;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> IsAutoLogin
        {
            get
            {
                return this._IsAutoLogin;
            }
            set
            {
                this.ReportPropertyChanging("IsAutoLogin");
                this._IsAutoLogin = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsAutoLogin");
            }
        }
        private global::System.DateTime _LastLoginTime;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime LastLoginTime
        {
            get
            {
                return this._LastLoginTime;
            }
            set
            {
                this.ReportPropertyChanging("LastLoginTime");
                this._LastLoginTime = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("LastLoginTime");
            }
        }
        private global::System.DateTime _LastToNet;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime LastToNet
        {
            get
            {
                return this._LastToNet;
            }
            set
            {
                this.ReportPropertyChanging("LastToNet");
                this._LastToNet = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("LastToNet");
            }
        }
        private Nullable<int> _GridID;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> GridID
        {
            get
            {
                return this._GridID;
            }
            set
            {
                this.ReportPropertyChanging("GridID");
                this._GridID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("GridID");
            }
        }
        private Nullable<int> _VersionType;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> VersionType
        {
            get
            {
                return this._VersionType;
            }
            set
            {
                this.ReportPropertyChanging("VersionType");
                this._VersionType = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("VersionType");
            }
        }
        private string _ChapterID;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ChapterID
        {
            get
            {
                return this._ChapterID;
            }
            set
            {
                this.ReportPropertyChanging("ChapterID");
                this._ChapterID = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("ChapterID");
            }
        }
        private Nullable<bool> _IsAutoUpdate;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> IsAutoUpdate
        {
            get
            {
                return this._IsAutoUpdate;
            }
            set
            {
                this.ReportPropertyChanging("IsAutoUpdate");
                this._IsAutoUpdate = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsAutoUpdate");
            }
        }
        private string _PhoneNumber;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string PhoneNumber
        {
            get
            {
                return this._PhoneNumber;
            }
            set
            {
                this.ReportPropertyChanging("PhoneNumber");
                this._PhoneNumber = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PhoneNumber");
            }
        }
        private string _PersonID;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string PersonID
        {
            get
            {
                return this._PersonID;
            }
            set
            {
                this.ReportPropertyChanging("PersonID");
                this._PersonID = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PersonID");
            }
        }
        private string _Email;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Email
        {
            get
            {
                return this._Email;
            }
            set
            {
                this.ReportPropertyChanging("Email");
                this._Email = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Email");
            }
        }
        private string _ShowAccount;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ShowAccount
        {
            get
            {
                return this._ShowAccount;
            }
            set
            {
                this.ReportPropertyChanging("ShowAccount");
                this._ShowAccount = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("ShowAccount");
            }
        }
        private Nullable<int> _CountOfLoginWithoutNet;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> CountOfLoginWithoutNet
        {
            get
            {
                return this._CountOfLoginWithoutNet;
            }
            set
            {
                this.ReportPropertyChanging("CountOfLoginWithoutNet");
                this._CountOfLoginWithoutNet = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("CountOfLoginWithoutNet");
            }
        }
        private string _PlatformID;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string PlatformID
        {
            get
            {
                return this._PlatformID;
            }
            set
            {
                this.ReportPropertyChanging("PlatformID");
                this._PlatformID = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PlatformID");
            }
        }
        private string _PlatformName;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string PlatformName
        {
            get
            {
                return this._PlatformName;
            }
            set
            {
                this.ReportPropertyChanging("PlatformName");
                this._PlatformName = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PlatformName");
            }
        }
        private string _CurrentCoursewarePath;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string CurrentCoursewarePath
        {
            get
            {
                return this._CurrentCoursewarePath;
            }
            set
            {
                this.ReportPropertyChanging("CurrentCoursewarePath");
                this._CurrentCoursewarePath = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("CurrentCoursewarePath");
            }
        }
        private Nullable<bool> _IsDisplay;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> IsDisplay
        {
            get
            {
                return this._IsDisplay;
            }
            set
            {
                this.ReportPropertyChanging("IsDisplay");
                this._IsDisplay = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsDisplay");
            }
        }
        private string _ProcessID;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ProcessID
        {
            get
            {
                return this._ProcessID;
            }
            set
            {
                this.ReportPropertyChanging("ProcessID");
                this._ProcessID = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("ProcessID");
            }
        }

        #endregion

    }
    
    [EdmEntityTypeAttribute(NamespaceName="CourseModel", Name="UserLoginInfo")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class UserLoginInfo : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// 创建新的 UserLoginInfo 对象。
        /// </summary>
        /// <param name="userAccount">UserAccount 属性的初始值。</param>
        /// <param name="lastLoginTime">LastLoginTime 属性的初始值。</param>
        /// <param name="lastToNet">LastToNet 属性的初始值。</param>
        public static UserLoginInfo CreateUserLoginInfo(global::System.String userAccount, global::System.DateTime lastLoginTime, global::System.DateTime lastToNet)
        {
            UserLoginInfo userLoginInfo = new UserLoginInfo();
            userLoginInfo.UserAccount = userAccount;
            userLoginInfo.LastLoginTime = lastLoginTime;
            userLoginInfo.LastToNet = lastToNet;
            return userLoginInfo;
        }

        #endregion
        #region Simple Properties
        private string _UserAccount;
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public string UserAccount
        {
            get
            {
                return this._UserAccount;
            }
            set
            {
                if (this._UserAccount != value)
                {
                    this.ReportPropertyChanging("UserAccount");
                    this._UserAccount = StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("UserAccount");
                }
            }
        }
        private string _UserName;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string UserName
        {
            get
            {
                return this._UserName;
            }
            set
            {
                this.ReportPropertyChanging("UserName");
                this._UserName = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("UserName");
            }
        }
        private string _PassWord;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string PassWord
        {
            get
            {
                return this._PassWord;
            }
            set
            {
                this.ReportPropertyChanging("PassWord");
                this._PassWord = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PassWord");
            }
        }
        private string _LogoURL;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string LogoURL
        {
            get
            {
                return this._LogoURL;
            }
            set
            {
                this.ReportPropertyChanging("LogoURL");
                this._LogoURL = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("LogoURL");
            }
        }
        private Nullable<bool> _IsSavePassWord;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> IsSavePassWord
        {
            get
            {
                return this._IsSavePassWord;
            }
            set
            {
                this.ReportPropertyChanging("IsSavePassWord");
                this._IsSavePassWord = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsSavePassWord");
            }
        }
        private Nullable<bool> _IsAutoLogin;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> IsAutoLogin
        {
            get
            {
                return this._IsAutoLogin;
            }
            set
            {
                this.ReportPropertyChanging("IsAutoLogin");
                this._IsAutoLogin = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsAutoLogin");
            }
        }
        private global::System.DateTime _LastLoginTime;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime LastLoginTime
        {
            get
            {
                return this._LastLoginTime;
            }
            set
            {
                this.ReportPropertyChanging("LastLoginTime");
                this._LastLoginTime = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("LastLoginTime");
            }
        }
        private global::System.DateTime _LastToNet;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime LastToNet
        {
            get
            {
                return this._LastToNet;
            }
            set
            {
                this.ReportPropertyChanging("LastToNet");
                this._LastToNet = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("LastToNet");
            }
        }
        private Nullable<int> _GridID;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> GridID
        {
            get
            {
                return this._GridID;
            }
            set
            {
                this.ReportPropertyChanging("GridID");
                this._GridID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("GridID");
            }
        }
        private Nullable<int> _VersionType;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> VersionType
        {
            get
            {
                return this._VersionType;
            }
            set
            {
                this.ReportPropertyChanging("VersionType");
                this._VersionType = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("VersionType");
            }
        }
        private string _ChapterID;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ChapterID
        {
            get
            {
                return this._ChapterID;
            }
            set
            {
                this.ReportPropertyChanging("ChapterID");
                this._ChapterID = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("ChapterID");
            }
        }
        private Nullable<bool> _IsShowGuidePage;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> IsShowGuidePage
        {
            get
            {
                return this._IsShowGuidePage;
            }
            set
            {
                this.ReportPropertyChanging("IsShowGuidePage");
                this._IsShowGuidePage = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsShowGuidePage");
            }
        }
        private Nullable<bool> _IsAutoUpdate;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> IsAutoUpdate
        {
            get
            {
                return this._IsAutoUpdate;
            }
            set
            {
                this.ReportPropertyChanging("IsAutoUpdate");
                this._IsAutoUpdate = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsAutoUpdate");
            }
        }
        private string _PhoneNumber;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string PhoneNumber
        {
            get
            {
                return this._PhoneNumber;
            }
            set
            {
                this.ReportPropertyChanging("PhoneNumber");
                this._PhoneNumber = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PhoneNumber");
            }
        }
        private string _PersonID;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string PersonID
        {
            get
            {
                return this._PersonID;
            }
            set
            {
                this.ReportPropertyChanging("PersonID");
                this._PersonID = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PersonID");
            }
        }
        private string _Email;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Email
        {
            get
            {
                return this._Email;
            }
            set
            {
                this.ReportPropertyChanging("Email");
                this._Email = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Email");
            }
        }
        private string _LastLoginMethod;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string LastLoginMethod
        {
            get
            {
                return this._LastLoginMethod;
            }
            set
            {
                this.ReportPropertyChanging("LastLoginMethod");
                this._LastLoginMethod = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("LastLoginMethod");
            }
        }
        private string _ShowAccount;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ShowAccount
        {
            get
            {
                return this._ShowAccount;
            }
            set
            {
                this.ReportPropertyChanging("ShowAccount");
                this._ShowAccount = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("ShowAccount");
            }
        }
        private Nullable<int> _CountOfLoginWithoutNet;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> CountOfLoginWithoutNet
        {
            get
            {
                return this._CountOfLoginWithoutNet;
            }
            set
            {
                this.ReportPropertyChanging("CountOfLoginWithoutNet");
                this._CountOfLoginWithoutNet = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("CountOfLoginWithoutNet");
            }
        }
        private string _PlatformID;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string PlatformID
        {
            get
            {
                return this._PlatformID;
            }
            set
            {
                this.ReportPropertyChanging("PlatformID");
                this._PlatformID = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PlatformID");
            }
        }
        private string _PlatformName;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string PlatformName
        {
            get
            {
                return this._PlatformName;
            }
            set
            {
                this.ReportPropertyChanging("PlatformName");
                this._PlatformName = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PlatformName");
            }
        }

        #endregion

    }

    #endregion

    
}
