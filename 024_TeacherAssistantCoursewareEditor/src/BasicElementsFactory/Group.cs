/*
 * Fills the property panel for a group item. It fetches a CombinationControl from
 * PropertyControlCache and pushes the selected DesignerItem's arrangement model, animation name
 * and item name into the view models of the first two tabs. It then reloads the template list of
 * the third tab. Group and ungroup availability is recomputed from the current page canvas on
 * every call. InitPropertyCache builds the panel with its ShowElement part collapsed, and
 * InitControl does nothing.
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
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;
namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
	public class Group:ElementBase
	{

		/// <summary>
		/// 初始化属性面板
		/// </summary>
		/// <param name="item"></param>
		/// <param name="Course"></param>
		/// <returns></returns>
		public override UserControl InitProperty(Object item, Courseware Course)
		{
			// item must be a DesignerItem. Otherwise this yields null, and reading
			// ItemArrangementModel below throws.
			DesignerItem designerItem = item as DesignerItem;
			var control = PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.Group, Course) as CombinationControl;

			//创作组合
			var tabControl = control.Content as TabControl;
			// Tab 0 wraps the ArrangementControl in a ScrollViewer, tab 1 holds an
			// AnimationControl and tab 2 a NewAnimationControl.
			var Arrangement =((tabControl.Items[0] as TabItem).Content as ScrollViewer).Content as ArrangementControl;

			Arrangement.InitIntegerCourse(Course);

			if(!(Arrangement.DataContext is ArrangementViewModel))
			{
				Arrangement.DataContext = new ArrangementViewModel(Course);
			}

			var Arrangement_VM = Arrangement.DataContext as ArrangementViewModel;
			Arrangement_VM.CanGroup = GroupService.CheckCanGroup(Course.CurrentPage.DesingerCanvas);
			Arrangement_VM.CanUnGroup = GroupService.CheckCanUnGroup(Course.CurrentPage.DesingerCanvas);
			Arrangement_VM.ArrangementModel = designerItem.ItemArrangementModel;
			// Both minimums start at 20 here, but the width is overwritten further down.
			Arrangement_VM.ArrangementModel.ItemMinWidth = Arrangement_VM.ArrangementModel.ItemMinHeight = 20;

			Arrangement.DataContext = Arrangement_VM;

			var Animation = control.DataContext;

															  //创作组合动画
			if(!(((tabControl.Items[1] as TabItem).Content as AnimationControl).DataContext is AnimationViewModel))
			{
				((tabControl.Items[1] as TabItem).Content as AnimationControl).DataContext = new AnimationViewModel(Course);
			}

			var Animation_VM = ((tabControl.Items[1] as TabItem).Content as AnimationControl).DataContext as AnimationViewModel;


			//组合动画参数处理
			Arrangement_VM.ArrangementModel.ItemMinHeight = 20;
			// The minimum width scales with the item: an ItemSacle of 1.5 gives Math.Round(30.0,
			// 0) = 30 in place of 20. The minimum height stays 20.
			Arrangement_VM.ArrangementModel.ItemMinWidth = Math.Round(20 * designerItem.ItemSacle, 0);
			Animation_VM.NameModel = designerItem.ItemAnimationNameModel;
			Animation_VM.ItemName = designerItem.ItemName;

			//缓存 组合 和标签 动画
			var Animation_VM_Tag = ((tabControl.Items[2] as TabItem).Content as NewAnimationControl);
			// The template is loaded for this courseware before UpdateProperty refreshes the tab
			// from it.
			Animation_VM_Tag.VM.InitAnimationTemplate(Course);
			Animation_VM_Tag.VM.UpdateProperty();

			return control;
		}

		/// <summary>
		/// 初始化属性面板缓存
		/// </summary>
		/// <param name="Course"></param>
		/// <returns></returns>
		public override UserControl InitPropertyCache(Courseware Course)
		{
			return new CombinationControl { ShowElementVisibility = Visibility.Collapsed };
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
