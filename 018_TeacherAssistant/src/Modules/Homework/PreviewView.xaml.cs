using System;
using System.IO;
using Quanevel.Common.Controls;
using Quanevel.Common.Tool.Preview;
using TeacherAssistant.Core;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// A window previewing one file (homework attachments, the transfer list, study material): a
    /// local file, a file at an address, or a platform resource by its id (its H5 play address).
    /// </summary>
    public partial class PreviewView : TWindow
    {
        private readonly PreviewPlayType playType;
        private readonly string onlinePath;
        private readonly string localPath;
        private readonly string fileExt;
        private readonly string resId;

        /// <summary>A local file.</summary>
        public PreviewView(string localPath, string fileExt, string resId)
            : this(PreviewPlayType.Localline, string.Empty, localPath, fileExt, resId)
        {
        }

        /// <summary>
        /// A file at an address; checkOnServer asks the platform first (images, videos other than
        /// MP3/MP4), otherwise the address is played as it is.
        /// </summary>
        public PreviewView(string resId, string url, bool checkOnServer)
            : this(checkOnServer ? PreviewPlayType.Online : PreviewPlayType.Localline, url, url, ExtensionOf(url), resId)
        {
        }

        /// <summary>A platform resource by its id.</summary>
        public PreviewView(string resId, string fileExt)
            : this(PreviewPlayType.Online, AppConfig.ResourceH5PlayUrl + resId, string.Empty, fileExt, resId)
        {
        }

        private PreviewView(PreviewPlayType playType, string onlinePath, string localPath, string fileExt, string resId)
        {
            InitializeComponent();
            this.playType = playType;
            this.onlinePath = onlinePath;
            this.localPath = localPath;
            this.fileExt = fileExt;
            this.resId = resId;
        }

        /// <summary>Use the H5 preview; when false the platform decides.</summary>
        public bool IsUseH5 { get; set; }

        private static string ExtensionOf(string url)
        {
            Uri uri;
            string path = Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.AbsolutePath : url;
            return Path.GetExtension(path ?? string.Empty).TrimStart('.');
        }

        private void PreviewView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            previewControl.InitPreviewBaseControl(PreviewType.GetPreviewType(fileExt), playType, onlinePath, localPath, fileExt, resId, false,
                IsUseH5 ? "1" : null);
        }

        private void PreviewView_Closed(object sender, EventArgs e)
        {
            previewControl.Dispose();
        }
    }
}
