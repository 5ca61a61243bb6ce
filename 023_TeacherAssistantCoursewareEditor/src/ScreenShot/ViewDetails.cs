/*
 * Shows a small magnifier panel for a screenshot selection. It enlarges a 24x18 pixel patch of
 * BitMap around a point five times, draws a crosshair over it, and adds a size label and the RGB
 * value of the pixel under the point. The owner assigns BitMap, makes the panel visible, then
 * calls SetPoint as the pointer moves; SetPoint does nothing while either is missing. Each call
 * crops and scales a fresh bitmap in ScreenSnapshotView and reads the pixel colour in GetRGb.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Point = System.Windows.Point;
using Image = System.Windows.Controls.Image;
using Rectangle = System.Drawing.Rectangle;

namespace TeacherAssistant.CoursewareEditor.BookReader.ScreenShot
{
    class ViewDetails : Border
    {
        /// <summary>
        /// Magnification factor. It also gives the crosshair stroke thickness, and with width it
        /// gives the 120 px crosshair length (24 * 5).
        /// </summary>
        private const int Scale = 5;
        /// <summary>
        /// width and height are the source patch size in bitmap pixels; scaled by Scale they give a
        /// 120x90 image.
        /// </summary>
        private const int width = 24;
        private const int height = 18;
        private readonly Image _img = new Image();
        private readonly TextBlock _rgb = new TextBlock();
        private readonly TextBlock _size = new TextBlock();

        public ViewDetails()
        {
            // Fixed 120x120 panel, hidden until the owner shows it; the owner's placement offsets
            // of 124 and 130 rely on this size.
            Height = 120;
            Width = 120;
            Background = new
                               System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
            Visibility = Visibility.Hidden;
            System.Windows.Media.SolidColorBrush brush = new
                                                   System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 49, 106, 196));
            BorderThickness = new Thickness(1);
            BorderBrush = brush;
            // Row 0 takes what is left after the two 15 px rows and stacks the image with both
            // crosshair lines. Row 1 holds the size text and row 2 the RGB text.
            Grid g = new Grid();
            g.RowDefinitions.Add(new RowDefinition());
            g.RowDefinitions.Add(new RowDefinition {Height = new GridLength(15)});
            g.RowDefinitions.Add(new RowDefinition {Height = new GridLength(15)});
            g.Children.Add(_img);
            _img.SetValue(Grid.RowProperty, 0);
            // Vertical crosshair arm: a zero-width line centred horizontally, 120 px long and 5 px
            // thick, drawn over the image in the same cell.
            Line line = new Line
                            {
                                HorizontalAlignment = HorizontalAlignment.Center,
                                X1 = 0,
                                X2 = 0,
                                Y1 = 0,
                                Y2 = width * Scale,
                                Stroke = brush,
                                StrokeThickness = Scale
                            };
            g.Children.Add(line);
            line.SetValue(Grid.RowProperty, 0);
            // Horizontal crosshair arm, centred vertically in the same cell.
            Line line1 = new Line
                             {
                                 VerticalAlignment = VerticalAlignment.Center,
                                 X1 = 0,
                                 X2 = width * Scale,
                                 Y1 = 0,
                                 Y2=0,
                                 Stroke = brush,
                                 StrokeThickness = Scale
                             };
            g.Children.Add(line1);
            line1.SetValue(Grid.RowProperty, 0);
            Border border = new Border
                                {
                                    Background =
                                        new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(95, 122, 164))
                                };
            _rgb.TextAlignment = TextAlignment.Left;
            border.Child = _size;
            g.Children.Add(border);
            border.SetValue(Grid.RowProperty, 1);
            Border border1 = new Border
                                 {
                                     Background =
                                         new System.Windows.Media.SolidColorBrush(
                                         System.Windows.Media.Color.FromRgb(95, 122, 164))
                                 };
            _rgb.TextAlignment = TextAlignment.Left;
            border1.Child = _rgb;
            g.Children.Add(border1);
            border1.SetValue(Grid.RowProperty, 2);
            Child = g;
        }

        public Bitmap BitMap { get; set; }

        /// <summary>
        /// Truncates the point to whole pixels, so (100.7, 50.2) becomes (100, 50). Image, RGB and
        /// size text change together only when a snapshot was produced; otherwise the previous
        /// content stays.
        /// </summary>
        public void SetPoint(Point pt, string size)
        {
            int x = (int)pt.X;
            int y = (int)pt.Y;
            if (BitMap != null && Visibility == Visibility.Visible)
            {
                BitmapSource snapshot = ScreenSnapshotView(x, y, BitMap);
                if (snapshot != null)
                {
                    _img.Source = snapshot;
                    _rgb.Text = GetRGb(x, y, BitMap);
                    _size.Text = size;
                }
            }
        }

        private BitmapSource ScreenSnapshotView(int x, int y, Bitmap bit)
        {
            // Source patch centred on (x, y): for (100, 50) it is (88, 41, 24, 18). It is drawn
            // into a 120x90 target, so each source pixel becomes a 5x5 block.
            Rectangle srec = new Rectangle(x - width / 2, y - height / 2, width, height);
            Rectangle refrec = new Rectangle(0, 0, srec.Width * Scale, srec.Height * Scale);
            if (bit != null)
            {
                // The scaled image is converted to a BitmapSource inside the using block, before
                // the GDI+ bitmap is disposed.
                using (Bitmap bitmap = new Bitmap(refrec.Width, refrec.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
                {
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
                    {
                        g.DrawImage(bit, refrec, srec, GraphicsUnit.Pixel);
                    }
                    return bitmap.ToBitmapSource();
                }
            }
            return null;
        }

        /// <summary>
        /// Returns "RGB:(r,g,b)" without alpha. It returns an empty string when a coordinate fails
        /// the bounds check or GetPixel throws.
        /// </summary>
        private string GetRGb(int x, int y, Bitmap bit)
        {
            if (x >= 0 && x <= bit.Width && y >= 0 && y <= bit.Height)
            {
                try
                {
                    System.Drawing.Color color = bit.GetPixel(x, y);
                    return string.Format("RGB:({0},{1},{2})", color.R, color.G, color.B);
                }
                catch
                {
                }
            }
            return "";
        }
    }
}
