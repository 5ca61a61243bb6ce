using System.IO;

namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Model
{
    /// <summary>
    /// One page image being downloaded by ReferenceViewModel; isbreak stops it.
    /// </summary>
    public class DownloadPageImageParm
    {
        public string url { get; set; }

        public string bookid { get; set; }

        public string pageno { get; set; }

        public long filesize { get; set; }

        public bool isbreak { get; set; }

        public bool? IsNextPage { get; set; }

        public Stream filestream { get; set; }
    }
}
