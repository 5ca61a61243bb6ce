/*
 * Builds the filter string for a file dialog from the uppercase extension arrays below. It starts
 * with an "all files" entry whose pattern joins every listed category's patterns, then adds one
 * label and pattern pair per category, all separated by "|". Some arrays are public for other
 * callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TeacherAssistant.Core
{
    public static class FilterHelper
    {
        public static string GetExtFilters()
        {
            var sb = new StringBuilder();
            List<Tuple<string, string>> list = new List<Tuple<string, string>>();
            list.Add(Tuple.Create<string, string>("Doc文档", GetFilterToAppend(Exts_Doc)));
            list.Add(Tuple.Create<string, string>("Excel文档", GetFilterToAppend(Exts_Excel)));
            list.Add(Tuple.Create<string, string>("文本文件", GetFilterToAppend(Exts_TXT)));
            list.Add(Tuple.Create<string, string>("Pdf文档", GetFilterToAppend(Exts_PDF)));
            list.Add(Tuple.Create<string, string>("幻灯片", GetFilterToAppend(Exts_PPT)));
            list.Add(Tuple.Create<string, string>("图片", GetFilterToAppend(Exts_Image)));
            list.Add(Tuple.Create<string, string>("音频", GetFilterToAppend(Exts_Audio)));
            list.Add(Tuple.Create<string, string>("视频", GetFilterToAppend(Exts_Video)));
            list.Add(Tuple.Create<string, string>("SWF文件", GetFilterToAppend(Exts_SWF)));

            // The first pattern concatenates every category pattern, so the result begins with
            // "*.doc;*.docx;*.xls;*.xlsx;" and continues through the SWF pattern.
            sb.Append("全部文件|");
            foreach (var item in list)
            {

                sb.Append(item.Item2);
            }

            // Each pair is prefixed with "|" so labels and patterns keep alternating after the
            // first entry, which is the layout a dialog's Filter property expects.
            foreach (var item in list)
            {
                sb.Append("|" + item.Item1 + "|" + item.Item2);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Turns {".DOC", ".DOCX"} into "*.doc;*.docx;", keeping the trailing semicolon; an empty
        /// array gives an empty string.
        /// </summary>
        private static string GetFilterToAppend(string[] exts)
        {
            StringBuilder all = new StringBuilder();
            foreach (var item in exts)
            {
                all.AppendFormat("*{0};", item.ToLower());
            }
            return all.ToString();
        }

        static string[] Exts_Doc = new string[] { ".DOC", ".DOCX" };
        static string[] Exts_Excel = new string[] { ".XLS", ".XLSX" };
        static string[] Exts_HTML = new string[] { ".HTML" };
        public static string[] Exts_Image = new string[] { ".JPG", ".BMP", ".PNG", ".GIF" };
        static string[] Exts_EDU = new string[] { ".EDU" };
        public static string[] Exts_Audio = new string[] { ".MP3", ".WMA", ".WAV", ".M4A" };
        static string[] Exts_PDF = new string[] { ".PDF" };
        static string[] Exts_PPT = new string[] { ".PPT", ".PPTX" };
        static string[] Exts_TXT = new string[] { ".TXT" };
        static string[] Exts_SWF = new string[] { ".SWF" };
        public static string[] Exts_Video = new string[] { ".FLV", ".AVI", ".WMV", ".MP4", ".ASF" };
        static string[] Exts_Zip = new string[] { ".ZIP", ".7Z", ".RAR" };
        static string[] Exts_EXE = new string[] { ".EXE" };
        static string[] Exts_FILE = new string[] { ".FILE" };

        /// <summary>
        /// Entries are kept uppercase with a leading dot; any caller comparing them to file
        /// extensions has to match that case.
        /// </summary>
        public static string[] Exts_CMS = new string[] { ".TXT", ".DOC", ".DOCX", ".XLS", ".XLSX", ".PPT", ".PPTX", ".WPS", ".PDF", ".SWF" };


        public static string[] Exts_HomeWork = new string[] { ".MP4", ".MP3", ".JPG", ".PNG", ".BMP", ".DOC", ".DOCX", ".XLS", ".XLSX", ".PPT", ".PPTX" };
    }
}
