using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PlateControls.Model;

namespace TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList
{
    /// <summary>
    /// Records a theme switch; the delegate gets the theme being left first and the target theme
    /// second.
    /// </summary>
    public class ChangeTheme:ActionModelBase
    {

		private string _oldTheme;

		public string OldTheme
		{
			get { return _oldTheme; }
			set { _oldTheme = value; }
		}


		private string _newTheme;

		public string NewTheme
		{
			get { return _newTheme; }
			set { _newTheme = value; }
		}

		public delegate void UndoRedoChangeTheme(string oldTheme, string newTheme);
		public UndoRedoChangeTheme ChangeThemeMethod;

		/// <summary>
		/// The arguments are swapped for undo: leave NewTheme and go to OldTheme.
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
			if (ChangeThemeMethod != null)
			{
				ChangeThemeMethod(NewTheme, OldTheme);
			}
		}

		public override void Redo()
		{
			if (ChangeThemeMethod != null)
			{
				ChangeThemeMethod(OldTheme, NewTheme);
			}
		}

		public override void Destroy()
		{
			ChangeThemeMethod = null;
		}
    }
}
