/*
 * Describes how a tool is located, launched and detected, read by Json.NET from the keys named in
 * the attributes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Quanevel.Common.ToolCenter.Models
{
    public class ToolConfig
    {
        [JsonProperty("FileName")]
        public string FileName { get; set; }
        [JsonProperty("FilePath")]
        public string FilePath { get; set; }
        [JsonProperty("ClassFullName")]
        public string ClassFullName { get; set; }
        [JsonProperty("ProcessesName")]
        public string ProcessesName { get; set; }
        /// <summary>
        /// The Is… flags are strings, so the JSON text is stored as it is and not parsed into
        /// booleans.
        /// </summary>
        [JsonProperty("IsNeedSetup")]
        public string IsNeedSetup { get; set; }
        [JsonProperty("IsAdminRun")]
        public string IsAdminRun { get; set; }
        [JsonProperty("RegUninstallName")]
        public string RegUninstallName { get; set; }
        [JsonProperty("RegPath")]
        public string RegPath { get; set; }
        [JsonProperty("RegKey")]
        public string RegKey { get; set; }
        [JsonProperty("IsNeedMessage")]
        public string IsNeedMessage { get; set; }
        [JsonProperty("MessageID")]
        public string MessageID { get; set; }
        [JsonProperty("Params")]
        public string Params { get; set; }
        /// <summary>
        /// The same type nested inside itself, so a config can hold another config to any depth.
        /// </summary>
        [JsonProperty("InsertedToolConfig")]
        public ToolConfig InsertedToolConfig { get; set; }

        [JsonProperty("ProcessArgs")]
        public string ProcessArgs { get; set; }
    }
}
