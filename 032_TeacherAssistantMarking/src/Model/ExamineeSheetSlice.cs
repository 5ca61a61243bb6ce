using Newtonsoft.Json;

namespace TeacherAssistant.Marking.Model
{
    /// <summary>
    /// 考生答题图片切片。
    /// </summary>
    public sealed class ExamineeSheetSlice
    {
        [JsonProperty("id")]
        public string ID { get; private set; }

        [JsonProperty("imgUrl")]
        public string ImageUrl { get; private set; }
    }
}
