using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.BasicElements.PPT.View
{
    /// <summary>
    /// Editing of a PPT element: the presentation opens in PowerPoint; when the user is done the
    /// slide pictures are exported again.
    /// </summary>
    public class PPTEditor : Window
    {
        private readonly string fileName;
        private readonly PPTViewModel viewModel;

        public PPTEditor(string fileName, string pptName, PPTViewModel viewModel)
        {
            this.fileName = fileName;
            this.viewModel = viewModel;
            Title = string.IsNullOrEmpty(pptName) ? System.IO.Path.GetFileName(fileName) : pptName;
            Width = 360;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;

            Button done = new Button { Content = "编辑完成", Margin = new Thickness(12), Padding = new Thickness(16, 4, 16, 4), IsDefault = true };
            done.Click += (s, e) => Close();
            StackPanel root = new StackPanel();
            root.Children.Add(new TextBlock { Text = "请在Power Point中编辑，保存后点击“编辑完成”。", Margin = new Thickness(12), TextWrapping = TextWrapping.Wrap });
            root.Children.Add(done);
            Content = root;

            Loaded += PPTEditor_Loaded;
            Closed += (s, e) => viewModel.ShowPic(viewModel.KillPPTFunc, false);
        }

        private void PPTEditor_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                viewModel.StopWatcher();
                Process.Start(fileName);
            }
            catch (Exception ex)
            {
                Log.Error("打开PPT失败", ex);
                Close();
            }
        }
    }
}
