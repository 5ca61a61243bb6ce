using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.Model.Line
{
    /// <summary>
    /// 线条数据：两个端点和线型
    /// </summary>
    public partial class LineDataModel : ModelObject
    {
        private double _point1X;
        private double _point1Y;
        private double _point2X;
        private double _point2Y;
        private DoubleCollection _lineStrokeDashArray = new DoubleCollection();
        private PenLineCap _lineStrokeDashCap = PenLineCap.Flat;

        public double Point1_X
        {
            get { return _point1X; }
            set { _point1X = value; Notify("Point1_X"); }
        }

        public double Point1_Y
        {
            get { return _point1Y; }
            set { _point1Y = value; Notify("Point1_Y"); }
        }

        public double Point2_X
        {
            get { return _point2X; }
            set { _point2X = value; Notify("Point2_X"); }
        }

        public double Point2_Y
        {
            get { return _point2Y; }
            set { _point2Y = value; Notify("Point2_Y"); }
        }

        public DoubleCollection LineStrokeDashArray
        {
            get { return _lineStrokeDashArray; }
            set { _lineStrokeDashArray = value; Notify("LineStrokeDashArray"); }
        }

        public PenLineCap LineStrokeDashCap
        {
            get { return _lineStrokeDashCap; }
            set { _lineStrokeDashCap = value; Notify("LineStrokeDashCap"); }
        }
    }

    /// <summary>
    /// 拖动线条端点前后的状态：端点坐标和元素的位置、大小
    /// </summary>
    public class LineStatus
    {
        public double Point1_X { get; set; }
        public double Point1_Y { get; set; }
        public double Point2_X { get; set; }
        public double Point2_Y { get; set; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }
}
