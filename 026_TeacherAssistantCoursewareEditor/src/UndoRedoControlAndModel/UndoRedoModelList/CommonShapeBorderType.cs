/*
 * Records a change of a shape's border style, which is stored as a code string, and turns that
 * code into a dash pattern when replayed. Undo and Redo both call SetShapeBorderType, passing
 * OldBorderType or NewBorderType. That method builds a fresh DoubleCollection and assigns it to
 * ShapeStrokeDashArray.
 */
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Model.Shape;
using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList
{
    public class CommonShapeBorderType : ActionModelBase
    {

		private CommonShapeDataModel commonShapeModel;

		public CommonShapeDataModel CommonShapeModel
		{
			get { return commonShapeModel; }
			set { commonShapeModel = value; }
		}

		private string oldBorderType;

		public string OldBorderType
		{
			get { return oldBorderType; }
			set { oldBorderType = value; }
		}

		private string newBorderType;

		public string NewBorderType
		{
			get { return newBorderType; }
			set { newBorderType = value; }
		}

		/// <summary>
		/// A null shape is ignored. Codes "1" to "4" set flat dash caps and "5" sets round caps.
		/// "0", null and any unknown code leave the collection empty and keep the current cap. In
		/// WPF an empty dash array draws a solid stroke, and dash and gap lengths are multiples of
		/// the stroke thickness, so "3" gives dashes and gaps each four thicknesses long.
		/// </summary>
		void SetShapeBorderType(CommonShapeDataModel commonShape, string borderType)
		{
			if (commonShape != null)
			{
				DoubleCollection doubleCollection = new DoubleCollection();
				switch (borderType)
				{
					case "0":

						break;
					case "1":
						doubleCollection.Add(2);
						doubleCollection.Add(0);
						commonShape.ShapeStrokeDashCap = PenLineCap.Flat;
						break;
					case "2":
						doubleCollection.Add(2);
						doubleCollection.Add(2);
						commonShape.ShapeStrokeDashCap = PenLineCap.Flat;
						break;
					case "3":
						doubleCollection.Add(4);
						doubleCollection.Add(4);
						commonShape.ShapeStrokeDashCap = PenLineCap.Flat;
						break;
					case "4":
						doubleCollection.Add(9);
						doubleCollection.Add(9);
						commonShape.ShapeStrokeDashCap = PenLineCap.Flat;
						break;
					case "5":
						doubleCollection.Add(0);
						doubleCollection.Add(3);
						commonShape.ShapeStrokeDashCap = PenLineCap.Round;
						break;
					default:
						break;
				}
				// A new collection is built on each call, so no two replays or shapes share one
				// dash array instance.
				commonShape.ShapeStrokeDashArray = doubleCollection;
			}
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
			SetShapeBorderType(CommonShapeModel, OldBorderType);
		}

		public override void Redo()
		{
			SetShapeBorderType(CommonShapeModel, NewBorderType);
		}

		public override void Destroy()
		{
			CommonShapeModel = null;
		}
    }
}
