using System.Windows;
using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.Model.Shape
{
    /// <summary>
    /// 形状的轮廓、线宽、透明度，以及形状内文字的字体和排版尺寸
    /// </summary>
    public partial class CommonShapeDataModel
    {
        private Geometry _shapeGraph;
        private double _shapeOpacity = 1;
        private double _shapeStrokeThickness = 1;
        private FontModel _shapeFont = new FontModel();
        private Thickness _textMargn;
        private double _textMaxWidth;
        private double _textMaxHeight;
        private double _textWidth;
        private double _writingWidth;

        public Geometry ShapeGraph
        {
            get { return _shapeGraph; }
            set { _shapeGraph = value; Notify("ShapeGraph"); }
        }

        public double ShapeOpacity
        {
            get { return _shapeOpacity; }
            set { _shapeOpacity = value; Notify("ShapeOpacity"); }
        }

        public double ShapeStrokeThickness
        {
            get { return _shapeStrokeThickness; }
            set { _shapeStrokeThickness = value; Notify("ShapeStrokeThickness"); }
        }

        public FontModel ShapeFont
        {
            get { return _shapeFont; }
            set { _shapeFont = value; Notify("ShapeFont"); }
        }

        /// <summary>文字区域到形状四边的距离</summary>
        public Thickness TextMargn
        {
            get { return _textMargn; }
            set { _textMargn = value; Notify("TextMargn"); }
        }

        public double TextMaxWidth
        {
            get { return _textMaxWidth; }
            set { _textMaxWidth = value; Notify("TextMaxWidth"); }
        }

        public double TextMaxHeight
        {
            get { return _textMaxHeight; }
            set { _textMaxHeight = value; Notify("TextMaxHeight"); }
        }

        /// <summary>文字框宽度：书写宽度，但不超过 TextMaxWidth</summary>
        public double TextWidth
        {
            get { return _textWidth; }
            set { _textWidth = value; Notify("TextWidth"); }
        }

        /// <summary>按当前文字量出的书写宽度</summary>
        public double WritingWidth
        {
            get { return _writingWidth; }
            set { _writingWidth = value; Notify("WritingWidth"); }
        }
    }
}
