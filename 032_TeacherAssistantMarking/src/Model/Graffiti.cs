namespace TeacherAssistant.Marking.Model
{
    #region Using Directivies

    using Newtonsoft.Json;

    #endregion

    /// <summary>
    /// 涂改项。
    /// </summary>
    public sealed class Graffiti
    {
        /// <summary>
        /// 获取或设置ID。
        /// </summary>
        [JsonProperty("id")]
        public int ID { get; set; }

        /// <summary>
        /// 获取或设置批卷记录ID。
        /// </summary>
        [JsonProperty("markId")]
        public string MarkId { get; set; }

        /// <summary>
        /// 获取或设置批卷人ID。
        /// </summary>
        [JsonProperty("markerId")]
        public string MarkerId { get; set; }

        /// <summary>
        /// 获取或设置批卷类别。
        /// </summary>
        [JsonProperty("propertieType")]
        public int PropertieType { get; set; }

        /// <summary>
        /// 获取或设置X坐标。
        /// </summary>
        [JsonProperty("x")]
        public int X { get; set; }

        /// <summary>
        /// 获取或设置Y坐标。
        /// </summary>
        [JsonProperty("y")]
        public int Y { get; set; }

        /// <summary>
        /// 获取或设置宽度。
        /// </summary>
        [JsonProperty("w")]
        public int W { get; set; }

        /// <summary>
        /// 获取或设置高度。
        /// </summary>
        [JsonProperty("h")]
        public int H { get; set; }

        /// <summary>
        /// 获取或设置书写顺序。
        /// </summary>
        [JsonProperty("index")]
        public int Index { get; set; }

        /// <summary>
        /// 获取或设置图片地址。
        /// </summary>
        [JsonProperty("graffitiImgUrl")]
        public string GraffitiImgUrl { get; set; }

        /// <summary>
        /// 获取或设置序号。
        /// </summary>
        [JsonProperty("seq")]
        public string Seq { get; set; }
    }
}
