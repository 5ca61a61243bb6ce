using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;

namespace Quanevel.Common.Utility
{
    /// <summary>
    /// File upload as multipart/form-data: the form fields, then the file under paramName.
    /// </summary>
    public static class HttpHelper
    {
        public static string HttpUploadFile(string url, string file, NameValueCollection nvc, Action<int> progressAction)
        {
            return HttpUploadFile(url, file, "file", "application/octet-stream", nvc, progressAction);
        }

        public static string HttpUploadFile(string url, string file, string paramName, NameValueCollection nvc, Action<int> progressAction)
        {
            return HttpUploadFile(url, file, paramName, "application/octet-stream", nvc, progressAction);
        }

        /// <summary>
        /// Sends the file and returns the server's answer; progressAction gets the percent sent.
        /// </summary>
        public static string HttpUploadFile(string url, string file, string paramName, string contentType, NameValueCollection nvc, Action<int> progressAction = null)
        {
            string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
            byte[] boundaryBytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            request.Method = "POST";
            request.KeepAlive = true;
            request.AllowWriteStreamBuffering = false;
            request.SendChunked = true;

            using (Stream rs = request.GetRequestStream())
            {
                if (nvc != null)
                {
                    foreach (string key in nvc.Keys)
                    {
                        rs.Write(boundaryBytes, 0, boundaryBytes.Length);
                        byte[] field = Encoding.UTF8.GetBytes(string.Format("Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}", key, nvc[key]));
                        rs.Write(field, 0, field.Length);
                    }
                }
                rs.Write(boundaryBytes, 0, boundaryBytes.Length);
                // The part's own content type: the multipart one given by some callers means "a file".
                string partType = contentType == null || contentType.StartsWith("multipart/") ? "application/octet-stream" : contentType;
                byte[] header = Encoding.UTF8.GetBytes(string.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n", paramName, Path.GetFileName(file), partType));
                rs.Write(header, 0, header.Length);

                using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    byte[] buffer = new byte[64 * 1024];
                    long sent = 0;
                    int read;
                    while ((read = fs.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        rs.Write(buffer, 0, read);
                        sent += read;
                        if (progressAction != null && fs.Length > 0)
                        {
                            progressAction((int)(sent * 100 / fs.Length));
                        }
                    }
                }
                byte[] trailer = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
                rs.Write(trailer, 0, trailer.Length);
            }

            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
