/*
 * Hands property panel work for this element to FileBase. InitProperty returns the file property
 * panel for the item. InitPropertyCache takes FileBase's panel and collapses its ShowElement part,
 * and InitControl does nothing.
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
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.FileControl;
namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
	public class PlateMedia:ElementBase
	{
		/// <summary>
		/// 初始化属性面板
		/// </summary>
		/// <param name="item"></param>
		/// <param name="Course"></param>
		/// <returns></returns>
		public override UserControl InitProperty(Object item, Courseware Course)
		{
			return FileBase.InitFileProperty(item, Course);
		}

		/// <summary>
		/// 初始化属性面板缓存
		/// </summary>
		/// <param name="Course"></param>
		/// <returns></returns>
		public override UserControl InitPropertyCache(Courseware Course)
		{
			// The as cast assumes a FilePropertyControl comes back. Any other control becomes
			// null, and setting ShowElementVisibility then throws.
			var control = FileBase.InitFilePropertyCache() as FilePropertyControl;
			// Collapsed hides the ShowElement part and frees its space in the layout.
			control.ShowElementVisibility = Visibility.Collapsed;
			return control;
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
