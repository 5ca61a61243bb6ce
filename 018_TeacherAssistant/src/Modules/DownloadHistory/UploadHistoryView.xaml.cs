/*
 * Code-behind for the UploadHistoryView window. The constructor only loads its XAML through
 * InitializeComponent, so layout and behaviour come from the markup and the TWindow base.
 */
using System.Windows;
using System.Windows.Controls;
using Quanevel.Common.Controls;
using Quanevel.Common.Events;
using Quanevel.Common.NetTask;
using TeacherAssistant.Core;
using Quanevel.Common.Utility;

namespace TeacherAssistant.Modules.DownloadHistory
{
    /// <summary>
    /// UploadHistoryView.xaml 的交互逻辑
    /// </summary>
    public partial class UploadHistoryView : TWindow
    {
        public UploadHistoryView()
        {
            InitializeComponent();
        }
    }
}
