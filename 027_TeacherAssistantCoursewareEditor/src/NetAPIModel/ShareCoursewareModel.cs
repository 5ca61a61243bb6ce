/*
 * Holds one shared courseware entry together with paging values, region ids and review fields, on
 * an ObservableObject base. Most properties only store and return their value. Only IsNew and
 * IsDownloaded call Notify after storing, so only those two announce changes. UpdateDate is a
 * DateTime, while sizes, view and download numbers and review values are strings. FileSize and
 * FileSizeValue are kept separately, with nothing keeping them in step.
 */
using System;
using TeacherAssistant.CoursewareEditor.CommonUtils;
namespace TeacherAssistant.CoursewareEditor.Model.NetAPIModel
{
    public class ShareCoursewareModel:ObservableObject
    {
        private string _pkid;
        /// <summary>
        /// count, currentpage and pagesize are ints that start at 0 until assigned.
        /// </summary>
        private int count;
        private int currentpage;
        private int pagesize;
        private string coursewareid;
        private string coursewarename;
        private string src_source;
        /// <summary>
        /// Holds DateTime.MinValue, the default for DateTime, until UpdateDate is set.
        /// </summary>
        private DateTime updatedate;
        private string file_size;
        /// <summary>
        /// Numeric companion to file_size, and setting either property leaves the other as it was.
        /// </summary>
        private double file_sizevalue;
        private string coursewaredescribe;
        private string viewnumber;
        private string downloadnumber;
        private string course_ware_author;
        private string src_file_path;
        private string firstpageurl;
        public string Pkid
        {
            set { this._pkid = value; }
            get { return _pkid; }
        }
        public int Count
        {
            set { this.count = value; }
            get { return this.count; }
        }
        public int Currentpage
        {
            set { this.currentpage = value; }
            get { return this.currentpage; }
        }
        public int PageSize
        {
            set { this.pagesize = value; }
            get { return this.pagesize; }
        }
        public string CoursewareId
        {
            set { this.coursewareid = value; }
            get { return this.coursewareid; }
        }
        public string CoursewareName
        {
            set { this.coursewarename = value; }
            get { return this.coursewarename; }
        }
        public string SrcSource
        {
            set { this.src_source = value; }
            get { return this.src_source; }
        }
        public DateTime UpdateDate
        {
            set { this.updatedate = value; }
            get { return this.updatedate; }

        }
        public string FileSize
        {
            set { this.file_size = value; }
            get { return this.file_size; }
        }
        public double FileSizeValue { set { file_sizevalue = value; } get { return file_sizevalue; }}
        public string CoursewareDescribe
        {
            set { this.coursewaredescribe = value; }
            get { return this.coursewaredescribe; }
        }
        public string ViewNumber
        {
            set { this.viewnumber = value; }
            get { return this.viewnumber; }
        }
        public string DownloadNumber
        {
            set { this.downloadnumber = value; }
            get { return this.downloadnumber; }
        }
        /// <summary>
        /// AuthorName reads and writes course_ware_author, so its property name differs from its
        /// field.
        /// </summary>
        public string AuthorName
        {
            set { this.course_ware_author = value; }
            get { return this.course_ware_author; }
        }
        public string SrcFilePath
        {
            set { this.src_file_path = value; }
            get { return this.src_file_path; }
        }
        public string FirstPageUrl
        {
            set { this.firstpageurl = value; }
            get { return this.firstpageurl; }
        }
        /// <summary>
        /// 学段学科版本章节信息
        /// </summary>
        public string GradeVersionChapter { get; set; }

        private bool _IsNew;
        /// <summary>
        /// 是否是我的新课件
        /// </summary>
        public bool IsNew 
        {
            get { return _IsNew; }
            // Stores the value first, then calls Notify with IsNew as a literal string. The call
            // happens even when the value is unchanged, and the string must be changed too if the
            // property is renamed.
            set
            {
                _IsNew = value;
                this.Notify("IsNew");
            }
        }
        /// <summary>
        /// 是否已下载
        /// </summary>
        private bool _IsDownloaded;
        public bool IsDownloaded
        {
            get
            {
                return _IsDownloaded;
            }
            // Same pattern as IsNew: the field is set before Notify runs, so a handler that reads
            // IsDownloaded sees the new value.
            set
            {
                _IsDownloaded = value;
                this.Notify("IsDownloaded");
            }
        }
        /// <summary>
        /// 区域Id
        /// </summary>
        public string Privinceid { set; get; }
        public string Cityid { set; get; }
        public string Areaid { set; get; }
        public string Schoolid { set; get; }
        /// <summary>
        /// Reviewcount and Reviewstar are strings, not numbers, and no parsing happens here.
        /// </summary>
        public string Reviewcount { set; get; }
        public string Reviewstar { set; get; }
        /// <summary>
        /// IsMy is a plain auto-property and raises no notification, unlike IsNew.
        /// </summary>
        public bool IsMy { get; set; }
        public string OrgName { get; set; }
    }
}
