/*
 * Exposes ScrollViewer's protected wheel handling so other code can pass a wheel event into it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    public class MyScrollViewer : ScrollViewer
    {
        public void MyMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
        }
    }
}
