using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.Model
{
    /// <summary>
    /// 元素排列：画布上的位置、大小、旋转角度、层次和大小限制
    /// </summary>
    public class ArrangementModel : ObservableObject
    {
        private double _locationX;
        private double _locationY;
        private double _width;
        private double _height;
        private double _rotateAngle;
        private int _zIndex;
        private double _itemMinWidth;
        private double _itemMinHeight;
        private double _itemMaxWidth = double.PositiveInfinity;
        private double _itemMaxHeight = double.PositiveInfinity;

        public double LocationX
        {
            get { return _locationX; }
            set { _locationX = value; Notify("LocationX"); }
        }

        public double LocationY
        {
            get { return _locationY; }
            set { _locationY = value; Notify("LocationY"); }
        }

        public double Width
        {
            get { return _width; }
            set { _width = value; Notify("Width"); }
        }

        public double Height
        {
            get { return _height; }
            set { _height = value; Notify("Height"); }
        }

        public double RotateAngle
        {
            get { return _rotateAngle; }
            set { _rotateAngle = value; Notify("RotateAngle"); }
        }

        public int ZIndex
        {
            get { return _zIndex; }
            set { _zIndex = value; Notify("ZIndex"); }
        }

        public double ItemMinWidth
        {
            get { return _itemMinWidth; }
            set { _itemMinWidth = value; Notify("ItemMinWidth"); }
        }

        public double ItemMinHeight
        {
            get { return _itemMinHeight; }
            set { _itemMinHeight = value; Notify("ItemMinHeight"); }
        }

        public double ItemMaxWidth
        {
            get { return _itemMaxWidth; }
            set { _itemMaxWidth = value; Notify("ItemMaxWidth"); }
        }

        public double ItemMaxHeight
        {
            get { return _itemMaxHeight; }
            set { _itemMaxHeight = value; Notify("ItemMaxHeight"); }
        }
    }
}
