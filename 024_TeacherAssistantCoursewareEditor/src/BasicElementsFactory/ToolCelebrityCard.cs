/*
 * Serves the CelebrityCard tool. InitPropertyCache builds a PhysicsSubjectToolControl and gives
 * its view model the courseware. InitProperty returns the cached control for the requested item
 * type unchanged. InitControl puts the current page canvas into CelebrityCard mode with its
 * selection and current item list cleared.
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

using TeacherAssistant.CoursewareEditor.SubjectTools.Physics;
namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
    public class ToolCelebrityCard : ElementBase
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

            var control = new PhysicsSubjectToolControl();
            // The courseware reaches the view model only at build time. InitProperty does not set
            // it again.
            control.vm.Course = Course;
            return control;
        }

        /// <summary>
        /// 初始化某一类型对应的控件
        /// </summary>
        /// <param name="Course"></param>
        /// <param name="Para"></param>
        public override void InitControl(Courseware Course, Object para = null)
        {
            // The canvas is used without a null check, so a page without one throws here before
            // any state changes.
            var designCanvas = Course.CurrentPage.DesingerCanvas;
            designCanvas.designerItemType = DesignerItemType.CelebrityCard;

            designCanvas.SelectionService.ClearSelection();
            designCanvas.CurrentItemList = null;
        }
    }
}
