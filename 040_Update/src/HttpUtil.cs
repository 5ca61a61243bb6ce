using System.IO;
using System.Net;
using System.Text;

namespace Update
{
    /// <summary>
    /// Http 请求
    /// </summary>
    internal static class HttpUtil
    {
        /// <summary>
        /// Posts a JSON body and returns the answer text; a failed request throws.
        /// </summary>
        public static string PostJson(string url, string json, int timeout)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json;charset=utf-8";
            request.KeepAlive = false;
            request.Timeout = timeout;
            byte[] buffer = Encoding.UTF8.GetBytes(json);
            request.ContentLength = buffer.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(buffer, 0, buffer.Length);
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
