/*
 * Defines the data models for user, platform, authorisation and module-code values that are read
 * from and written to JSON through Newtonsoft.Json, where each [JsonProperty] names the wire key
 * for its property. The classes hold no shared state and need no call order; they are plain
 * property bags marked [Serializable]. The key styles differ between classes: lowercase in
 * UserInfo_2, camelCase in SynUser, and snake_case in ElreLorUserInfo. Only TeachingInfoList adds
 * logic, creating its collection on first read. ModuleTypeEnum is not an enum but a set of string
 * constants that form a two-level code tree.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TeacherAssistant.Models
{
    /// <summary>
    /// Every scalar property is a string, including counts, flags and times such as Logincount,
    /// Isleader and Lastlogintime, so a consumer must parse these values itself. Any key missing
    /// from the JSON leaves its property null.
    /// </summary>
    [Serializable]
    public class UserInfo_2
    {
        /// <summary>
        /// Backing field for TeachingInfoList. It is null until the getter first runs or a value is
        /// assigned.
        /// </summary>
        private ObservableCollection<TeachingInfo> _teachingInfoList;
        /// <summary>
        /// 用户PersonId
        /// </summary>
        [JsonProperty("personid")]
        public string Personid
        {
            get;
            set;
        }

        /// <summary>
        /// 用户邮箱
        /// </summary>
        [JsonProperty("email")]
        public string Email
        {
            get;
            set;
        }

        /// <summary>
        /// 用户生日
        /// </summary>
        [JsonProperty("birthday")]
        public string Birthday
        {
            get;
            set;
        }

        /// <summary>
        /// 用户行政区域代码
        /// </summary>
        [JsonProperty("areacode")]
        public string Areacode
        {
            get;
            set;
        }

        /// <summary>
        /// 用户性别
        /// </summary>
        [JsonProperty("gender")]
        public string Gender
        {
            get;
            set;
        }

        /// <summary>
        /// 用户真实名
        /// </summary>
        [JsonProperty("name")]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// 用户类型
        /// </summary>
        [JsonProperty("usertype")]
        public string Usertype
        {
            get;
            set;
        }

        /// <summary>
        /// 用户平台代码
        /// </summary>
        [JsonProperty("platformCode")]
        public string PlatformCode
        {
            get;
            set;
        }

        /// <summary>
        /// 用户平台名
        /// </summary>
        [JsonProperty("platformName")]
        public string PlatformName
        {
            get;
            set;
        }

        /// <summary>
        /// 用户学科
        /// </summary>
        [JsonProperty("subject")]
        public string Subject
        {
            get;
            set;
        }

        /// <summary>
        /// 用户荣誉
        /// </summary>
        [JsonProperty("honor")]
        public string Honor
        {
            get;
            set;
        }

        /// <summary>
        /// 用户学段代码
        /// </summary>
        [JsonProperty("studySection")]
        public string StudySection
        {
            get;
            set;
        }

        /// <summary>
        /// 用户职称代码
        /// </summary>
        [JsonProperty("professional")]
        public string Professional
        {
            get;
            set;
        }

        /// <summary>
        /// 用户所在机构代码
        /// </summary>
        [JsonProperty("comefrom")]
        public string Comefrom
        {
            get;
            set;
        }

        /// <summary>
        /// 用户证件类型
        /// </summary>
        [JsonProperty("credtype")]
        public string Credtype
        {
            get;
            set;
        }

        /// <summary>
        /// 用户是否失联
        /// </summary>
        [JsonProperty("fnascount")]
        public string Fnascount
        {
            get;
            set;
        }

        /// <summary>
        /// 是否领导
        /// </summary>
        [JsonProperty("isleader")]
        public string Isleader
        {
            get;
            set;
        }

        /// <summary>
        /// 是否名师
        /// </summary>
        [JsonProperty("isfamousteacher")]
        public string Isfamousteacher
        {
            get;
            set;
        }

        /// <summary>
        /// 上次登录时间
        /// </summary>
        [JsonProperty("lastlogintime")]
        public string Lastlogintime
        {
            get;
            set;
        }

        /// <summary>
        /// 登录次数
        /// </summary>
        [JsonProperty("logincount")]
        public string Logincount
        {
            get;
            set;
        }

        /// <summary>
        /// 教学信息集合
        /// </summary>
        [JsonProperty("teachesubjectlist")]
        public ObservableCollection<TeachingInfo> TeachingInfoList
        {
            get
            {
                // The getter never returns null. On a read while the field is null, it creates an
                // empty collection, stores it, and returns that same instance on later reads. For
                // example, if the payload has no "teachesubjectlist" key, the first read yields an
                // empty collection and not null. If null is assigned later, the next read creates
                // a fresh empty collection.
                return this._teachingInfoList ?? (this._teachingInfoList = new ObservableCollection<TeachingInfo>());
            }
            set
            {
                // An assignment of the instance already held does nothing. Any other value, null
                // included, replaces the field. A null is then covered by the getter's lazy
                // creation.
                if (value != this._teachingInfoList)
                {
                    this._teachingInfoList = value;
                }
            }
        }

        /// <summary>
        /// logo集合
        /// </summary>
        [JsonProperty("userlogolist")]
        public ObservableCollection<UserLogo> UserLogoList
        {
            // Unlike TeachingInfoList, this auto-property has no lazy creation. It stays null when
            // "userlogolist" is absent, so callers must check for null before they enumerate it.
            get;
            set;
        }

        /// <summary>
        /// 机构id
        /// </summary>
        [JsonProperty("orgaid")]
        public string Orgaid
        {
            get;
            set;
        }

        /// <summary>
        /// 机构名称
        /// </summary>
        [JsonProperty("organame")]
        public string Organame
        {
            get;
            set;
        }

        /// <summary>
        /// 省份名称
        /// </summary>
        [JsonProperty("provicename")]
        public string Provicename
        {
            get;
            set;
        }

        /// <summary>
        /// 市(县)名称
        /// </summary>
        [JsonProperty("cityname")]
        public string Cityname
        {
            get;
            set;
        }

        /// <summary>
        /// 省份编码
        /// </summary>
        [JsonProperty("provicecode")]
        public string Provicecode
        {
            get;
            set;
        }

        /// <summary>
        /// 市(县)编码
        /// </summary>
        [JsonProperty("citycode")]
        public string Citycode
        {
            get;
            set;
        }

        /// <summary>
        /// 用户账户
        /// </summary>
        [JsonProperty("account")]
        public string Account
        {
            get;
            set;
        }

        /// <summary>
        /// 用户手机号
        /// </summary>
        [JsonProperty("mobnum")]
        public string MobileNumber
        {
            // The property name differs from its wire key "mobnum". Renaming the property is
            // harmless, but the key string must stay as it is for the mapping to hold.
            get;
            set;
        }
    }

    /// <summary>
    /// SynUser carries many of the same facts as UserInfo_2 under different camelCase keys, such as
    /// "mobilNumber" in place of "mobnum" and "orgaId" in place of "orgaid". A payload written for
    /// one class therefore does not fill the matching fields of the other. All values are strings,
    /// and any missing key leaves its property null.
    /// </summary>
    [Serializable]
    public class SynUser
    {
        /// <summary>
        /// 用户Id
        /// </summary>
        [JsonProperty("userId")]
        public string UserId
        {
            get;
            set;
        }

        /// <summary>
        /// 用户账户（工号、学号、编号）
        /// </summary>
        [JsonProperty("account")]
        public string Account
        {
            get;
            set;
        }

        /// <summary>
        /// 登录平台标识
        /// </summary>
        [JsonProperty("loginPlatformCode")]
        public string LoginPlatformCode
        {
            get;
            set;
        }

        /// <summary>
        /// 用户所属平台
        /// </summary>
        [JsonProperty("userPlatformCode")]
        public string UserPlatformCode
        {
            get;
            set;
        }

        /// <summary>
        /// 用户手机号
        /// </summary>
        [JsonProperty("mobilNumber")]
        public string MobilNumber
        {
            get;
            set;
        }

        /// <summary>
        /// 用户邮箱
        /// </summary>
        [JsonProperty("email")]
        public string Email
        {
            get;
            set;
        }

        /// <summary>
        /// 用户真实姓名
        /// </summary>
        [JsonProperty("realName")]
        public string RealName
        {
            get;
            set;
        }

        /// <summary>
        /// 用户密码
        /// </summary>
        [JsonProperty("password")]
        public string Password
        {
            get;
            set;
        }

        /// <summary>
        /// 用户类型
        /// </summary>
        [JsonProperty("userType")]
        public string UserType
        {
            get;
            set;
        }

        /// <summary>
        /// 用户性别
        /// </summary>
        [JsonProperty("gender")]
        public string Gender
        {
            get;
            set;
        }

        /// <summary>
        /// 用户生日
        /// </summary>
        [JsonProperty("birthday")]
        public string Birthday
        {
            get;
            set;
        }

        /// <summary>
        /// 所属机构Id
        /// </summary>
        [JsonProperty("orgaId")]
        public string OrgaId
        {
            get;
            set;
        }

        /// <summary>
        /// 所属机构名称
        /// </summary>
        [JsonProperty("orgaName")]
        public string OrgaName
        {
            get;
            set;
        }

        /// <summary>
        /// 行政区域Id
        /// </summary>
        [JsonProperty("areaId")]
        public string AreaId
        {
            get;
            set;
        }

        /// <summary>
        /// 行政区域名称
        /// </summary>
        [JsonProperty("areaName")]
        public string AreaName
        {
            get;
            set;
        }

        /// <summary>
        /// 身份识别码
        /// </summary>
        [JsonProperty("idCardNumber")]
        public string IdCardNumber
        {
            get;
            set;
        }

        /// <summary>
        /// 区/县级名称
        /// </summary>
        [JsonProperty("cityName")]
        public string CityName
        {
            get;
            set;
        }

        /// <summary>
        /// 省（直辖市、自治区）名称
        /// </summary>
        [JsonProperty("provinceName")]
        public string ProvinceName
        {
            get;
            set;
        }

        /// <summary>
        /// 用户SessionId
        /// </summary>
        [JsonProperty("userSessionId")]
        public string UserSessionId
        {
            get;
            set;
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty("createTime")]
        public string CreateTime
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Only PlatFormName and PlatFormCode carry explicit keys. The "platformName" and
    /// "platformCode" keys match those used in UserInfo_2.
    /// </summary>
    [Serializable]
    public class PartnerPlatForm
    {
        /// <summary>
        /// 平台名称
        /// </summary>
        [JsonProperty("platformName")]
        public string PlatFormName
        {
            get;
            set;
        }

        /// <summary>
        /// 平台代码
        /// </summary>
        [JsonProperty("platformCode")]
        public string PlatFormCode
        {
            get;
            set;
        }

        /// <summary>
        /// AppId, AppKey and AppUrl have no [JsonProperty], so Newtonsoft.Json uses the property
        /// names themselves ("AppId", "AppKey", "AppUrl") as their keys. Renaming any of these
        /// properties changes its wire key.
        /// </summary>
        public string AppId
        {
            get;
            set;
        }

        public string AppKey
        {
            get;
            set;
        }

        public string AppUrl
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Maps a snake_case user payload and implements IParterUser. Unlike the other user classes,
    /// Gender, UserType, UserStatus and UnitId are ints. A missing key leaves an int at 0 and not
    /// null.
    /// </summary>
    [Serializable]
    public class ElreLorUserInfo : Quanevel.Common.Data.Interface.IParterUser
    {
        /// <summary>
        /// Backing field for LoginPlatformCode, which is the only property in this class without a
        /// [JsonProperty] key. It is therefore not filled from any snake_case key, and it is
        /// serialised under the name "LoginPlatformCode".
        /// </summary>
        private string _LoginPlatformCode;

        /// <summary>
        /// 用户Id
        /// </summary>
        [JsonProperty("uid")]
        public string UId
        {
            get;
            set;
        }

        /// <summary>
        /// 账户
        /// </summary>
        [JsonProperty("login_name")]
        public string LoginName
        {
            get;
            set;
        }
        /// <summary>
        /// 昵称
        /// </summary>
        [JsonProperty("nick_name")]
        public string NickName
        {
            get;
            set;
        }
        /// <summary>
        /// 用户真实姓名
        /// </summary>
        [JsonProperty("real_name")]
        public string RealName
        {
            get;
            set;
        }

        /// <summary>
        /// 用户邮箱
        /// </summary>
        [JsonProperty("email")]
        public string Email
        {
            get;
            set;
        }

        /// <summary>
        /// 用户性别(1男 2女 0保密)
        /// </summary>
        [JsonProperty("gender")]
        public int Gender
        {
            // Because Gender is an int, a missing "gender" key yields 0. That is the same value
            // the comment above assigns to the undisclosed case, so an absent key cannot be told
            // apart from an explicit 0.
            get;
            set;
        }

        /// <summary>
        /// 用户类型
        /// </summary>
        [JsonProperty("user_type")]
        public int UserType
        {
            get;
            set;
        }

        /// <summary>
        /// 用户类型名
        /// </summary>
        [JsonProperty("user_type_name")]
        public string UserTypeName
        {
            get;
            set;
        }

        /// <summary>
        /// 用户状态
        /// </summary>
        [JsonProperty("user_status")]
        public int UserStatus
        {
            get;
            set;
        }

        /// <summary>
        /// 单位Id
        /// </summary>
        [JsonProperty("unit_id")]
        public int UnitId
        {
            // Because UnitId is an int, a payload without "unit_id" gives 0. Callers that treat 0
            // as "no unit" rely on that default.
            get;
            set;
        }

        /// <summary>
        /// 单位名称
        /// </summary>
        [JsonProperty("unit_name")]
        public string UnitName
        {
            get;
            set;
        }

        /// <summary>
        /// 用户身份证号
        /// </summary>
        [JsonProperty("id_card")]
        public string IdCard
        {
            get;
            set;
        }

        /// <summary>
        /// 信息修改时间
        /// </summary>
        [JsonProperty("modified_date")]
        public string ModifiedData
        {
            // The property name ModifiedData differs from its key "modified_date". The value stays
            // a raw string, and no date parsing happens here.
            get;
            set;
        }

        /// <summary>
        /// 空间
        /// </summary>
        [JsonProperty("space_url")]
        public string SpaceUrl
        {
            get;
            set;
        }

        /// <summary>
        /// 用户学号
        /// </summary>
        [JsonProperty("student_no")]
        public string StudentNo
        {
            get;
            set;
        }

        /// <summary>
        /// 用户学校班级id集合
        /// </summary>
        [JsonProperty("class_list")]
        public List<object> ClassList
        {
            // The elements are typed as object, so their runtime types depend on what the
            // deserialiser built for each JSON value. Callers must inspect each element's type
            // before they use it. The list is null when "class_list" is absent.
            get;
            set;
        }

        /// <summary>
        /// 登录平台标识
        /// </summary>
        public string LoginPlatformCode
        {
            // An explicit backing field with a plain getter and setter, which behaves the same as
            // an auto-property. Whatever value is set is returned unchanged.
            get
            {
                return _LoginPlatformCode;
            }
            set
            {
                _LoginPlatformCode = value;
            }
        }
    }

    /// <summary>
    /// 授权信息
    /// </summary>
    [Serializable]
    public class AuthorisedInfo
    {
        /// <summary>
        /// 活动通知tag地址
        /// </summary>
        [JsonProperty("activityTag")]
        public string ActivityTag
        {
            // Each property in AuthorisedInfo is a string or a list and is null when its key is
            // absent.
            get;
            set;
        }

        /// <summary>
        /// 1s1k相关入口是否显示
        /// </summary>
        [JsonProperty("have1s1k")]
        public string Have1s1k
        {
            // Kept as a string and not a bool, so a caller decides which string values count as
            // showing the entries.
            get;
            set;
        }
        ///<summary>
        ///集团校空间入口tag地址
        ///</summary>
        [JsonProperty("jftaskTag")]
        public string JftaskTag
        {
            get;
            set;
        }

        /// <summary>
        /// Check_msg_time and Check_msg use snake_case keys, while the other keys in this class are
        /// camelCase. The exact key strings must be kept when these properties are edited.
        /// </summary>
        [JsonProperty("check_msg_time")]
        public string Check_msg_time
        {
            get;
            set;
        }

        [JsonProperty("check_msg")]
        public string Check_msg
        {
            get;
            set;

        }
        /// <summary>
        /// 授权信息列表
        /// </summary>
        [JsonProperty("modelList")]
        public List<Quanevel.Common.Model.AuthorisedModel> ModelList
        {
            // The element type comes from another namespace. This list has no lazy creation, so it
            // stays null when "modelList" is missing.
            get;
            set;

        }
    }

    /// <summary>
    /// The codes form a two-level tree. Each three-character code names a top-level module, and
    /// each five-character code is its parent's code followed by a two-digit index. For example,
    /// MyCourseware "00200" and ClassicCourseware "00202" both begin with Beike "002", and
    /// PushedExercise "00400" begins with OnlineTest "004". Classroom "003" and Homework "005" have
    /// no children here. The values must stay strings: as integers, "000" and "00000" would both
    /// become 0 and collide. Because these are const, their values are compiled into every caller
    /// that uses them, so changing one requires rebuilding those callers.
    /// </summary>
    public class ModuleTypeEnum
    {
        /// <summary>
        /// 备课
        /// </summary>
        public const string PreResource = "000";
        /// <summary>
        /// 备课资源
        /// </summary>
        public const string MyResource = "00000";
        /// <summary>
        /// 备课资源（共享）
        /// </summary>
        public const string SharedResource = "00001";
        /// <summary>
        /// 备课资源（经典）
        /// </summary>
        public const string ClassicResource = "00002";
        /// <summary>
        /// 备课资源（云资源）
        /// </summary>
        public const string EduCloudResource = "00003";
        /// <summary>
        /// 备课资源（网络资源）
        /// </summary>
        public const string NetworkResource = "00004";

        /// <summary>
        /// 学案
        /// </summary>
        public const string PreLearning = "001";
        /// <summary>
        /// 我的学案
        /// </summary>
        public const string MyListView = "00100";
        /// <summary>
        /// 共享学案
        /// </summary>
        public const string SharedListView = "00101";
        /// <summary>
        /// 经典学案
        /// </summary>
        public const string ClassicListView = "00102";
        /// <summary>
        /// 备课
        /// </summary>
        public const string Beike = "002";
        /// <summary>
        /// 我的备课
        /// </summary>
        public const string MyCourseware = "00200";
        /// <summary>
        /// 共享备课
        /// </summary>
        public const string SharedCourseware = "00201";
        /// <summary>
        /// 经典备课
        /// </summary>
        public const string ClassicCourseware = "00202";
        /// <summary>
        /// 课堂
        /// </summary>
        public const string Classroom = "003";
        /// <summary>
        /// 在线检测
        /// </summary>
        public const string OnlineTest = "004";
        /// <summary>
        /// 推送任务
        /// </summary>
        public const string PushedExercise = "00400";
        /// <summary>
        /// 我的任务
        /// </summary>
        public const string MyExercise = "00401";
        /// <summary>
        /// 共享任务
        /// </summary>
        public const string SharedExercise = "00402";
        /// <summary>
        /// 经典任务
        /// </summary>
        public const string ClassicExercise = "00403";
        /// <summary>
        /// 课后
        /// </summary>
        public const string Homework = "005";
    }


}
