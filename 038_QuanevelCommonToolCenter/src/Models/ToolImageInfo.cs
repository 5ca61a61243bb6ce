/*
 * Maps the JSON key "mgUrl" onto ImagePath.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Quanevel.Common.ToolCenter.Models
{
    public class ToolImageInfo
    {
        [JsonProperty("mgUrl")]
        public string ImagePath { get; set; }
    }
}
