using System.Windows;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// Window that hosts the tool center and the tools opened from it.
    /// </summary>
    public class ShellWindow : Window
    {
    }

    /// <summary>
    /// A tool shown as a window of its own, loaded from the tool's assembly by class name.
    /// </summary>
    public class ToolShellWindow : ShellWindow
    {
        public ShellWindow HostWindow { get; set; }

        public string Params { get; set; }
    }
}
