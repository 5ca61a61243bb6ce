using System;
using System.Linq;
using System.Windows;
using teacherAssistant.ViewModels;
using teacherAssistant.Views;

namespace teacherAssistant.Utils
{
    /// <summary>
    /// The notices EduApi.runCommand shows for a command of the classroom app, on the UI thread: GB scrolls the
    /// text across the top of the screen (ScrollWindow; type: how many 20-second rounds), JM shows the picture
    /// (type 1) or video (type 2) at the address full screen (MessageWindow), GBJM closes it.
    /// </summary>
    internal static class UIUtil
    {
        public static void sendScroll(string type, string text)
        {
            show(() => new ScrollWindow(), type, text);
        }

        public static void sendMessage(string type, string text)
        {
            show(() => new MessageWindow(), type, text);
        }

        /// <summary>
        /// Closes the open windows of that class name.
        /// </summary>
        public static void closeForm(string name)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                foreach (Window window in Application.Current.Windows.Cast<Window>().Where(w => w.GetType().Name == name).ToList())
                {
                    window.Close();
                }
            });
        }

        private static void show(Func<Window> create, string type, string text)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                Window window = create();
                window.DataContext = new NotifyData { Title = type, Content = text };
                window.Show();
            });
        }
    }
}
