using System.Windows.Controls;
using System.Windows.Input;
using Quanevel.Common.Controls;
using TeacherAssistant.Controls.VideoEditer.ViewModel;

namespace TeacherAssistant.Controls.VideoEditer
{
    /// <summary>
    /// 保存剪辑/录制的视频：保存位置、所属章节、上传到我的资源或发布微课（VideoSaveViewModel）
    /// </summary>
    public partial class VideoSaveControl : ShellWindow
    {
        public VideoSaveControl()
        {
            InitializeComponent();
            VM = new VideoSaveViewModel();
            DataContext = VM;
        }

        public VideoSaveViewModel VM { get; private set; }

        /// <summary>Runs the selection command (the box's Tag) with the chosen item.</summary>
        private void Selection_Changed(object sender, SelectionChangedEventArgs e)
        {
            var box = (ComboBox)sender;
            var command = box.Tag as ICommand;
            if (command != null && box.SelectedItem != null) command.Execute(box.SelectedItem);
        }
    }
}
