using System.Windows;
using System.Windows.Controls;
using PreBookRecorder;

namespace TRecorder
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            
        }

        /// <summary>
        /// Opens an independent settings window on each click. No chapter name is set and no pipe
        /// wiring is attached.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            new RecorderConfigWindow().Show();
        }
    }
}
