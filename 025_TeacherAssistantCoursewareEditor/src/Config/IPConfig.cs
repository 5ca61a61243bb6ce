using System;
using System.Configuration;

namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    /// <summary>
    /// Server addresses of the editor, read from the program's appSettings: WebAPIDomain (web API
    /// server), CMSDomain with ResourceDownUrlFormat / ResourceH5PlayUrl (resource server) and
    /// QuerySHMyResourceListUrl (classic resources), as the suite's own settings name them.
    /// </summary>
    public static class IPConfig
    {
        private const string DefaultDomain = "http://127.0.0.1";

        private static string classicResUrl = string.Empty;
        private static string resDownloadUrlFormat = string.Empty;
        private static string resViewUrlFormat = string.Empty;

        static IPConfig()
        {
            SetDomain(ConfigurationManager.AppSettings["WebAPIDomain"]);
        }

        /// <summary>
        /// Scheme of the web API server, "http" unless set.
        /// </summary>
        public static string Protocol { get; private set; }

        /// <summary>
        /// Host of the web API server.
        /// </summary>
        public static string IP { get; private set; }

        /// <summary>
        /// Host and port ("127.0.0.1:8080") of the web API server.
        /// </summary>
        public static string IPAndPort { get; private set; }

        /// <summary>
        /// "http://host".
        /// </summary>
        public static string ProtocolIP
        {
            get { return Protocol + "://" + IP; }
        }

        /// <summary>
        /// "http://host:port".
        /// </summary>
        public static string ProtocolIPEndPoint
        {
            get { return Protocol + "://" + IPAndPort; }
        }

        /// <summary>
        /// Reads the addresses from the program's settings.
        /// </summary>
        public static void InitIPInfo(string editorRootPath)
        {
            string cmsDomain = ConfigurationManager.AppSettings["CMSDomain"] ?? string.Empty;
            InitIPInfo(editorRootPath,
                (ConfigurationManager.AppSettings["WebAPIDomain"] ?? string.Empty) + ConfigurationManager.AppSettings["QuerySHMyResourceListUrl"],
                cmsDomain + ConfigurationManager.AppSettings["ResourceDownUrlFormat"],
                cmsDomain + ConfigurationManager.AppSettings["ResourceH5PlayUrl"]);
        }

        /// <summary>
        /// Takes the resource addresses the host hands over; the web API server comes from the settings.
        /// </summary>
        public static void InitIPInfo(string editorRootPath, string classicResourceUrl, string resourceDownUrlFormat, string resourceH5PlayUrl)
        {
            SetDomain(ConfigurationManager.AppSettings["WebAPIDomain"]);
            classicResUrl = classicResourceUrl ?? string.Empty;
            resDownloadUrlFormat = resourceDownUrlFormat ?? string.Empty;
            resViewUrlFormat = resourceH5PlayUrl ?? string.Empty;
        }

        public static string GetClassicResUrl()
        {
            return classicResUrl;
        }

        /// <summary>
        /// Download address of a resource: the download format with the file id in {0}.
        /// </summary>
        public static string GetResDownloadUrl(string fid)
        {
            return string.Format(resDownloadUrlFormat, fid);
        }

        /// <summary>
        /// Play (view) address of a resource: the H5 play format with the file id in {0}.
        /// </summary>
        public static string GetResViewUrl(string fid)
        {
            return string.Format(resViewUrlFormat, fid);
        }

        private static void SetDomain(string domain)
        {
            Uri uri;
            if (string.IsNullOrWhiteSpace(domain) || !Uri.TryCreate(domain.Trim(), UriKind.Absolute, out uri))
            {
                uri = new Uri(DefaultDomain);
            }
            Protocol = uri.Scheme;
            IP = uri.Host;
            IPAndPort = uri.IsDefaultPort ? uri.Host : uri.Host + ":" + uri.Port;
        }
    }
}
