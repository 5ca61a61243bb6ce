/*
 * Wraps a file path so callers can get the page count and rendered pages without holding a reader
 * open. The constructor checks that the file exists, then opens a PdfReader once to record the
 * page count and disposes it. Each later call opens a fresh PdfReader on the same path, asks it
 * for a page image or base scale, and disposes it before returning.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;
using TeacherAssistant.CoursewareEditor.BookReader.Reader;

namespace TeacherAssistant.CoursewareEditor.BookReader.PdfReader.Core
{
    public class SimplePdfReader
    {
        private readonly string _path;
        private readonly int _size;
        public SimplePdfReader(string path)
        {
            if (File.Exists(path))
            {
                _path = path;
                using (PdfReader reader = new PdfReader(path))
                {
                    _size = reader.Count;
                }
            }
            else
            {
                // A missing file raises NullReferenceException carrying this message, so callers
                // must catch that type.
                throw new NullReferenceException("找不到该文件");
            }
        }
        public int Count { get { return _size; } }
        public string SourcePath { get { return _path; } }
        /// <summary>
        /// 获得页面图形的方法
        /// </summary>
        /// <param name="page">页码 自然页码</param>
        /// <param name="scaln">页面相对于页面大小的比例</param>
        /// <returns></returns>
        public Bitmap GetBitmap(int page, float scaln)
        {
            using (PdfReader reader = new PdfReader(this._path))
            {
                // The page Bitmap leaves the using block as the result, and the reader is disposed
                // only after GetPage has finished.
                return reader.GetPage(page, scaln, true);
            }
        }

        /// <summary>
        /// 获得页面图形的方法
        /// </summary>
        /// <param name="page">页码 自然页码</param>
        ///  <param name="scaln">页面相对于页面大小的比例</param>
        /// <returns></returns>
        public BitmapSource GetBitmapSource(int page, float scaln)
        {
            using (PdfReader reader = new PdfReader(this._path))
            {
                // The Bitmap is converted to a BitmapSource through BitmapReader while the reader
                // is still open.
                return BitmapReader.GetImageSource(reader.GetPage(page, scaln, true));
            }
        }
        /// <summary>
        ///  获取当前视窗自适应缩放比，防止内存溢出
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public double GetBaseScaln(double width, double height, bool IsByX = false)
        {
            using (PdfReader reader = new PdfReader(this._path))
            {
                // IsByX is not passed on; both flags given to the reader are always true.
                return reader.GetBaseScaln(width, height, true, true);
            }
        }
    }
}
