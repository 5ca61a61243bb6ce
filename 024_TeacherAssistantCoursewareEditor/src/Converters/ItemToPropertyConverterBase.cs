/*
 * Static helpers for property converters. Each one forwards math formula and atomic structure work
 * to CoursewareEditorApp.subject and returns its result unchanged.
 */
using TeacherAssistant.CoursewareEditor.Core;

namespace TeacherAssistant.CoursewareEditor.Converters
{
    public class ItemToPropertyConverterBase
    {
        /// <summary>
        /// 清除数学公式其他选中项
        /// </summary>
        protected static void ClearMathSelect()
        {
            // Convert calls this first, so no formula stays selected while another panel is built.
            CoursewareEditorApp.subject.ClearMathFomulorSelect();
        }

        /// <summary>
        /// 获取数学公式的属性面板
        /// </summary>
        /// <param name="designerItem"></param>
        /// <param name="Course"></param>
        /// <returns></returns>
        protected static object GetMathEditorProperty(DesignerItem designerItem, PageManager.Courseware Course)
        {
            // Convert returns this object as the panel for a Math item.
            return CoursewareEditorApp.subject.GetMathFomulorProperty(designerItem, Course);
        }

        /// <summary>
        /// 获取原子结构属性面板
        /// </summary>
        /// <param name="designerItem"></param>
        /// <param name="course"></param>
        /// <returns></returns>
        protected static object GetAtomicStructureProperty(DesignerItem designerItem, PageManager.Courseware course)
        {
            // Convert returns this object as the panel for an AtomicStructure item.
            return CoursewareEditorApp.subject.GetAtomicStructureProperty(designerItem, course);
        }
    }
}
