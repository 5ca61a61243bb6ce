using System;
using Quanevel.Common.Utility.PetaPoco;

namespace TeacherAssistant.Models.Beike
{
    /// <summary>
    /// A courseware of the platform (its members come with the Beike module).
    /// </summary>
    [Serializable]
    public class Courseware
    {
        public string Id { get; set; }
        /// <summary>The file id (fId) of the courseware file on the platform.</summary>
        public string ResId { get; set; }
        public string PerresId { get; set; }
        public string Title { get; set; }
        public string Intro { get; set; }
        public string FileSize { get; set; }
        public string FileExt { get; set; }
        public string CreatorName { get; set; }
        public string SectionId { get; set; }
        public string SectionName { get; set; }
        public string ChapterId { get; set; }
        public string ChapterName { get; set; }
        public string SubjectId { get; set; }
        public string SubjectName { get; set; }
        public string TextbookId { get; set; }
        public string TextbookName { get; set; }
        public DateTime UploadTime { get; set; }
        public DateTime UpdateDate { get; set; }
    }

    /// <summary>
    /// The local copy of a courseware.
    /// </summary>
    [Serializable]
    [TableName("LocalCourseware"), ExplicitColumns]
    public class LocalCourseware
    {
        [Column]
        public string Id { get; set; }
        [Column]
        public string UserId { get; set; }
        [Column]
        public string TextbookId { get; set; }
        [Column]
        public string ChapterId { get; set; }
        [Column]
        public string Md5 { get; set; }
        [Column]
        public string UploadTime { get; set; }
        [Column]
        public string IsUploading { get; set; }
        [Column]
        public string LoginPlantFormCode { get; set; }
        [Column]
        public string FilePath { get; set; }
        [Column]
        public string ThumbnailPath { get; set; }
    }
}
