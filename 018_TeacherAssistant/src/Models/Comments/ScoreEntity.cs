using System;
using Newtonsoft.Json;
using Quanevel.Common.Business.ViewModel;

namespace TeacherAssistant.Models.Comments {
    /// <summary>
    /// 评分Item
    /// </summary>
    [Serializable]
    public class ScoreEntity : NotifyBase {

        /// <summary>
        /// 分数
        /// </summary>
        [JsonProperty("score")]
        public string Score { get; set; }

        /// <summary>
        /// userId
        /// </summary>
        [JsonProperty("userId")]
        public string UserId { get; set; }

        /// <summary>
        /// 业务ID
        /// </summary>
        [JsonProperty("businessId")]
        public string BusinessId { get; set; }

        /// <summary>
        /// 业务类型
        /// </summary>
        [JsonProperty("businessType")]
        public string BusinessType { get; set; }

        /// <summary>
        /// 所属平台
        /// </summary>
        [JsonProperty("platformCode")]
        public string PlatformCode { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        [JsonProperty("createTime")]
        public DateTime CreateTime { get; set; }
    }
}
