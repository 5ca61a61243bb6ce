/*
 * Abstract contract for each courseware element kind: return a property panel for an item, build a
 * panel instance, and prepare the canvas when activated.
 */
namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
    using System.Windows.Controls;

    public abstract class ElementBase
    {
        public abstract System.Windows.Controls.UserControl InitProperty(object designerItem, PageManager.Courseware Course);

        public abstract UserControl InitPropertyCache(PageManager.Courseware Course);

        public abstract void InitControl(PageManager.Courseware Course, object para = null);
    }
}
