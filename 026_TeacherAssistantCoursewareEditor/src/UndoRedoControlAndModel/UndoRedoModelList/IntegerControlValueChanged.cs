using TeacherAssistant.CoursewareEditor.Model;

namespace TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList
{
    /// <summary>
    /// Records an integer control change; null ends are skipped.
    /// </summary>
    public class IntegerControlValueChanged : ActionModelBase
    {
		private int? _oldValue = null;

		public int? OldValue
		{
			get { return _oldValue; }
			set { _oldValue = value; }
		}

		private int? _newValue = null;

		public int? NewValue
		{
			get { return _newValue; }
			set { _newValue = value; }
		}

		public delegate void ValueChangedDelegate(int value);
		public ValueChangedDelegate SetValue;

		/// <summary>
		/// An unset OldValue makes Undo do nothing, so there is no default.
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
			if (SetValue != null)
			{
				if (OldValue != null)
				{
					SetValue(OldValue.Value);
				}
			}
		}

		public override void Redo()
		{
			if (SetValue != null)
			{
				if (NewValue != null)
				{
					SetValue(NewValue.Value);
				}
			}
		}

		public override void Destroy()
		{
			SetValue = null;
		}
    }
}
