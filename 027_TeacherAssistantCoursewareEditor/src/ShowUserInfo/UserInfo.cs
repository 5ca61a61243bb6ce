namespace TeacherAssistant.CoursewareEditor.Model.ShowUserInfo
{
    /// <summary>
    /// 登录用户的信息（编辑器显示和网络接口用）
    /// </summary>
    public class UserInfo
    {
        public string UserID { get; set; }

        public string UserName { get; set; }

        public string UserAccount { get; set; }

        public string ShowAccount { get; set; }

        public string UserSessionId { get; set; }

        public string LogoUrl { get; set; }

        public string ChapterID { get; set; }

        public int? GridID { get; set; }

        public int? VersionType { get; set; }

        public bool? IsAutoLogin { get; set; }

        public PlatformInfo Platform { get; set; } = new PlatformInfo();

        public System.Collections.Generic.List<ProductsRange> ProductPower { get; set; } = new System.Collections.Generic.List<ProductsRange>();
    }

    /// <summary>
    /// 用户所在平台和登录平台
    /// </summary>
    public class PlatformInfo
    {
        public string PlatformID { get; set; }

        public string LoginPlatformID { get; set; }

        public string PlatformName { get; set; }
    }
}
