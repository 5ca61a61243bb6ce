/*
 * Holds one shared media resource record with paging values, file details and paired id and name
 * fields for period, subject, grade, volume and publishing. Every property is a pass-through to a
 * private field, with no validation, conversion or change notification. Sizes and times are kept
 * as strings exactly as assigned.
 */
namespace TeacherAssistant.CoursewareEditor.Model.NetAPIModel
{
    public class ShareMediaResourceModel
    {
        /// <summary>
        /// Paging values are ints that start at 0, and the class never checks that CurrentPage or
        /// PageSize is positive.
        /// </summary>
        private int count;
        private int currentpage;
        private int pagesize;
        /// <summary>
        /// String fields have no initialisers, so every string property reads null until assigned.
        /// </summary>
        private string id;
        private string name;
        private string fileExt;
        /// <summary>
        /// FileSize, ModifyTime and CreateTime stay text with no parsing, so sorting or arithmetic
        /// on them needs a conversion first.
        /// </summary>
        private string fileSize;
        private string downloadUrl;
        private string modifyTime;
        private string createTime;
        /// <summary>
        /// Each id has a matching name field, and the two are set independently. Nothing keeps
        /// PeriodName in step with PeriodId, and the same holds for the subject, grade, volume and
        /// publishing pairs.
        /// </summary>
        private string periodId;
        private string periodName;
        private string subjectId;
        private string subjectName;
        private string gradeId;
        private string gradeName;
        private string volumeId;
        private string volumeName;
        private string publishingId;
        private string publishingName;
        /// <summary>
        /// FileId and FileName are separate from Id and Name above, and the class stores all four
        /// without relating them.
        /// </summary>
        private string fileId;
        private string describle;
        private string fileName;

        /// <summary>
        /// Setters are written before getters here, and that order has no effect on behaviour.
        /// </summary>
        public int Count
        {
            set { this.count = value; }
            get { return this.count; }
        }
        public int CurrentPage
        {
            set { this.currentpage = value; }
            get { return this.currentpage; }
        }
        public int PageSize
        {
            set { this.pagesize = value; }
            get { return this.pagesize; }
        }
        public string Id
        {
            set { this.id = value; }
            get { return this.id; }
        }
        public string Name
        {
            set { this.name = value; }
            get { return this.name; }
        }
        public string FileExt
        {
            set { this.fileExt = value; }
            get { return this.fileExt; }
        }
        public string FileSize
        {
            set { this.fileSize = value; }
            get { return this.fileSize; }
        }
        /// <summary>
        /// DownloadUrl is held as plain text, and nothing here checks that it is a well-formed URL.
        /// </summary>
        public string DownloadUrl
        {
            set { this.downloadUrl = value; }
            get { return this.downloadUrl; }
        }
        public string ModifyTime
        {
            set { this.modifyTime = value; }
            get { return this.modifyTime; }
        }
        public string CreateTime
        {
            set { this.createTime = value; }
            get { return this.createTime; }
        }
        public string PeriodId
        {
            set { this.periodId = value; }
            get { return this.periodId; }
        }
        public string PeriodName
        {
            set { this.periodName = value; }
            get { return this.periodName; }
        }
        public string SubjectId
        {
            set { this.subjectId = value; }
            get { return this.subjectId; }
        }
        public string SubjectName
        {
            set { this.subjectName = value; }
            get { return this.subjectName; }
        }
        public string GradeId
        {
            set { this.gradeId = value; }
            get { return this.gradeId; }
        }
        public string GradeName
        {
            set { this.gradeName = value; }
            get { return this.gradeName; }
        }
        public string VolumeId
        {
            set { this.volumeId = value; }
            get { return this.volumeId; }
        }
        public string VolumeName
        {
            set { this.volumeName = value; }
            get { return this.volumeName; }
        }
        public string PublishingId
        {
            set { this.publishingId = value; }
            get { return this.publishingId; }
        }
        public string PublishingName
        {
            set { this.publishingName = value; }
            get { return this.publishingName; }
        }
        public string FileId
        {
            set { this.fileId = value; }
            get { return this.fileId; }
        }
        /// <summary>
        /// Describle is stored and returned unchanged.
        /// </summary>
        public string Describle
        {
            set { this.describle = value; }
            get { return this.describle; }
        }
        public string FileName
        {
            set { this.fileName = value; }
            get { return this.fileName; }
        }
    }
}
