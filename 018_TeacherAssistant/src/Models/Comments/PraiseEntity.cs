using System;
using Newtonsoft.Json;
using Quanevel.Common.Business.ViewModel;

namespace TeacherAssistant.Models.Comments
{
    /// <summary>
    /// 点赞
    /// </summary>
    [Serializable]
    public class PraiseEntity : NotifyBase
    {
        /// <summary>
        /// 是否点赞
        /// </summary>
        [JsonProperty("hasPraise")]
        public string HasPraise { get; set; }

        /// <summary>
        /// 维度的点赞数
        /// </summary>
        [JsonProperty("count")]
        public string Count { get; set; }
        
        /// <summary>
        /// 是否收藏
        /// </summary>
        [JsonProperty("hasCollect")]
        public string HasCollect { get; set; }

        /// <summary>
        /// 用户评价平均分
        /// </summary>
        [JsonProperty("scoreCount")]
        public string ScoreCount { get; set; }

        /// <summary>
        /// 我的评分
        /// </summary>
        [JsonProperty("myScore")]
        public string MyScore { get; set; }
    }
}
