/*
 * Serves the ToolMathAssistant element. InitPropertyCache builds a ChemistrySubjectToolControl.
 * InitProperty returns the cached control for the given item type without touching it, and
 * InitControl leaves the canvas as it is.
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
	public class ToolMathAssistant:ElementBase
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
			// The control is built without the courseware, and nothing in this class passes it in.
			return new SubjectTools.Chemistry.ChemistrySubjectToolControl();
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
