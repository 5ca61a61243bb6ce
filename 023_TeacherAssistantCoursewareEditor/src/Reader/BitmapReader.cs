using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace TeacherAssistant.CoursewareEditor.BookReader.Reader
{
    /// <summary>
    /// A book read page by page as bitmaps (PDF through MuPDF, or the image books). CurPageNo is the
    /// 0-based page last shown.
    /// </summary>
    public abstract class BitmapReader : IDisposable
    {
        protected BitmapReader()
        {
            Scale = 1.0F;
        }

        /// <summary>
        /// 页面相对于页面大小的比例
        /// </summary>
        public float Scale { get; set; }

        /// <summary>
        /// 页数
        /// </summary>
        public abstract int Count { get; }

        /// <summary>
        /// 当前页（从0开始）
        /// </summary>
        public int CurPageNo { get; set; }

        /// <summary>
        /// 画出一页（从0开始）
        /// </summary>
        protected abstract Bitmap RenderPage(int index, float scale);

        /// <summary>
        /// 页面原始大小（从0开始）
        /// </summary>
        protected abstract SizeF GetPageSize(int index);

        /// <summary>
        /// Draws the page at the given scale; with setCurrent it also becomes the current page.
        /// An index outside the book gives null.
        /// </summary>
        public Bitmap GetPage(int index, float scale, bool setCurrent = false)
        {
            if (index < 0 || index >= Count)
            {
                return null;
            }
            if (setCurrent)
            {
                CurPageNo = index;
            }
            return RenderPage(index, scale);
        }

        public Bitmap GetPage(int index)
        {
            return GetPage(index, Scale, true);
        }

        public Bitmap GetCurrentPage()
        {
            return GetPage(CurPageNo);
        }

        public Bitmap GetNextPage()
        {
            return GetPage(Math.Min(CurPageNo + 1, Count - 1));
        }

        public Bitmap GetPrePage()
        {
            return GetPage(Math.Max(CurPageNo - 1, 0));
        }

        /// <summary>
        /// The scale at which the current page fits the given width, height or both.
        /// </summary>
        public double GetBaseScaln(double width, double height, bool widthAuto, bool heightAuto)
        {
            SizeF size = Count > 0 ? GetPageSize(Math.Min(Math.Max(CurPageNo, 0), Count - 1)) : SizeF.Empty;
            if (size.Width <= 0 || size.Height <= 0)
            {
                return 1;
            }
            if (widthAuto && !heightAuto)
            {
                return width / size.Width;
            }
            if (!widthAuto && heightAuto)
            {
                return height / size.Height;
            }
            if (widthAuto && heightAuto)
            {
                return Math.Min(width / size.Width, height / size.Height);
            }
            return 1;
        }

        /// <summary>
        /// A frozen copy of the bitmap, usable from any thread; null for null.
        /// </summary>
        public static BitmapSource GetImageSource(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return null;
            }
            using (var ms = new MemoryStream())
            {
                bitmap.Save(ms, ImageFormat.Png);
                ms.Position = 0;
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = ms;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }

        public virtual void Dispose()
        {
        }
    }
}
