/*
 * Code-behind for the update prompt window: the constructor only loads its layout, and the cancel
 * handler closes the window with no other effect.
 */
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.Core;
using TeacherAssistant.Services;
using Quanevel.Common.Business;
using System.Configuration;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using Quanevel.Common.NetTask;
using Quanevel.Common.Controls;
using TeacherAssistant.Modules.Setting;

namespace TeacherAssistant.Modules.Setting
{
    /// <summary>
    /// UpdatePromptView.xaml 的交互逻辑
    /// </summary>
    public partial class UpdatePromptView : TWindow
    {
        public UpdatePromptView()
        {
            InitializeComponent();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing is the only action; nothing is downloaded or saved from this handler.
            this.Close();
        }
    }
}
