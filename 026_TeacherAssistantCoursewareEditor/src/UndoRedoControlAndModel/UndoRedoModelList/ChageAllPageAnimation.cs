using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.Model;

namespace TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList
{
    /// <summary>
    /// Records a page animation change over several pages and replays each page's stored settings.
    /// </summary>
    public class ChageAllPageAnimation : ActionModelBase
    {
		private List<ChangPageAnimationModel> _pageList = new List<ChangPageAnimationModel>();
		public List<ChangPageAnimationModel> PageList
		{
			get { return _pageList; }
			set { _pageList = value; }
		}

		/// <summary>
		/// All four animation settings are restored together so animation, delay, delay flag and
		/// click flag stay in step on every page.
		/// </summary>
		/// <summary>
		/// Sets the model to the newest data of this record, as Redo does.
		/// </summary>
		public override void SetChange()
		{
		    Redo();
		}

		public override void Undo()
		{
			foreach (ChangPageAnimationModel item in PageList)
			{
				item.CurrentPage.AniManager.PageAnimation = item.OldPageAnimation;
				item.CurrentPage.AniManager.PageDelay = item.OldPageDelay;
				item.CurrentPage.AniManager.IsEnablePageDelay = item.OldIsEnablePageDelay;
				item.CurrentPage.AniManager.IsEnableMouseClick = item.OldIsEnableMouseClick;
			}
		}

		public override void Redo()
		{
			foreach (ChangPageAnimationModel item in PageList)
			{
				item.CurrentPage.AniManager.PageAnimation = item.NewPageAnimation;
				item.CurrentPage.AniManager.PageDelay = item.NewPageDelay;
				item.CurrentPage.AniManager.IsEnablePageDelay = item.NewIsEnablePageDelay;
				item.CurrentPage.AniManager.IsEnableMouseClick = item.NewIsEnableMouseClick;
			}
		}

		/// <summary>
		/// PageList is null after this, and a later Undo or Redo would throw.
		/// </summary>
		public override void Destroy()
		{
			PageList.Clear();
			PageList = null;
		}
    }
}
