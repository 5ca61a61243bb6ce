/*
 * Holds one edition's settings as read from the JSON in Version.config, and each JsonProperty
 * attribute fixes the lowercase key of its property. VersionManager keeps one shared instance and
 * fills the remaining fields itself after loading.
 */
using Newtonsoft.Json;

namespace Quanevel.Common.VersionInfo
{
    public class VersionInfo
    {

        [JsonProperty(PropertyName = "company")]
        public string Company { get; set; }
        [JsonProperty(PropertyName = "shortcompany")]
        public string ShortCompany { get; set; }
        [JsonProperty(PropertyName = "copyright")]
        public string CopyRight { get; set; }
        [JsonProperty(PropertyName = "platecode")]
        public string Platecode { get; set; }
        [JsonProperty(PropertyName = "logincode")]
        public string Logincode { get; set; }
        [JsonProperty(PropertyName = "src")]
        public string Src { get; set; }
        [JsonProperty(PropertyName = "softtype")]
        public string SoftType { get; set; }
        [JsonProperty(PropertyName = "appname")]
        public string AppName { get; set; }
        [JsonProperty(PropertyName = "setqqinfo")]
        public bool SetQQInfo { get; set; }
        [JsonProperty(PropertyName = "sethelpinfo")]
        public bool SetHelpInfo { get; set; }
        /// <summary>
        /// These four have no JsonProperty, so Json.NET matches them by property name; InitVersion
        /// always recomputes the last three, while IsFull keeps the file's value unless InitVersion
        /// sets it true.
        /// </summary>
        public bool IsFull { get; set; }
        public string ResourceTitle { get; set; }
        public string SoftTitle { get; set; }
        public string Introduce { get; set; }
    }
}
