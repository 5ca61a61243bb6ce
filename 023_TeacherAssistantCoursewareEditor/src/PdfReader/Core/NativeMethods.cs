using System;
using System.Runtime.InteropServices;

namespace TeacherAssistant.CoursewareEditor.BookReader.PdfReader.Core
{
    /// <summary>
    /// Calls into the native MuPDF library (libmupdf.dll, not shipped with the source). Without it
    /// the first call throws DllNotFoundException, which PdfViewViewModel reports as a damaged file.
    /// </summary>
    internal static class NativeMethods
    {
        private const string DLL = "libmupdf.dll";

        [StructLayout(LayoutKind.Sequential)]
        public struct Rectangle
        {
            public float Left, Top, Right, Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct Matrix
        {
            public float A, B, C, D, E, F;
        }

        [DllImport(DLL, EntryPoint = "fz_new_context", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NewContext(IntPtr alloc, IntPtr locks, uint maxStore);

        [DllImport(DLL, EntryPoint = "fz_free_context", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeContext(IntPtr ctx);

        [DllImport(DLL, EntryPoint = "fz_open_file_w", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr OpenFile(IntPtr ctx, string fileName);

        [DllImport(DLL, EntryPoint = "fz_close", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CloseStream(IntPtr stm);

        [DllImport(DLL, EntryPoint = "pdf_open_document_with_stream", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr OpenDocumentStream(IntPtr ctx, IntPtr stm);

        [DllImport(DLL, EntryPoint = "pdf_close_document", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CloseDocument(IntPtr doc);

        [DllImport(DLL, EntryPoint = "pdf_count_pages", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CountPages(IntPtr doc);

        [DllImport(DLL, EntryPoint = "pdf_load_page", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr LoadPage(IntPtr doc, int pageNumber);

        [DllImport(DLL, EntryPoint = "pdf_free_page", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreePage(IntPtr doc, IntPtr page);

        [DllImport(DLL, EntryPoint = "pdf_bound_page", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr BoundPage(IntPtr doc, IntPtr page, ref Rectangle bound);

        [DllImport(DLL, EntryPoint = "pdf_run_page", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RunPage(IntPtr doc, IntPtr page, IntPtr dev, ref Matrix transform, IntPtr cookie);

        [DllImport(DLL, EntryPoint = "fz_find_device_colorspace", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FindDeviceColorSpace(IntPtr ctx, string colorspace);

        [DllImport(DLL, EntryPoint = "fz_new_pixmap", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NewPixmap(IntPtr ctx, IntPtr colorspace, int width, int height);

        [DllImport(DLL, EntryPoint = "fz_clear_pixmap_with_value", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ClearPixmap(IntPtr ctx, IntPtr pix, int byteValue);

        [DllImport(DLL, EntryPoint = "fz_pixmap_samples", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetSamples(IntPtr ctx, IntPtr pix);

        [DllImport(DLL, EntryPoint = "fz_drop_pixmap", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DropPixmap(IntPtr ctx, IntPtr pix);

        [DllImport(DLL, EntryPoint = "fz_new_draw_device", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NewDrawDevice(IntPtr ctx, IntPtr pix);

        [DllImport(DLL, EntryPoint = "fz_free_device", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeDevice(IntPtr dev);
    }
}
