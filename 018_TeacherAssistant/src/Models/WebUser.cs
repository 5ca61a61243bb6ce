/*
 * Describes a user as Json.NET reads it from the keys in the JsonProperty attributes, with some
 * properties carrying no attribute and so using their own names. SchoolId, SchoolName and
 * LoginPlatformCode are computed: the first two forward to OrgId and OrgName, and the last reads
 * through PlatformData. ImageByte and TeachingInfoList fill themselves on first read. The image
 * comes from UserManager.Instance.ImageToBytes, and the list starts as a new empty collection, so
 * the list getter never returns null.
 */
using System.Security.Cryptography;
using TeacherAssistant.Services;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace TeacherAssistant.Models
{
    public class WebUser
    {
        [JsonProperty("userId")]
        public string UserId { get; set; }

        [JsonProperty("account")]
        public string UserName { get; set; }

        [JsonProperty("usessionid")]
        public string USessionId { get; set; }

        [JsonProperty("mobilePhone")]
        public string MobilePhone { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("realName")]
        public string RealName { get; set; }

        [JsonProperty("provinceName")]
        public string ProvinceName { get; set; }

        [JsonProperty("provinceCode")]
        public string ProvinceCode { get; set; }

        [JsonProperty("cityName")]
        public string CityName { get; set; }

        [JsonProperty("cityCode")]
        public string CityCode { get; set; }

        [JsonProperty("userType")]
        public string UserType { get; set; }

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

        /// <summary>
        /// Read-only alias of OrgId, so it changes whenever OrgId does. Json.NET writes it under
        /// the name SchoolId but cannot set it.
        /// </summary>
        public string SchoolId
        {
            get { return OrgId; }
        }

        public string SchoolName
        {
            get { return OrgName; }
        }

        [JsonProperty("orgId")]
        public string OrgId { get; set; }

        [JsonProperty("orgName")]
        public string OrgName { get; set; }

        [JsonProperty("areaId")]
        public string AreaId { get; set; }

        [JsonProperty("areaName")]
        public string AreaName { get; set; }

        [JsonProperty("classId")]
        public string ClassId { get; set; }

        [JsonProperty("className")]
        public string ClassName { get; set; }

        [JsonProperty("gradeId")]
        public string GradeId { get; set; }

        [JsonProperty("gradeName")]
        public string GradeName { get; set; }

        [JsonProperty("userLogoList")]
        public ObservableCollection<UserLogo> UserLogoList { get; set; }

        [JsonProperty("platformData")]
        public PlantForm PlatformData { get; set; }

        [JsonProperty("platformCode")]
        public string PlatformCode { get; set; }

        [JsonProperty("userLogoUrl")]
        public string LogoUrl { get; set; }

        [JsonProperty("nowTime")]
        public string CurrentTime { get; set; }

        [JsonProperty("semesterType")]
        public string SemesterType { get; set; }

        /// <summary>
        /// Without an attribute the JSON name is UserLevel, and it stays 0 when that key is absent.
        /// </summary>
        public int UserLevel { get; set; }

        public string EncrptionPassword { get; set; }

        [JsonProperty("singature")]
        public string Singature { get; set; }

        public string schoolid;
        /// <summary>
        /// Backing store for ImageByte. Because it is public, code can read or write it directly
        /// without triggering the lazy load.
        /// </summary>
        public byte[] _imageByte;
        public byte[] ImageByte
        {
            get
            {
                // A null or zero-length array counts as not loaded. An empty result from
                // ImageToBytes therefore causes another call on the next read.
                if (_imageByte == null || _imageByte.Length <= 0)
                {
                    _imageByte = UserManager.Instance.ImageToBytes();
                }
                return _imageByte;
            }
            set
            {
                // This compares references, so assigning the same array instance does nothing,
                // while a different array with equal contents still replaces the stored one.
                if (value != _imageByte)
                {
                    _imageByte = value; 
                }
            }
        }

        private ObservableCollection<TeachingInfo> _teachingInfoList;
        [JsonProperty("teachesubjectlist")]
        public ObservableCollection<TeachingInfo> TeachingInfoList
        {
            get
            {
                // A null assigned through the setter is replaced here by a fresh empty collection
                // on the next read. When deserializing, Json.NET by default adds items to the
                // collection this getter returns rather than assigning a new one.
                if (_teachingInfoList == null)
                {
                    _teachingInfoList = new ObservableCollection<TeachingInfo>();
                }
                return _teachingInfoList;
            }
            set
            {
                if (value != _teachingInfoList)
                {
                    _teachingInfoList = value;
                }
            }
        }

        public string PlatformResTag { get; set; }

        public string LoginPlatformCode
        {
            // Yields an empty string when PlatformData is null, and otherwise
            // PlatformData.LoginPlantFormCode. It has no setter, so JSON input cannot change it
            // directly.
            get { return PlatformData == null ? "" : PlatformData.LoginPlantFormCode; }
        }
    }
}
