using System.Linq;
using System.Windows;
using MireRa.Diagnostor.Views;

namespace MireRa.Diagnostor
{
    /// <summary>
    /// 主窗口：左侧为模块列表，打开时显示环境检测页
    /// </summary>
    internal sealed partial class MainWindow : Window
    {
        public MainWindow()
        {
            this.InitializeComponent();
            this.LB_Modules.ItemsSource = App.Modules;
            this.LB_Modules.SelectedItem = App.Modules.OfType<EnvironmentDetectionPage>().FirstOrDefault();
        }

        private void OnPreference(object sender, RoutedEventArgs e) => PreferenceDialog.Show();
    }
}
