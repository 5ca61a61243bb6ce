using System.Windows;

namespace teacherAssistant
{
    /// <summary>
    /// The agent's main window (its program never shipped; nothing opens it here). SocketServer calls UserLogout
    /// when the classroom app's user is gone: the window shows the room again.
    /// </summary>
    public class MainWindow : Window
    {
        public static MainWindow mainWindow;

        public MainWindow()
        {
            mainWindow = this;
        }

        public void UserLogout()
        {
            Title = Config.roomName;
        }
    }
}
