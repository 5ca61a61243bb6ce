// Stand-in for Microsoft.Expression.Shapes.Arc (Blend SDK, shipped in Microsoft.Expression.Drawing): a shape
// drawing the part of the ellipse inscribed in its bounds between StartAngle and EndAngle (degrees, 0 at the
// top, clockwise), as a band ArcThickness pixels wide, or as a line when ArcThickness is 0.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Microsoft.Expression.Shapes
{
    public class Arc : Shape
    {
        public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register("StartAngle", typeof(double), typeof(Arc),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty EndAngleProperty = DependencyProperty.Register("EndAngle", typeof(double), typeof(Arc),
            new FrameworkPropertyMetadata(90.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ArcThicknessProperty = DependencyProperty.Register("ArcThickness", typeof(double), typeof(Arc),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public double EndAngle
        {
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        public double ArcThickness
        {
            get { return (double)GetValue(ArcThicknessProperty); }
            set { SetValue(ArcThicknessProperty, value); }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            return new Size(double.IsInfinity(constraint.Width) ? 0 : constraint.Width,
                double.IsInfinity(constraint.Height) ? 0 : constraint.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return finalSize;
        }

        public override Geometry RenderedGeometry
        {
            get { return DefiningGeometry; }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Pen pen = Stroke == null || StrokeThickness <= 0 ? null : new Pen(Stroke, StrokeThickness);
            drawingContext.DrawGeometry(Fill, pen, DefiningGeometry);
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                double half = StrokeThickness / 2;
                double rx = RenderSize.Width / 2 - half, ry = RenderSize.Height / 2 - half;
                if (rx <= 0 || ry <= 0 || StartAngle == EndAngle) return Geometry.Empty;
                var center = new Point(RenderSize.Width / 2, RenderSize.Height / 2);
                double sweep = Math.Max(-359.99, Math.Min(359.99, EndAngle - StartAngle));
                double end = StartAngle + sweep;
                var figure = new PathFigure { StartPoint = OnEllipse(center, rx, ry, StartAngle) };
                figure.Segments.Add(ArcTo(center, rx, ry, end, sweep, true));
                double t = Math.Min(ArcThickness, Math.Min(rx, ry));
                if (t > 0)
                {
                    figure.Segments.Add(new LineSegment(OnEllipse(center, rx - t, ry - t, end), true));
                    figure.Segments.Add(ArcTo(center, rx - t, ry - t, StartAngle, sweep, false));
                    figure.IsClosed = true;
                }
                var geometry = new PathGeometry();
                geometry.Figures.Add(figure);
                return geometry;
            }
        }

        private static Point OnEllipse(Point center, double rx, double ry, double angle)
        {
            double radians = angle * Math.PI / 180;
            return new Point(center.X + rx * Math.Sin(radians), center.Y - ry * Math.Cos(radians));
        }

        private static ArcSegment ArcTo(Point center, double rx, double ry, double angle, double sweep, bool forward)
        {
            bool clockwise = (sweep > 0) == forward;
            return new ArcSegment(OnEllipse(center, rx, ry, angle), new Size(rx, ry), 0, Math.Abs(sweep) > 180,
                clockwise ? SweepDirection.Clockwise : SweepDirection.Counterclockwise, true);
        }
    }
}
