/*
 * Holds a parsed link tag; ToString writes kind, brush, underline and URL joined by
 * LinkHelper.SepString, the layout LinkHelper.ConvertLink reads back. PageName is not part of that
 * string.
 */
using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.BasicElements.Link
{
    public struct LinkInfo
    {
        /// <summary>
        /// 是否是链接到页
        /// </summary>
        public bool IsPage;

        /// <summary>
        /// 外链地址
        /// </summary>
        public string Url;

        /// <summary>
        /// 源字体
        /// </summary>
        public Brush FontBursh;

        /// <summary>
        /// 是否有下划线
        /// </summary>
        public bool Underline;

        public string PageName;

        public override string ToString()
        {
            // No URL gives an empty string, which ConvertLink reads back as a page link with no
            // URL.
            if (string.IsNullOrEmpty(Url))
            {
                return "";
            }
            string isPage = IsPage ? "page" : "url";
            if (FontBursh == null)
            {
                // A missing brush is filled in on this instance before it is formatted.
                FontBursh = new SolidColorBrush();
            }
            string font = FontBursh.ToString();
            return string.Format("{1}{0}{2}{0}{3}{0}{4}", LinkHelper.SepString, isPage, font, Underline, Url);
        }
    }
}
