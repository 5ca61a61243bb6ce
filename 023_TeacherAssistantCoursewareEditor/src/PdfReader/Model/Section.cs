/*
 * Models a tree of page sections that maps absolute page numbers to displayed labels and back.
 * Each section covers pages start to end, is labelled from startNo with a numberType prefix, and
 * can hold child Sections. Lookups search the children first and recurse into the first match,
 * falling back to the section itself, so the deepest match wins. GetShowNo turns a page into a
 * label. GetPageNo splits a label into its prefix and number and maps it back to a page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace TeacherAssistant.CoursewareEditor.BookReader.PdfReader.Model
{
    public class Section
    {
        public string title { get; set; }
        public BitmapSource Image { get; set; }
        public int start { get; set; }
        public int end { get; set; }
        public int startNo { get; set; }
        public int endNo { get; set; }
        public string numberType { get; set; }

        public string GetShowNo(int pageno)
        {
            Section current = GetSection(pageno);
            if (current != null)
            {
                // E.g. a section with start 10, startNo 1 and numberType "P" labels page 12 as
                // "P3".
                return string.Format("{0}{1}", current.numberType, current.startNo + pageno - current.start);
            }
            return "";
        }
        public Section GetSection(int pageno)
        {
            for (int i = 0, j = Sections.Count; i < j; i++)
            {
                Section s = Sections[i];
                if (s.start <= pageno && s.end >= pageno)
                {
                    // The first child whose range contains the page decides the result; later
                    // children with overlapping ranges are never tried.
                    return s.GetSection(pageno);
                }
            }
            // Only pages above 0 can match a section itself.
            if (pageno > 0 && pageno >= start && pageno <= end)
            {
                return this;
            }
            return null;
        }

        private string GetType(string str)
        {
            string type = "";
            if (!string.IsNullOrWhiteSpace(str))
            {
                char[] chars = str.Trim().ToCharArray();
                for (int i = 0, j = chars.Length; i < j; i++)
                {
                    if (char.IsDigit(chars[i]))
                    {
                        break;
                    }
                    type += chars[i];
                }
            }
            return type;
        }
        private int GetPn(string showno, string type)
        {
            int pn = -1;
            if (!string.IsNullOrWhiteSpace(type))
            {
                // Every occurrence of the prefix is removed before parsing, and a failed TryParse
                // sets pn to 0, so an unparseable label is treated as number 0.
                int.TryParse(showno.Trim().Replace(type, ""), out pn);
            }
            else
            {
                int.TryParse(showno.Trim(), out pn);
            }
            return pn;
        }
        public int GetPageNo(string showno)
        {
            string type = GetType(showno);
            int pn = GetPn(showno, type);

            if (pn >= 0)
            {
                Section s = GetSection(type, pn);
                if (s != null)
                {
                    // This reverses GetShowNo, e.g. "P3" in a section with start 10 and startNo 1
                    // gives 10 + 3 - 1 = 12.
                    return s.start + pn - s.startNo;
                }
            }
            // -1 means the number was negative or no section matched its prefix and range.
            return -1;
        }
        public Section GetSection(string type, int no)
        {
            for (int i = 0, j = Sections.Count; i < j; i++)
            {
                Section s = Sections[i];
                // The prefix comparison ignores case, so "p3" and "P3" find the same section.
                if (s.startNo <= no && s.endNo >= no && string.Equals(type, s.numberType, StringComparison.CurrentCultureIgnoreCase))
                {
                    return s.GetSection(type, no);
                }
            }
            if (startNo <= no && endNo >= no && string.Equals(type, numberType, StringComparison.CurrentCultureIgnoreCase))
            {
                return this;
            }
            return null;
        }

        public List<Section> Sections = new List<Section>();
    }
}
