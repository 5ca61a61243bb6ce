/*
 * Answers property panel requests by lookup alone. InitProperty returns the cached control when
 * item is a boxed DesignerItemType and null for any other argument. InitPropertyCache builds no
 * panel, and InitControl prepares nothing on the canvas.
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
namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
	public class MathFomulor:ElementBase
	{
		/// <summary>
		/// 初始化属性面板
		/// </summary>
		/// <param name="item"></param>
		/// <param name="Course"></param>
		/// <returns></returns>
		public override UserControl InitProperty(Object item, Courseware Course)
		{
            // The is test keeps other argument types away from the cast, so they get null instead
            // of an exception.
            if(item is DesignerItemType)
            {
                DesignerItemType type = (DesignerItemType)item;
                UserControl control = PropertyControlCache.GetInstance(Course).GetControl(type, Course);

                return control;
            }
            return null;
            

		}

		/// <summary>
		/// 初始化属性面板缓存
		/// </summary>
		/// <param name="Course"></param>
		/// <returns></returns>
		public override UserControl InitPropertyCache(Courseware Course)
		{
			// No panel is built here, so null goes back to the caller.
			return null;
		}

		/// <summary>
		/// 初始化某一类型对应的控件
		/// </summary>
		/// <param name="Course"></param>
		/// <param name="Para"></param>
		public override void InitControl(Courseware Course, Object para = null)
		{
			return;
		}
	}
}
