/*
 * Carries one courseware preview record as a flat set of get/set properties that only store
 * values. Most backing fields start as string.Empty, so a fresh instance reads back empty text
 * rather than null. The grade, version and subject ids, OrgName and the numeric auto-properties
 * start at null or zero instead. No accessor parses or formats sizes, dates or counts; each value
 * is returned as the text or number that was assigned.
 */
using System.Collections.Generic;

namespace TeacherAssistant.CoursewareEditor.Model.NetAPIModel
{
    public class PreviewCoursewareModel
    {
        /// <summary>
        /// Starting at string.Empty lets callers use string methods on these values without a null
        /// check, unless null is assigned later, which the setters accept.
        /// </summary>
        private string coursewareId = string.Empty;
        private string coursewarename = string.Empty;
        private string chapter = string.Empty;
        private string src_source = string.Empty;
        private string updatedate = string.Empty;
        private string file_size = string.Empty;
        private string coursewaredescribe = string.Empty;
        private string viewnumber = string.Empty;
        private string downloadnumber = string.Empty;
        private string authorname = string.Empty;
        private string displayurl = string.Empty;
        private string file_save_path = string.Empty;
        private string preview_images = string.Empty;
        /// <summary>
        /// Starts as an empty list, so ImageUrl is non-null on a new instance.
        /// </summary>
        private List<string> image = new List<string>();
        private string completechaptername = string.Empty;
        private string schoolstAge = string.Empty;
        private string difficultynumber = string.Empty;
        private string learntime = string.Empty;
        private string copyrightowner = string.Empty;
        private string file_format = string.Empty;
        private string file_path = string.Empty;
        /// <summary>
        /// Plain pass-through: the getter returns the field and the setter overwrites it with no
        /// validation, and the properties below follow the same pattern.
        /// </summary>
        public string CoursewareId
        {
            get { return coursewareId; }
            set { this.coursewareId = value; }
        }
        public string CoursewareName
        {
            get { return coursewarename; }
            set { this.coursewarename = value; }
        }
        public string Chapter
        {
            get { return chapter; }
            set { this.chapter = value; }
        }
        public string SrcSource
        {
            get { return src_source; }
            set { this.src_source = value; }
        }
        public string UpdateDate
        {
            get { return updatedate; }
            set { this.updatedate = value; }
        }
        /// <summary>
        /// Size exposes the field file_size under a different name, and like the other values it
        /// stays text exactly as assigned.
        /// </summary>
        public string Size
        {
            get { return file_size; }
            set { this.file_size = value; }
        }
        public string CoursewareDescribe
        {
            get { return coursewaredescribe; }
            set { this.coursewaredescribe = value; }
        }
        public string ViewNumber
        {
            get { return viewnumber; }
            set { this.viewnumber = value; }
        }
        public string DownloadNumber
        {
            get { return downloadnumber; }
            set { this.downloadnumber = value; }
        }
        public string AuthorName
        {
            get { return authorname; }
            set { this.authorname = value; }
        }
        public string DisplayUrl
        {
            get { return displayurl; }
            set { this.displayurl = value; }
        }
        public string File_save_path
        {
            get { return file_save_path; }
            set { this.file_save_path = value; }
        }
        public string PreviewImages
        {
            get { return preview_images; }
            set { this.preview_images = value; }
        }
        /// <summary>
        /// The setter stores the caller's list reference itself, so later changes made through
        /// either reference are seen by both, and assigning null makes ImageUrl return null.
        /// </summary>
        public List<string> ImageUrl
        {
            get { return image; }
            set { this.image= value; }

        }
        public string CompletechapterName
        {
            get { return completechaptername; }
            set { this.completechaptername = value; }
        }
        public string SchoolstAge
        {
            get { return schoolstAge; }
            set { this.schoolstAge = value; }
        }
        public string DifficultyNumber
        {
            get { return difficultynumber; }
            set { this.difficultynumber = value; }
        }
        public string LearnTime
        {
            get { return learntime; }
            set { this.learntime = value; }
        }
        public string CopyrightOwner
        {
            get { return copyrightowner; }
            set { this.copyrightowner = value; }
        }
        /// <summary>
        /// File_format and File_path are independent strings, and nothing here derives one from the
        /// other or from File_save_path.
        /// </summary>
        public string File_format
        {
            get { return file_format; }
            set { this.file_format = value; }
        }
        public string File_path
        {
            get { return file_path; }
            set { this.file_path = value; }
        }
        /// <summary>
        /// Unlike the fields above, these three have no initialiser and read back null until
        /// assigned.
        /// </summary>
        private string gradeId;
        private string versionId;
        private string subjectId;
        public string GradeId { get { return gradeId; } set { gradeId = value; } }
        public string VersionId { get { return versionId; } set { versionId = value; } }
        public string SubjectId { get { return subjectId; } set { subjectId = value; } }
        /// <summary>
        /// 资源评分
        /// </summary>
        public double Star { get; set; }
        /// <summary>
        /// 评论次数
        /// </summary>
        public int ReviewCount { get; set; }
        /// <summary>
        /// 机构名称
        /// </summary>
        public string OrgName { get; set; }
    }
}
