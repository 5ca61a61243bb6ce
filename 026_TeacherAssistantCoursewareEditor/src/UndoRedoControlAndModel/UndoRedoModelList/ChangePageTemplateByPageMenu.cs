/*
 * Applies a template change to several pages as one undoable step, holding one ChangeTemplateModel
 * per page. Undo and Redo walk PageList in order. For each page they do the same swap as the
 * single-page record: remove one item list from the canvas, add the other, set the template type
 * and call ChangePlateMethod for that page. Pages whose CurrentPage is null are skipped without
 * stopping the rest.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PlateControls.Model;

namespace TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList
{
    public class ChangePageTemplateByPageMenu : ActionModelBase
    {
		private List<ChangeTemplateModel> _pageList = new List<ChangeTemplateModel>();

		public List<ChangeTemplateModel> PageList
		{
			get { return _pageList; }
			set { _pageList = value; }
		}

		public delegate void ChangePlateDelegate(CoursePage coursePage);
		/// <summary>
		/// Called once for each page with a page set, not once for the whole list.
		/// </summary>
		public ChangePlateDelegate ChangePlateMethod;
		/// <summary>
		/// Each page is swapped and refreshed before the next one starts.
		/// </summary>
		/// <summary>
		/// Sets the model to the newest data of this record, as Redo does.
		/// </summary>
		public override void SetChange()
		{
		    Redo();
		}

		/// <summary>
		/// Example: with two pages whose old templates are A and B, Undo restores A's items and
		/// type on page one and refreshes it, then does the same with B on page two.
		/// </summary>
		public override void Undo()
		{
			foreach (var item in PageList)
			{
				if (item.CurrentPage != null)
				{
					if (item.NewPlateItemList != null)
					{
						foreach (var plateItem in item.NewPlateItemList)
						{
							if (item.CurrentPage.DesingerCanvas.Children.Contains(plateItem))
							{
								item.CurrentPage.DesingerCanvas.Children.Remove(plateItem);
							}
						}
					}
					if (item.OldPlateItemList != null)
					{
						foreach (var plateItem in item.OldPlateItemList)
						{
							if (!item.CurrentPage.DesingerCanvas.Children.Contains(plateItem))
							{
								item.CurrentPage.DesingerCanvas.Children.Add(plateItem);
							}
						}
					}
					item.CurrentPage.DesingerCanvas.PlateStyleType = item.OldPageTemplate;
					if (ChangePlateMethod != null)
					{
						ChangePlateMethod(item.CurrentPage);
					}
				}
			}
		}

		/// <summary>
		/// Same walk as Undo, but taking old items off and putting new items and NewPageTemplate
		/// on.
		/// </summary>
		public override void Redo()
		{
			foreach (var item in PageList)
			{
				if (item.CurrentPage != null)
				{
					if (item.OldPlateItemList != null)
					{
						foreach (var plateItem in item.OldPlateItemList)
						{
							if (item.CurrentPage.DesingerCanvas.Children.Contains(plateItem))
							{
								item.CurrentPage.DesingerCanvas.Children.Remove(plateItem);
							}
						}
					}
					if (item.NewPlateItemList != null)
					{
						foreach (var plateItem in item.NewPlateItemList)
						{
							if (!item.CurrentPage.DesingerCanvas.Children.Contains(plateItem))
							{
								item.CurrentPage.DesingerCanvas.Children.Add(plateItem);
							}
						}
					}
					item.CurrentPage.DesingerCanvas.PlateStyleType = item.NewPageTemplate;
					if (ChangePlateMethod != null)
					{
						ChangePlateMethod(item.CurrentPage);
					}
				}
			}
		}

		/// <summary>
		/// Runs clearList on each page record before dropping the list; afterwards PageList is
		/// null.
		/// </summary>
		public override void Destroy()
		{
			foreach (var item in PageList)
			{
				item.clearList();
			}
			PageList.Clear();
			PageList = null;
			ChangePlateMethod = null;
		}
    }
}
