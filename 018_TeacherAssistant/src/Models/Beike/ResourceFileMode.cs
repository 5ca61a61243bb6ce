using System;
using Newtonsoft.Json;
namespace TeacherAssistant.Models.Beike
{
    /// <summary>
    /// [Serializable] allows binary copying. Each JsonProperty name matches its property name
    /// exactly, so renaming a property in C# does not change its JSON key.
    /// </summary>
    [Serializable]
    public class ResourceFileMode
    {
        /// <summary>
        /// cmsFid
        /// </summary>
        [JsonProperty("cmsFid")]
        public string cmsFid { get; set; }

        /// <summary>
        /// 上传时间
        /// </summary>
        [JsonProperty("createTime")]
        public string createTime { get; set; }

        /// <summary>
        /// 文件格式
        /// </summary>
        [JsonProperty("fileExt")]
        public string fileExt { get; set; }

        /// <summary>
        /// Guid
        /// </summary>
        [JsonProperty("fileId")]
        public string fileId { get; set; }

        /// <summary>
        /// 文件名称
        /// </summary>
        [JsonProperty("fileName")]
        public string fileName { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        [JsonProperty("fileSize")]
        public long fileSize { get; set; }

        /// <summary>
        /// 文件类型
        /// </summary>
        [JsonProperty("fileType")]
        public string fileType { get; set; }

        /// <summary>
        /// A separate key from fileId, which the summary above calls a Guid. Both are mapped on
        /// their own.
        /// </summary>
        [JsonProperty("id")]
        public string id { get; set; }

        /// <summary>
        /// 文件MD5
        /// </summary>
        [JsonProperty("md5")]
        public string md5 { get; set; }

        /// <summary>
        /// 平台名称
        /// </summary>
        [JsonProperty("platformCode")]
        public string platformCode { get; set; }

        /// <summary>
        /// 状态(0:开启,1:关闭,2:删除)
        /// </summary>
        [JsonProperty("status")]
        public string status { get; set; }

        /// <summary>
        /// 用户名称
        /// </summary>
        [JsonProperty("userName")]
        public string userName { get; set; }
    }
}
