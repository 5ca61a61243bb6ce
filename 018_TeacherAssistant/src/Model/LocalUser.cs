using System;
using System.Collections.ObjectModel;
using TeacherAssistant.Models;

namespace TeacherAssistant.Model
{
    /// <summary>
    /// An account saved on this machine (UsersInfo.Dat): what the login form prefills and what an
    /// offline login checks against.
    /// </summary>
    [Serializable]
    public class LocalUser
    {
        public string UserAccount { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool SavePassword { get; set; }
        public bool IsAutoLogin { get; set; }
        public bool IsEmailLogin { get; set; }
        public bool IsTelephoneLogin { get; set; }
        public string OfflineLoginDate { get; set; }
        public int OfflineLoginTimes { get; set; }
        public string RealName { get; set; }
        public string LogoUrl { get; set; }
        public string MobilePhone { get; set; }
        public string SchoolId { get; set; }
        public string SchoolName { get; set; }
        public string ClassId { get; set; }
        public string ClassName { get; set; }
        public string Email { get; set; }
        public string Birthday { get; set; }
        public string Address { get; set; }
        public string Gender { get; set; }
        public string Status { get; set; }
        public string UserType { get; set; }
        public int UserLevel { get; set; }
        public string OrgId { get; set; }
        public string OrgName { get; set; }
        public string AreaId { get; set; }
        public string AreaName { get; set; }
        public byte[] ImageByte { get; set; }
        public string PlatformCode { get; set; }
        public string LoginPlatformCode { get; set; }
        public string PlatformResTag { get; set; }
        public string USessionId { get; set; }
        public bool HasAuthorization { get; set; }
        public PlantForm PlatformData { get; set; }
        public ObservableCollection<PlantForm> PlatFormList { get; set; }
        public ObservableCollection<ClientInterfaceInfo> ClientInterfaceList { get; set; }
        public ObservableCollection<TeachingInfo> TeachingInfoList { get; set; }
    }
}
