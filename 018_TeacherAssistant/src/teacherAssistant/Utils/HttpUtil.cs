using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using teacherAssistant.Apis;

namespace teacherAssistant.Utils
{
    /// <summary>
    /// EduApi's HTTP calls: the JSON answers of GET and POST (a JSON body) with its sid/ticket headers, file
    /// downloads, and this machine's MAC address (the equipment key).
    /// </summary>
    internal static class HttpUtil
    {
        public static JObject doGet(string url, Dictionary<string, string> headers)
        {
            using (WebClient web = client(headers))
            {
                return JObject.Parse(web.DownloadString(url));
            }
        }

        public static JObject doPost(string url, Dictionary<string, string> headers, string body)
        {
            using (WebClient web = client(headers))
            {
                web.Headers[HttpRequestHeader.ContentType] = "application/json;charset=utf-8";
                return JObject.Parse(web.UploadString(url, body));
            }
        }

        /// <summary>
        /// Saves the file at url as path in the temp folder (a rooted path as it is) and returns where it is.
        /// </summary>
        public static string HttpDownloadFile(string url, string path)
        {
            string file = Path.Combine(Path.GetTempPath(), path);
            using (WebClient web = new WebClient())
            {
                web.DownloadFile(url, file);
            }
            return file;
        }

        public static string GetMacAddress()
        {
            return EduApi.get_mac_address();
        }

        private static WebClient client(Dictionary<string, string> headers)
        {
            WebClient web = new WebClient { Encoding = Encoding.UTF8 };
            foreach (KeyValuePair<string, string> header in headers)
            {
                web.Headers[header.Key] = header.Value;
            }
            return web;
        }
    }
}
