using System.Windows.Media;

namespace Quanevel.Common.Office
{
    /// <summary>
    /// A text link: a url or a page (by its page guid). Written into a run's tag as
    /// "kind|brush|underline|url", the form the courseware editor reads.
    /// </summary>
    public struct LinkInfo
    {
        public bool IsPage;

        public string Url;

        public Brush FontBursh;

        public bool Underline;

        public override string ToString()
        {
            if (string.IsNullOrEmpty(Url))
            {
                return "";
            }
            string font = FontBursh == null ? new SolidColorBrush().ToString() : FontBursh.ToString();
            return string.Format("{1}{0}{2}{0}{3}{0}{4}", LinkHelper.SepString, IsPage ? "page" : "url", font, Underline, Url);
        }
    }
}
