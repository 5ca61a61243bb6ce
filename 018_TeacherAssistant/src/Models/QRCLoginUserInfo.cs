/*
 * Carries account credentials and platform codes under fixed JSON keys, plus one computed flag.
 */
using Newtonsoft.Json;

namespace TeacherAssistant.Models
{
    public class QRCLoginUserInfo
    {
        [JsonProperty("account")]
        public string UserName { get; set; }

        [JsonProperty("loginPlatformCode")]
        public string LoginPlatformCode { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("timestamp")]
        public string TimeStamp { get; set; }

        [JsonProperty("loginFlag")]
        public string LoginFlag { get; set; }

        [JsonProperty("userPlatformCode")]
        public string UserPlatFormCode { get; set; }

        [JsonProperty("operType")]
        public string OperType { get; set; }

        [JsonProperty("thirdAccount")]
        public string ThirdAccount { get; set; }

        /// <summary>
        /// True when either UserName or Password is null, empty or whitespace, for example UserName
        /// "t01" with Password "" gives true. With no setter and no attribute, Json.NET writes it
        /// as IsBindUser but ignores it on read.
        /// </summary>
        public bool IsBindUser { get { return string.IsNullOrWhiteSpace(UserName) || string.IsNullOrWhiteSpace(Password); } }
    }
}
