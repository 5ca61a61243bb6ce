using Newtonsoft.Json;

namespace TeacherAssistant.Marking.Model
{
    /// <summary>
    /// 按题批改的进度（一道题）。
    /// </summary>
    public sealed class Examination
    {
        [JsonProperty("answerSheetItemId")]
        public string ID { get; private set; }

        [JsonProperty("name")]
        public string Name { get; private set; }

        [JsonProperty("markedCount")]
        public int Marked { get; private set; }

        [JsonProperty("totalMarkCount")]
        public int Totality { get; private set; }

        public bool IsCompleted => Marked >= Totality;
    }
}
