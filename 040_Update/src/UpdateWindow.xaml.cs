using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

namespace Update
{
    /// <summary>
    /// 升级窗口：shows the new version, downloads its package and starts it.
    /// </summary>
    public partial class UpdateWindow : Window
    {
        private readonly NewVersionJson version;
        private readonly Func<bool> beforeInstall;

        public UpdateWindow(NewVersionJson version, Func<bool> beforeInstall)
        {
            InitializeComponent();
            this.version = version;
            this.beforeInstall = beforeInstall;
            tbVersion.Text = "发现新版本 V" + version.versionCode;
            tbContent.Text = version.updateContent;
            // A forced update cannot be put off.
            if (version.forceUpdate == "1")
            {
                btnCancel.Visibility = Visibility.Collapsed;
            }
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            string url = UpdateService.GetPackageUrl(version);
            string file = Path.Combine(Path.GetTempPath(), "TeacherAssistantUpdate", Path.GetFileName(new Uri(url).LocalPath));
            var download = new Download(url, file);
            download.ProgressChanged += (received, total) =>
            {
                if (total > 0)
                {
                    Dispatcher.BeginInvoke(new Action(() => pbDownload.Value = received * 100.0 / total));
                }
            };
            btnUpdate.IsEnabled = false;
            pbDownload.Visibility = Visibility.Visible;
            tbState.Text = "正在下载...";
            Task.Run(() => download.Start()).ContinueWith(t => Dispatcher.Invoke(() =>
            {
                if (t.Exception != null)
                {
                    tbState.Text = "下载失败，请稍后重试";
                    btnUpdate.IsEnabled = true;
                    return;
                }
                tbState.Text = "下载完成";
                if (beforeInstall == null || beforeInstall())
                {
                    Process.Start(file);
                    Close();
                    if (Application.Current != null)
                    {
                        Application.Current.Shutdown();
                    }
                }
            }));
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
