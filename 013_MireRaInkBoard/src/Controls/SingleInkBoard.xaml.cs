/*
 * Wraps a drawing surface (dc) in a canvas and lets the user pan, zoom and rotate the view, while
 * dc handles the ink itself. Mouse-wheel zoom, left-button drag and touch manipulation build a
 * Matrix. When InnerContent is set, that matrix is the cumulative one kept in matrixtrans.
 * Otherwise a per-event delta matrix is handed to dc.Transform. Touch-down and touch-up count
 * fingers to detect multi-touch, which hides ink while a gesture runs. Manipulation deltas pass
 * through sticky thresholds so that each gesture commits to scaling, rotating or translating, and
 * completion resets that state, reports the pinch scale to dc.Zoom and snaps the angle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MireRa.DrawingBoard;
using MireRa.Ink.Helpers;
using MireRa.Ink.Pen;
using MireRa.Logger;
using System.ComponentModel;
using System.Windows.Media;

namespace MireRa.InkBoard.Controls
{
    public partial class SingleInkBoard : UserControl,INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Size of the hosted board, used to centre ssr on Loaded; it defaults to the primary
        /// screen size and is replaced by InnerContent's Width and Height when content is assigned.
        /// </summary>
        public double BoardWidth { get; set; }

        public double BoardHeight { get; set; }

        public static readonly DependencyProperty FillColorProperty =
            DependencyProperty.Register("FillColor", typeof(Color), typeof(SingleInkBoard), new PropertyMetadata(Colors.Black, null));

        public Color FillColor
        {
            get { return (Color)GetValue(FillColorProperty); }
            set { SetValue(FillColorProperty, value); }
        }

        public static readonly DependencyProperty DrawingThicknessProperty =
            DependencyProperty.Register("DrawingThickness", typeof(double), typeof(SingleInkBoard), new PropertyMetadata(4d, null));

        public double DrawingThickness
        {
            get { return (double)GetValue(DrawingThicknessProperty); }
            set { SetValue(DrawingThicknessProperty, value); }
        }

        public static readonly DependencyProperty EraserTypeProperty =
            DependencyProperty.Register("EraserType", typeof(int), typeof(SingleInkBoard), new PropertyMetadata(0, null));

        public int EraserType
        {
            get { return (int)GetValue(EraserTypeProperty); }
            set { SetValue(EraserTypeProperty, value); }
        }

        public static readonly DependencyProperty EditingModeTypeProperty =
            DependencyProperty.Register("EditingModeType", typeof(int), typeof(SingleInkBoard), new PropertyMetadata(0, EditingModeTypePropertyChangedCallback));

        public int EditingModeType
        {
            get { return (int)GetValue(EditingModeTypeProperty); }
            set { SetValue(EditingModeTypeProperty, value); }
        }

        private static void EditingModeTypePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SingleInkBoard board = d as SingleInkBoard;
            // None makes the whole control transparent to input and hides dc; any other mode turns
            // both back on.
            if ((int)e.NewValue == EditingModes.None)
            {
                board.IsHitTestVisible = false;
                board.dc.SetVisibility(false);
                return;
            }
            board.IsHitTestVisible = true;
            board.dc.SetVisibility(true);
        }

        public static readonly DependencyProperty InnerContentProperty =
            DependencyProperty.Register("InnerContent", typeof(FrameworkElement), typeof(SingleInkBoard), new PropertyMetadata(null, InnerContentPropertyChangedCallback));

        public FrameworkElement InnerContent
        {
            get { return (FrameworkElement)GetValue(InnerContentProperty); }
            set { SetValue(InnerContentProperty, value); }
        }

        private static void InnerContentPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SingleInkBoard board = d as SingleInkBoard;
            if (e.NewValue != null)
            {
                FrameworkElement content = e.NewValue as FrameworkElement;
                // Width and Height are the explicit sizes, not measured ones, so content without
                // explicit sizes passes NaN here.
                board.BoardWidth = content.Width;
                board.BoardHeight = content.Height;
            }
        }

        #region 视图缩放参数
        /// <summary>
        /// Distance from a screen edge, in device-independent units, that the wheel-anchor and
        /// pan-limit checks treat as "at the edge".
        /// </summary>
        private double marginValue = 40;
        /// <summary>
        /// Scale bounds for wheel zoom and the pinch guard; wheel steps are clamped so the running
        /// scale lands exactly on a bound.
        /// </summary>
        private double minScale = 0.1;
        private double maxScale = 16;
        /// <summary>
        /// Running product of the wheel-zoom factors per axis; pinch scaling goes into totalScale
        /// instead.
        /// </summary>
        private double _totalScaleX = 1;
        private double _totalScaleY = 1;
        #endregion

        /// <summary>
        /// Ratio of physical pixels to WPF units on the primary screen, e.g. 1920 / 1280 = 1.5 at
        /// 150% display scaling.
        /// </summary>
        private double fontscale = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / System.Windows.SystemParameters.PrimaryScreenWidth;


        #region 手势参数


        /// <summary>
        /// Extra offsets added to the matrix offsets in the edge checks of wheel zoom and touch
        /// panning.
        /// </summary>
        private double InitOffsetX;
        private double InitOffsetY;

        /// <summary>
        /// 是否进入多点触摸
        /// </summary>
        private bool IsMultiTouch = false;
        /// <summary>
        /// 首次触摸时间
        /// </summary>
        private long _firstTouchTicks = 0;
        /// <summary>
        /// Set once a gesture commits to scaling or rotating; they stay set until the next
        /// ManipulationStarting, so a gesture cannot switch between the two.
        /// </summary>
        private bool IsScale;
        private bool IsRotation;
        /// <summary>
        /// 屏幕大小矩形
        /// </summary>
        private Rect rectx;

        #region 手势粘滞
        /// <summary>
        /// Each kind of movement first collects its deltas in the fields below, and only after a
        /// total passes its limit does the flag turn on and the movement get applied; small jitter
        /// therefore does not move the view.
        /// </summary>
        bool _hasSetTranslationValue = false;
        /// <summary>
        /// Ids of fingers that landed close together in time; a count above one means multi-touch.
        /// </summary>
        private List<int> touchIds = new List<int>();
        bool _hasSetScaleValue = false;
        double _translationX;
        double _translationY;
        double _scaleX;
        double _scaleY;
        double _rotation;
        double TranslationLimit = 50;
        double RotateLimit = 8;
        double ScaleLimit = 0.1;
        bool _hasSetRotation;
        #endregion
        #endregion

        private bool isMove;
        private Point pos;

        /// <summary>
        /// Product of the pinch scale factors during one manipulation, passed to dc.Zoom on
        /// completion and then reset to 1.
        /// </summary>
        private double totalScale = 1;
        private object lockObj = new object();

        public SingleInkBoard()
        {
            InitializeComponent();
            // At construction no binding has set InnerContent yet, so the screen size is the
            // fallback that the InnerContent callback can later overwrite.
            if (InnerContent == null)
            {
                BoardWidth = SystemParameters.PrimaryScreenWidth;
                BoardHeight = SystemParameters.PrimaryScreenHeight;
            }
            InitEvents();
            this.Loaded += MultiInkBoard_Loaded;
            this.Unloaded += MultiInkBoard_Unloaded;
        }

        private void MultiInkBoard_Loaded(object sender, RoutedEventArgs e)
        {
            // Attaches again the handlers that Unloaded removed. InitEvents removes them first,
            // so the first load does not attach them twice.
            InitEvents();
            // Applies the None state on load as well, since the change callback does not run for
            // the default value 0.
            if (EditingModeType == EditingModes.None)
            {
                this.IsHitTestVisible = false;
                dc.SetVisibility(false);
            }
            // Centres ssr, e.g. ActualWidth 1920 and BoardWidth 1600 give a left of (1920 - 1600)
            // / 2 = 160.
            Canvas.SetLeft(ssr, (ActualWidth - BoardWidth) / 2);
            Canvas.SetTop(ssr, (ActualHeight - BoardHeight) / 2);


        }


        private void MultiInkBoard_Unloaded(object sender, RoutedEventArgs e)
        {
            DelEvents();
        }

        private void DelEvents()
        {
            rulercanvas.PreviewTouchDown -= Rulercanvas_PreviewTouchDown;
            rulercanvas.PreviewTouchUp -= Rulercanvas_PreviewTouchUp;
            rulercanvas.ManipulationStarting -= Rulercanvas_ManipulationStarting;
            rulercanvas.ManipulationInertiaStarting -= Rulercanvas_ManipulationInertiaStarting;
            rulercanvas.ManipulationDelta -= Rulercanvas_ManipulationDelta;
            rulercanvas.ManipulationCompleted -= Rulercanvas_ManipulationCompleted;
            rulercanvas.PreviewMouseWheel -= Rulercanvas_PreviewMouseWheel;

            ssr.MouseLeftButtonDown -= ssr_MouseDown;
            ssr.MouseLeftButtonUp -= ssr_MouseUp;
            ssr.MouseMove -= ssr_MouseMove;
        }

        private void InitEvents()
        {
            // Removing first makes this idempotent; -= on a handler that is not attached does
            // nothing.
            DelEvents();
            rulercanvas.PreviewTouchDown += Rulercanvas_PreviewTouchDown;
            rulercanvas.PreviewTouchUp += Rulercanvas_PreviewTouchUp;
            rulercanvas.ManipulationStarting += Rulercanvas_ManipulationStarting;
            rulercanvas.ManipulationInertiaStarting += Rulercanvas_ManipulationInertiaStarting;
            rulercanvas.ManipulationDelta += Rulercanvas_ManipulationDelta;
            rulercanvas.ManipulationCompleted += Rulercanvas_ManipulationCompleted;
            rulercanvas.PreviewMouseWheel += Rulercanvas_PreviewMouseWheel;

            ssr.MouseLeftButtonDown += ssr_MouseDown;
            ssr.MouseLeftButtonUp += ssr_MouseUp;
            ssr.MouseMove += ssr_MouseMove;
        }

        private void Rulercanvas_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Refuses to zoom further out once below minScale, or further in once above maxScale.
            if ((_totalScaleX < minScale || _totalScaleY < minScale) && e.Delta < 0 || 
                (_totalScaleY > maxScale || _totalScaleY > maxScale) && e.Delta > 0)
                return;
            // Works on a copy because Matrix is a struct; the result is written back to
            // matrixtrans at the end.
            Matrix matrix = matrixtrans.Matrix;

            Point pos = new Point(e.GetPosition(this.dc).X, e.GetPosition(this.dc).Y);


            if (InnerContent != null)
            {
                // When zooming out with the cursor within marginValue of a screen edge, and the
                // content's matching edge term is within marginValue, the anchor moves to the
                // content's far edge (full width or height, or 0), so the shrink pulls the content
                // back from that edge.
                if (e.Delta < 0)
                {
                    var x = pos.X;
                    var y = pos.Y;
                    if (e.GetPosition(null).X < marginValue && Math.Abs(matrix.OffsetX + InitOffsetX + cp.ActualWidth * _totalScaleX) < marginValue)//左
                    {
                        x = cp.ActualWidth;
                    }
                    else if (e.GetPosition(null).X > SystemParameters.PrimaryScreenWidth - marginValue && Math.Abs(matrix.OffsetX + InitOffsetX - cp.ActualWidth * _totalScaleX) < marginValue) //右 
                    {
                        x = 0;
                    }
                    if (e.GetPosition(null).Y < marginValue && Math.Abs(matrix.OffsetY + InitOffsetY + cp.ActualHeight * _totalScaleY) < marginValue)//上
                    {
                        y = cp.ActualHeight;
                    }
                    else if (e.GetPosition(null).Y > SystemParameters.PrimaryScreenHeight - marginValue && Math.Abs(matrix.OffsetY + InitOffsetY - cp.ActualHeight * _totalScaleY) < marginValue)//下
                    {
                        y = 0;
                    }
                    pos = new Point(x, y);
                }
                // The anchor is in dc's local coordinates and is mapped through the current matrix
                // so ScaleAt pivots on the same visual point.
                pos = matrix.Transform(pos);
                double op = e.Delta > 0 ? 0.08 : -0.08;
                double scaleX;
                // Clamps the step so the total hits the bound exactly, e.g. total 15 with op 0.08
                // gives 16.2 > 16, so scaleX = 16 / 15 ≈ 1.067 and the total becomes 16; total
                // 0.105 zooming out gives 0.0966 < 0.1, so scaleX ≈ 0.952.
                if ((1d + op) * _totalScaleX < minScale)
                {
                    scaleX = minScale / _totalScaleX;
                }
                else if ((1d + op) * _totalScaleX > maxScale)
                {
                    scaleX = maxScale / _totalScaleX;
                }
                else
                {
                    scaleX = 1 + op;
                }
                double scaleY;
                if ((1d + op) * _totalScaleY < minScale)
                {
                    scaleY = minScale / _totalScaleY;
                }
                else if ((1d + op) * _totalScaleY > maxScale)
                {
                    scaleY = maxScale / _totalScaleY;
                }
                else
                {
                    scaleY = 1 + op;
                }
                matrix.ScaleAt(scaleX, scaleY, pos.X, pos.Y);
                // Only the X factor is reported to dc.
                dc.Zoom(scaleX);
                matrixtrans.Matrix = matrix;
                _totalScaleX *= scaleX;
                _totalScaleY *= scaleY;
            }
            else
            {
                // Without InnerContent the wheel goes through Zoom, which hands dc a one-off delta
                // matrix instead of updating matrixtrans.
                Zoom(e.Delta, Mouse.GetPosition(dc));
            }
        }

        private void ssr_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging to pan is allowed only in None or View mode, so it does not compete with
            // drawing or erasing. Capturing the mouse keeps move and up events arriving when the
            // pointer leaves ssr.
            if (!isMove && (this.dc.EditingModeType == EditingModes.None || this.dc.EditingModeType == EditingModes.View))
            {
                FrameworkElement ssr = sender as FrameworkElement;
                isMove = true;
                pos = e.GetPosition(null);
                ssr.CaptureMouse();
                ssr.Cursor = Cursors.Hand;
            }
        }

        private void ssr_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMove && (this.dc.EditingModeType == EditingModes.None || this.dc.EditingModeType == EditingModes.View))
            {
                // Positions are relative to the window root, and pos is moved on after every step,
                // so each move applies only the distance since the last event.
                double x = e.GetPosition(null).X - pos.X;
                double y = e.GetPosition(null).Y - pos.Y;
                Matrix matrix = matrixtrans.Matrix;
                matrix.Translate(x, y);
                matrixtrans.Matrix = matrix;

                pos = e.GetPosition(null);
            }
        }

        private void ssr_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (isMove && (this.dc.EditingModeType == EditingModes.None || this.dc.EditingModeType == EditingModes.View))
            {
                FrameworkElement ssr = sender as FrameworkElement;
                isMove = false;
                ssr.ReleaseMouseCapture();
            }

        }
        private void Rulercanvas_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            if (dc.EditingModeType == EditingModes.Erase) return;

            // Ticks are 100 ns, so 2000000 is 0.2 s. A finger joins touchIds only if it lands
            // within that time of the previously accepted finger, and each accepted finger
            // restarts the window.
            if (touchIds.Count == 0)
                _firstTouchTicks = DateTime.Now.Ticks;
            if (DateTime.Now.Ticks-_firstTouchTicks < 2000000)
            {
                touchIds.Add(e.TouchDevice.Id);
                _firstTouchTicks = DateTime.Now.Ticks;
            }
            // On the second tracked finger, ink is hidden in Ink mode so that the pinch or pan
            // does not also draw a stroke.
            if (touchIds.Count > 1 && !IsMultiTouch)
            {
                IsMultiTouch = true;
                if (dc.EditingModeType == EditingModes.Ink)
                {
                    dc.SetInkVisibility(false);
                }
            }
        }

        private void Rulercanvas_PreviewTouchUp(object sender, TouchEventArgs e)
        {
            try
            {
                if (dc.EditingModeType == EditingModes.Erase) return;

                // The count is read before this finger is removed. With two fingers, the first
                // lift sees 2 and only removes. The second sees 1, shows ink again, clears
                // IsMultiTouch and removes, leaving 0.
                if (IsMultiTouch && touchIds.Count <= 1)
                {
                    if (dc.EditingModeType == EditingModes.Ink)
                    {
                        dc.SetInkVisibility(true);
                    }
                    IsMultiTouch = false;
                }
                touchIds.Remove(e.TouchDevice.Id);
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Adds the per-event translation to running totals. Once either axis reaches
        /// TranslationLimit (50 units), translation is unlocked for the rest of the manipulation
        /// and the totals are cleared.
        /// </summary>
        void _SetTranslationValue(ManipulationDelta m)
        {
            _translationX += m.Translation.X;
            _translationY += m.Translation.Y;

            if (Math.Abs(_translationX) >= TranslationLimit || Math.Abs(_translationY) >= TranslationLimit)
            {
                _hasSetTranslationValue = true;
                _translationX = _translationY = 0;
            }
        }
        /// <summary>
        /// Adds the fractional scale change per axis, e.g. deltas 1.05, 1.03 and 1.04 give 0.05,
        /// 0.08 and 0.12 on X. The last reaches ScaleLimit (0.1) and unlocks scaling.
        /// </summary>
        void _SetScaleValue(ManipulationDelta m)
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
        /// Rotation deltas add up in the same way until their absolute total reaches RotateLimit
        /// (8), after which rotation is applied.
        /// </summary>
        void _SetRotateValue(ManipulationDelta m)
        {
            _rotation += m.Rotation;

            if (Math.Abs(_rotation) >= RotateLimit)
            {
                _hasSetRotation = true;
                _rotation = 0;
            }
        }

        private void Rulercanvas_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            IsScale = false;
            IsRotation = false;
            // Positions are reported relative to rulercanvas. Only translate and scale modes are
            // requested here.
            e.ManipulationContainer = rulercanvas;
            e.Mode = ManipulationModes.Translate | ManipulationModes.Scale;
            e.Handled = true;
        }

        private void Rulercanvas_ManipulationInertiaStarting(object sender, ManipulationInertiaStartingEventArgs e)
        {
            e.TranslationBehavior = new InertiaTranslationBehavior
            {
                InitialVelocity = e.InitialVelocities.LinearVelocity,
                DesiredDeceleration = 30 * 96.0 / (1000.0 * 1000.0)
            };
            e.Handled = true;
        }

        private void Rulercanvas_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            if (dc.EditingModeType == EditingModes.Erase)
            {
                return;
            }
            // A single finger in Ink mode is drawing, not a gesture. Manipulation on dc is
            // switched off until ManipulationCompleted turns it back on.
            if (dc.EditingModeType == EditingModes.Ink && !IsMultiTouch)
            {
                dc.IsManipulationEnabled = false;
                return;
            }
            ManipulationDelta m = e.DeltaManipulation;
            // With InnerContent the cumulative matrix is edited in place. Otherwise an identity
            // matrix collects only this event's change for dc.Transform.
            Matrix matrix = InnerContent != null ? matrixtrans.Matrix : new Matrix(1, 0, 0, 1, 0, 0);


            Point center = new Point(0, 0);
            // With several fingers, the pivot is the mean of their positions in dc; with one
            // finger it stays at the origin. In both cases it is then mapped through the matrix.
            if (e.Manipulators.Count() > 1)
            {
                List<Point> points = new List<Point>();
                foreach (IManipulator manipulator in e.Manipulators)
                {
                    points.Add(manipulator.GetPosition(dc));
                }
                center.X = points.Sum(x => x.X) / points.Count;
                center.Y = points.Sum(x => x.Y) / points.Count;
            }
            center = matrix.Transform(center);
            // Skips scaling only when the view is already past a bound and this delta pushes
            // further past it.
            if (!(matrixtrans.Matrix.GetScale() < minScale && (m.Scale.Y < 1 || m.Scale.X < 1))
                && !(matrixtrans.Matrix.GetScale() > maxScale && (m.Scale.Y > 1 || m.Scale.X > 1)))
            {
                // Scaling needs the cumulative pinch to differ from 1 by more than 0.15, and no
                // rotation locked in for this gesture.
                if (Math.Abs(1 - e.CumulativeManipulation.Scale.X) > 0.15 && !IsRotation)
                {

                    if (!_hasSetScaleValue)
                    {
                        _SetScaleValue(e.DeltaManipulation);
                    }
                    else
                    {
                        IsScale = true;
                        matrix.ScaleAt(m.Scale.X, m.Scale.Y, center.X, center.Y);
                        totalScale *= m.Scale.X;
                    }
                }
            }

            // Priority is scale, then rotation, then translation: rotation runs only when not
            // scaling, and panning only when neither has been committed.
            if (!IsScale)
            {
                if (!_hasSetRotation)
                {
                    _SetRotateValue(e.DeltaManipulation);
                }
                else
                {
                    IsRotation = true;
                    matrix.RotateAt(e.DeltaManipulation.Rotation, center.X, center.Y);
                }
            }
            if (!IsRotation && !IsScale)
            {
                if (!_hasSetTranslationValue)
                {
                    _SetTranslationValue(e.DeltaManipulation);
                }
                else
                {
                    var _xt = e.DeltaManipulation.Translation.X;
                    var _yt = e.DeltaManipulation.Translation.Y;
                    // Edge limits apply only while the view is rotated less than 20. Each axis is
                    // stopped separately if the content would go past the far screen edge less
                    // marginValue, or would show less than marginValue of itself; e.g. with a
                    // 1920-wide screen, an X offset above 1880 blocks that step.
                    if (Math.Abs(matrixtrans.Matrix.GetAngle()) < 20)
                    {
                        if (matrix.OffsetX + _xt + InitOffsetX > SystemParameters.PrimaryScreenWidth - marginValue
                            || matrix.OffsetX + _xt + InitOffsetX < -(cp.ActualWidth * matrixtrans.Matrix.GetScale() - marginValue))
                        {
                            _xt = 0;
                        }
                        if (matrix.OffsetY + _yt + InitOffsetY > SystemParameters.PrimaryScreenHeight - marginValue
                            || matrix.OffsetY + _yt + InitOffsetY < -(cp.ActualHeight * matrixtrans.Matrix.GetScale() - marginValue))
                        {
                            _yt = 0;
                        }
                    }
                    matrix.Translate(_xt, _yt);
                }
            }

            if (InnerContent != null)
            {
                matrixtrans.Matrix = matrix;
            }
            else
            {
                this.dc.Transform(matrix);
            }
            e.Handled = true;
        }


        private void Rulercanvas_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            dc.IsManipulationEnabled = true;
            // Clears the sticky flags and totals so the next gesture starts below every threshold
            // again.
            _hasSetTranslationValue = _hasSetScaleValue = _hasSetRotation = false;
            _translationX = _translationY = _scaleX = _scaleY = _rotation = 0;
            if (InnerContent != null)
            {
                dc.Zoom(totalScale);
                totalScale = 1;
                // Both angles start equal and are shifted by 360 as needed. Only newAngel is then
                // snapped, so their difference is the correction to apply: 87 falls in 85–95 and
                // becomes 90, giving a +3 rotation; 30 falls in no window, giving 0.
                var oldAngel = matrixtrans.Matrix.GetAngle();
                var newAngel = matrixtrans.Matrix.GetAngle();
                if (newAngel < 0)
                {
                    oldAngel = newAngel = 360 + newAngel;
                }
                if (newAngel > 359)
                {
                    oldAngel = newAngel = newAngel - 360;
                }
                var x = 5;
                // Snapping happens within x = 5 of 0, 90, 180 or 270.
                if (newAngel > 360 - x || newAngel < x)
                {
                    newAngel = 0;
                }
                else if (oldAngel > 270 - x && newAngel < 270 + x)
                {
                    newAngel = 270;
                }
                else if (oldAngel > 180 - x && newAngel < 180 + x)
                {
                    newAngel = 180;
                }
                else if (oldAngel > 90 - x && newAngel < 90 + x)
                {
                    newAngel = 90;
                }
                RotateNomalImage(newAngel - oldAngel);
            }
            e.Handled = true;
        }

        private void RotateNomalImage(double dAngle)
        {
            // The pivot is dc's centre in its own coordinates, mapped into the current view so the
            // rotation turns the board about its visible centre.
            System.Windows.Point p = new System.Windows.Point(this.dc.Width / 2, this.dc.Height / 2);

            Matrix matrix = matrixtrans.Matrix;
            p = matrix.Transform(p);
            matrix.RotateAt(dAngle, p.X, p.Y);
            matrixtrans.Matrix = matrix;
        }
        public void Zoom(int direction, System.Windows.Point pt)
        {
            // Builds a fresh delta matrix around the mouse position relative to the window root. A
            // positive direction scales by 1 / 0.89 ≈ 1.124 and anything else by 0.89, so one step
            // in and one step out cancel.
            Matrix matrix = new Matrix(1.0, 0.0, 0.0, 1.0, 0.0, 0);
            Point target = System.Windows.Input.Mouse.GetPosition(null);
            if (direction > 0)
            {
                matrix = matrix.ScaleAt(1 / 0.89, 1 / 0.89, target);
            }
            else
            {
                matrix = matrix.ScaleAt(0.89 * 1, 0.89 * 1, target);
            }
            dc.Transform(matrix);
            this.InvalidateVisual();
        }

        public void Clear()
        {
            dc.Clear();
        }
    }
}
