using System;
using Quanevel.Common.Utility.PetaPoco;

namespace TeacherAssistant.Models.PreResource
{
    /// <summary>
    /// A resource file of the platform (its members come with the PreResource module).
    /// </summary>
    [Serializable]
    public partial class ResFile
    {
        public string CourseId { get; set; }
        /// <summary>The resource id on the platform (the file id is Fid).</summary>
        public string ResId { get; set; }
        /// <summary>The course id of the copy in the user's own library, once collected or downloaded.</summary>
        public string CourseIdForMy { get; set; }
        public string CreatorName { get; set; }
        public DateTime? CreateTime { get; set; }
        /// <summary>Where the resource came from ("0": uploaded by the user).</summary>
        public string Source { get; set; }
        /// <summary>1 when shared.</summary>
        public int isShare { get; set; }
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
        /// <summary>FilePath holds the full path of the local copy.</summary>
        public string FileFullPath { get { return FilePath; } }
        /// <summary>The copy's last write time when it was recorded.</summary>
        public string ModifyTime { get; set; }
    }
}
