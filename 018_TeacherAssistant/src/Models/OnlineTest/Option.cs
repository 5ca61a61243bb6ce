/*
 * Holds one answer option of a question, each property mapped to a camelCase JSON key, with
 * OrderNum and Status kept as strings. It derives from NotifyBase, yet none of its setters raise
 * notifications.
 */
using Newtonsoft.Json;
using System;
using Quanevel.Common.Business.ViewModel;

namespace TeacherAssistant.Models.OnlineTest
{
    [Serializable]
    public class Option:NotifyBase
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("optTag")]
        public string OptTag { get; set; }

        [JsonProperty("opt")]
        public string Opt { get; set; }

        [JsonProperty("orderNum")]
        public string OrderNum { get; set; }

        [JsonProperty("questionId")]
        public string QuestionId { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }
    }
}
