/*
 * Carries one activity record to and from JSON through Newtonsoft.Json. Every property is bound to
 * an explicit camelCase key, times and codes stay as unparsed strings, and the nested
 * interfaceParam object lands in an InterfaceParam instance.
 */
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;

namespace TeacherAssistant.Models
{
    [Serializable]
    public class ClientActivityInfo
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("actCode")]
        public string ActCode { get; set; }

        [JsonProperty("actDescription")]
        public string ActDescription { get; set; }

        [JsonProperty("platformCode")]
        public string PlatformCode { get; set; }

        [JsonProperty("actName")]
        public string ActName { get; set; }

        [JsonProperty("actUrl")]
        public string ActUrl { get; set; }

        [JsonProperty("createTime")]
        public string CreateTime { get; set; }

        [JsonProperty("startTime")]
        public string StartTime { get; set; }

        [JsonProperty("endTime")]
        public string EndTime { get; set; }

        [JsonProperty("updateTime")]
        public string UpdateTime { get; set; }

        [JsonProperty("popTag")]
        public string PopTag { get; set; }

        [JsonProperty("interfaceParam")]
        public InterfaceParam InterfaceParam { get; set; }

        /// <summary>
        /// An ObservableCollection rather than a plain list, so a bound view sees images added or
        /// removed later; it stays null when the JSON has no images key, since nothing initializes
        /// it.
        /// </summary>
        [JsonProperty("images")]
        public ObservableCollection<string> Images { get; set; }
    }

    /// <summary>
    /// The property names already equal the JSON keys, so the attributes only pin the mapping in
    /// place if the properties are renamed.
    /// </summary>
    [Serializable]
    public class InterfaceParam
    {
        [JsonProperty("activity_getIsRegister")]
        public string activity_getIsRegister { get; set; }

        [JsonProperty("activity_syncCourse")]
        public string activity_syncCourse { get; set; }

        [JsonProperty("activity_getRegisterUrl")]
        public string activity_getRegisterUrl { get; set; }
    }
}
