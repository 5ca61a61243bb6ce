using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using Quanevel.Common.Controls;
using TeacherAssistant.Controls;

namespace TeacherAssistant
{
    /// <summary>
    /// The main window: the menu (MainWindowViewModel's modules, by the licence's codes), and
    /// shellContent showing the module picked; canvasSB, over it, carries the fly-to-menu
    /// animations (MainWindowSbUtility).
    /// </summary>
    public partial class MainWindow : TWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            var viewModel = new MainWindowViewModel { shellObject = new NavViewShellLayout() };
            DataContext = viewModel;
            // The menu opens on its default module.
            var first = viewModel.ActionMenuItemList.FirstOrDefault(r => r.DefaultColumn) ?? viewModel.ActionMenuItemList.FirstOrDefault();
            if (first != null) first.IsChecked = true;
            Closed += (s, e) => viewModel.MainWindowDispose();
        }

        /// <summary>
        /// Brings the main window back (un-minimized, in front), as App.Shell after a book was
        /// added or the chapters reloaded.
        /// </summary>
        public void Restore()
        {
            if (WindowState == WindowState.Minimized)
                WindowState = WindowState.Normal;
            Show();
            Activate();
        }

        /// <summary>
        /// Closes the module windows (ShellWindow: courseware, classroom...) open over the main
        /// window, before a web start switches the module.
        /// </summary>
        public void CloseShellWindow()
        {
            foreach (var window in Application.Current.Windows.OfType<ShellWindow>().ToList())
                window.Close();
        }

        /// <summary>
        /// A screen point, as GetCursorPos fills it (MainWindowSbUtility starts its fly animations
        /// at the mouse).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(out POINT lpPoint);
    }
}
