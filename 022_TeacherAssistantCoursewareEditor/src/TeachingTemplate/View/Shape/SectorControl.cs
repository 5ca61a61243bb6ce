/*
 * Draws a pie slice as a WPF path: a line from the centre out to the rim, then an arc to a point
 * set by an angle, closed back to the centre. The path pieces come from the XAML and are cached in
 * fields by the constructor. Each geometry dependency property has a change callback that writes
 * into those pieces. Except for the fill, each callback then calls SetSectorShape to recompute the
 * end points from StartPoint, Radius and Angle. Callbacks run only when a value actually changes,
 * so setting a property to its current value leaves the shape as it is.
 */
using System;
using System.Windows;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View.Shape
{
    /// <summary>
    /// SectorControl.xaml 的交互逻辑
    /// </summary>
    public partial class SectorControl
    {
        #region - Fields ------------------
        /// <summary>
        /// StartPoint is the slice's centre, where the figure starts and closes back to.
        /// </summary>
        public static readonly DependencyProperty StartPointProperty;
        public static readonly DependencyProperty AngleProperty;
        public static readonly DependencyProperty RadiusProperty;
        public static readonly DependencyProperty SweepDirectionProperty;
        public static readonly DependencyProperty SectorFillProperty;

        protected System.Windows.Media.PathGeometry _pathGeo;
        protected System.Windows.Media.PathFigure _pathFig;
        protected System.Windows.Media.LineSegment _firstLine;
        protected System.Windows.Media.ArcSegment _arcSeg;

        #endregion


        #region - Construction ------------------
        /// <summary>
        /// No defaults are given, so until set, StartPoint is (0,0), Angle and Radius are 0,
        /// SweepDirection is Counterclockwise and SectorFill is null.
        /// </summary>
        static SectorControl()
        {
            //存储Point的依赖属性的创建，以及创建过程中元数据的传入（Point是引用类型还是值类型）
            StartPointProperty = DependencyProperty.Register("StartPoint", typeof(Point), typeof(SectorControl),
                new PropertyMetadata(new PropertyChangedCallback(StartPointChangedCallback)));
            AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(SectorControl),
                new PropertyMetadata(new PropertyChangedCallback(AngleChangedCallback)));
            RadiusProperty = DependencyProperty.Register("Radius", typeof(double), typeof(SectorControl),
                new PropertyMetadata(new PropertyChangedCallback(RadiusChangedCallback)));
            SweepDirectionProperty = DependencyProperty.Register("SweepDirection", typeof(System.Windows.Media.SweepDirection),
                typeof(SectorControl), new PropertyMetadata(new PropertyChangedCallback(SweepDirectionChangedCallback)));
            SectorFillProperty = DependencyProperty.Register("SectorFill", typeof(System.Windows.Media.Brush), typeof(SectorControl),
                new PropertyMetadata(new PropertyChangedCallback(SectorFillChangedCallback)));
        }

        /// <summary>
        /// 默认构造器（逆时针弧线）
        /// </summary>
        public SectorControl()
        {
            InitializeComponent();
            // Every property callback writes through these cached parts of the XAML path, so they
            // must be filled before any callback runs.
            this._pathGeo = this.PathGeo;
            this._pathFig = this.PathFig;
            this._firstLine = this.FirstLine;
            this._arcSeg = this.ArcSeg;

            // Writes the arc's direction directly; the SweepDirection property keeps its default
            // and its callback does not run, though both read Counterclockwise here.
            this._arcSeg.SweepDirection = System.Windows.Media.SweepDirection.Counterclockwise;
        }

        #endregion

        #region - Properties ------------------
        public Point StartPoint
        {
            set
            {
                SetValue(StartPointProperty, value);
            }
            get { return (Point)GetValue(StartPointProperty); }
        }
        /// <summary>
        /// 旋转角度
        /// </summary>
        public double Angle
        {
            set
            {
                SetValue(AngleProperty, value);
            }
            get { return (double)GetValue(AngleProperty); }
        }
        /// <summary>
        /// 半径长度
        /// </summary>
        public double Radius
        {
            set { SetValue(RadiusProperty, value); }
            get { return (double)GetValue(RadiusProperty); }
        }
        /// <summary>
        /// 弧形旋转方向
        /// </summary>
        public System.Windows.Media.SweepDirection SweepDirection
        {
            set { SetValue(SweepDirectionProperty, value); }
            get { return (System.Windows.Media.SweepDirection)GetValue(SweepDirectionProperty); }
        }

        public System.Windows.Media.Brush SectorFill
        {
            set { SetValue(SectorFillProperty, value); }
            get { return (System.Windows.Media.Brush)GetValue(SectorFillProperty); }
        }

        public int Index { get; set; }
        #endregion

        #region - Methods ------------------

        //在扇形绘制三个主点属性的初始化
        private void InitPathGeo()
        {
            this._pathFig.IsClosed = true;
            //起始点
            this._pathFig.StartPoint = new Point(.5, .5);
            //第一条线段的结束段
            this._firstLine.Point = new Point(0, .5);
            //圆弧段的结束点
            this._arcSeg.Point = new Point(1, .5);
            //圆弧段的半径
            this._arcSeg.Size = new Size(.5, .5);
            //圆弧段是否是大弧
            this._arcSeg.IsLargeArc = false;
            //圆弧段的方向
            this._arcSeg.SweepDirection = System.Windows.Media.SweepDirection.Clockwise;

            //添加线段到路径图形的段集合中
            this._pathFig.Segments.Add(this._firstLine);
            // The line is added before the arc so the arc starts where the line ends, on the rim.
            this._pathFig.Segments.Add(this._arcSeg);
            //添加图形到形体对象中
            this._pathGeo.Figures.Add(this._pathFig);

            //半径初始化
            Radius = .5;
            // When Radius differs from its current value, RadiusChangedCallback sets the arc Size
            // again and reruns SetSectorShape.
            Angle = 0;
        }

        //构造路径的改变方法StartPoint改变构成
        private static void StartPointChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var sector = o as SectorControl;
            // The figure start moves with the centre; SetSectorShape then moves both rim points by
            // the same offset.
            sector._pathFig.StartPoint = (Point)e.NewValue;
            sector.SetSectorShape();
        }
        //采用角度方式，只改变圆弧段的结束点
        private static void AngleChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var sector = o as SectorControl;
            if (e.NewValue != null)
            {
                sector.SetSectorShape();
            }
        }
        //半径改变方法扇形的弧线半径改变
        private static void RadiusChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var sector = o as SectorControl;
            if (e.NewValue != null)
            {
                // The arc Size is written only here, so it tracks Radius: a radius of 2 gives an
                // arc size of 2 by 2, a circle of radius 2.
                sector._arcSeg.Size = new Size((double)e.NewValue, (double)e.NewValue);
                sector.SetSectorShape();
            }
        }

        //弧线方向全局属性的
        private static void SweepDirectionChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var sector = o as SectorControl;
            if (e.NewValue != null)
            {
                // Clockwise draws the 360 - Angle part instead of the slice; SetSectorShape reruns
                // so IsLargeArc flips to match.
                sector._arcSeg.SweepDirection = (System.Windows.Media.SweepDirection)e.NewValue;
                sector.SetSectorShape();
            }
        }

        private static void SectorFillChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var sector = o as SectorControl;
            if (e.NewValue != null)
            {
                // A null brush is not applied, so the previous fill stays.
                sector.PathSector.Fill = (System.Windows.Media.Brush)e.NewValue;
            }
        }

        //通过角度与半径计算新的线段的终结点,构成新的弧线的形状来改变新的扇形的形状
        private void SetSectorShape()
        {
            // Example: centre (0.5, 0.5), Radius 0.5, Angle 90 gives x = 0.5·cos 90° + 0.5 = 0.5
            // and y = 0.5 − 0.5·sin 90° = 0, the top of the circle. y is subtracted because WPF's
            // y axis points down, so positive angles turn counterclockwise on screen.
            double h = StartPoint.Y;//高度
            double x = Radius * Math.Cos(Angle * Math.PI / 180) + StartPoint.X;
            double y = h - (Radius * Math.Sin(Angle * Math.PI / 180));

            // At Angle 0 or 360 this point equals the first line's end on the rim, so the arc has
            // zero length.
            this._arcSeg.Point = new Point(x, y);
            // The slice spans Angle counterclockwise, or 360 - Angle when the arc runs clockwise.
            this._arcSeg.IsLargeArc = this._arcSeg.SweepDirection == System.Windows.Media.SweepDirection.Counterclockwise ? Angle > 180 : Angle < 180;
            // The line always ends at the 0° point, straight right of the centre, which is where
            // the arc begins.
            this._firstLine.Point = new Point(StartPoint.X + Radius, StartPoint.Y);
        }
        #endregion
    }
}
