using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BlackBoard.CustomShape
{
    /// <summary>
    /// 80×80的红色批改符号，可绕中心旋转（Angle）以在旋转后的画板上保持正向。
    /// </summary>
    public abstract class ShapeMark : Grid
    {
        private readonly RotateTransform rotate = new RotateTransform();

        protected ShapeMark(string pathData)
        {
            Width = 80;
            Height = 80;
            Background = Brushes.Transparent;
            RenderTransformOrigin = new Point(0.5, 0.5);
            RenderTransform = rotate;
            Children.Add(new Path
            {
                Data = Geometry.Parse(pathData),
                Stroke = new SolidColorBrush(Color.FromArgb(255, 236, 63, 65)),
                StrokeThickness = 6,
                StrokeStartLineCap = PenLineCap.Round,
                StrokeEndLineCap = PenLineCap.Round,
                StrokeLineJoin = PenLineJoin.Round
            });
        }

        public double Angle
        {
            get { return rotate.Angle; }
            set { rotate.Angle = value; }
        }
    }

    /// <summary>
    /// 对
    /// </summary>
    public class ShapeCorrect : ShapeMark
    {
        public ShapeCorrect() : base("M 10,42 L 32,64 L 70,14") { }
    }

    /// <summary>
    /// 半对：对号的长边上加一道斜线
    /// </summary>
    public class ShapeHalfCorrect : ShapeMark
    {
        public ShapeHalfCorrect() : base("M 10,42 L 32,64 L 70,14 M 38,26 L 62,50") { }
    }

    /// <summary>
    /// 错
    /// </summary>
    public class ShapeErro : ShapeMark
    {
        public ShapeErro() : base("M 16,16 L 64,64 M 64,16 L 16,64") { }
    }
}
