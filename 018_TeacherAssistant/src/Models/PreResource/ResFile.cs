using System;
using Quanevel.Common.Utility.PetaPoco;

namespace TeacherAssistant.Models.PreResource
{
    /// <summary>
    /// A resource file of the platform (its members come with the PreResource module).
    /// </summary>
    [Serializable]
    public class ResFile
    {
        public string CourseId { get; set; }
        /// <summary>The file id (fId) on the platform.</summary>
        public string Fid { get; set; }
        public string Title { get; set; }
        public string Intro { get; set; }
        public string FileSize { get; set; }
        public long FileLength { get; set; }
        public string FileExt { get; set; }
        public string Md5 { get; set; }
        public string ThumbnailUrl { get; set; }
        public string ClassfiitonId { get; set; }
    }

    /// <summary>
    /// The local record of a resource.
    /// </summary>
    [Serializable]
    [TableName("LocalRes"), ExplicitColumns]
    public class LocalRes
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
        public string FilePath { get; set; }
        [Column]
        public string Md5 { get; set; }
        [Column]
        public string UploadTime { get; set; }
        [Column]
        public string IsUploading { get; set; }
        [Column]
        public string ResType { get; set; }
        [Column]
        public string ResFormat { get; set; }
        [Column]
        public string IsJiBeiRes { get; set; }
        [Column]
        public string LoginPlantFormCode { get; set; }
        public DateTime OldWriteTime { get; set; }
        public DateTime LatestWriteTime { get; set; }
    }
}
