/*
 * Code-behind for a flop template property panel that gives a private typed view of its
 * DataContext as the flop view model.
 */
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    /// <summary>
    /// FlopStyleTemplateControl.xaml 的交互逻辑
    /// </summary>
    public partial class FlopStyleTemplateControl : UserControl
    {
        private FlopCtrlViewModel VM
        {
            get 
            {
                if (this.DataContext is FlopCtrlViewModel)
                {
                    return this.DataContext as FlopCtrlViewModel;
                }
                // If the DataContext is another type, each read returns a new, separate instance,
                // so changes made through it are not kept.
                return new FlopCtrlViewModel();
            }
        }

        public FlopStyleTemplateControl()
        {
            InitializeComponent();
        }
    }
}
