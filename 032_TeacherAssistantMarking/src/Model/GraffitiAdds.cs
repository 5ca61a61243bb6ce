namespace TeacherAssistant.Marking.Model
{
    #region Using Directivies

    using Newtonsoft.Json;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// GraffitiAdds实体类。
    /// </summary>
    public sealed class GraffitiAdds
    {
        /// <summary>
        /// 获取或设置批卷ID。
        /// </summary>
        [JsonProperty("markId")]
        public string MarkID { get; set; }

        /// <summary>
        /// 获取涂改集合。
        /// </summary>
        [JsonProperty("data")]
        public List<GraffitiAdd> Data { get; set; } = new List<GraffitiAdd>();
    }
}
