/*
 * Code-behind for the personal history view; the constructor builds the XAML layout and binds it
 * to a new MyHistoryViewModel.
 */
using System.Windows;
using System.Windows.Controls;

namespace TeacherAssistant.Modules.Login
{
    /// <summary>
    /// Interaction logic for MyHistoryView.xaml
    /// </summary>
    public partial class MyHistoryView
    {
        public MyHistoryView()
        {
            InitializeComponent();
            DataContext = new MyHistoryViewModel();
        }
    }
}
