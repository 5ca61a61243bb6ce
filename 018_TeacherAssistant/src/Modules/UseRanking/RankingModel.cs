using Newtonsoft.Json;

namespace TeacherAssistant.Modules.UseRanking
{
    /// <summary>
    /// One row of a usage ranking: a rank (SortNum) with its count, or one day of the user's own
    /// use (CreateTime) with that day's count and rank.
    /// </summary>
    public class RankingModel
    {
        [JsonProperty("sortNum")]
        public int SortNum { get; set; }

        [JsonProperty("count")]
        public string Count { get; set; }

        [JsonProperty("createTime")]
        public string CreateTime { get; set; }
    }
}
