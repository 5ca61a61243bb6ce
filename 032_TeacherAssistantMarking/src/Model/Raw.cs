using Newtonsoft.Json;

namespace TeacherAssistant.Marking.Model
{
    /// <summary>
    /// 原卷图片。
    /// </summary>
    public sealed class Raw
    {
        [JsonProperty("imgUrl")]
        public string ImageUrl { get; private set; }
    }
}
