/*
 * Records one rotation change on an arrangement model. Undo writes OldValue into RotateAngle, and
 * Redo writes NewValue. Both do nothing once the model is null, as it is after Destroy.
 */
using TeacherAssistant.CoursewareEditor.Model;

namespace TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList
{
    public class AngelChangedInArrangement : ActionModelBase
    {
		private ArrangementModel _arrangementModel;
		public ArrangementModel ArrangementModel
		{
			get { return _arrangementModel; }
			set { _arrangementModel = value; }
		}

		/// <summary>
		/// Both angles must be set by the creator, because nothing here reads them from the model.
		/// </summary>
		private double oldValue;

		public double OldValue
		{
			get { return oldValue; }
			set { oldValue = value; }
		}

		private double newValue;

		public double NewValue
		{
			get { return newValue; }
			set { newValue = value; }
		}

		/// <summary>
		/// Sets the model to the newest data of this record, as Redo does.
		/// </summary>
		public override void SetChange()
		{
		    Redo();
		}

		public override void Undo()
		{
			if(ArrangementModel!=null)
			{
				ArrangementModel.RotateAngle = OldValue;
			}
		}

		public override void Redo()
		{
			if (ArrangementModel != null)
			{
				ArrangementModel.RotateAngle = NewValue;
			}
		}

		public override void Destroy()
		{
			ArrangementModel = null;
		}
    }
}
