/*
 * Data holder for one page in a multi-page template change. It holds the page, its old and new
 * template types, and the canvas items that belong to each. The page-menu template record reads
 * these values to swap the items and the template type on the page.
 */
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PlateControls.Model;

namespace TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList
{
   public class ChangeTemplateModel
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

		/// <summary>
		/// Empties both item lists and drops the page. Both lists must be set before calling, as
		/// neither one is checked for null here.
		/// </summary>
		public void clearList()
		{
			OldPlateItemList.Clear();
			NewPlateItemList.Clear();
			CurrentPage = null;
		}
    }
}
