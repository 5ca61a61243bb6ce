/*
 * Hosts the ink board dc on the canvas rulercanvas and lets the user pan, zoom and rotate it with
 * the mouse wheel, mouse drag on ssr and multi-finger touch manipulation. When InnerContent is
 * set, the wheel, drag, manipulation and end-of-gesture snapping handlers all read and write the
 * matrix held by matrixtrans. Without content, the wheel and touch handlers instead pass a matrix
 * to dc.Transform. The touch-down and touch-up handlers track finger ids to decide when a gesture
 * counts as multi-touch. Manipulation uses small dead zones, so a pinch, twist or slide starts
 * only after enough movement, and only one kind of change runs at a time. Handlers are attached in
 * the constructor, removed on Unloaded and attached again on Loaded.
 */
using MireRa.Ink.Helpers;
using MireRa.Ink.Pen;
using MireRa.Logger;
using PropertyChanged;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MireRa.InkBoard.Controls
{
    /// <summary>
    /// MultiInkBoard.xaml 的交互逻辑
    /// </summary>
    public partial class MultiInkBoard : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Registered with a change callback because XAML and bindings set the value through
        /// SetValue and skip the CLR setter below, so the callback is the path that always runs.
        /// </summary>
        public static readonly DependencyProperty InnerContentProperty =
            DependencyProperty.Register("InnerContent", typeof(FrameworkElement), typeof(MultiInkBoard)
                , new PropertyMetadata(null, new PropertyChangedCallback(InnerContentPropertyChangedCallback)));

        /// <summary>
        /// 画板宽度
        /// </summary>
        public double BoardWidth { set; get; }

        /// <summary>
        /// 画板高度
        /// </summary>
        public double BoardHeight { set; get; }

        /// <summary>
        /// 内容，可以是图片，网页，视频等
        /// </summary>
        public FrameworkElement InnerContent
        {
            get => GetValue(InnerContentProperty) as FrameworkElement;
            set
            {
                // Skips SetValue when the same element is assigned again.
                if (Equals(InnerContent, value)) return;
                this.SetValue(InnerContentProperty, value);
            }
        }

        /// <summary>
        /// Copies the content's explicit Width and Height into the board size that Loaded uses for
        /// centering. These are NaN when the content does not set them, and a null new value leaves
        /// the previous size in place.
        /// </summary>
        private static void InnerContentPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultiInkBoard mb = d as MultiInkBoard;
            if (e.NewValue != null)
            {
                FrameworkElement fe = e.NewValue as FrameworkElement;
                mb.BoardWidth = fe.Width;
                mb.BoardHeight = fe.Height;
            }
        }

        /// <summary>
        /// Distance in screen units that the wheel pivot tests and the touch pan clamp keep between
        /// the content's edges and the screen edges.
        /// </summary>
        double marginValue = 40;
        double minScale = .1;
        double maxScale = 16;
        double _totalScaleX = 1;
        double _totalScaleY = 1;
        /// <summary>
        /// Ratio of the primary screen width as Windows Forms reports it to the width in WPF units,
        /// for example 1920 / 1536 = 1.25.
        /// </summary>
        double fontscale = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / System.Windows.SystemParameters.PrimaryScreenWidth;
        /// <summary>
        /// Ids of fingers counted toward the current gesture; more than one entry turns on
        /// multi-touch mode.
        /// </summary>
        List<int> touchIds = new List<int>();

        /// <summary>
        /// Dead-zone sizes: 50 units of accumulated pan and 8 of rotation before that change is
        /// applied. ScaleLimit is an accumulated scale change of 0.1.
        /// </summary>
        double TranslationLimit = 50.0, RotateLimit = 8.0, ScaleLimit = 0.1;

        object lockObj = new object();

        public MultiInkBoard()
        {
            InitializeComponent();
            // InnerContent is still at its default here, since XAML assigns properties after the
            // constructor, so the board starts at screen size until the content callback replaces
            // it.
            if (InnerContent == null)
            {
                BoardWidth = SystemParameters.PrimaryScreenWidth;//设定画板画布最大值
                BoardHeight = SystemParameters.PrimaryScreenHeight;//设定画板画布最大值
            }
            dc.SetInkNum(1);
            InitEvents();
            Loaded += MultiInkBoard_Loaded;
            Unloaded += MultiInkBoard_Unloaded;
        }

        private void MultiInkBoard_Loaded(object sender, RoutedEventArgs e)
        {
            // Attaches again the handlers that Unloaded removed. InitEvents removes them first,
            // so the first load does not attach them twice.
            InitEvents();
            // Centers ssr in the control; for example, ActualWidth 1920 and BoardWidth 1600 give a
            // left of 160, and a board wider than the control gives a negative offset.
            Canvas.SetLeft(ssr, (ActualWidth - BoardWidth) / 2);
            Canvas.SetTop(ssr, (ActualHeight - BoardHeight) / 2);
        }

        private void MultiInkBoard_Unloaded(object sender, RoutedEventArgs e)
        {
            DelEvents();
        }

        /// <summary>
        /// Removing a handler that is not attached does nothing, so this can run before any handler
        /// is added.
        /// </summary>
        private void DelEvents()
        {
            rulercanvas.PreviewTouchDown -= Rulercanvas_PreviewTouchDown;
            rulercanvas.PreviewTouchUp -= Rulercanvas_PreviewTouchUp;
            rulercanvas.ManipulationStarting -= Rulercanvas_ManipulationStarting;
            rulercanvas.ManipulationInertiaStarting -= Rulercanvas_ManipulationInertiaStarting;
            rulercanvas.ManipulationDelta -= Rulercanvas_ManipulationDelta;
            rulercanvas.ManipulationCompleted -= Rulercanvas_ManipulationCompleted;
            rulercanvas.PreviewMouseWheel -= Rulercanvas_PreviewMouseWheel;

            //阴影界面
            ssr.MouseLeftButtonDown -= ssr_MouseDown;
            ssr.MouseLeftButtonUp -= ssr_MouseUp;
            ssr.MouseMove -= ssr_MouseMove;

        }

        /// <summary>
        /// Removing first keeps each handler attached once, even though this runs from both the
        /// constructor and Loaded.
        /// </summary>
        private void InitEvents()
        {
            DelEvents();
            rulercanvas.PreviewTouchDown += Rulercanvas_PreviewTouchDown;
            rulercanvas.PreviewTouchUp += Rulercanvas_PreviewTouchUp;
            rulercanvas.ManipulationStarting += Rulercanvas_ManipulationStarting;
            rulercanvas.ManipulationInertiaStarting += Rulercanvas_ManipulationInertiaStarting;
            rulercanvas.ManipulationDelta += Rulercanvas_ManipulationDelta;
            rulercanvas.ManipulationCompleted += Rulercanvas_ManipulationCompleted;
            rulercanvas.PreviewMouseWheel += Rulercanvas_PreviewMouseWheel;

            //阴影界面
            ssr.MouseLeftButtonDown += ssr_MouseDown;
            ssr.MouseLeftButtonUp += ssr_MouseUp;
            ssr.MouseMove += ssr_MouseMove;
        }

        /// <summary>
        /// Zooms in or out by 8 percent per wheel notch around the cursor, keeping the running
        /// scale inside minScale to maxScale and telling dc the X step.
        /// </summary>
        private void Rulercanvas_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if ((_totalScaleX < minScale || _totalScaleY < minScale) && e.Delta < 0 ||
                (_totalScaleY > maxScale || _totalScaleY > maxScale) && e.Delta > 0)
                return;
            Matrix m = matrixtrans.Matrix;
            Point point = e.GetPosition(dc);
            var centerPos = new Point(point.X, point.Y);

            // Without content, falls back to Zoom, which scales around the mouse and sends the
            // matrix to dc.
            if (InnerContent == null)//老逻辑
            {
                Zoom(e.Delta, Mouse.GetPosition(dc));
                return;
            }

            //新缩放（根据图片位置缩放）
            if (e.Delta < 0)
            {
                // When zooming out with the cursor within the margin of a screen edge and the
                // content's edge near that position, the pivot moves to the content's far side
                // (its width or 0, its height or 0).
                var x = point.X;
                var y = point.Y;
                //向左
                if (e.GetPosition(null).X < marginValue && Math.Abs(m.OffsetX + InitOffsetX + cp.ActualWidth * _totalScaleX) < marginValue)
                {
                    x = cp.ActualWidth;
                }
                else if (e.GetPosition(null).X > SystemParameters.PrimaryScreenWidth - marginValue && Math.Abs(m.OffsetX + InitOffsetX - cp.ActualWidth * _totalScaleX) < marginValue)
                {
                    x = 0;
                }

                if (e.GetPosition(null).Y < marginValue && Math.Abs(m.OffsetY + InitOffsetY + cp.ActualHeight * _totalScaleY) < marginValue)
                {
                    y = cp.ActualHeight;
                }
                else if (e.GetPosition(null).Y > SystemParameters.PrimaryScreenHeight - marginValue && Math.Abs(m.OffsetY + InitOffsetY - cp.ActualHeight * _totalScaleY) < marginValue)
                {
                    y = 0;
                }
                centerPos = new Point(x, y);
            }
            // The pivot is in content coordinates, so it is mapped through the current matrix
            // before ScaleAt uses it.
            centerPos = m.Transform(centerPos);

            double scale = e.Delta > 0 ? 0.08 : -0.08;
            double stepX, stepY;
            // Clamps the step so the total lands exactly on a bound; for example, a total of 0.105
            // with scale -0.08 gives 0.0966, below 0.1, so the step becomes 0.1 / 0.105 ≈ 0.952
            // and the total becomes 0.1.
            if ((1 + scale) * _totalScaleX < minScale)
            {
                stepX = minScale / _totalScaleX;
            }
            else if ((1 + scale) * _totalScaleX > maxScale)
            {
                stepX = maxScale / _totalScaleX;
            }
            else
            {
                stepX = 1 + scale;
            }

            if ((1 + scale) * _totalScaleY < minScale)
            {
                stepY = minScale / _totalScaleY;
            }
            else if ((1 + scale) * _totalScaleY > maxScale)
            {
                stepY = maxScale / _totalScaleY;
            }
            else
            {
                stepY = 1 + scale;
            }

            m.ScaleAt(stepX, stepY, centerPos.X, centerPos.Y);
            // dc receives only the X step; both running totals are then updated with their own
            // steps.
            dc.Zoom(stepX);
            matrixtrans.Matrix = m;
            _totalScaleX *= stepX;
            _totalScaleY *= stepY;
        }

        /// <summary>
        /// Starts a drag only in None or View editing mode; capturing the mouse keeps move and up
        /// events arriving while the pointer leaves ssr.
        /// </summary>
        private void ssr_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (isMove == false && (dc.EditingModeType == EditingModes.None || dc.EditingModeType == EditingModes.View))
            {
                FrameworkElement fui = sender as FrameworkElement;
                isMove = true;
                pos = e.GetPosition(null);
                fui.CaptureMouse();
                fui.Cursor = Cursors.Hand;
            }
        }

        private void ssr_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMove == true && (dc.EditingModeType == EditingModes.None || dc.EditingModeType == EditingModes.View))
            {
                // Moves by the difference from the last point, then stores the new point, so each
                // event adds only its own movement.
                double x = e.GetPosition(null).X - pos.X;
                double y = e.GetPosition(null).Y - pos.Y;
                Matrix mx = matrixtrans.Matrix;
                mx.Translate(x, y);
                matrixtrans.Matrix = mx;
                pos = e.GetPosition(null);
            }
        }

        private void ssr_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (isMove == true && (dc.EditingModeType == EditingModes.None || dc.EditingModeType == EditingModes.View))
            {
                FrameworkElement fui = sender as FrameworkElement;
                isMove = false;
                fui.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// In View mode touches are not tracked at all, and the up handler returns before removing
        /// them.
        /// </summary>
        private void Rulercanvas_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            if (dc.EditingModeType == EditingModes.View)
                return;

            // The first finger of a gesture starts the timing window.
            if (touchIds.Count == 0)
            {
                _firstTouchTicks = DateTime.Now.Ticks;
            }

            // A finger joins the gesture only if it lands within 2,000,000 ticks (0.2 s) of the
            // last accepted one, and each accepted finger restarts that window; later fingers are
            // not tracked.
            if (DateTime.Now.Ticks - _firstTouchTicks < 2000000)
            {
                touchIds.Add(e.TouchDevice.Id);
                _firstTouchTicks = DateTime.Now.Ticks;
            }

            // On the second tracked finger, ink mode calls SetInkVisibility(false) until the
            // multi-touch gesture ends.
            if (touchIds.Count > 1 && IsMultiTouch == false)
            {
                IsMultiTouch = true;
                if (dc.EditingModeType == EditingModes.Ink)
                    dc.SetInkVisibility(false);
            }
        }

        private void Rulercanvas_PreviewTouchUp(object sender, TouchEventArgs e)
        {
            try
            {
                if (dc.EditingModeType == EditingModes.View)
                    return;
                // The count is checked before this finger is removed, so with two fingers the
                // first lift sees 2 and keeps multi-touch, while the second sees 1 and restores
                // ink visibility.
                if (IsMultiTouch == true && touchIds.Count <= 1)
                {
                    if (dc.EditingModeType == EditingModes.Ink)
                        dc.SetInkVisibility(true);
                    IsMultiTouch = false;
                }
                // Removing an id that was never tracked leaves the list unchanged.
                touchIds.Remove(e.TouchDevice.Id);
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }
        }

        double InitOffsetX = 0, InitOffsetY = 0;

        bool IsMultiTouch = false;
        long _firstTouchTicks = 0;//第一触摸点起始时间
        System.Windows.Rect rectx;

        /// <summary>
        /// Per-gesture dead-zone state: accumulated amounts and flags that switch from collecting
        /// to applying; ManipulationCompleted resets all of them.
        /// </summary>
        bool _hasSetTranslationValue = false, _hasSetScaleValue = false, _hasSetRotation = false;
        double _translationX = 0, _translationY = 0, _scaleX = 0.0, _scaleY = 0.0, _rotation;

        bool IsScale = false;
        bool IsRotation = false;
        bool isMove = false;
        System.Windows.Point pos;

        /// <summary>
        /// Adds each delta until either axis reaches 50 units, then sets the flag and clears the
        /// totals; the movement collected so far is not applied.
        /// </summary>
        private void _SetTranslationValue(ManipulationDelta m)
        {
            _translationX += m.Translation.X;
            _translationY += m.Translation.Y;
            if (Math.Abs(_translationX) >= TranslationLimit || System.Math.Abs(_translationY) >= TranslationLimit)
            {
                _hasSetTranslationValue = true;
                _translationX = _translationY = 0;
            }
        }

        /// <summary>
        /// Sums each delta's scale change (factor minus 1) until the condition is met, then
        /// switches scaling on and clears the totals.
        /// </summary>
        private void _SetScaleValue(ManipulationDelta m)
        {
            _scaleX += m.Scale.X - 1;
            _scaleY += m.Scale.Y - 1;
            if (Math.Abs(_scaleX) >= ScaleLimit || Math.Abs(_scaleY) >= RotateLimit)
            {
                _hasSetScaleValue = true;
                _scaleX = _scaleY = 0;
            }
        }

        /// <summary>
        /// Collects rotation in the units that Rotation reports until its magnitude reaches 8, then
        /// switches rotation on.
        /// </summary>
        private void _SetRotateValue(ManipulationDelta m)
        {
            _rotation += m.Rotation;
            if (Math.Abs(_rotation) >= RotateLimit)
            {
                _hasSetRotation = true;
                _rotation = 0;
            }
        }

        /// <summary>
        /// Clears the mode flags for each new gesture and reports positions relative to
        /// rulercanvas, with all manipulation kinds enabled.
        /// </summary>
        private void Rulercanvas_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            IsScale = false;
            IsRotation = false;
            e.ManipulationContainer = rulercanvas;
            e.Mode = ManipulationModes.All;
            e.Handled = true;
        }

        private void Rulercanvas_ManipulationInertiaStarting(object sender, ManipulationInertiaStartingEventArgs e)
        {
            // Deceleration of 30 inches per second squared, converted to units per millisecond
            // squared with 96 units per inch: 30 × 96 / 1,000,000 = 0.00288.
            e.TranslationBehavior = new InertiaTranslationBehavior()
            {
                InitialVelocity = e.InitialVelocities.LinearVelocity,
                DesiredDeceleration = 30.0 * 96.0 / (1000.0 * 1000.0)
            };
            e.Handled = true;
        }

        /// <summary>
        /// Product of the X pinch factors applied during the current gesture, passed to dc.Zoom
        /// when the gesture ends.
        /// </summary>
        double totalScale = 1;

        /// <summary>
        /// Applies a pinch, twist or pan delta to the board matrix, with scale taking priority over
        /// rotation and both over translation for the rest of the gesture.
        /// </summary>
        private void Rulercanvas_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            if (dc.EditingModeType == EditingModes.View)
                return;
            // A single finger in ink mode is left for drawing: manipulation on dc is switched off,
            // and ManipulationCompleted switches it on again.
            if (dc.EditingModeType == EditingModes.Ink && !IsMultiTouch)
            {
                dc.IsManipulationEnabled = false;
                return;
            }
            ManipulationDelta m = e.DeltaManipulation;
            // With content, the delta is added to the current matrix; without it, a fresh identity
            // matrix carries only this delta to dc.Transform.
            var newMatrix = InnerContent != null ? matrixtrans.Matrix : new Matrix(1, 0, 0, 1, 0, 0);

            var center = new Point(0, 0);
            // The pivot is the average finger position in dc coordinates; with one finger it stays
            // at the origin.
            if (e.Manipulators.Count() > 1)
            {
                List<Point> list = new List<Point>();
                foreach (IManipulator item in e.Manipulators)
                {
                    list.Add(item.GetPosition(this.dc));
                }
                center.X = list.Sum(x => x.X) / list.Count;
                center.Y = list.Sum(x => x.Y) / list.Count;
            }
            center = newMatrix.Transform(center);

            // Blocks shrinking when GetScale reports below 0.1 and growing when it reports above
            // 16.
            if (!((matrixtrans.Matrix.GetScale() < 0.1) && ((m.Scale.Y < 1) || (m.Scale.X < 1))))//不小于缩放最小值
            {
                if (!((matrixtrans.Matrix.GetScale() > 16) && ((m.Scale.Y > 1) || (m.Scale.X > 1))))//不大于缩放最大值
                {
                    // Scaling needs the gesture's total X scale to differ from 1 by more than 0.15
                    // and no rotation already started.
                    if (Math.Abs(1 - e.CumulativeManipulation.Scale.X) > 0.15 && IsRotation == false)
                    {
                        if (!_hasSetScaleValue)
                        {
                            _SetScaleValue(e.DeltaManipulation);
                        }
                        else
                        {
                            totalScale *= m.Scale.X;
                            newMatrix.ScaleAt(m.Scale.X, m.Scale.Y, center.X, center.Y);
                            IsScale = true;
                        }
                    }
                }
            }

            // Once a pinch has scaled, rotation is not considered again in this gesture.
            if (!IsScale)//缩放中 不能再旋转
            {
                if (!_hasSetRotation)
                {
                    _SetRotateValue(e.DeltaManipulation);
                }
                else
                {
                    newMatrix.RotateAt(e.DeltaManipulation.Rotation, center.X, center.Y);
                    IsRotation = true;
                }
            }

            // Panning runs only while neither scaling nor rotation has started.
            if (!IsRotation && !IsScale)//变换中 不能再移动
            {
                if (!_hasSetTranslationValue)
                {
                    _SetTranslationValue(e.DeltaManipulation);
                }
                else
                {
                    double tx = e.DeltaManipulation.Translation.X, ty = e.DeltaManipulation.Translation.Y;
                    // The edge clamp applies only when GetAngle reports a magnitude under 20.
                    if (Math.Abs(matrixtrans.Matrix.GetAngle()) < 20)//不在旋转时
                    {
                        // Drops the step that would push the left edge past the screen width minus
                        // the margin or leave less than the margin visible; for example, with
                        // width 1000, scale 1 and margin 40 the left limit is -960.
                        if (newMatrix.OffsetX + tx + InitOffsetX > SystemParameters.PrimaryScreenWidth - marginValue || newMatrix.OffsetX + tx + InitOffsetX < -(cp.ActualWidth * matrixtrans.Matrix.GetScale() - marginValue))
                        {
                            tx = 0;
                        }

                        if (newMatrix.OffsetY + ty + InitOffsetY > SystemParameters.PrimaryScreenHeight - marginValue || newMatrix.OffsetY + ty + InitOffsetY < -(cp.ActualHeight * matrixtrans.Matrix.GetScale() - marginValue))
                        {
                            ty = 0;
                        }
                    }
                    newMatrix.Translate(tx, ty);
                }
            }
            if (InnerContent != null)
            {
                matrixtrans.Matrix = newMatrix;
            }
            else
            {
                dc.Transform(newMatrix);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Resets the dead zones for the next gesture, applies the accumulated pinch to dc and
        /// snaps a nearly square rotation.
        /// </summary>
        private void Rulercanvas_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            dc.IsManipulationEnabled = true;
            _hasSetTranslationValue = _hasSetScaleValue = _hasSetRotation = false;
            _translationX = _translationY = _scaleX = _scaleY = _rotation = 0.0;
            if (InnerContent != null)
            {
                dc.Zoom(totalScale);
                totalScale = 1;

                // last and angle hold the same value after normalizing, so the difference passed
                // on is the snap correction.
                var last = matrixtrans.Matrix.GetAngle();
                var angle = matrixtrans.Matrix.GetAngle();
                //范围在0~360
                if (angle < 0) last = angle = 360 + angle;
                if (angle > 359) last = angle = angle - 360;
                //修改的范围值
                int ssPanValue = 5;
                // Snaps to 0, 270, 180 or 90 when within 5 of it; for example, 358 becomes 0 and
                // rotates by -358, which equals +2, while 200 matches none and rotates by 0.
                if (angle > 360 - ssPanValue || angle < (ssPanValue))
                {
                    angle = 0;
                }
                else if (last > 270 - ssPanValue && angle < 270 + ssPanValue)
                {
                    angle = 270;
                }
                else if (last > 180 - ssPanValue && angle < 180 + ssPanValue)
                {
                    angle = 180;
                }
                else if (last > 90 - ssPanValue && angle < 90 + ssPanValue)
                {
                    angle = 90;
                }
                RotateNomalImage(angle - last);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Rotates about the board's center, taken from dc.Width and dc.Height and mapped through
        /// the current matrix so it stays fixed on screen.
        /// </summary>
        private void RotateNomalImage(double dAngle)
        {
            Matrix m = matrixtrans.Matrix;
            Point tempPoint = new Point(dc.Width / 2, dc.Height / 2);
            tempPoint = m.Transform(tempPoint);
            m.RotateAt(dAngle, tempPoint.X, tempPoint.Y);
            matrixtrans.Matrix = m;
        }

        /// <summary>
        /// Builds a scale about the current mouse position relative to the window and hands it to
        /// dc.Transform; a direction of 0 counts as zoom out.
        /// </summary>
        public void Zoom(int direction, Point pt)
        {
            Matrix tempMatrix = new Matrix(1, 0, 0, 1, 0, 0);
            Point pt1 = System.Windows.Input.Mouse.GetPosition(null);
            if (direction > 0)
            {
                // 1 / 0.89 ≈ 1.124, so one step in followed by one step out returns to the
                // previous size.
                tempMatrix = tempMatrix.ScaleAt(1 / 0.89, 1 / 0.89, pt1);
            }
            else
            {
                tempMatrix = tempMatrix.ScaleAt(0.89, 0.89, pt1);
            }
            dc.Transform(tempMatrix);
            InvalidateVisual();
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
