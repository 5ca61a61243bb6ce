/*
 * Maps a JSON object with AccessKeyId, secretAccessKey and endpoint fields onto three string
 * properties.
 */
using Newtonsoft.Json;

namespace WindowsServiceHost
{
    public class AcessKeyModel
    {
        [JsonProperty("AccessKeyId")]
        public string AccessKeyId { get; set; }

        [JsonProperty("secretAccessKey")]
        public string SecretAccessKey { get; set; }

        [JsonProperty("endpoint")]
        public string Endpoint { get; set; }
    }
}
