using Newtonsoft.Json;

namespace TeacherAssistant.Models.OnlineTest
{
    /// <summary>
    /// 一个学生的答题详情：平台给出查看答卷的页面
    /// </summary>
    public class Stu_AnalizeDetail
    {
        [JsonProperty("memberId")]
        public string MemberId { get; set; }

        [JsonProperty("detailUrl")]
        public string DetailUrl { get; set; }
    }
}
