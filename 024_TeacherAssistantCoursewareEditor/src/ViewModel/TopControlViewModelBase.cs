/*
 * Base view model whose empty virtual AddCommand hook derived classes may override.
 */
using System.Windows;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.ViewModel
{
    public class TopControlViewModelBase : ObservableObject
    {
        protected virtual void AddCommand()
        {
        }
    }
}
