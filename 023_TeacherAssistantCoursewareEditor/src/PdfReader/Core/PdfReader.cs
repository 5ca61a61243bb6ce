using System;
using System.Drawing;
using TeacherAssistant.CoursewareEditor.BookReader.Reader;

namespace TeacherAssistant.CoursewareEditor.BookReader.PdfReader.Core
{
    /// <summary>
    /// Reads a PDF file through MuPDF (NativeMethods); the document stays open until Dispose.
    /// </summary>
    public class PdfReader : BitmapReader
    {
        private IntPtr _context;
        private IntPtr _stream;
        private IntPtr _document;
        private readonly int _count;
        private readonly object _sync = new object();

        public PdfReader(string path)
        {
            _context = NativeMethods.NewContext(IntPtr.Zero, IntPtr.Zero, 256 << 20);
            _stream = NativeMethods.OpenFile(_context, path);
            _document = NativeMethods.OpenDocumentStream(_context, _stream);
            if (_document == IntPtr.Zero)
            {
                Dispose();
                throw new InvalidOperationException("无法打开PDF文件");
            }
            _count = NativeMethods.CountPages(_document);
        }

        public override int Count
        {
            get { return _count; }
        }

        protected override SizeF GetPageSize(int index)
        {
            lock (_sync)
            {
                IntPtr page = NativeMethods.LoadPage(_document, index);
                try
                {
                    var bound = new NativeMethods.Rectangle();
                    NativeMethods.BoundPage(_document, page, ref bound);
                    return new SizeF(bound.Right - bound.Left, bound.Bottom - bound.Top);
                }
                finally
                {
                    NativeMethods.FreePage(_document, page);
                }
            }
        }

        protected override Bitmap RenderPage(int index, float scale)
        {
            lock (_sync)
            {
                IntPtr page = NativeMethods.LoadPage(_document, index);
                try
                {
                    var bound = new NativeMethods.Rectangle();
                    NativeMethods.BoundPage(_document, page, ref bound);
                    return Core.RenderPage.GetBitmap(_context, _document, page, bound, scale);
                }
                finally
                {
                    NativeMethods.FreePage(_document, page);
                }
            }
        }

        public override void Dispose()
        {
            lock (_sync)
            {
                if (_document != IntPtr.Zero)
                {
                    NativeMethods.CloseDocument(_document);
                    _document = IntPtr.Zero;
                }
                if (_stream != IntPtr.Zero)
                {
                    NativeMethods.CloseStream(_stream);
                    _stream = IntPtr.Zero;
                }
                if (_context != IntPtr.Zero)
                {
                    NativeMethods.FreeContext(_context);
                    _context = IntPtr.Zero;
                }
            }
        }
    }
}
