namespace TeacherAssistant.Controls.ResourceControl
{
    /// <summary>
    /// A resource attached to a guide (or homework) while it is made: sent as resourceId,
    /// resourceName, resourceSize, resourceExt and resourceUrl.
    /// </summary>
    public class LearnResModel
    {
        public string CourseId { get; set; }

        public string ResName { get; set; }

        public string FileSize { get; set; }

        public string ResExt { get; set; }

        public string Fid { get; set; }

        /// <summary>A homework attachment's size, md5 and file type, as its upload returned them.</summary>
        public string ResSize { get; set; }

        public string Md5 { get; set; }

        public string FileType { get; set; }
    }
}
