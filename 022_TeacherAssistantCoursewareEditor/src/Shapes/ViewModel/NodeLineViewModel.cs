/*
 * Builds the WPF geometries for a two-point line shape from the endpoint coordinates held in
 * LineModel. GetShapeType maps a shape name to one of the private draw routines, stores it in
 * DrawLineType and runs it once; callers change the endpoints and invoke DrawLineType again to
 * redraw. Every routine shifts each endpoint by half of ThumbWidth and writes the stroke to
 * LineModel.LineGraph. The arrow routines also write filled triangles to LineGraph_Arrow_1 and
 * LineGraph_Arrow_2, and they end the stroke 20 units short so that it stops inside the triangle.
 * SetPosition places the hosting DesignerItem on its canvas and refreshes the group it belongs to.
 */
using System;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.Model;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Model.Line;
using TeacherAssistant.CoursewareEditor.Core;



namespace TeacherAssistant.CoursewareEditor.BasicElements.Shapes.ViewModel
{
    public class NodeLineViewModel
    {
        /// <summary>
        /// Parameterless callback that rebuilds the geometry from the current LineModel points.
        /// </summary>
        public delegate void DrawShape();

        public NodeLineViewModel()
        { }

        public NodeLineViewModel(string shapeName)
        {
            LineName = shapeName;
            GetShapeType(shapeName);
        }

        public DesignerItem Item { get; set; }

        /// <summary>
        /// Holds the endpoints as input and the built geometries as output, and it is shared by
        /// every draw routine; replacing it through the setter does not redraw anything.
        /// </summary>
        private LineDataModel lineModel = new LineDataModel();
        public LineDataModel LineModel
        {
            get { return lineModel; }
            set { lineModel = value; }
        }

        public String LineName;
        public double Left;
        public double Top;
        public PageManager.Courseware Course;

        /// <summary>
        /// Stays null after the parameterless constructor, so invoking it before GetShapeType has
        /// run throws NullReferenceException; after GetShapeType it is never null.
        /// </summary>
        public DrawShape DrawLineType = null;

        /// <summary>
        /// Selects the routine for one of the six line names and draws immediately, so LineGraph is
        /// filled as soon as the name is known.
        /// </summary>
        public void GetShapeType(string shapeName)
        {
            switch (shapeName)
            {
                case "直线":
                    DrawLineType = DrawLine;
                    break;
                case "单箭头":
                    DrawLineType = DrawArrowLine;
                    // The single and double arrow start out horizontal: Point2_Y is set to 0
                    // before the first draw.
                    LineModel.Point2_Y = 0;
                    break;
                case "双箭头":
                    DrawLineType = DrawDoubleArrowLine;
                    LineModel.Point2_Y = 0;
                    break;
                case "贝塞尔单箭头":
                    DrawLineType = DrawArrowbezier;
                    break;
                case "贝塞尔双箭头":
                    DrawLineType = DrawDoubleArrowbezier;
                    break;
                case "弧线":
                    DrawLineType = DrawArc;
                    break;

                // Unknown names get an empty routine, so later calls to DrawLineType do nothing
                // and no geometry is produced.
                default:
                    DrawLineType = DoNothing;
                    break;
            }
            DrawLineType();
        }

        /// <summary>
        /// Half of this (5 by default) is added to both coordinates of each endpoint, so all
        /// geometry is offset from the raw model points.
        /// </summary>
        public double ThumbWidth = 10;

        #region Draw Shapes

        private void DoNothing()
        {

        }

        /// <summary>
        /// 绘制bezier单箭头曲线
        /// </summary>
        private void DrawArrowbezier()
        {
            // The endpoints are shifted by half of ThumbWidth, but the control points below use
            // the raw, unshifted coordinates.
            Point point1 = new Point(LineModel.Point1_X + ThumbWidth / 2, LineModel.Point1_Y + ThumbWidth / 2);
            Point point2 = new Point(LineModel.Point2_X + ThumbWidth / 2, LineModel.Point2_Y + ThumbWidth / 2);
            // The control points are the two other corners of the endpoints' bounding box. For
            // endpoints (0,0) and (100,100) the curve runs from (5,5) to (105,105) with controls
            // (100,0) and (0,100), so it leaves sideways and bends around to arrive.
            Point control1 = new Point(LineModel.Point2_X, LineModel.Point1_Y);
            Point control2 = new Point(LineModel.Point1_X, LineModel.Point2_Y);
            // The arrowhead is aimed along the control2 to point2 direction, which is roughly the
            // curve's end tangent, and the curve's end is pulled 20 units back along that same
            // direction.
            Point arrowPoint = GetDeletedArrowPoint(control2, point2);
            PathFigure pathFigure = new PathFigure()
            {
                StartPoint = point1
            };
            // The final true makes the segment stroked.
            pathFigure.Segments.Add(new BezierSegment(control1, control2, arrowPoint, true));
            PathGeometry pathGeometry = new PathGeometry() { Figures = { pathFigure } };
            LineModel.LineGraph = pathGeometry;
            // The arrowhead goes in its own frozen StreamGeometry so that it can be filled
            // separately from the open stroke.
            StreamGeometry shapeGeometry = new StreamGeometry();
            shapeGeometry.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext itemStreamContext = shapeGeometry.Open())
            {
                InternalDrawArrowGeometry(itemStreamContext, control2, point2);
            }
            shapeGeometry.Freeze();
            LineModel.LineGraph_Arrow_1 = shapeGeometry;
        }

        /// <summary>
        /// 绘制bezier双箭头曲线
        /// </summary>
        private void DrawDoubleArrowbezier()
        {
            Point point1 = new Point(LineModel.Point1_X + ThumbWidth / 2, LineModel.Point1_Y + ThumbWidth / 2);
            Point point2 = new Point(LineModel.Point2_X + ThumbWidth / 2, LineModel.Point2_Y + ThumbWidth / 2);
            Point control1 = new Point(LineModel.Point2_X, LineModel.Point1_Y);
            Point control2 = new Point(LineModel.Point1_X, LineModel.Point2_Y);
            // Each end is pulled back toward its own control point, so both arrowheads follow the
            // curve's tangent at that end.
            Point arrowPoint1 = GetDeletedArrowPoint(control1, point1);
            Point arrowPoint2 = GetDeletedArrowPoint(control2, point2);
            PathFigure pathFigure = new PathFigure()
            {
                StartPoint = arrowPoint1
            };
            pathFigure.Segments.Add(new BezierSegment(control1, control2, arrowPoint2, true));
            PathGeometry pathGeometry = new PathGeometry() { Figures = { pathFigure } };
            LineModel.LineGraph = pathGeometry;
            StreamGeometry shapeGeometry1 = new StreamGeometry();
            shapeGeometry1.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext itemStreamContext = shapeGeometry1.Open())
            {
                InternalDrawArrowGeometry(itemStreamContext, control2, point2);
            }
            shapeGeometry1.Freeze();
            LineModel.LineGraph_Arrow_1 = shapeGeometry1;
            StreamGeometry shapeGeometry2 = new StreamGeometry();
            shapeGeometry2.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext itemStreamContext = shapeGeometry2.Open())
            {
                InternalDrawArrowGeometry(itemStreamContext, control1, point1);
            }
            shapeGeometry2.Freeze();
            LineModel.LineGraph_Arrow_2 = shapeGeometry2;
        }

        /// <summary>
        /// 绘制弧线
        /// </summary>
        private void DrawArc()
        {
            // Start and end points get the same half-thumb offset as the other routines.
            Point point1 = new Point(LineModel.Point1_X + ThumbWidth / 2, LineModel.Point1_Y + ThumbWidth / 2);
            Point point2 = new Point(LineModel.Point2_X + ThumbWidth / 2, LineModel.Point2_Y + ThumbWidth / 2);
            Size size = new Size();
            PathFigure pathFigure = new PathFigure()
            {
                StartPoint = new Point(LineModel.Point1_X + ThumbWidth / 2, LineModel.Point1_Y + ThumbWidth / 2)
            };
            // Radius is d² / (2·|dx|), the radius of a circle through both points whose centre is
            // level with one of them. For points (5,5) and (105,105): d² = 20000, |dx| = 100,
            // radius 100. Since |dx| ≤ d, the radius is never below half the chord, so the arc can
            // span both points at this size.
            // When both points share an X coordinate, the radius is half the chord instead.
            double chordSquared = (point1.Y - point2.Y) * (point1.Y - point2.Y) + (point1.X - point2.X) * (point1.X - point2.X);
            size.Height = point1.X != point2.X ? chordSquared / Math.Abs(point1.X - point2.X) / 2 : Math.Sqrt(chordSquared) / 2;
            size.Width = size.Height;
            // The arc uses rotation 0, the small arc and a clockwise sweep, so it always bulges to
            // the same side of the chord, going from point1 to point2.
            pathFigure.Segments.Add(new ArcSegment(point2, size, 0, false, SweepDirection.Clockwise, true));
            PathGeometry pathGeometry = new PathGeometry() { Figures = { pathFigure } };
            LineModel.LineGraph = pathGeometry;
        }

        /// <summary>
        /// 绘制线条
        /// </summary>
        private void DrawLine()
        {
            // Only LineGraph is written, so arrow geometries left over from an earlier draw remain
            // in the model.
            PathFigure pathFigure = new PathFigure()
            {
                StartPoint = new Point(LineModel.Point1_X + ThumbWidth / 2, LineModel.Point1_Y + ThumbWidth / 2)
            };
            pathFigure.Segments.Add(new LineSegment(new Point(LineModel.Point2_X + ThumbWidth / 2, LineModel.Point2_Y + ThumbWidth / 2), true));
            PathGeometry pathGeometry = new PathGeometry() { Figures = { pathFigure } };
            LineModel.LineGraph = pathGeometry;
        }

        /// <summary>
        /// 绘制带尖的直线
        /// </summary>
        private void DrawArrowLine()
        {
            Point point1 = new Point(LineModel.Point1_X + ThumbWidth / 2, LineModel.Point1_Y + ThumbWidth / 2);
            Point point2 = new Point(LineModel.Point2_X + ThumbWidth / 2, LineModel.Point2_Y + ThumbWidth / 2);
            // The stroke ends 20 units before point2, so it stops inside the 25-unit-long
            // arrowhead. For (5,5) to (105,5) the stroke ends at (85,5).
            Point arrowPoint = GetDeletedArrowPoint(point1, point2);
            PathFigure pathFigure = new PathFigure()
            {
                StartPoint = point1
            };
            pathFigure.Segments.Add(new LineSegment(arrowPoint, true));
            PathGeometry pathGeometry = new PathGeometry() { Figures = { pathFigure } };
            LineModel.LineGraph = pathGeometry;

            StreamGeometry shapeGeometry = new StreamGeometry();
            pathGeometry.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext itemStreamContext = shapeGeometry.Open())
            {
                InternalDrawArrowGeometry(itemStreamContext, point1, point2);
            }
            shapeGeometry.Freeze();
            LineModel.LineGraph_Arrow_1 = shapeGeometry;
        }

        /// <summary>
        /// 绘制带双尖的直线
        /// </summary>
        private void DrawDoubleArrowLine()
        {
            Point point1 = new Point(LineModel.Point1_X + ThumbWidth / 2, LineModel.Point1_Y + ThumbWidth / 2);
            Point point2 = new Point(LineModel.Point2_X + ThumbWidth / 2, LineModel.Point2_Y + ThumbWidth / 2);
            Point arrowPoint1 = GetDeletedArrowPoint(point1, point2);
            // For the double arrow each end is trimmed toward the other end, and the stroke then
            // runs between the two trimmed points.
            Point arrowPoint2 = GetDeletedArrowPoint(point2, point1);
            PathFigure pathFigure = new PathFigure()
            {
                StartPoint = arrowPoint2
            };
            pathFigure.Segments.Add(new LineSegment(arrowPoint1, true));
            PathGeometry pathGeometry = new PathGeometry() { Figures = { pathFigure } };
            LineModel.LineGraph = pathGeometry;
            StreamGeometry shapeGeometry1 = new StreamGeometry();
            shapeGeometry1.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext itemStreamContext = shapeGeometry1.Open())
            {
                InternalDrawArrowGeometry(itemStreamContext, point1, point2);
            }
            shapeGeometry1.Freeze();
            LineModel.LineGraph_Arrow_1 = shapeGeometry1;
            StreamGeometry shapeGeometry2 = new StreamGeometry();
            shapeGeometry2.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext itemStreamContext = shapeGeometry2.Open())
            {
                InternalDrawArrowGeometry(itemStreamContext, point2, point1);
            }
            shapeGeometry2.Freeze();
            LineModel.LineGraph_Arrow_2 = shapeGeometry2;
        }

        /// <summary>
        /// 用于绘制尖端的三角形
        /// </summary>
        /// <param name="context">绘图上下文</param>
        /// <param name="point1">起始点</param>
        /// <param name="point2">结束点</param>
        private void InternalDrawArrowGeometry(StreamGeometryContext context, Point point1, Point point2)
        {
            // The arrowhead is a triangle whose tip is at point2, with its base 25 units back
            // toward point1 and extending 10 units to each side of the line.
            double length = 25;
            double width = 10;
            Point pAfter, pBefore;
            // This is the angle of the direction from point2 back to point1; its sine and cosine
            // give the along-line and perpendicular offsets.
            double pCount = Math.Atan2(point1.Y - point2.Y, point1.X - point2.X);
            double pCount1 = Math.Sin(pCount);
            double pCount2 = Math.Cos(pCount);
            // For point1 (0,0) and point2 (100,0) the angle is π, which gives pAfter (75,-10) and
            // pBefore (75,10), so the tip points in the +X direction.
            pAfter = new Point(point2.X + (length * pCount2 - width * pCount1), point2.Y + (length * pCount1 + width * pCount2));
            pBefore = new Point(point2.X + (length * pCount2 + width * pCount1), point2.Y - (width * pCount2 - length * pCount1));
            // The figure is filled but left open; the last LineTo returns to the tip, so it still
            // closes visually.
            context.BeginFigure(point2, true, false);
            context.LineTo(pAfter, true, true);
            context.LineTo(pBefore, true, true);
            context.LineTo(point2, true, true);
        }

        /// <summary>
        /// 使线文和箭头文恰好接触在一起
        /// </summary>
        private Point GetDeletedArrowPoint(Point point1, Point point2)
        {
            // Moves point2 a fixed 20 units along the segment toward point1 and returns the
            // result; Point is a struct, so the caller's value is not changed.
            double arrowALength = Math.Sqrt((point1.X - point2.X) * (point1.X - point2.X) + (point1.Y - point2.Y) * (point1.Y - point2.Y));
            // When the two points coincide the direction is undefined, so point2 is returned
            // unmoved instead of dividing by zero.
            if (arrowALength != 0)
            {
                point2.X -= (point2.X - point1.X) / arrowALength * 20;
                point2.Y -= (point2.Y - point1.Y) / arrowALength * 20;
            }
            return point2;
        }

        #endregion

        #region Set Position

        /// <summary>
        /// The parameters hide the public Left and Top fields, so only the item's canvas position
        /// changes and those fields keep their values.
        /// </summary>
        public void SetPosition(double Left, double Top, DesignerItem item)
        {
            Canvas.SetLeft(item, Left);
            Canvas.SetTop(item, Top);


            // Group refresh only runs when the item sits directly in a DesignerCanvas and belongs
            // to a group root; otherwise only the position is set.
            DesignerCanvas designCanvas = item.Parent as DesignerCanvas;
            if (designCanvas != null && item.RootItem != null)
            {
                GroupService.RefreashGroupItem(item.RootItem, designCanvas);
                GroupService.RefreashGroupScaleList(item.RootItem, designCanvas);
            }
        }

        #endregion
    }
}
