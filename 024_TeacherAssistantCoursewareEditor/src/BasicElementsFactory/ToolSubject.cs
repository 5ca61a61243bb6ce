/*
 * Serves the Subject tool. InitPropertyCache builds a ChineseSubjectToolsControl for the
 * courseware. InitProperty returns the cached control for the item type without reloading its
 * data. InitControl switches the current page canvas to Subject mode and clears its selection and
 * current item list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.Combination;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.SubjectTools.Chinese;

namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
    public class ToolSubject : ElementBase
    {
        /// <summary>
        /// 初始化属性面板
        /// </summary>
        /// <param name="item"></param>
        /// <param name="Course"></param>
        /// <returns></returns>
        public override UserControl InitProperty(Object item, Courseware Course)
        {
            // item must be a boxed DesignerItemType, or the cast throws InvalidCastException.
            DesignerItemType type = (DesignerItemType)item;
            return PropertyControlCache.GetInstance(Course).GetControl(type, Course);
        }

        /// <summary>
        /// 初始化属性面板缓存
        /// </summary>
        /// <param name="Course"></param>
        /// <returns></returns>
        public override UserControl InitPropertyCache(Courseware Course)
        {
            return new ChineseSubjectToolsControl(Course);
        }

        /// <summary>
        /// 初始化某一类型对应的控件
        /// </summary>
        /// <param name="Course"></param>
        /// <param name="Para"></param>
        public override void InitControl(Courseware Course, Object para = null)
        {
            // The canvas is not null-checked, so a page without one throws before any state
            // changes.
            var designCanvas = Course.CurrentPage.DesingerCanvas;
            designCanvas.designerItemType = DesignerItemType.Subject;

            // The selection and current item list are cleared after the type is set, leaving
            // nothing selected in Subject mode.
            designCanvas.SelectionService.ClearSelection();
            designCanvas.CurrentItemList = null;
        }
    }
}
