using System.Windows.Documents;

namespace Quanevel.Common.Office
{
    /// <summary>
    /// Reads and writes the link a run carries in its tag.
    /// </summary>
    public static class LinkHelper
    {
        public const string SepString = "|";

        public static void SetUrl(Run run, LinkInfo link)
        {
            link.FontBursh = run.Foreground;
            run.Tag = link.ToString();
            run.ToolTip = link.Url;
        }

        public static bool IsNullUrl(Run run)
        {
            return run.Tag == null || string.IsNullOrEmpty(run.Tag.ToString());
        }

        public static string GetUrl(Run run)
        {
            return run.Tag == null ? string.Empty : run.Tag.ToString();
        }
    }
}
