using System.Windows;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BookReader.ScreenShot
{
    /// <summary>
    /// The OK / cancel bar under the chosen region.
    /// </summary>
    class ViewOperter : StackPanel
    {
        public ViewOperter(ViewScreenShot owner)
        {
            Orientation = Orientation.Horizontal;
            Visibility = Visibility.Hidden;
            var ok = new Button { Content = "完成", Width = 36, Height = 24, Margin = new Thickness(2) };
            ok.Click += (s, e) => owner.SaveScreen();
            var cancel = new Button { Content = "取消", Width = 36, Height = 24, Margin = new Thickness(2) };
            cancel.Click += (s, e) => owner.Cancle();
            Children.Add(ok);
            Children.Add(cancel);
        }
    }
}
