namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Model
{
    /// <summary>
    /// One chapter of a network textbook as the catalog query (QueryCatalog) returns it.
    /// </summary>
    public class CatalogJson
    {
        public string ChapterId { get; set; }

        public string ParentId { get; set; }

        public string Name { get; set; }

        public string StartExecuteCode { get; set; }

        public string EndExecuteCode { get; set; }
    }

    /// <summary>
    /// Where a page image of a network textbook is (QueryPageInfo).
    /// </summary>
    public class PageInfoJson
    {
        public string PageImageUrl { get; set; }

        /// <summary>Size of the image in bytes</summary>
        public string ImageSize { get; set; }
    }
}
