using System;
using System.Configuration;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Quanevel.Common.Tool.Preview
{
    /// <summary>
    /// Asks the resource platform (appSettings CMSDomain + CanPreview / CanDownload, {0} = resource id)
    /// whether a resource may be previewed or downloaded. The answer is
    /// {"result":"000000","resultDesc":"...","data":{"canPreview":"1","isH5":"1"}} (canDownload for downloads).
    /// </summary>
    public static class PreviewControlResource
    {
        /// <summary>
        /// True when previewing is allowed; isH5 tells whether the H5 preview is used. A refusal
        /// gives the platform's reason in errorMessage. A failed request throws.
        /// </summary>
        public static bool CanPreview(string resId, out string errorMessage, out bool? isH5)
        {
            JObject data = Ask("CanPreview", resId, out errorMessage);
            isH5 = data == null ? (bool?)null : (string)data["isH5"] == "1";
            return data != null && (string)data["canPreview"] == "1";
        }

        /// <summary>
        /// True when downloading is allowed; a refusal gives the reason in errorMessage.
        /// </summary>
        public static bool CanDownload(string resId, out string errorMessage)
        {
            JObject data = Ask("CanDownload", resId, out errorMessage);
            return data != null && (string)data["canDownload"] == "1";
        }

        private static JObject Ask(string urlKey, string resId, out string errorMessage)
        {
            string url = string.Format(ConfigurationManager.AppSettings["CMSDomain"] + ConfigurationManager.AppSettings[urlKey], Uri.EscapeDataString(resId ?? string.Empty));
            string answer;
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                answer = client.DownloadString(url);
            }
            JObject json = JObject.Parse(answer);
            errorMessage = (string)json["resultDesc"] ?? string.Empty;
            if ((string)json["result"] != "000000")
            {
                return null;
            }
            return json["data"] as JObject;
        }
    }
}
