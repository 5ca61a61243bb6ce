/*
 * Creates the web requests the segmented downloader uses. GetRequest builds a request with a
 * ten-minute timeout and optional credentials, CreateStream turns that request into a response
 * stream for a byte range of the resource, and GetFileInfo reads the response headers into a
 * RemoteFileInfo. The static constructor changes process-wide ServicePointManager settings before
 * any of these run. The connection limit and certificate check it installs therefore apply to
 * every request in the process, not only to these.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
namespace TeacherAssistant.CoursewareEditor.BookStore.Model.NetDownloader
{
    /// <summary>
    /// 网络资源获取工具类。包括请求流和文件信息等
    /// </summary>
    class ProtocolProvider
    {
        #region Constructor

        /// <summary>
        /// Private, so the class is used only through its static members.
        /// </summary>
        ProtocolProvider()
        {
        }

        static ProtocolProvider()
        {
            // Lifts the per-host connection cap so several segment requests to the same server can
            // be open at once instead of queueing.
            ServicePointManager.DefaultConnectionLimit = Int32.MaxValue;

            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CertificateCallBack);
        }

        #endregion

        #region Static Methods

        private static bool CertificateCallBack(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a server certificate only when the TLS stack reported no policy errors at
            // all.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// 获得资源下载请求
        /// </summary>
        /// <param name="url">资源地址</param>
        /// <param name="lg">用户</param>
        /// <param name="pw">用户密码</param>
        /// <param name="domain">用户域</param>
        /// <returns></returns>
        public static WebRequest GetRequest(string url,
            string lg=null, string pw=null, string domain=null)
        {
            WebRequest request = WebRequest.Create(url);
            // 10*60*1000 = 600000 ms.
            request.Timeout = 10*60*1000; //10分钟
            // Credentials are attached only when both the user name and the password are
            // non-empty; the domain may be null.
            if (!(String.IsNullOrEmpty(lg) || String.IsNullOrEmpty(pw)))
            {
                request.Credentials = new NetworkCredential(lg, pw)
                {
                    Domain  = domain
                };
            }
            return request;
        }

        /// <summary>
        /// 获得资源的请求流 （不支持并行请求）
        /// </summary>
        /// <param name="url"></param>
        /// <param name="initialPosition">开始位置</param>
        /// <param name="endPosition">结束位置 =0时下载到结尾</param>
        /// <returns></returns>
        public static Stream CreateStream(string url, long initialPosition,long endPosition)
        {
            HttpWebRequest request = (HttpWebRequest)GetRequest(url);
            // A start of 0 sends no Range header, so the whole resource is requested even when
            // endPosition is non-zero; otherwise an endPosition of 0 asks for everything from the
            // start onward.
            if (initialPosition!=0)
            {
                if (endPosition == 0)
                {
                    request.AddRange((int)initialPosition);
                }
                else
                {
                    request.AddRange((int)initialPosition,(int)endPosition);
                }
            }
            WebResponse response = request.GetResponse();
            return response.GetResponseStream();
        }

        /// <summary>
        /// 获得资源的信息
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static RemoteFileInfo GetFileInfo(string url)
        {
            // A missing Accept-Ranges header compares unequal to "bytes", so AcceptRanges is true
            // only when the server sends that value, in any letter case.
            HttpWebRequest request = (HttpWebRequest)GetRequest(url);
            // Uses a plain GET, and the response is closed once its headers are read.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            return new RemoteFileInfo
            {
                Url = url,
                MimeType = response.ContentType,
                LastModified = response.LastModified,
                FileSize = response.ContentLength,
                AcceptRanges = String.Compare(response.Headers["Accept-Ranges"], "bytes", StringComparison.OrdinalIgnoreCase) == 0
            };
        }

        #endregion

    }
}
