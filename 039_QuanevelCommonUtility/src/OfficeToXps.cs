using System;
using System.IO;
using Microsoft.Office.Core;
using Quanevel.Common.Utility.Logger;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Word = Microsoft.Office.Interop.Word;

namespace Quanevel.Common.Utility
{
    /// <summary>
    /// Word and PowerPoint documents saved as XPS (print layout) through Office automation, for the
    /// document preview. Where Office is not installed the conversion fails: logged, false.
    /// </summary>
    public static class OfficeToXps
    {
        /// <summary>
        /// Whether the extension (with its dot, any case) is a Word or PowerPoint document.
        /// </summary>
        public static bool IsOffice(string ext)
        {
            switch ((ext ?? "").ToLower())
            {
                case ".doc":
                case ".docx":
                case ".ppt":
                case ".pptx":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Writes the XPS copy of file to xpsFile; completed, when given, gets the result too.
        /// </summary>
        public static bool ConvertToXps(string file, string xpsFile, Action<bool> completed = null)
        {
            bool ok = false;
            try
            {
                var ext = Path.GetExtension(file).ToLower();
                if (File.Exists(file) && IsOffice(ext))
                {
                    ok = ext.StartsWith(".doc") ? WordToXps(file, xpsFile) : PptToXps(file, xpsFile);
                }
            }
            catch (Exception ex)
            {
                Log.Error("转换XPS失败:" + file, ex);
            }
            if (completed != null) completed(ok);
            return ok;
        }

        private static bool WordToXps(string file, string xpsFile)
        {
            var app = new Word.Application();
            object missing = Type.Missing;
            object dontSave = Word.WdSaveOptions.wdDoNotSaveChanges;
            try
            {
                object fileName = file;
                object readOnly = true;
                var doc = app.Documents.Open(ref fileName, ref missing, ref readOnly, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing);
                object target = xpsFile;
                object format = Word.WdSaveFormat.wdFormatXPS;
                doc.SaveAs(ref target, ref format, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing);
                doc.Close(ref dontSave, ref missing, ref missing);
                return File.Exists(xpsFile);
            }
            finally
            {
                app.Quit(ref dontSave, ref missing, ref missing);
            }
        }

        private static bool PptToXps(string file, string xpsFile)
        {
            var type = Type.GetTypeFromProgID("PowerPoint.Application");
            if (type == null)
            {
                Log.Warn("未安装PowerPoint，无法转换XPS:" + file);
                return false;
            }
            var app = (PowerPoint.Application)Activator.CreateInstance(type);
            try
            {
                var pres = app.Presentations.Open(file, MsoTriState.msoTrue, MsoTriState.msoFalse, MsoTriState.msoFalse);
                pres.SaveAs(xpsFile, PowerPoint.PpSaveAsFileType.ppSaveAsXPS);
                pres.Close();
                return File.Exists(xpsFile);
            }
            finally
            {
                app.Quit();
            }
        }
    }
}
