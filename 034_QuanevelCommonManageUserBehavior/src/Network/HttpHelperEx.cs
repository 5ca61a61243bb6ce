using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quanevel.Common.Utility.Logger;

namespace Quanevel.Common.Network
{
    /// <summary>
    /// HTTP请求辅助类
    /// </summary>
    public class HttpHelperEx
    {
        public const string HTTP_CONTENTTYPE_JSON = "application/json;charset=utf-8";

        /// <summary>
        /// timeout不大于0时用的超时(毫秒)
        /// </summary>
        public const int DefaultTimeout = 30000;

        /// <summary>
        /// POST请求,返回JSON结果;请求失败时记日志并返回JsonString为null的结果
        /// </summary>
        public static JsonResultAgent HttpPost(string url, string data, int timeout = 0, string contentType = HTTP_CONTENTTYPE_JSON)
        {
            try
            {
                return ToAgent(Request(url, data ?? "", timeout, "POST", contentType));
            }
            catch (Exception ex)
            {
                Log.Error("HttpPost " + url, ex);
                return new JsonResultAgent();
            }
        }

        /// <summary>
        /// POST请求,应答读入template的(匿名)类型;请求失败时记日志并返回template本身
        /// </summary>
        public static T HttpPostEx<T>(string url, string data, T template, int timeout = 0, string contentType = HTTP_CONTENTTYPE_JSON)
        {
            try
            {
                return JsonConvert.DeserializeAnonymousType(Request(url, data ?? "", timeout, "POST", contentType), template);
            }
            catch (Exception ex)
            {
                Log.Error("HttpPostEx " + url, ex);
                return template;
            }
        }

        /// <summary>
        /// POST请求,返回应答原文;请求失败时记日志并返回null
        /// </summary>
        public static string HttpPostNew(string url, string data, int timeout = 0, string contentType = HTTP_CONTENTTYPE_JSON)
        {
            try
            {
                return Request(url, data ?? "", timeout, "POST", contentType);
            }
            catch (Exception ex)
            {
                Log.Error("HttpPostNew " + url, ex);
                return null;
            }
        }

        /// <summary>
        /// GET请求,返回JSON结果;请求失败时记日志并返回JsonString为null的结果
        /// </summary>
        public static JsonResultAgent HttpGet(string url, int timeout = 0, string contentType = "")
        {
            try
            {
                return ToAgent(Request(url, null, timeout, "GET", contentType));
            }
            catch (Exception ex)
            {
                Log.Error("HttpGet " + url, ex);
                return new JsonResultAgent();
            }
        }

        /// <summary>
        /// 后台线程上发请求(method为post或get),完成后以(应答原文, null)或(null, 异常)回调
        /// </summary>
        public static void HttpForAsy(string url, string data, Action<string, Exception> callback, int timeout = 0, string method = "post")
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                string text = null;
                Exception error = null;
                try
                {
                    bool isGet = string.Equals(method, "get", StringComparison.OrdinalIgnoreCase);
                    text = Request(url, isGet ? null : (data ?? ""), timeout, isGet ? "GET" : "POST", HTTP_CONTENTTYPE_JSON);
                }
                catch (Exception ex)
                {
                    Log.Error("HttpForAsy " + url, ex);
                    error = ex;
                }
                if (callback != null)
                {
                    callback(text, error);
                }
            });
        }

        private static JsonResultAgent ToAgent(string text)
        {
            var agent = new JsonResultAgent { JsonString = text };
            try
            {
                agent.JObject = JObject.Parse(text);
            }
            catch (Exception ex)
            {
                Log.Error("应答不是JSON对象:" + text, ex);
            }
            return agent;
        }

        private static string Request(string url, string data, int timeout, string method, string contentType)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Timeout = timeout > 0 ? timeout : DefaultTimeout;
            if (!string.IsNullOrEmpty(contentType))
            {
                request.ContentType = contentType;
            }
            if (data != null)
            {
                byte[] body = Encoding.UTF8.GetBytes(data);
                request.ContentLength = body.Length;
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
