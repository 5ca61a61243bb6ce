/*
 * Items for page combo boxes. Each keeps a page number that is clamped to zero or above, plus a
 * display string, and uses ToString as its list text.
 */
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BookReader.PdfReader.Model
{
    public class PageComboxItem
    {
        private int pg;
        public int No
        {
            get { return pg; }
            // Negative values are stored as 0, e.g. -3 becomes 0.
            set { pg = value > 0 ? value : 0; }
        }
        public string ShowNo { get; set; }
        public override string ToString()
        {
            return string.Format("第{0}页", ShowNo);
        }
    }

    public class GoPageComboxItem
    {
        private int pg;
        /// <summary>
        /// 内容页码
        /// </summary>
        public int No
        {
            get { return pg; }
            set { pg = value > 0 ? value : 0; }
        }

        /// <summary>
        /// 目录转化页码
        /// </summary>
        public string ShowNo { get; set; }

        /// <summary>
        /// 还有 总页码
        /// </summary>
        public string Total { get; set; }
        public override string ToString()
        {
            if (!string.IsNullOrWhiteSpace(ShowNo))
            {
                // E.g. ShowNo "12" and Total "200" show as "12/200"; a blank ShowNo shows as an
                // empty string.
                return string.Format("{0}/{1}", ShowNo, Total);
            }
            return string.Empty;
        }
    }
}
