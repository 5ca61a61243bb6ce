/*
 * Models for a signed-in teacher's profile that Newtonsoft.Json fills from responses, matching
 * keys given by the JsonProperty attributes, plus nested records for taught classes, logos,
 * platforms, user levels and config key/value pairs. User meets IUser partly through read-only
 * aliases that forward to other members: UserId to Personid, RealName to Name, SchoolId and
 * SchoolName to OrgId and OrgName, and AreaId and AreaName to the attached PlatformData. Only
 * UserLevel and ImageByte raise change notifications through NotifyBase.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Data.Interface;
using TeacherAssistant.Services;

namespace TeacherAssistant.Models
{
    [Serializable]
    public class User : NotifyBase, IUser
    {
        /// <summary>
        /// Public lower-case field, separate from the SchoolId property, which reads OrgId;
        /// Newtonsoft binds public fields too, so a "schoolid" key would land here.
        /// </summary>
        public string schoolid;

        #region Properties

        /// <summary>
        /// Has no setter, so the value can only come from the "personid" key through Personid.
        /// </summary>
        public string UserId => Personid;

        [JsonProperty("account")]
        public string UserName { get; set; }

        [JsonProperty("accountid")]
        public string Accountid { get; set; }

        [JsonProperty("usessionid")]
        public string USessionId { get; set; }

        [JsonProperty("baseDataPlatformCode")]
        public string BaseDataPlatformCode { get; set; }

        /// <summary>
        ///     资源域标识
        /// </summary>
        [JsonProperty("platformResTag")]
        public string PlatformResTag { get; set; }

        [JsonProperty("fnascount")]
        public string FnasCount { get; set; }

        [JsonProperty("isleader")]
        public string IsLeader { get; set; }

        [JsonProperty("isfamousteacher")]
        public string IsfamousTeacher { get; set; }

        [JsonProperty("mobilePhone")]
        public string MobilePhone { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        #endregion

        #region IUser 成员
        /// <summary>
        /// Alias of Name, which is filled from the "name" key.
        /// </summary>
        public string RealName => Name;

        /// <summary>
        /// These login options have no JsonProperty attribute, so Newtonsoft matches them only by
        /// their own property names, case-insensitively.
        /// </summary>
        public bool IsAutoLogin { get; set; }
        public bool IsSavePassWord { get; set; }

        //是否是Email登陆
        public bool IsEmailLogin { get; set; }

        //是否是Telephone登陆
        public bool IsTelephoneLogin { get; set; }

        public string PassWord { get; set; }

        public bool HasAuthorization { get; set; }

        [JsonProperty("provincename")]
        public string ProvinceName { get; set; }

        [JsonProperty("provincecode")]
        public string ProvinceCode { get; set; }

        [JsonProperty("cityname")]
        public string CityName { get; set; }

        [JsonProperty("citycode")]
        public string CityCode { get; set; }

        [JsonProperty("usertype")]
        public string UserType { get; set; }

        [JsonProperty("userSource")]
        public string UserSource { get; set; }

        [JsonProperty("idCardno")]
        public string IdCardno { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }

        [JsonProperty("birthday")]
        public string Birthday { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("workspaceUrl")]
        public string WorkspaceUrl { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("personid")]
        public string Personid { get; set; }

        [JsonProperty("mobnum")]
        public string MobileNumber { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("tgcticket")]
        public string TgcTicket { get; set; }

        /// <summary>
        /// Both school members are read-only views of the org fields bound from "orgaid" and
        /// "organame".
        /// </summary>
        public string SchoolId => OrgId;

        public string UserLogoDomain { get; set; }

        public string SchoolName => OrgName;

        [JsonProperty("orgaid")]
        public string OrgId { get; set; }

        [JsonProperty("organame")]
        public string OrgName { get; set; }

       
        /// <summary>
        /// Dereferences PlatformData without a null check, so PlatformData must be assigned before
        /// AreaId or AreaName is read; LoginPlatformCode gives the same code but yields an empty
        /// string when it is null.
        /// </summary>
        public string AreaId => PlatformData.LoginPlantFormCode;


        public string AreaName => PlatformData.PlantFormName;

        /// <summary>
        /// The response's own "areaCode" and "areaName" bind here; the computed AreaId and AreaName
        /// come from the chosen platform, not from these keys.
        /// </summary>
        [JsonProperty("areaCode")]
        public string AreaCode { get; set; }
        [JsonProperty("areaName")]
        public string AreaName2 { get; set; }

        [JsonProperty("classId")]
        public string ClassId { get; set; }

        [JsonProperty("className")]
        public string ClassName { get; set; }

        [JsonProperty("gradeId")]
        public string GradeId { get; set; }

        [JsonProperty("gradeName")]
        public string GradeName { get; set; }

     
        [JsonProperty("userlogolist")]
        public ObservableCollection<UserLogo> UserLogoList { get; set; }

        /// <summary>
        /// Carries no JsonProperty attribute and is read by AreaId, AreaName and LoginPlatformCode.
        /// </summary>
        public PlantForm PlatformData { get; set; }

        [JsonProperty("platformCode")]
        public string PlatformCode { get; set; }

        [JsonProperty("userLogoUrl")]
        public string LogoUrl { get; set; }

        [JsonProperty("nowTime")]
        public string CurrentTime { get; set; }

        /// <summary>
        /// 返回  当前学期类型
        /// 1.第一学期(默认)
        /// 2.第二学期
        /// 3.寒假
        /// 4.暑假 
        /// </summary>
        [JsonProperty("semesterType")]
        public string SemesterType { get; set; }

        /// <summary>
        /// Starts at 0 until a level is assigned.
        /// </summary>
        private int _userLevel = 0;

        /// <summary>
        /// 用户等级
        /// </summary>
        public int UserLevel
        {
            get { return _userLevel; }

            set
            {
                // Skips the write and the notification when the level is unchanged, so binding a
                // value of 5 twice raises only once.
                if (value != _userLevel)
                {
                    _userLevel = value;
                    // The lambda names the UserLevel property for the change notification.
                    this.RaisePropertyChanged(r => r.UserLevel);
                }
            }
        }

        public string EncrptionPassword { get; set; }

        [JsonProperty("singature")]
        public string Singature { get; set; }

        /// <summary>
        /// Writing this public field directly bypasses both the lazy load and the change
        /// notification of ImageByte.
        /// </summary>
        public byte[] _imageByte;

        public byte[] ImageByte
        {
            get
            {
                // A null or zero-length array counts as not loaded and triggers
                // UserManager.Instance.ImageToBytes(); if that also gives null or an empty array,
                // every later read calls it again.
                if (_imageByte == null || _imageByte.Length <= 0)
                {
                    _imageByte = UserManager.Instance.ImageToBytes();
                }
                return _imageByte;
            }
            set
            {
                // For arrays != compares references, so assigning a new array with identical bytes
                // still raises a notification.
                if (value != _imageByte)
                {
                    _imageByte = value;
                    this.RaisePropertyChanged(r => r.ImageByte);
                }
            }
        }

        public List<PlantForm> PlatFormList { get; set; }

        #endregion

        [JsonProperty("teachesubjectlist")]
        public ObservableCollection<TeachingInfo> TeachingInfoList
        {
            // Created on first read, so the getter never returns null; assigning null just makes
            // the next read build a fresh empty collection.
            get { return _teachingInfoList??(_teachingInfoList=new ObservableCollection<TeachingInfo>()); }

            set
            {
                // Replaces the collection without raising a change notification, unlike UserLevel
                // and ImageByte.
                if (value != _teachingInfoList)
                {
                    _teachingInfoList = value;
                }
            }
        }
        private ObservableCollection<TeachingInfo> _teachingInfoList;

        public ObservableCollection<ClientInterfaceInfo> ClientInterfaceList { get; set; }

        public ClientInterfaceInfo ClientCurrentInterfaceInfo { get; set; }

        /// <summary>
        /// For a PlatformData whose LoginPlantFormCode is "x" this returns "x"; with no
        /// PlatformData it returns "".
        /// </summary>
        public string LoginPlatformCode => PlatformData != null ? PlatformData.LoginPlantFormCode : "";
    }


    /// <summary>
    /// One entry of the "teachesubjectlist" array in the user response.
    /// </summary>
    [Serializable]
    public class TeachingInfo
    {
        private string _classId;

        [JsonProperty("classid")]
        public string ClassId
        {
            get { return _classId; }

            set
            {
                // Equal values skip the assignment; no notification is raised either way.
                if (value != _classId)
                {
                    _classId = value;
                }
            }
        }


        private string _className;

        [JsonProperty("classname")]
        public string ClassName
        {
            get { return _className; }

            set
            {
                if (_className != value)
                {
                    _className = value;
                }
            }
        }


        private string _gradeNum;

        [JsonProperty("grade")]
        public string GradeNum
        {
            get { return _gradeNum; }

            set
            {
                if (value != _gradeNum)
                {
                    _gradeNum = value;
                }
            }
        }

        /// <summary>
        /// Bound from a JSON array; stays null when the key is absent.
        /// </summary>
        [JsonProperty("classidentity")]
        public string[] ClassIdentity { get; set; }


        /// <summary>
        /// 成立时间
        /// </summary>
        [JsonProperty("foundtime")]
        public string FoundTime { get; set; }

        /// <summary>
        /// 每个班级的学生人数
        /// </summary>
        [JsonProperty("classNum")]
        public int ClassNum { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }
    }

    /// <summary>
    /// Holds only the class id and name, under the same "classid" and "classname" keys as
    /// TeachingInfo.
    /// </summary>
    public class ClassModel
    {
        private string _classId;

        [JsonProperty("classid")]
        public string ClassId
        {
            get { return _classId; }

            set
            {
                if (value != _classId)
                {
                    _classId = value;
                }
            }
        }


        private string _className;

        [JsonProperty("classname")]
        public string ClassName
        {
            get { return _className; }

            set
            {
                if (_className != value)
                {
                    _className = value;
                }
            }
        }
    }

    /// <summary>
    /// One item of the "userlogolist" array, pairing a logo type with its URL as strings.
    /// </summary>
    [Serializable]
    public class UserLogo
    {
        [JsonProperty("logotype")]
        public string UserLogoType { get; set; }

        [JsonProperty("logourl")]
        public string UserLogoUrl { get; set; }
    }
    /// <summary>
    /// A platform entry; its "platformCode" binds to LoginPlantFormCode, which User reads for
    /// AreaId and LoginPlatformCode, separate from User's own PlatformCode.
    /// </summary>
    [Serializable]
    public class PlantForm
    {
        [JsonProperty("id")]
        public string PlantFormId { get; set; }

        [JsonProperty("platformCode")]
        public string LoginPlantFormCode { get; set; }

        [JsonProperty("platformName")]
        public string PlantFormName { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("platformUrl")]
        public string PlantFormUrl { get; set; }
        [JsonProperty("loginUrl")]
        public string LoginUrl { get; set; }
        [JsonProperty("encryption")]
        public string Encryption { get; set; }

        [JsonProperty("syncTime")]
        public string SyncTime { get; set; }

        /// <summary>
        /// UserInfo and InterfaceInfo have no JsonProperty attribute and are matched only by their
        /// own names.
        /// </summary>
        public User UserInfo { get; set; }

        public ClientInterfaceInfo InterfaceInfo { get; set; }
    }

    /// <summary>
    /// Shares its name with the int property User.UserLevel, which holds only a level number; here
    /// Start and End stay strings as received.
    /// </summary>
    public class UserLevel
    {
        [JsonProperty("experience")]
        public int Experience { get; set; }

        [JsonProperty("level")]
        public int Level { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("start")]
        public string Start { get; set; }

        [JsonProperty("end")]
        public string End { get; set; }
    }

    /// <summary>
    /// One config pair, with the JSON "value" key bound to KeyValue.
    /// </summary>
    public class ConfigEntity
    {
        [JsonProperty("keyName")]
        public string KeyName { get; set; }
        [JsonProperty("value")]
        public string KeyValue { get; set; }
    }
}
