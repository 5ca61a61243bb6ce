namespace TeacherAssistant.Marking.Model
{
    #region Using Directivies

    using Newtonsoft.Json;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// GraffitiAddWithData实体类。
    /// </summary>
    public sealed class GraffitiAddWithData
    {
        /// <summary>
        /// 获取批注集合。
        /// </summary>
        [JsonProperty("data")]
        public List<GraffitiAdd> Data { get; set; } = new List<GraffitiAdd>();
    }
}
