using System;
using System.Windows;
using Xilium.CefGlue.WPF;

namespace TeacherAssistant.CoursewareEditor.BasicElements.NBExperiment.View
{
    /// <summary>
    /// Window that runs an NB experiment (an HTML5 experiment package) in the embedded browser.
    /// </summary>
    public class NBExperimentDisplayer : Window
    {
        private readonly WpfCefBrowser browser = new WpfCefBrowser();

        public NBExperimentDisplayer(string filePath)
        {
            Title = System.IO.Path.GetFileNameWithoutExtension(filePath);
            WindowState = WindowState.Maximized;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Content = browser;
            Loaded += (s, e) => browser.NavigateTo(new Uri(System.IO.Path.GetFullPath(filePath)).AbsoluteUri);
            Closed += (s, e) => browser.Dispose();
        }
    }
}
