using Quanevel.Common.Controls;

namespace TeacherAssistant
{
    /// <summary>
    /// The main window: shellContent shows the module picked in the menu (MainWindowViewModel).
    /// </summary>
    public partial class MainWindow : TWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
