/*
 * Runs an in-window screenshot selection overlay. BeginCaputre renders the "ViewBorder" grid
 * inside the window's "Reference" control into a GDI+ bitmap, shows it as this canvas's background
 * and makes the overlay visible. The selected region lives in _sr, set by mouse drags (only after
 * AutoSelect has been called with a null control) or computed by AutoSelect. On every render
 * frame, UpdateCenterLayout and UpdateMaskLayout place the outline, size label, magnifier,
 * operator panel and four dimming strips around it. A finished selection places a ViewSreen over
 * the region; SaveScreen crops the bitmap under it and raises GetSreenCaputre, while Cancle hides
 * everything and raises CancleCaputre.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Drawing.Imaging;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Color = System.Windows.Media.Color;
using Brushes = System.Windows.Media.Brushes;
using Rectangle = System.Windows.Shapes.Rectangle;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace TeacherAssistant.CoursewareEditor.BookReader.ScreenShot
{
    public class ViewScreenShot : Canvas
    {
        /// <summary>
        /// Selected region in canvas coordinates. Rect.Empty means nothing is selected, which dims
        /// the whole canvas and hides the operator panel.
        /// </summary>
        private Rect _sr = Rect.Empty;
        /// <summary>
        /// Set when the latest drag or AutoSelect produced a usable region; FinishShowMask places
        /// the ViewSreen only when it is true.
        /// </summary>
        private bool _md;
        /// <summary>
        /// Drag start and latest pointer position. A null start means no drag is in progress, so
        /// moves change nothing.
        /// </summary>
        private Point? _sp, _ep;

        /// <summary>
        /// Resets drag state and hides the magnifier and operator panel. It keeps _sr, so the mask
        /// and outline stay where they are.
        /// </summary>
        private void ClearData()
        {
            _md = false;
            _sp = _ep = null;
            this._vd.Visibility = this._vo.Visibility = Visibility.Hidden;
        }

        public Size? DefaultSize { get; set; }

        protected Bitmap BitMap
        {
            get { return _bitmap; }
            // Besides storing the bitmap, it hands the bitmap to the magnifier and shows a clone
            // as the canvas background, so the mask strips dim the captured image. A null value
            // leaves the background as ScreenSnapshot cleared it.
            private set
            {
                _bitmap = value;
                _vd.BitMap = value;
                if (value != null)
                {
                    Bitmap bitmap = value.Clone() as Bitmap;
                    if (bitmap != null)
                    {
                        Background = new ImageBrush(bitmap.ToBitmapSource());
                    }
                }
            }
        }

        public ViewScreenShot()
        {
            Cursor = BitmapCursor.CreateCrossCursor();
            Background = Brushes.Transparent;
            Visibility = Visibility.Hidden;
            InitChildren();
            // Layout follows _sr once per rendered frame rather than on each change, so any code
            // that sets _sr shows its effect on the next frame.
            CompositionTarget.Rendering += OnCompositionTargetRendering;
        }

        private readonly Rectangle _cr = new Rectangle();
        private readonly Rectangle _lr = new Rectangle();
        private readonly Rectangle _rr = new Rectangle();
        private readonly Rectangle _tr = new Rectangle();
        private readonly Rectangle _br = new Rectangle();
        private readonly Border _border = new Border();
        private readonly TextBlock _text = new TextBlock();

        /// <summary>
        /// Adds children in z-order: the four mask strips, the selection outline, the size label,
        /// the magnifier, the ViewSreen, and the ViewOperter on top. The strip sizes set here are
        /// placeholders; UpdateMaskLayout resizes them every frame.
        /// </summary>
        private void InitChildren()
        {
            // Semi-transparent black (alpha 80 of 255) for the strips that dim everything outside
            // the selection.
            _lr.Fill = _rr.Fill = _tr.Fill = _br.Fill = new SolidColorBrush(Color.FromArgb(80, 0, 0, 0));
            Canvas.SetLeft(_lr, 0);
            Canvas.SetTop(_lr, 0);
            // The left and right strips are anchored to their own sides at the top; the top and
            // bottom strips get their left edge each frame.
            Canvas.SetRight(_rr, 0);
            Canvas.SetTop(_rr, 0);
            Canvas.SetTop(_tr, 0);
            Canvas.SetBottom(_br, 0);
            _lr.Height = ActualHeight;
            Children.Add(_lr);
            Children.Add(_rr);
            Children.Add(_tr);
            Children.Add(_br);
            _cr.Stroke = new SolidColorBrush(Color.FromArgb(255, 49, 106, 196));
            _cr.StrokeThickness = 1;
            Children.Add(_cr);
            _border.Background = new SolidColorBrush(Color.FromRgb(95, 152, 241));
            _border.Child = _text;
            _border.Visibility = Visibility.Hidden;
            _border.HorizontalAlignment = HorizontalAlignment.Left;
            _border.VerticalAlignment = VerticalAlignment.Top;
            Children.Add(_border);
            _vd = new ViewDetails();
            Children.Add(_vd);
            _vs = new ViewSreen(this);
            Children.Add(_vs);
            _vo = new ViewOperter(this);
            Children.Add(_vo);
        }

        private void OnCompositionTargetRendering(object sender, EventArgs e)
        {
            UpdateCenterLayout();
            UpdateMaskLayout();
        }

        private ViewSreen _vs;
        private ViewDetails _vd;
        private ViewOperter _vo;
        private Bitmap _bitmap;

        /// <summary>
        /// True only when the event came from the canvas itself or one of the mask strips. Presses
        /// on the outline, magnifier, ViewSreen or operator panel therefore do not start a new
        /// selection.
        /// </summary>
        protected bool IsMouseOnThis(RoutedEventArgs e)
        {
            return
                e.Source.Equals(this) ||
                e.Source.Equals(_lr) ||
                e.Source.Equals(_rr) ||
                e.Source.Equals(_tr) ||
                e.Source.Equals(_br);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // isAutoSelect starts true and only AutoSelect with a null control clears it, so until
            // then the mouse handlers return at once.
            if (isAutoSelect)
            {
                return;
            }
            if (IsMouseOnThis(e))
            {
                PrepareShowMask(Mouse.GetPosition(this));
            }
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (isAutoSelect)
            {
                return;
            }
            if (IsMouseOnThis(e))
            {
                // Passing isMove true makes the region track the pointer only while the left
                // button is down; the magnifier appears once a region exists.
                UpdateCenterRegion(e, true);
                e.Handled = true;
                if (!_sr.IsEmpty)
                {
                    ViewDetails(Mouse.GetPosition(this));
                }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (isAutoSelect)
            {
                return;
            }
            if (IsMouseOnThis(e))
            {
                // isMove false lets a plain click below the drag distance fall back to DefaultSize
                // at the release point.
                UpdateCenterRegion(e, false);
                FinishShowMask();
                _vd.Visibility = Visibility.Hidden;
                _vo.Visibility = Visibility.Visible;
            }
            base.OnMouseLeftButtonUp(e);
        }

        private bool isAutoSelect = true;
        /// <summary>
        /// Computes a selection centred on the canvas from ctl's size times scalnXY, with the width
        /// capped at 900. Example: canvas 1200x800, ctl 1000x600 and scalnXY 1.5 give w 900 and h
        /// 900. w is centred to x 150..1050; h is not below 800, so y spans 0..800, and _sr becomes
        /// (150, 0, 900, 800). A null ctl instead turns on mouse selection, and every later call
        /// returns at once.
        /// </summary>
        public void AutoSelect(double scalnXY,ContentControl ctl)
        {
            if (ctl == null)
            {
                isAutoSelect = false;
            }
            if (!isAutoSelect)
            {
                return;
            }
            double sx = 0;
            double sy = 0;
            double w = (ctl.ActualWidth - sx * 2) * scalnXY;//* 屏蔽范围值
            double h = (ctl.ActualHeight - sy * 2) * scalnXY;
            double tw = this.ActualWidth;
            double th = this.ActualHeight;
            if (w > 900)
            {
                w = 900;
            }
            Point point1 = new Point(0, 0);
            Point point2 = new Point(tw, th);
            if (w < tw)
            {
                point1.X = (tw - w) / 2;
                point2.X = point1.X + w;
            }
            if (h < th)
            {
                point1.Y = (th - h) / 2;
                point2.Y = point1.Y + h;
            }
            if (point1.X < sx)
            {
                point2.X = point2.X - (sx - point1.X);
                point1.X = sx;
            }
            if (point1.Y < sy)
            {
                point2.Y = point2.Y - (sy - point1.Y);
                point1.Y = 4;
            }
            // Clears _sr, shows the magnifier, outline and label, and captures the mouse, as a
            // press would; FinishShowMask below releases the capture.
            PrepareShowMask(new Point(0, 0));
            double left = point1.X < 0 ? 0 : point1.X > ActualWidth ? ActualWidth : point1.X;
            double top = point1.Y < 0 ? 0 : point1.Y > ActualHeight ? ActualHeight : point1.Y;
            double right = point2.X;
            double bottom = point2.Y;
            double width = right - left;
            double height = bottom - top;
            if (Math.Abs(width) >= SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(width) >= SystemParameters.MinimumVerticalDragDistance)
            {
                _md = true;
                double x = left < right ? left : right;
                double y = top < bottom ? top : bottom;
                double width2 = width < 0 ? -width : width;
                double height2 = height < 0 ? -height : height;
                // The left and top edges round up to whole pixels while the sizes truncate, so x
                // 150.5 and width 899.6 give 151 and 899.
                int x1 = (int)x;
                if (x > x1)
                {
                    x1++;
                }
                int y1 = (int)y;
                if (y > y1)
                {
                    y1++;
                }
                _sr = new Rect(x1, y1, (int)width2, (int)height2);
            }
            else
            {
                // When the computed width is below the drag distance, DefaultSize is used at
                // point1 if it is set; otherwise nothing is selected.
                if (DefaultSize != null)
                {
                    _md = true;
                    _sr = new Rect((int)point1.X,(int)point1.Y,(int)DefaultSize.Value.Width,(int)DefaultSize.Value.Height);
                }
                else
                {
                    _md = false;
                }
                
            }
            FinishShowMask();
            _vd.Visibility = Visibility.Hidden;
            _vo.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Starts a selection at e by clearing _sr and recording e as the start. The 120 px
        /// magnifier goes 10 px right of and below e, or 124 px in from the edge when e is within
        /// 130 px of it (ActualWidth 1000 and e.X 900 give left 876). Capturing the mouse makes
        /// moves and the release outside the canvas still arrive.
        /// </summary>
        private void PrepareShowMask(Point e)
        {
            _sr = Rect.Empty;
            Canvas.SetLeft(_vd, e.X + 130 > ActualWidth ? ActualWidth - 124 : e.X + 10);
            Canvas.SetTop(_vd, e.Y + 130 > ActualHeight ? ActualHeight - 124 : e.Y + 10);
            _vo.Visibility = _vs.Visibility = Visibility.Hidden;
            _vd.Visibility = _cr.Visibility = _border.Visibility = Visibility.Visible;
            _sp = e;
            if (!IsMouseCaptured)
            {
                CaptureMouse();
            }
        }

        private void FinishShowMask()
        {
            if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
            }
            // Only a usable region moves the ViewSreen onto it. ClearData then hides the magnifier
            // and operator panel, and the callers show the operator panel again.
            if (_md)
            {
                UpdateViewSreen(_sr);
                ClearData();
            }
        }


        public event EventHandler GetSreenCaputre;

        public event EventHandler CancleCaputre;

        /// <summary>
        /// 保存截屏
        /// </summary>
        public void SaveScreen(MouseButtonEventArgs e)
        {
            // Only a double click saves.
            if (e.ClickCount >= 2)
            {
                ClearData();
                SaveScreen();
            }
        }

        public void SaveScreen()
        {
            // Crops at the ViewSreen's current canvas position and size, not at _sr, so arrow-key
            // moves are included. Canvas units are used directly as BitMap pixels.
            Rect sarc = new Rect(Canvas.GetLeft(_vs), Canvas.GetTop(_vs), _vs.ActualWidth, _vs.ActualHeight);
            System.Drawing.Rectangle srec = sarc.ToRectangle();
            System.Drawing.Rectangle refrec = new System.Drawing.Rectangle(0, 0, srec.Width, srec.Height);
            // With no bitmap or a ViewSreen without area, nothing is raised and the overlay stays
            // visible.
            if (BitMap != null && sarc.Width > 0 && sarc.Height > 0)
            {
                // The cropped bitmap is not disposed here; it is passed as the sender of
                // GetSreenCaputre.
                Bitmap bitmap = new Bitmap(refrec.Width, refrec.Height, PixelFormat.Format32bppArgb);
                using (System.Drawing.Graphics g = Graphics.FromImage(bitmap))
                {
                    g.DrawImage(BitMap, refrec, srec, GraphicsUnit.Pixel);
                }
                EventHandler eve = GetSreenCaputre;
                if (eve != null)
                {
                    eve(bitmap, EventArgs.Empty);
                }
                _border.Visibility = Visibility.Hidden;
                Visibility = Visibility.Hidden;
            }

        }

        /// <summary>
        /// Hides the overlay and raises CancleCaputre with this control as sender. _sr is kept
        /// until the next BeginCaputre clears it.
        /// </summary>
        public void Cancle()
        {
            ClearData();
            _border.Visibility = Visibility.Hidden;
            Visibility = Visibility.Hidden;
            EventHandler eve = CancleCaputre;
            if (eve != null)
            {
                eve(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Resets the selection and panels, takes a new snapshot, then shows the overlay. The
        /// overlay becomes visible even when the snapshot failed and was only logged.
        /// </summary>
        public void BeginCaputre(Thickness t=new Thickness())
        {
            _sr = Rect.Empty;
            _border.Visibility = _vo.Visibility = Visibility.Hidden;
            _vs.Visibility = Visibility.Hidden;
            ClearData();
            _cr.Width = _cr.Height = 0.0;
            ScreenSnapshot(t);
            Visibility = Visibility.Visible;
        }


        private void ScreenSnapshot(Thickness t)
        {
            try
            {
                // Clearing the background first means a failed capture leaves no earlier image
                // behind the mask.
                Background = null;
                var win = this.GetAncestor<Window>();
                if (win != null)
                {
                    // The callback gets false before rendering and true in finally, so it is
                    // restored even when rendering throws.
                    if (ShowHiddenBackImage != null)
                    {
                         ShowHiddenBackImage(false);
                    }
                    // Looks up a UserControl named "Reference" in the window's name scope, then a
                    // Grid named "ViewBorder" in that control. The grid's size, truncated to whole
                    // pixels, sets the bitmap size.
                    var view = win.FindName("Reference") as UserControl;
                    var borderview = view.FindName("ViewBorder") as Grid;
                    int width = (int)borderview.ActualWidth;
                    int height = (int)borderview.ActualHeight;
                    var dv = new DrawingVisual();
                    using (var dc = dv.RenderOpen())
                    {
                        // The grid is painted through a VisualBrush and rendered at 96 DPI, so one
                        // device-independent unit becomes one bitmap pixel.
                        var vb = new VisualBrush(borderview)
                                         {
                                             Stretch = Stretch.None
                                         };
                        dc.DrawRectangle(vb, null,
                                         new Rect(0, 0, width, height));
                        dc.Close();
                    }
                    var renderBitmap = new RenderTargetBitmap(
                        width, height, 96, 96, PixelFormats.Default);
                    renderBitmap.Render(dv);
                    var encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(renderBitmap));
                    Bitmap rf = null;
                    // Encoding to PNG and decoding turns the WPF render into a GDI+ Bitmap. The
                    // Bitmap is decoded from the stream and copied before the stream is
                    // disposed.
                    using (var stream = new MemoryStream())
                    {
                        encoder.Save(stream);
                        stream.Seek(0, SeekOrigin.Begin);
                        using (var decoded = new Bitmap(stream))
                        {
                            rf = new Bitmap(decoded);
                        }
                    }
                    // BitMap is null only before the first successful capture, so the key handler
                    // is attached to the window once per instance rather than on every capture.
                    if (BitMap == null)
                    {
                        win.KeyDown += (s, e) =>
                                           {
                                               // Keys count only while the overlay is visible.
                                               // Escape cancels, and arrow keys move the ViewSreen
                                               // by one unit (Down gives (0, 1), Left gives (-1,
                                               // 0)). Other keys pass through unhandled.
                                               if (Visibility != Visibility.Visible)
                                               {
                                                   return;
                                               }
                                               if (e.Key== Key.Escape)
                                               {
                                                   Cancle();
                                               }
                                               else
                                               {
                                                   Point p = new Point();
                                                   if (e.Key== Key.Down)
                                                   {
                                                       p.Y = 1;
                                                   }
                                                   else if (e.Key == Key.Up)
                                                   {
                                                       p.Y = -1;
                                                   }
                                                   else if (e.Key == Key.Left)
                                                   {
                                                       p.X = -1;
                                                   }
                                                   else if (e.Key == Key.Right)
                                                   {
                                                       p.X = 1;
                                                   }
                                                   else
                                                   {
                                                       return;
                                                   }
                                                   _vs.Move(p);
                                                   e.Handled = true;
                                               }
                                           };

                    }
                    BitMap = rf;
                }
            }
            catch (Exception ex)
            {
                // Any failure during the capture is logged. BitMap keeps its previous value while
                // the background stays cleared.
                Log.Error("教材截图错误", ex);
            }
            finally
            {
                if (ShowHiddenBackImage != null)
                {
                    ShowHiddenBackImage(true);
                }
            }
        }

        /// <summary>
        /// Optional callback around the capture: it receives false before the grid is rendered and
        /// true afterwards.
        /// </summary>
        public Action<bool> ShowHiddenBackImage;

        public void ViewDetails(Point pt)
        {
            // Size label text such as "500x300", taken from the current _sr.
            _vd.SetPoint(pt, string.Format("{0}x{1}", _sr.Width, _sr.Height));
        }

        /// <summary>
        /// Lets outside code set the region directly; the next frame lays out the mask and outline
        /// around it.
        /// </summary>
        public void UpdateCenterRegion(Rect region)
        {
            _sr = region;
            ViewDetails(Mouse.GetPosition(this));
        }

        private void UpdateCenterRegion(MouseEventArgs e, bool isMove)
        {
            // A move with the left button up drops the start point, so nothing updates until the
            // next press.
            if (isMove && e.LeftButton != MouseButtonState.Pressed)
            {
                _sp = null;
            }
            if (_sp != null)
            {
                _ep = e.GetPosition(this);
                // Only the current point is clamped to the canvas, and the region spans it and the
                // start point. Example: start (300, 200) and pointer (100, 250) give _sr (100,
                // 200, 200, 50).
                double x = _ep.Value.X < 0 ? 0 : _ep.Value.X > ActualWidth ? ActualWidth : _ep.Value.X;
                double y = _ep.Value.Y < 0 ? 0 : _ep.Value.Y > ActualHeight ? ActualHeight : _ep.Value.Y;
                double right = _sp.Value.X;
                double bottom = _sp.Value.Y;
                double width = right - x;
                double height = bottom - y;
                if (Math.Abs(width) >= SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(width) >= SystemParameters.MinimumVerticalDragDistance)
                {
                    _md = true;
                    double x1 = x < right ? x : right;
                    double y1 = y < bottom ? y : bottom;
                    double width2 = width < 0 ? -width : width;
                    double height2 = height < 0 ? -height : height;
                    _sr = new Rect(x1, y1, width2, height2);
                }
                else
                {
                    // Below the drag distance, a release with DefaultSize set selects that size at
                    // the release point. A move, or no DefaultSize, leaves _md false, so
                    // FinishShowMask places nothing.
                    if (DefaultSize != null && !isMove)
                    {
                        _md = true;
                        _sr = new Rect(_ep.Value.X, _ep.Value.Y, DefaultSize.Value.Width, DefaultSize.Value.Height);
                    }
                    else
                    {
                        _md = false;
                    }
                }
            }
        }

        private void UpdateViewSreen(Rect region)
        {
            // The ViewSreen is shown only when the region is strictly larger than its minimum
            // size; otherwise it stays hidden as PrepareShowMask left it.
            if (region.Width > _vs.MinWidth && region.Height > _vs.MinHeight)
            {
                _vs.Width = region.Width;
                _vs.Height = region.Height;
                Canvas.SetLeft(_vs, region.Left);
                Canvas.SetTop(_vs, region.Top);
                _vs.Visibility = Visibility.Visible;
            }
        }


        /// <summary>
        /// Shows exactly one of the magnifier and the operator panel.
        /// </summary>
        public void ShowDetails(bool flag)
        {
            _vd.Visibility = flag ? Visibility.Visible : Visibility.Hidden;
            _vo.Visibility = !flag ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Runs every frame. With canvas 1200x800 and _sr (350, 250, 500, 300), the label sits at
        /// (350, 234) and the magnifier at (860, 560). The outline matches _sr, and the operator
        /// panel sits at (770, 554), 80 left of the right edge and 4 below the bottom. Near the
        /// canvas edges, the label and panels shift up or left over the region instead.
        /// </summary>
        private void UpdateCenterLayout()
        {
            if (!_sr.IsEmpty)
            {
                _text.Text = string.Format("{0}x{1}", _sr.Width, _sr.Height);
                Canvas.SetLeft(_border, _sr.Left);
                Canvas.SetTop(_border, _sr.Top > 16 ? _sr.Top - 16 : _sr.Top);
                double x = _sr.Left + _sr.Width;
                Canvas.SetLeft(_vd, x + 130 > ActualWidth ? x - 124 : x + 10);
                double y = _sr.Top + _sr.Height;
                Canvas.SetTop(_vd, y + 130 > ActualHeight ? y - 124 : y + 10);
                Canvas.SetLeft(_cr, _sr.Left);
                Canvas.SetTop(_cr, _sr.Top);
                _cr.Width = _sr.Width;
                _cr.Height = _sr.Height;
                Canvas.SetLeft(_vo, x - 80 > 0 ? x - 80 : 0);
                Canvas.SetTop(_vo, y + 36 > ActualHeight ? y - 36 : y + 4);
            }
            else
            {
                // Without a selection the operator panel is hidden.
                if (_vo.Visibility == Visibility.Visible)
                {
                    _vo.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Dims everything outside _sr with four strips: a left strip, a full-height right strip,
        /// and top and bottom strips filling the columns between them. For canvas 1200x800 and _sr
        /// (350, 250, 500, 300), the left and right strips are 350 wide. The top strip starts at x
        /// 350 and is 500 by 250, and so is the bottom strip. Negative sizes clamp to zero, and
        /// unchanged values are not reassigned.
        /// </summary>
        private void UpdateMaskLayout()
        {
            double actualHeight = ActualHeight;
            double actualWidth = ActualWidth;
            if (_sr.IsEmpty)
            {
                // With no selection the left strip covers the whole canvas and the others
                // collapse, so the entire image is dimmed.
                Canvas.SetLeft(_lr, 0);
                Canvas.SetTop(_lr, 0);
                _lr.Width = actualWidth;
                _lr.Height = actualHeight;
                _rr.Width = _rr.Height = _tr.Width = _tr.Height = _br.Width = _br.Height = 0;
            }
            else
            {
                double width = _sr.Left;
                if (_lr.Width != width)
                {
                    _lr.Width = width < 0 ? 0 : width;
                }
                width = actualWidth - _sr.Right;
                if (_rr.Width != width)
                {
                    _rr.Width = width < 0 ? 0 : width;
                }
                if (_rr.Height != actualHeight)
                {
                    _rr.Height = actualHeight;
                }
                Canvas.SetLeft(_tr, _lr.Width);
                Canvas.SetLeft(_br, _lr.Width);
                width = actualWidth - _lr.Width - _rr.Width;
                if (_tr.Width != width)
                {
                    _tr.Width = width < 0 ? 0 : width;
                }
                width = _sr.Top;
                if (_tr.Height != width)
                {
                    _tr.Height = width < 0 ? 0 : width;
                }

                _br.Width = _tr.Width;
                width = actualHeight - _sr.Bottom;
                if (_br.Height != width)
                {
                    _br.Height = width < 0 ? 0 : width;
                }
            }
        }
    }
}
