/*
 * Records a change of a line's dash style as an old and a new string code, so that undo and redo
 * can restore either one. Undo passes the old code and Redo passes the new code to one shared
 * helper, which rebuilds the dash array and cap on the stored line model. SetChange reapplies the
 * new code, as Redo does. Destroy drops the line model, after which both directions do nothing.
 */
using TeacherAssistant.CoursewareEditor.Model.Line;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.Model;


using System.Windows;
namespace TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList
{
    /// <summary>
    /// 线段边框类型类
    /// </summary>
    public class LineBorderType : ActionModelBase
    {
        /// <summary>
        /// 线段实例
        /// </summary>
        LineDataModel lineModel;
        public LineDataModel LineModel
        {
            get { return lineModel; }
            set { lineModel = value; }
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
        /// Maps a code to a new dash array in which each pair of numbers is a dash length followed
        /// by a gap length, so "3" gives 4 on and 4 off.
        /// </summary>
        private void SetLineBorderType(LineDataModel lineDataModel, string borderType)
        {
            if (lineDataModel != null)
            {
                DoubleCollection doubleCollection = new DoubleCollection();
                // Any code other than "1" to "5", null included, matches no case: the array stays
                // empty and the cap keeps its earlier value.
                switch (borderType)
                {
                    case "1":
                        // A zero gap leaves no space between dashes, so code "1" draws a
                        // continuous line.
                        doubleCollection.Add(2);
                        doubleCollection.Add(0);
                        lineDataModel.LineStrokeDashCap = PenLineCap.Flat;
                        break;
                    case "2":
                        doubleCollection.Add(2);
                        doubleCollection.Add(2);
                        lineDataModel.LineStrokeDashCap = PenLineCap.Flat;
                        break;
                    case "3":
                        doubleCollection.Add(4);
                        doubleCollection.Add(4);
                        lineDataModel.LineStrokeDashCap = PenLineCap.Flat;
                        break;
                    case "4":
                        doubleCollection.Add(9);
                        doubleCollection.Add(9);
                        lineDataModel.LineStrokeDashCap = PenLineCap.Flat;
                        break;
                    case "5":
                        // Zero-length dashes with round caps draw as dots spaced 3 apart.
                        doubleCollection.Add(0.00);
                        doubleCollection.Add(3);
                        lineDataModel.LineStrokeDashCap = PenLineCap.Round;
                        break;
                }
                // A new collection is assigned every time, so no values from the previous style
                // are kept.
                lineDataModel.LineStrokeDashArray = doubleCollection;
            }
        }

        /// <summary>
        /// Undo and Redo only reapply a stored code, so both directions can be run any number of
        /// times with the same result.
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
            SetLineBorderType(this.LineModel, this.OldBorderType);
        }

        public override void Redo()
        {
            SetLineBorderType(this.LineModel, this.NewBorderType);
        }
        /// <summary>
        /// 销毁此操作
        /// </summary>
        public override void Destroy()
        {
            this.LineModel = null;
        }
    }
}
