using Newtonsoft.Json;

namespace TeacherAssistant.Marking.Model
{
    /// <summary>
    /// 按人批改的考生。
    /// </summary>
    public sealed class Examinee
    {
        [JsonProperty("sheetId")]
        public string ID { get; private set; }

        [JsonProperty("studentName")]
        public string Name { get; private set; }

        [JsonProperty("isCompleted")]
        public bool IsCompleted { get; private set; }
    }
}
