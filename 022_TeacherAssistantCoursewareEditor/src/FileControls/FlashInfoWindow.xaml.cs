/*
 * Shows a modal, screen-centred Flash information window. The static Show builds the window, sets
 * its view model's State from isNeedDownload and blocks until the window closes. Pressing the left
 * button on the grid lets the user drag the borderless window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using TeacherAssistant.CoursewareEditor.BasicElements.FileControls.ViewModel;

namespace TeacherAssistant.CoursewareEditor.BasicElements.FileControls
{
    /// <summary>
    /// FlashInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FlashInfoWindow : Window
    {
        /// <summary>
        /// Recreates the view model only if DataContext has been cleared, because the constructor
        /// always sets one.
        /// </summary>
        public FlashInfoWindowViewModel VM
        {
            get
            {
                if (DataContext == null)
                    DataContext = new FlashInfoWindowViewModel(this);
                return DataContext as FlashInfoWindowViewModel;
            }
        }
        public FlashInfoWindow()
        {
            InitializeComponent();
            DataContext = new FlashInfoWindowViewModel(this);
        }
        public static void Show(bool isNeedDownload)
        {
            var window = new FlashInfoWindow();
            window.VM.State = isNeedDownload;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.ShowDialog();
        }
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
