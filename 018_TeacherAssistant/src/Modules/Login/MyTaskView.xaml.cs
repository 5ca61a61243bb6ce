/*
 * Window for the task view; its constructor loads the markup and then sets a new MyTaskViewModel
 * as the DataContext.
 */
using Quanevel.Common.Controls;

namespace TeacherAssistant.Modules.Login
{
    /// <summary>
    /// MyTaskView
    /// </summary>
    public partial class MyTaskView : ShellWindow
    {
        public MyTaskView()
        {
            this.InitializeComponent();

            this.DataContext = new MyTaskViewModel();
        }
    }
}
