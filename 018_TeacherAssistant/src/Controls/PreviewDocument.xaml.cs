/*
 * Opens a local Office document in the preview window by showing an .xps file with the same name
 * from the same folder. If that file is found it is loaded read-only into the viewer and the
 * loading picture is hidden. Files that are not Office types only get the loading picture shown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.IO;
using System.Windows.Xps.Packaging;
using Quanevel.Common.Controls;
using Quanevel.Common.Utility;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// PreviewDocument.xaml 的交互逻辑
    /// </summary>
    public partial class PreviewDocument : TWindow
    {
        public PreviewDocument(string localPath)
        {
            InitializeComponent();
            OpendDocument(localPath);
        }

        private void OpendDocument(string path)
        {
            if (Quanevel.Common.Utility.OfficeToXps.IsOffice(Path.GetExtension(path)))
            {
                // For "C:\docs\plan.docx" this gives "C:\docs//plan.xps", which has the same
                // directory and base name with the extension changed to .xps.
                string xps = Path.GetDirectoryName(path) + "//" + Path.GetFileNameWithoutExtension(path) + ".xps";
                // When the .xps file is absent, nothing in the window is changed, including the
                // loading picture.
                if (File.Exists(xps))
                {
                    loadPic.Visibility = Visibility.Collapsed;
                    XpsDocument xpsDocument = new XpsDocument(xps, FileAccess.Read);
                    LocalViewer.Document = xpsDocument.GetFixedDocumentSequence();
                    LocalViewer.FitToWidth();
                    LocalViewer.Focus();
                }
            }
            else
            {
                loadPic.Visibility = Visibility.Visible;
            }
        }
    }
}
