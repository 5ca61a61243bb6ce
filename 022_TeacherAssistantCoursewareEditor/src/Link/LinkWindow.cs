using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.BasicElements.Link
{
    /// <summary>
    /// The hyperlink dialog of text boxes (link to a web address or to a page of the courseware),
    /// and opening a link when it is clicked while playing.
    /// </summary>
    public class LinkWindow : Window
    {
        private readonly RadioButton urlRadio = new RadioButton { Content = "网址", IsChecked = true, Margin = new Thickness(4) };
        private readonly RadioButton pageRadio = new RadioButton { Content = "本课件中的页", Margin = new Thickness(4) };
        private readonly TextBox urlBox = new TextBox { Margin = new Thickness(4) };
        private readonly ComboBox pageBox = new ComboBox { Margin = new Thickness(4), DisplayMemberPath = "PageName" };

        private LinkWindow(Courseware course, string tag)
        {
            Title = "超链接";
            Width = 420;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            if (course != null)
            {
                pageBox.ItemsSource = course.PageList;
            }
            LinkInfo info = LinkHelper.ConvertLink(tag);
            if (!string.IsNullOrEmpty(info.Url))
            {
                if (info.IsPage)
                {
                    pageRadio.IsChecked = true;
                    pageBox.SelectedItem = course == null ? null : course.PageList.FirstOrDefault(p => p.PageGuid == info.Url);
                }
                else
                {
                    urlBox.Text = info.Url;
                }
            }

            Button ok = new Button { Content = "确定", Width = 80, Margin = new Thickness(4), IsDefault = true };
            Button cancel = new Button { Content = "取消", Width = 80, Margin = new Thickness(4), IsCancel = true };
            ok.Click += (s, e) => DialogResult = true;
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);

            StackPanel root = new StackPanel { Margin = new Thickness(8) };
            root.Children.Add(urlRadio);
            root.Children.Add(urlBox);
            root.Children.Add(pageRadio);
            root.Children.Add(pageBox);
            root.Children.Add(buttons);
            Content = root;
        }

        /// <summary>
        /// Asks for a link; on OK calls back with the link tag and, for a page link, the page name.
        /// tag prefills the dialog with an existing link.
        /// </summary>
        public static void ShowWindow(FrameworkElement owner, string tag, Action<string, string> callback)
        {
            Courseware course = owner == null ? null : Courseware.GetCourseware(owner);
            LinkWindow window = new LinkWindow(course, tag);
            window.Owner = owner == null ? null : Window.GetWindow(owner);
            if (window.ShowDialog() != true || callback == null)
            {
                return;
            }
            LinkInfo info = new LinkInfo { FontBursh = new SolidColorBrush(Colors.Blue), Underline = true };
            string pageName = null;
            if (window.pageRadio.IsChecked == true)
            {
                CoursePage page = window.pageBox.SelectedItem as CoursePage;
                if (page == null)
                {
                    return;
                }
                info.IsPage = true;
                info.Url = page.PageGuid;
                pageName = page.PageName;
            }
            else
            {
                info.Url = window.urlBox.Text.Trim();
            }
            callback(info.ToString(), pageName);
        }

        /// <summary>
        /// Follows a clicked link: a page link switches the player to that page, any other link
        /// opens in the browser.
        /// </summary>
        public static void OpenLink(Courseware course, LinkInfo info)
        {
            if (string.IsNullOrEmpty(info.Url))
            {
                return;
            }
            if (info.IsPage)
            {
                LinkEvent.ChangePage(info.Url);
            }
            else
            {
                LinkHelper.OpenBrowser(info.Url);
            }
        }
    }
}
