using System.IO;
using System.Net;
using System.Text;

namespace Quanevel.Common.Network
{
    /// <summary>
    /// Blocking HTTP calls of the editor's data layer; the reply body comes back as UTF-8 text and
    /// HTTP or network failures throw WebException.
    /// </summary>
    public static class HttpHelper
    {
        public static string HttpPost(string url, string data, int timeout = 0, string contentType = "application/x-www-form-urlencoded")
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = contentType;
            if (timeout > 0)
            {
                request.Timeout = timeout;
            }
            byte[] body = Encoding.UTF8.GetBytes(data ?? string.Empty);
            request.ContentLength = body.Length;
            using (var stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            return Read(request);
        }

        public static string HttpGet(string url, string data, int timeout = 0)
        {
            var request = (HttpWebRequest)WebRequest.Create(string.IsNullOrEmpty(data) ? url : url + "?" + data);
            request.Method = "GET";
            if (timeout > 0)
            {
                request.Timeout = timeout;
            }
            return Read(request);
        }

        private static string Read(HttpWebRequest request)
        {
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
