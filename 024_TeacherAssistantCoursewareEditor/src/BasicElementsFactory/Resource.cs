/*
 * Serves the CallResource element. InitPropertyCache builds an empty CallResourceControl.
 * InitProperty fetches the cached control for the given type and reloads its view model from the
 * courseware each time. InitControl switches the current page canvas to CallResource mode with
 * nothing selected.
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
using TeacherAssistant.CoursewareEditor.CallResource;

namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
    public class Resource : ElementBase
    {
        /// <summary>
        /// 初始化属性面板
        /// </summary>
        /// <param name="item"></param>
        /// <param name="Course"></param>
        /// <returns></returns>
        public override UserControl InitProperty(Object item, Courseware Course)
        {
            // item must be a boxed DesignerItemType or this cast throws. A cached control of
            // another type becomes null and is returned without LoadVM.
            var control = PropertyControlCache.GetInstance(Course).GetControl((DesignerItemType)item, Course) as CallResourceControl;
            if(null != control)
            {
                //控件载入处理
                control.LoadVM(Course);
            }

            return control;
        }

        /// <summary>
        /// 初始化属性面板缓存
        /// </summary>
        /// <param name="Course"></param>
        /// <returns></returns>
        public override UserControl InitPropertyCache(Courseware Course)
        {
            return new CallResourceControl();
        }

        /// <summary>
        /// 初始化某一类型对应的控件
        /// </summary>
        /// <param name="Course"></param>
        /// <param name="Para"></param>
        public override void InitControl(Courseware Course, Object para = null)
        {
            // A page with a null canvas returns before anything changes.
            var designCanvas = Course.CurrentPage.DesingerCanvas;
            if(null == designCanvas)
                return;

            designCanvas.designerItemType = DesignerItemType.CallResource;
            // The item type is already set when this lookup runs. A null control therefore returns
            // with the type switched but the selection kept.
            var control = PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.CallResource, Course) as CallResourceControl;
            if(null == control)
                return;

            // Both the selection and the current item list are cleared, so the canvas enters this
            // mode with nothing selected.
            designCanvas.SelectionService.ClearSelection();
            designCanvas.CurrentItemList = null;
        }
    }
}
