namespace TeacherAssistant.Marking.Model
{
    #region Using Directivies

    using Newtonsoft.Json;

    #endregion

    /// <summary>
    /// 批注实体类。
    /// </summary>
    public sealed class GraffitiAdd
    {
        /// <summary>
        /// 获取或设置评语。
        /// </summary>
        [JsonProperty("comments")]
        public string Comments { get; set; }

        /// <summary>
        /// 获取或设置批卷记录ID。
        /// </summary>
        [JsonProperty("markId")]
        public string MarkID { get; set; }

        /// <summary>
        /// 获取或设置批卷人ID。
        /// </summary>
        [JsonProperty("markerId")]
        public string MarkerID { get; set; }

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
        /// 获取或设置序号。
        /// </summary>
        [JsonProperty("seq")]
        public string Seq { get; set; }

        /// <summary>
        /// 获取神策数据的标识。
        /// </summary>
        [JsonProperty("sensorsDataMark")]
        public SensorsDataMark SensorsData = new SensorsDataMark();
    }

    /// <summary>
    /// 神策数据的标识。
    /// </summary>
    public class SensorsDataMark
    {
        /// <summary>
        /// 设备类型。
        /// </summary>
        [JsonProperty("term")]
        public string Term = "pc";
    }
}
