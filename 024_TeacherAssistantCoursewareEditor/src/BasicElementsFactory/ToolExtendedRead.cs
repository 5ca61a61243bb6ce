/*
 * Serves the ExtendedRead tool with the Chinese subject tools panel. InitPropertyCache builds a
 * ChineseSubjectToolsControl for the courseware. InitProperty fetches the cached control and
 * reloads all its data on every call. InitControl puts the current page canvas into ExtendedRead
 * mode with nothing selected.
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
using TeacherAssistant.CoursewareEditor.ViewModel.SubjectTools;

namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
    public class ToolExtendedRead : ElementBase
    {
        /// <summary>
        /// 初始化属性面板
        /// </summary>
        /// <param name="item"></param>
        /// <param name="Course"></param>
        /// <returns></returns>
        public override UserControl InitProperty(Object item, Courseware Course)
        {
            // item must be a boxed DesignerItemType, or the cast throws.
            DesignerItemType type = (DesignerItemType)item;
            // The control's DataContext must be a ChineseToolsViewModel, or the InitAllData call
            // that follows throws. That call runs on every request, so the panel is refilled each
            // time it is asked for.
            UserControl control = PropertyControlCache.GetInstance(Course).GetControl(type, Course);
            (control.DataContext as ChineseToolsViewModel).InitAllData();
            return control;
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
            // The canvas is not null-checked. The item type is set before the selection and
            // current item list are cleared.
            var designCanvas = Course.CurrentPage.DesingerCanvas;
            designCanvas.designerItemType = DesignerItemType.ExtendedRead;

            designCanvas.SelectionService.ClearSelection();
            designCanvas.CurrentItemList = null;
        }
    }
}
