/*
 * Records a plate template change on one page. It stores the canvas items belonging to the old and
 * new templates plus the two template types. Redo takes the old items off the page's canvas, adds
 * the new ones, sets the new type and calls ChangePageTemplateMethod so the page can refresh. Undo
 * does the same with the roles reversed. The same DesignerItem objects move in and out of the
 * canvas, so the lists must hold the instances that were actually on the page.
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
    public class ChangePageTemplate : ActionModelBase
    {
		private CoursePage _currentPage;

		public CoursePage CurrentPage
		{
			get { return _currentPage; }
			set { _currentPage = value; }
		}

		private PlateStyleType _oldPageTemplate;

		public PlateStyleType OldPageTemplate
		{
			get { return _oldPageTemplate; }
			set { _oldPageTemplate = value; }
		}

		private PlateStyleType _newPageTemplate;

		public PlateStyleType NewPageTemplate
		{
			get { return _newPageTemplate; }
			set { _newPageTemplate = value; }
		}

		/// <summary>
		/// Either list may be null, and then that side's items are neither removed nor restored.
		/// </summary>
		private List<DesignerItem> _oldPlateItemList;

		public List<DesignerItem> OldPlateItemList
		{
			get { return _oldPlateItemList; }
			set { _oldPlateItemList = value; }
		}

		private List<DesignerItem> _newPlateItemList;

		public List<DesignerItem> NewPlateItemList
		{
			get { return _newPlateItemList; }
			set { _newPlateItemList = value; }
		}

		public delegate void ChangePageTemplateDelegate(CoursePage coursePage);
		public ChangePageTemplateDelegate ChangePageTemplateMethod;
		/// <summary>
		/// Old items are removed before new ones are added. The Contains checks stop an item from
		/// being added twice or removed when absent.
		/// </summary>
		/// <summary>
		/// Sets the model to the newest data of this record, as Redo does.
		/// </summary>
		public override void SetChange()
		{
		    Redo();
		}

		/// <summary>
		/// Example: with old items [a, b] and new items [c], Undo leaves a and b on the canvas and
		/// c off it, and then sets OldPageTemplate.
		/// </summary>
		public override void Undo()
		{
			if (CurrentPage != null)
			{
				if (NewPlateItemList != null)
				{
					foreach (var item in NewPlateItemList)
					{
						if (CurrentPage.DesingerCanvas.Children.Contains(item))
						{
							CurrentPage.DesingerCanvas.Children.Remove(item);
						}
					}
				}
				if (OldPlateItemList != null)
				{
					foreach (var item in OldPlateItemList)
					{
						if (!CurrentPage.DesingerCanvas.Children.Contains(item))
						{
							CurrentPage.DesingerCanvas.Children.Add(item);
						}
					}
				}
				// The type is set after the children are swapped, and the callback runs last, so
				// it sees both the final items and the final template.
				CurrentPage.DesingerCanvas.PlateStyleType = OldPageTemplate;
				if (ChangePageTemplateMethod != null)
				{
					ChangePageTemplateMethod(CurrentPage);
				}
			}
		}

		/// <summary>
		/// Mirror of Undo: old items come off, new items go on, and then NewPageTemplate is set and
		/// the page refreshed.
		/// </summary>
		public override void Redo()
		{
			if (CurrentPage != null)
			{
				if (OldPlateItemList != null)
				{
					foreach (var item in OldPlateItemList)
					{
						if (CurrentPage.DesingerCanvas.Children.Contains(item))
						{
							CurrentPage.DesingerCanvas.Children.Remove(item);
						}
					}
				}
				if (NewPlateItemList != null)
				{
					foreach (var item in NewPlateItemList)
					{
						if (!CurrentPage.DesingerCanvas.Children.Contains(item))
						{
							CurrentPage.DesingerCanvas.Children.Add(item);
						}
					}
				}
				CurrentPage.DesingerCanvas.PlateStyleType = NewPageTemplate;
				if (ChangePageTemplateMethod != null)
				{
					ChangePageTemplateMethod(CurrentPage);
				}
			}
		}

		/// <summary>
		/// Either item list may be null here; only lists that were set are cleared.
		/// </summary>
		public override void Destroy()
		{
			// Clearing empties the very list objects the caller assigned, so a caller still
			// holding them sees them empty.
			ChangePageTemplateMethod = null;
			if (OldPlateItemList != null)
			{
				OldPlateItemList.Clear();
			}
			if (NewPlateItemList != null)
			{
				NewPlateItemList.Clear();
			}
			// With CurrentPage null, any later Undo or Redo returns without doing anything.
			CurrentPage = null;
		}
	}
}
