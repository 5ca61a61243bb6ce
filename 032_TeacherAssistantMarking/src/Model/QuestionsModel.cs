using Newtonsoft.Json;

namespace TeacherAssistant.Marking.Model
{
    /// <summary>
    /// 阅卷任务（一道题）。
    /// </summary>
    public sealed class QuestionsModel
    {
        [JsonProperty("answerSheetItemId")]
        public string AnswerSheetItemID { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("markWay")]
        public ExamType MarkWay { get; set; }

        [JsonProperty("markedCount")]
        public int Marked { get; set; }

        [JsonProperty("totalMarkCount")]
        public int Totality { get; set; }
    }
}
