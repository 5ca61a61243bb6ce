using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using Quanevel.Common.Controls;
using TeacherAssistant.Models.Homework;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.PreResource
{
    /// <summary>
    /// 上传资源：选择资源类别和文件，再由 UploadResourceEvent 交给打开着的资源列表上传
    /// </summary>
    public partial class SelectResourceTypeViewNew : TWindow
    {
        public SelectResourceTypeViewNew()
        {
            InitializeComponent();
            typeList.ItemsSource = PreResourceManager.Instance.GetAllResTypes().Where(t => !string.IsNullOrEmpty(t.ResTypeId)).ToList();
            typeList.SelectedIndex = 0;
        }

        private void ChooseBt_Click(object sender, RoutedEventArgs e)
        {
            var type = typeList.SelectedItem as ResType;
            if (type == null)
            {
                Msg.ShowInfo("请选择资源类别");
                return;
            }
            var dialog = new OpenFileDialog { Multiselect = true };
            if (dialog.ShowDialog() != true) return;
            var items = new ObservableCollection<ResourceItem>(dialog.FileNames.Select(f => new ResourceItem
            {
                ResourceNewName = f,
                ResourceOldName = System.IO.Path.GetFileName(f)
            }));
            Close();
            App.GetEvent<UploadResourceEvent>().Publish(System.Tuple.Create(items, type.ResTypeId, false));
        }

        private void CancelBt_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
