using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.Model.Line
{
    /// <summary>
    /// 线条的图形（线身和两端箭头）、颜色、线宽和透明度
    /// </summary>
    public partial class LineDataModel
    {
        private Geometry _lineGraph;
        private Geometry _lineGraphArrow1;
        private Geometry _lineGraphArrow2;
        private Brush _lineStroke = Brushes.Black;
        private double _lineStrokeThickness = 2;
        private double _lineOpacity = 1;

        public Geometry LineGraph
        {
            get { return _lineGraph; }
            set { _lineGraph = value; Notify("LineGraph"); }
        }

        /// <summary>终点箭头</summary>
        public Geometry LineGraph_Arrow_1
        {
            get { return _lineGraphArrow1; }
            set { _lineGraphArrow1 = value; Notify("LineGraph_Arrow_1"); }
        }

        /// <summary>起点箭头（双箭头）</summary>
        public Geometry LineGraph_Arrow_2
        {
            get { return _lineGraphArrow2; }
            set { _lineGraphArrow2 = value; Notify("LineGraph_Arrow_2"); }
        }

        public Brush LineStroke
        {
            get { return _lineStroke; }
            set { _lineStroke = value; Notify("LineStroke"); }
        }

        public double LineStrokeThickness
        {
            get { return _lineStrokeThickness; }
            set { _lineStrokeThickness = value; Notify("LineStrokeThickness"); }
        }

        public double LineOpacity
        {
            get { return _lineOpacity; }
            set { _lineOpacity = value; Notify("LineOpacity"); }
        }
    }
}
