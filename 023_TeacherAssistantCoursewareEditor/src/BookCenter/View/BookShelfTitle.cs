using System;
using System.Windows;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.View
{
    /// <summary>
    /// The title bar of the main window's book window: switches between the shelf and the store.
    /// </summary>
    public class BookShelfTitle : UserControl
    {
        public BookShelfTitle()
        {
            var shelf = new Button { Content = "我的书架", Margin = new Thickness(0, 0, 6, 0) };
            shelf.Click += (s, e) => { if (ShowBookShelfClickAction != null) ShowBookShelfClickAction(); };
            var store = new Button { Content = "书城" };
            store.Click += (s, e) => { if (ShowBookShoreClickAction != null) ShowBookShoreClickAction(); };
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(shelf);
            panel.Children.Add(store);
            Content = panel;
        }

        public Action ShowBookShelfClickAction { get; set; }

        public Action ShowBookShoreClickAction { get; set; }
    }
}
