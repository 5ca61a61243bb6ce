/*
 * Element handler whose property panel comes from the per-courseware property control cache. It
 * builds no panel instance of its own and leaves the canvas untouched on activation.
 */
namespace TeacherAssistant.CoursewareEditor.Comm.BasicElementsFactory
{
    using CoursewareEditor.BasicElementsFactory;
    using System.Windows.Controls;

    public class AtomicStructureTool : ElementBase
    {
        /// <summary>
        /// Returns null, so this element supplies no panel instance of its own.
        /// </summary>
        public override UserControl InitPropertyCache(PageManager.Courseware Course)
        {

            return null;
        }

        public override void InitControl(PageManager.Courseware Course, object para = null)
        {

        }

        public override System.Windows.Controls.UserControl InitProperty(object item, PageManager.Courseware Course)
        {
            // An item that is not a DesignerItemType, including null, fails this test and yields
            // no panel.
            if (item is Core.Model.DesignerItemType)
            {
                TeacherAssistant.CoursewareEditor.Core.Model.DesignerItemType designerItemType = (TeacherAssistant.CoursewareEditor.Core.Model.DesignerItemType)item;
                return CoursewareEditor.Cache.PropertyControlCache.GetInstance(Course).GetControl(designerItemType, Course);
            }

            return null;
        }
    }
}
