namespace Update
{
    /// <summary>
    /// 检查新版本接口的应答
    /// </summary>
    public class CheckNewJson
    {
        public string result { get; set; }
        public string resultDesc { get; set; }
        public string isNew { get; set; }
        public NewVersionJson data { get; set; }
    }

    /// <summary>
    /// 新版本信息
    /// </summary>
    public class NewVersionJson
    {
        public string id { get; set; }
        public string softName { get; set; }
        public string versionCode { get; set; }
        public string updateContent { get; set; }
        public string forceUpdate { get; set; }
        public string fileUrl { get; set; }
        public string upgradePackage { get; set; }
        public string fileSize { get; set; }
    }
}
