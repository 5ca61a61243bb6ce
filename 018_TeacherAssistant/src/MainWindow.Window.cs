using System.Runtime.InteropServices;
using Quanevel.Common.Controls;

namespace TeacherAssistant
{
    /// <summary>
    /// The main window: shellContent shows the module picked in the menu (MainWindowViewModel);
    /// canvasSB, over it, carries the fly-to-menu animations (MainWindowSbUtility).
    /// </summary>
    public partial class MainWindow : TWindow
    {
        public MainWindow()
        {
            InitializeComponent();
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
