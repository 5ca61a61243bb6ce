/*
 * Plain data holder for one page in a page-animation change. It holds the canvas whose AniManager
 * is changed, plus the old and new values of the page animation, page delay, delay flag and
 * mouse-click flag. The animation undo record reads either the Old set or the New set and copies
 * all four values onto CurrentPage.AniManager.
 */
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;

namespace TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList
{
    public class ChangPageAnimationModel
    {
		/// <summary>
		/// Must be non-null before a record using this holder replays, since its AniManager is
		/// written without a null check.
		/// </summary>
		private DesignerCanvas _currentPage;
		private AnimationBase _oldPageAnimation;
		private AnimationBase _newPageAnimation;
		private double _oldPageDelay;
		private double _newPageDelay;
		private bool _oldIsEnableMouseClick;
		private bool _newIsEnableMouseClick;
		private bool _oldIsEnablePageDelay;
		private bool _newIsEnablePageDelay;

		public DesignerCanvas CurrentPage
		{
			get { return _currentPage; }
			set { _currentPage = value; }
		}

		public AnimationBase OldPageAnimation
		{
			get { return _oldPageAnimation; }
			set { _oldPageAnimation = value; }
		}

		public AnimationBase NewPageAnimation
		{
			get { return _newPageAnimation; }
			set { _newPageAnimation = value; }
		}

		public double OldPageDelay
		{
			get { return _oldPageDelay; }
			set { _oldPageDelay = value; }
		}

		public double NewPageDelay
		{
			get { return _newPageDelay; }
			set { _newPageDelay = value; }
		}

		public bool OldIsEnableMouseClick
		{
			get { return _oldIsEnableMouseClick; }
			set { _oldIsEnableMouseClick = value; }
		}

		public bool NewIsEnableMouseClick
		{
			get { return _newIsEnableMouseClick; }
			set { _newIsEnableMouseClick = value; }
		}

		public bool OldIsEnablePageDelay
		{
			get { return _oldIsEnablePageDelay; }
			set { _oldIsEnablePageDelay = value; }
		}

		public bool NewIsEnablePageDelay
		{
			get { return _newIsEnablePageDelay; }
			set { _newIsEnablePageDelay = value; }
		}
    }
}
