using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Quanevel.Common.NetTask;

namespace TeacherAssistant.Modules.DownloadHistory
{
    /// <summary>
    /// 文件传输列表 of the personal centre: the downloads (isDownload) or the uploads, running or
    /// finished, of the transfer queue (DownloadHistoryVM), following the queue while shown.
    /// </summary>
    public partial class DownloadHistoryView : UserControl
    {
        private readonly DownloadHistoryVM vm;
        private readonly bool isDownload;

        public DownloadHistoryView(bool isDownload)
        {
            InitializeComponent();
            this.isDownload = isDownload;
            rdoRunning.Content = isDownload ? "正在下载" : "正在上传";
            rdoFinished.Content = isDownload ? "已下载" : "已上传";
            vm = new DownloadHistoryVM();
            vm.viewObj = this;
            vm.CheckState = isDownload ? DownloadCheckStateEnum.Downloading : DownloadCheckStateEnum.Uploading;
            rdoRunning.IsChecked = true;
            DataContext = vm;
        }

        private void Tab_Checked(object sender, RoutedEventArgs e)
        {
            if (vm == null) return;
            bool running = sender == rdoRunning;
            vm.CheckState = isDownload
                ? (running ? DownloadCheckStateEnum.Downloading : DownloadCheckStateEnum.Downloded)
                : (running ? DownloadCheckStateEnum.Uploading : DownloadCheckStateEnum.Uploaded);
        }

        private void lbxTasks_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            vm.SelectedItems.Clear();
            foreach (var item in lbxTasks.SelectedItems.OfType<INetTask>())
                vm.SelectedItems.Add(item);
        }

        private void DownloadHistoryView_Loaded(object sender, RoutedEventArgs e)
        {
            vm.Register();
            vm.InitSource(vm.CheckState);
        }

        private void DownloadHistoryView_Unloaded(object sender, RoutedEventArgs e)
        {
            vm.UnRegister();
        }
    }
}
