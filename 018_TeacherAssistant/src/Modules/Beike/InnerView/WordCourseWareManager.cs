using System.Collections.Generic;

namespace TeacherAssistant.Modules.Beike.InnerView
{
    /// <summary>
    /// Word课件管理类: the Word coursewares waiting to be transcoded; the list is emptied when the
    /// user logs out (TransportService.CloseDownloadTask), as PPTCourseWareManager closes its document.
    /// </summary>
    public static class WordCourseWareManager
    {
        public static List<string> TransCodeList = new List<string>();
    }
}
