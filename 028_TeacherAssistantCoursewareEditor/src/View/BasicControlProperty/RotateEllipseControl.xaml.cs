/*
 * A round knob control: the outer ellipse fills the control, and a small inner ellipse at its top
 * edge is dragged to rotate it. The angle is kept in the Angle property, whose change callback
 * turns rotateTransform. Loaded lays out the ellipses and sets the rotation center that the move
 * handler measures around. A press records the starting angle, each move adds the swept angle, and
 * the release reports the old and new angle through OperateCompletedMethod when they differ.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    public partial class RotateEllipseControl : System.Windows.Controls.UserControl
    {
        //元素的旋转角度
        // The knob is turned to every new Angle, so a drag measures from the angle it shows.
        public static readonly DependencyProperty AngleDependencyProperty =
           DependencyProperty.Register("Angle", typeof(double), typeof(RotateEllipseControl), new PropertyMetadata(0.0d, (d, e) => ((RotateEllipseControl)d).rotateTransform.Angle = (double)e.NewValue));

        public double Angle {
            get { return (double)GetValue(AngleDependencyProperty); }
            set { SetValue(AngleDependencyProperty, value); }
        }

        //元素旋转时的中心点横坐标
        public static readonly DependencyProperty CenterDependencyProperty =
           DependencyProperty.Register("CenterPointX", typeof(double), typeof(RotateEllipseControl));

        public double CenterPointX
        {
            get { return (double)GetValue(CenterDependencyProperty); }
            set { SetValue(CenterDependencyProperty, value); }
        }

        public RotateEllipseControl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(RotateEllipseControl_Loaded);
        }

        void RotateEllipseControl_Loaded(object sender, RoutedEventArgs e)
        {
            //算出外圆Ellipse的位置、还有里面的Ellipse的位置、并计算出它外圆的中间的坐标
            outEllipse.Width = this.Width;
            outEllipse.Height = this.Height;
            // Centers the inner ellipse horizontally; e.g. a 100-wide outer and 10-wide inner
            // ellipse give x = 45.
            double x = outEllipse.Width / 2 - inEllipse.Width / 2;
            // A top offset of one stroke thickness places the knob just inside the outer ring.
            double y = outEllipse.StrokeThickness;
            Canvas.SetLeft(inEllipse, x);
            Canvas.SetTop(inEllipse, y);
            // This is the center of the outer ellipse in canvas coordinates, and every drag angle
            // is measured around it.
            centerPoint = new Point(outEllipse.Width / 2, outEllipse.Height / 2);
            CenterPointX = centerPoint.X;
        }

        //点击旋转按钮时，记下此时的值
        public delegate void OperateCompletedDelegate(double oldValue, double newValue);
        /// <summary>
        /// Called on release with the angle at the press and the final angle, only when the drag
        /// changed Angle.
        /// </summary>
        public OperateCompletedDelegate OperateCompletedMethod;
        private double ValueInStartOperate;
        /// <summary>
        /// True from a press on the knob until its release; moves outside a drag are ignored.
        /// </summary>
        private bool IsMove = false;
        /// <summary>
        /// Canvas point of the press; it is not updated during the drag.
        /// </summary>
        private Point ps;
        private Point pm;
        /// <summary>
        /// Running angle in degrees, seeded from Angle on each press.
        /// </summary>
        double rotate;
        /// <summary>
        /// 元素旋转的中心点
        /// </summary>
        private Point centerPoint;
        /// <summary>
        /// 鼠标左键按下触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void inEllipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ValueInStartOperate = Angle;
            rotate = Angle;
            ps = e.GetPosition(canvas);
            IsMove = true;
            // Capture keeps move and release events coming to the knob after the pointer leaves
            // it.
            inEllipse.CaptureMouse();
        }
        /// <summary>
        /// 鼠标左键松开后触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void inEllipse_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The flag is copied before it is cleared so the reporting below still knows whether a
            // drag was in progress.
            bool isMove = IsMove;
            IsMove = false;
            inEllipse.ReleaseMouseCapture();
            if (isMove) {
                if (ValueInStartOperate != Angle) { 
                    if (OperateCompletedMethod != null) { 
                        this.OperateCompletedMethod(ValueInStartOperate, Angle);
                        // Reset only when a callback ran; the next press overwrites it anyway.
                        ValueInStartOperate = 0;
                    }
                }
            }
        
        }
        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void inEllipse_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsMove)
            {
                pm = e.GetPosition(canvas);
                double xm = pm.X;
                double xs = ps.X;
                double ym = pm.Y;
                double ys = ps.Y;
                // Atan2 gives directions from -180 to 180 degrees; because screen y points down, a
                // larger angle means clockwise.
                double sNow = (Math.Atan2((ys - centerPoint.Y), (xs - centerPoint.X))) * 180.0 / Math.PI;
                double mNow = (Math.Atan2((ym - centerPoint.Y), (xm - centerPoint.X))) * 180.0 / Math.PI;
                // Rounded to whole degrees, so a sweep under half a degree becomes zero and is
                // dropped on the next line.
                int thisAngle = Convert.ToInt32(mNow - sNow);
                if (Math.Abs(thisAngle) == 0) return;
                //compute the rotate angle
                double degree = (thisAngle % 360);
                // Negative sweeps wrap into 0 to 359, e.g. -30 becomes 330.
                if (degree < 0)
                    degree = degree + 360;
                // Adds the sweep to the running angle modulo 360, e.g. a rotate of 350 plus a
                // sweep of 90 gives 80.
                rotate = (degree + rotate % 360) % 360;
                rotateTransform.Angle = rotate;
                // Setting Angle also runs its change callback, which sets the same transform
                // angle.
                Angle = rotate;
            }
        }
    }
}
