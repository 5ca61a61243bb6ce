using Newtonsoft.Json;

namespace TeacherAssistant.Marking.Model
{
    /// <summary>
    /// 平台方式启动时的第二个参数（URL 编码的 JSON）。
    /// </summary>
    internal sealed class ArgsModel
    {
        [JsonProperty("source")]
        public string Source { get; set; }

        [JsonProperty("examId")]
        public string ExamID { get; set; }

        [JsonProperty("orgaId")]
        public string OrgaID { get; set; }

        [JsonProperty("personId")]
        public string PersonID { get; set; }

        [JsonProperty("platformCode")]
        public string PlatformCode { get; set; }
    }
}
