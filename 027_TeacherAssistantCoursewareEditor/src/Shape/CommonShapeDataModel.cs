using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.Model.Shape
{
    /// <summary>
    /// 形状数据：边框、填充和边框线型
    /// </summary>
    public partial class CommonShapeDataModel : ModelObject
    {
        private Brush _shapeStroke;
        private Brush _shapeFill;
        private DoubleCollection _shapeStrokeDashArray = new DoubleCollection();
        private PenLineCap _shapeStrokeDashCap = PenLineCap.Flat;

        public Brush ShapeStroke
        {
            get { return _shapeStroke; }
            set { _shapeStroke = value; Notify("ShapeStroke"); }
        }

        public Brush ShapeFill
        {
            get { return _shapeFill; }
            set { _shapeFill = value; Notify("ShapeFill"); }
        }

        public DoubleCollection ShapeStrokeDashArray
        {
            get { return _shapeStrokeDashArray; }
            set { _shapeStrokeDashArray = value; Notify("ShapeStrokeDashArray"); }
        }

        public PenLineCap ShapeStrokeDashCap
        {
            get { return _shapeStrokeDashCap; }
            set { _shapeStrokeDashCap = value; Notify("ShapeStrokeDashCap"); }
        }
    }
}
