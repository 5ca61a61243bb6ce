/*
 * Builds the HTTP requests used by the segment downloader and reads remote file metadata. The
 * static constructor changes process-wide ServicePointManager settings once, before the first use
 * of the class. GetRequest is the common factory for both paths: CreateStream adds GET headers and
 * an optional byte range and returns the open response body, while GetFileInfo reads only the
 * response headers. CreateStream returns its request and response through ref parameters because
 * the caller must close and abort them after reading the stream.
 */
namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Security;
    using System.Security.Cryptography.X509Certificates;

    internal class ProtocolProvider
    {
        private ProtocolProvider()
        {
        }
        /// <summary>
        /// Runs once before the first GetRequest, CreateStream or GetFileInfo call. Both settings
        /// are global, so they also affect every other HTTP and HTTPS connection in the AppDomain.
        /// </summary>
        static ProtocolProvider()
        {
            // Max Connection Limits
            ServicePointManager.DefaultConnectionLimit = LoaderConfig.DefaultConnectionLimit;

            // SSL Certification Check Callback
            ServicePointManager.ServerCertificateValidationCallback = CertificateCallBack;           
        }

        private static bool CertificateCallBack(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // A certificate is accepted only when the default chain and name checks found no
            // error.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        public static WebRequest GetRequest(string url, string lg = null, string pw = null, string domain = null)
        {
            var rq = WebRequest.Create(url);

            rq.Timeout = 10000;

            // Credentials are attached only when both login and password are non-empty; the domain
            // may stay null.
            if (!string.IsNullOrEmpty(lg) && !string.IsNullOrEmpty(pw))
            {
                rq.Credentials = new NetworkCredential(lg, pw) { Domain = domain };
            }
            return rq;
        }

        public static Stream CreateStream(string url, long initialPosition, long endPosition, ref HttpWebRequest request, ref WebResponse response)
        {
            request = (HttpWebRequest)GetRequest(url);
            request.Referer = url;
            request.Method = "GET";
            request.ContentType = "application/octet-stream";
            request.Accept = "image/gif, image/jpeg, image/pjpeg, image/pjpeg, application/x-shockwave-flash, application/xaml+xml, application/vnd.ms-xpsdocument, application/x-ms-xbap, application/x-ms-application, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, */*";
            request.AllowAutoRedirect = true;


            // Add Ranges
            if (initialPosition != 0)
            {
                // Only reached for a nonzero start, because a start of 0 sends no Range header and
                // the whole body is fetched. An end of 0 gives an open range, so start 4096 sends
                // "bytes=4096-", while start 4096 with end 8191 sends "bytes=4096-8191".
                if (endPosition == 0)
                {
                    request.AddRange((int)initialPosition);
                }
                else
                {
                    request.AddRange((int)initialPosition, (int)endPosition);
                }
            }

            // The response is handed back through the ref parameter so the caller can close it
            // together with the stream.
            response = request.GetResponse();
            return response.GetResponseStream();
        }

        // Get File (Http) Information
        public static RemoteFileInfo GetFileInfo(string url)
        {
            HttpWebRequest rq = null;
            HttpWebResponse rp = null;

            try
            {
                rq = (HttpWebRequest)GetRequest(url);
                rp = (HttpWebResponse)rq.GetResponse();

                // AcceptRanges is true only for an "Accept-Ranges: bytes" header, compared
                // case-insensitively; a missing header compares unequal and gives false.
                return new RemoteFileInfo
                {
                    Url = url,
                    MimeType = rp.ContentType,
                    LastModified = rp.LastModified,
                    FileSize = rp.ContentLength,
                    AcceptRanges = string.Compare(rp.Headers["Accept-Ranges"], "bytes", StringComparison.OrdinalIgnoreCase) == 0
                };
            }
            finally
            {
                // Only the headers are needed, so the request is aborted and the response closed
                // without reading the body, on success or on failure.
                rq?.Abort();
                rp?.Close();
            }
        }
    }

}
