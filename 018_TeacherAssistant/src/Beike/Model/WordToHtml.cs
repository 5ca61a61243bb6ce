/*
 * Converts a Word document to HTML by driving a separate Word instance through COM interop. The
 * static constructor starts Word and quits it at once to set CanConvert, so callers can check
 * whether Word is available before converting. Converter works on a temporary copy of the source,
 * saves it as HTML in a new temp folder and returns that path, or null when the file is missing or
 * Word throws. BeginConverter runs Converter on a thread-pool thread and raises CompliteConverter
 * on the WPF dispatcher with the path or null.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Office.Interop.Word;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Logger;

namespace TeacherAssistant.Beike.Model
{
    class WordToHtml
    {

        /// <summary>
        /// 可以转换
        /// </summary>
        public static bool CanConvert { get; private set; }

        /// <summary>
        /// Runs once, before the type is first used. Launching Word and quitting without saving is
        /// the whole probe, and any exception leaves CanConvert false.
        /// </summary>
        static WordToHtml()
        {
            try
            {
                var appWord = new Microsoft.Office.Interop.Word.Application();
                // Type.Missing fills every optional COM parameter, which these interop methods
                // take by ref.
                object nullobj = System.Type.Missing;

                object obj = WdSaveOptions.wdDoNotSaveChanges;
                appWord.Quit(ref obj, ref nullobj, ref nullobj);//word转换完成之后立即关闭word进程
                CanConvert = true;
            }
            catch (Exception)
            {
                // 未装word
            }
        }

        public string Converter(string file)
        {

            if (File.Exists(file))
            {
                // Word opens a copy with a GUID-based name in the temp folder rather than the
                // caller's file, so repeated conversions of the same file never share a path. The
                // original extension is kept on the copy.
                var tempfile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + Path.GetExtension(file));

                File.Copy(file, tempfile, true);
                // Each call starts its own Word instance, and the finally block closes it.
                var appWord = new Microsoft.Office.Interop.Word.Application();
                object nullobj = System.Type.Missing;
                try
                {
                    object filename = tempfile;

                    appWord.Documents.Open(ref filename, ref nullobj, ref nullobj,
                        ref nullobj, ref nullobj, ref nullobj,
                        ref nullobj, ref nullobj, ref nullobj,
                        ref nullobj, ref nullobj, ref nullobj,
                        ref nullobj, ref nullobj, ref nullobj, ref nullobj);

                    object format = WdSaveFormat.wdFormatHTML;

                    // The output goes to <temp>\<new GUID>\LessonHtml, a folder unique to this
                    // call, so outputs of different calls never share a folder.
                    var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "LessonHtml");
                    if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                    // The HTML takes the original file's base name, not the temp copy's. For
                    // example, C:\docs\lesson1.docx becomes ...\LessonHtml\lesson1.html.
                    var filepath = Path.Combine(folder, string.Format("{0}.html", Path.GetFileNameWithoutExtension(file)));
                    filename = filepath;

                    // Creates an empty file at the target path before SaveAs, and Dispose releases
                    // the handle straight away so Word can write over it.
                    File.Create(filename.ToString()).Dispose();
                    appWord.ActiveDocument.SaveAs(ref filename, ref format,
                        ref nullobj, ref nullobj, ref nullobj,
                        ref nullobj, ref nullobj, ref nullobj,
                        ref nullobj, ref nullobj, ref
                        nullobj, ref nullobj,
                        ref nullobj, ref nullobj, ref nullobj, ref nullobj);
                    return filepath;
                }
                catch (Exception e)
                {
                    // Any failure while opening or saving gives null, the same result as a missing
                    // source file.
                    return null;
                }
                finally
                {
                    // Marks the Normal template as saved so quitting does not try to save it.
                    appWord.NormalTemplate.Saved = true;

                    object obj = WdSaveOptions.wdDoNotSaveChanges;
                    // Closes a document only if one is open. When Open threw, Documents is empty
                    // and there is no ActiveDocument.
                    if (appWord.Documents.Count > 0)
                        appWord.ActiveDocument.Close(ref obj, ref nullobj, ref nullobj);//关闭文档
                    appWord.Quit(ref obj, ref nullobj, ref nullobj);//word转换完成之后立即关闭word进程
                    // Removes the temp copy after Word has quit. DelectFile ignores errors when
                    // deleting.
                    DelectFile(tempfile);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns at once, and the result arrives later through CompliteConverter.
        /// </summary>
        public void BeginConverter(string file)
        {
            Func<string, string> func = this.Converter;
            func.BeginInvoke(file, ar =>
            {
                string path = null;
                try
                {
                    // EndInvoke rethrows any exception from Converter. It is swallowed here, so
                    // path stays null and the event still fires.
                    path = func.EndInvoke(ar);
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Fires in every case, on the dispatcher thread, so handlers may touch the UI.
                    // A null path means no HTML was produced.
                    Invoke(() => OnCompliteConverter(path));
                }
            }, null);

        }

        public event Action<string> CompliteConverter;

        private void OnCompliteConverter(string msg)
        {
            var action = CompliteConverter;
            if (action != null)
            {
                action(msg);
            }
        }

        private void DelectFile(string file)
        {
            if (File.Exists(file))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Runs act synchronously on the current WPF application's dispatcher, blocking the calling
        /// thread until it finishes. A null act is ignored.
        /// </summary>
        private void Invoke(Action act, DispatcherPriority dp = DispatcherPriority.Normal)
        {
            if (act != null)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(dp, act);
            }
        }
    }
}
