using Newtonsoft.Json;

namespace TeacherAssistant.Marking.Model
{
    /// <summary>
    /// 答题卡项（题目）。
    /// </summary>
    public sealed class AnswerSheetItem
    {
        [JsonProperty("name")]
        public string Name { get; private set; }

        /// <summary>
        /// 答案。
        /// </summary>
        [JsonProperty("content")]
        public string Content { get; private set; }

        /// <summary>
        /// 解析。
        /// </summary>
        [JsonProperty("analysis")]
        public string Analysis { get; private set; }
    }
}
