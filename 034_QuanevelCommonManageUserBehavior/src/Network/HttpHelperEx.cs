using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Quanevel.Common.Utility.Logger;

namespace Quanevel.Common.Network
{
    /// <summary>
    /// HTTP请求辅助类
    /// </summary>
    public class HttpHelperEx
    {
        /// <summary>
        /// POST请求,返回JSON结果;请求失败时记日志并返回IsSucceed为false的结果
        /// </summary>
        public static JsonResultAgent HttpPost(string url, string data, int timeout, string contentType = "application/json;charset=utf-8")
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.Timeout = timeout;
                request.ContentType = contentType;
                byte[] body = Encoding.UTF8.GetBytes(data ?? "");
                request.ContentLength = body.Length;
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    return new JsonResultAgent { IsSucceed = true, JObject = JObject.Parse(reader.ReadToEnd()) };
                }
            }
            catch (Exception ex)
            {
                Log.Error("HttpPost " + url, ex);
                return new JsonResultAgent { IsSucceed = false };
            }
        }

        /// <summary>
        /// GET请求,返回JSON结果;请求失败时记日志并返回IsSucceed为false的结果
        /// </summary>
        public static JsonResultAgent HttpGet(string url, int timeout, string contentType)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                request.Timeout = timeout;
                if (!string.IsNullOrEmpty(contentType))
                {
                    request.ContentType = contentType;
                }
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    return new JsonResultAgent { IsSucceed = true, JObject = JObject.Parse(reader.ReadToEnd()) };
                }
            }
            catch (Exception ex)
            {
                Log.Error("HttpGet " + url, ex);
                return new JsonResultAgent { IsSucceed = false };
            }
        }
    }
}
