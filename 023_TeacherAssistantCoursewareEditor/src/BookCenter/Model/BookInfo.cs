namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Model
{
    /// <summary>
    /// The book a download belongs to, handed to the downloader in its properties (see LoaderExtent).
    /// </summary>
    public class BookInfo
    {
        public string EbookId { get; set; }

        public string EbookName { get; set; }
    }
}
