/*
 * WPF window whose busy indicator is switched on as soon as the window is constructed.
 */
namespace TeacherAssistant.CoursewareEditor.View
{
    using System.Windows;

    /// <summary>
    /// BusyLoadWithCoffee.xaml 的交互逻辑
    /// </summary>
    public partial class BusyLoadWithCoffee : Window
    {
        public BusyLoadWithCoffee()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, which creates the indicater element from the XAML.
            this.indicater.IsBusyIndicatorShowing = true;
        }
    }
}
