/*
 * Holds one subject tool record with paging values and descriptive strings. Each property is a
 * pass-through to its field. All string fields start as string.Empty, so a fresh instance reads
 * back empty text, while the three int fields start at 0.
 */
namespace TeacherAssistant.CoursewareEditor.Model.NetAPIModel
{
    public class SubjectToolsModel
    {
        private int count;
        public int Count
        {
            set { this.count = value; }
            get { return this.count; }
        }
        /// <summary>
        /// 当前页码
        /// </summary>
        private int currentPage;
        public int CurrentPage
        {
            set { this.currentPage = value; }
            get { return this.currentPage; }
        }

        /// <summary>
        /// 每页显示行数
        /// </summary>
        private int pageSize;
        public int PageSize
        {
            set { this.pageSize = value; }
            get { return this.pageSize; }
        }
        /// <summary>
        /// Starts at string.Empty like the other strings here, so reads avoid null unless a caller
        /// assigns null, which the setters accept.
        /// </summary>
        private string coursewareId = string.Empty;
        public string CoursewareId
        {
            set { this.coursewareId = value; }
            get { return this.coursewareId; }
        }
        private string coursewareName = string.Empty;
        public string CoursewareName
        {
            set { this.coursewareName = value; }
            get { return this.coursewareName; }
        }
        private string src_source = string.Empty;
        public string SrcSource
        {
            set { this.src_source = value; }
            get { return this.src_source; }
        }
        private string file_save_path = string.Empty;
        /// <summary>
        /// FileSavePath and FirstPageUrl are independent strings with no checks on their form.
        /// </summary>
        public string FileSavePath
        {
            set { this.file_save_path = value; }
            get { return this.file_save_path; }
        }
        private string course_ware_author = string.Empty;
        public string CoursewareAuthor
        {
            set { this.course_ware_author = value; }
            get { return this.course_ware_author; }
        }
        /// <summary>
        /// Birth_die_day is plain text, and nothing here parses or splits it.
        /// </summary>
        private string birth_die_day = string.Empty;
        public string Birth_die_day
        {
            set { this.birth_die_day = value; }
            get { return this.birth_die_day; }
        }
        private string firstpageurl = string.Empty;
        public string FirstPageUrl
        {
            set { this.firstpageurl = value; }
            get { return this.firstpageurl; }
        }
        /// <summary>
        /// Backs Course_ware_describe, whose name does not match this field, so search for
        /// courseDescrip when tracing the description.
        /// </summary>
        private string courseDescrip = string.Empty;

        public string Course_ware_describe
        {
            get { return this.courseDescrip; }
            set { this.courseDescrip = value; }
        }
    }
}
