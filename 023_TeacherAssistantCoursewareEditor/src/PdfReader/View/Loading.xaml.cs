/*
 * A loading window with an optional message and a spinner made of fading dots. The constructor
 * only sets the message. The spinner is built only when CreatElement is called: it draws the dots
 * onto the loading canvas and then calls RunLoading to start an endless rotation of SpinnerRotate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace TeacherAssistant.CoursewareEditor.BookReader.PdfReader.View
{
    /// <summary>
    /// Loading.xaml 的交互逻辑
    /// </summary>
    public partial class Loading : Window
    {
        #region 初始化

        /// <summary>
        ///     延迟生成缓存的元素个数
        /// </summary>
        private int _elementCount;

        /// <summary>
        ///     字体半径 和 圆环半径
        /// </summary>
        private int dotRadius, ringRadius;

        /// <summary>
        ///     阴度
        /// </summary>
        private double _opacity;

        /// <summary>
        ///     相邻两点之间的角度（弧度）
        /// </summary>
        private double angleStep;
        private SolidColorBrush color = new SolidColorBrush(Colors.Blue);
        public Loading(string msg = null)
        {
            this.InitializeComponent();
            if (msg != null)
            {
                this.Msg.Text = msg;
            }
        }

        /// <summary>
        ///     生成缓慢的元素
        /// </summary>
        public void CreatElement()
        {
            loading.Visibility = this.Visibility;
            _elementCount = 16;
            dotRadius = 2;
            // The canvas is 30x30. With dotRadius=2, ringRadius=13, so each dot's left/top falls in 0..26 and the
            // 4-pixel dot ends within 30.
            ringRadius = 15 - dotRadius;
            _opacity = 1f / (_elementCount + 1);
            angleStep = 2 * Math.PI / _elementCount;
            for (var i = 1; i <= _elementCount; i++)
            {
                // i runs from 1 to 16, so the angles step by π/8 (22.5°), and dot 16 at 2π lands
                // on the rightmost point, where angle 0 would be.
                var angle = angleStep * i;
                var ell = new Ellipse();
                ell.Width = 2 * dotRadius;
                ell.Height = 2 * dotRadius;
                ell.Fill = color;
                // _opacity is 1/17, so dot i gets (16 - i)/17: dot 1 is about 0.88 opaque and dot
                // 16 is fully transparent, which gives a fading tail.
                ell.Opacity = (_elementCount - i)*_opacity;
                ell.SetValue(Canvas.LeftProperty, ringRadius + ringRadius*Math.Cos(angle));
                // Top subtracts the sine because canvas Y grows downward, so rising angles move
                // counterclockwise on screen and the dots fade counterclockwise from dot 1.
                ell.SetValue(Canvas.TopProperty, ringRadius - ringRadius*Math.Sin(angle));
                loading.Children.Add(ell);
            }
            RunLoading();
        }

        private void RunLoading()
        {
            // One turn from 0 to 360 degrees takes 2 seconds and repeats forever; positive
            // RotateTransform angles turn clockwise.
            var doubleAnimation = new DoubleAnimation(0, 360, new Duration(TimeSpan.FromSeconds(2)));
            doubleAnimation.RepeatBehavior = RepeatBehavior.Forever;
            SpinnerRotate.BeginAnimation(RotateTransform.AngleProperty, doubleAnimation);
        }

        #endregion
    }
}
