using Quanevel.Common.Business.ViewModel;
using Newtonsoft.Json;

namespace TeacherAssistant.Models
{
    /// <summary>
    /// 课堂文档详细信息。
    /// </summary>
    public class FileDetail : NotifyBase
    {
        /// <summary>
        /// 课堂文档ID。
        /// </summary>
        [JsonProperty("fid")]
        public int Fid { get; set; }

        /// <summary>
        /// 课堂文档总长度。
        /// </summary>
        [JsonProperty("fileLength")]
        public int FileLength { get; set; }

        /// <summary>
        /// 课堂文档MD5值。
        /// </summary>
        [JsonProperty("fileMd5")]
        public string FileMd5 { get; set; }

        /// <summary>
        /// 课堂文档本地名称。
        /// </summary>
        [JsonProperty("fileNameLocal")]
        public string FileNameLocal { get; set; }

        /// <summary>
        /// 课堂文档远程名称。
        /// </summary>
        [JsonProperty("fileNameRemote")]
        public string FileNameRemote { get; set; }

        /// <summary>
        /// 课堂文档本地Path。
        /// </summary>
        [JsonProperty("filePathLocal")]
        public string FilePathLocal { get; set; }

        /// <summary>
        /// 课堂文档远程Path。
        /// </summary>
        [JsonProperty("filePathRemote")]
        public string FilePathRemote { get; set; }

        /// <summary>
        /// FilePos, FileLength, PostedLength and ThumbnailFileLength are int, so each holds at most
        /// 2,147,483,647. A larger value in the JSON cannot be represented. FileSize, PostedPercent
        /// and the IsDeleted and PostComplete flags are strings, so comparisons on them must match
        /// the exact text.
        /// </summary>
        [JsonProperty("filePos")]
        public int FilePos { get; set; }

        /// <summary>
        /// 课堂文档大小。
        /// </summary>
        [JsonProperty("fileSize")]
        public string FileSize { get; set; }

        /// <summary>
        /// 课堂文档后缀名。
        /// </summary>
        [JsonProperty("fileExt")]
        public string FileExt { get; set; }

        /// <summary>
        /// 课堂文档是否已经删除。
        /// </summary>
        [JsonProperty("isDeleted")]
        public string IsDeleted { get; set; }

        /// <summary>
        /// 课堂文档是否已经上传成功。
        /// </summary>
        [JsonProperty("postComplete")]
        public string PostComplete { get; set; }

        /// <summary>
        /// 课堂文档已经上传长度。
        /// </summary>
        [JsonProperty("postedLength")]
        public int PostedLength { get; set; }

        /// <summary>
        /// 课堂文档已经上传百分比。
        /// </summary>
        [JsonProperty("postedPercent")]
        public string PostedPercent { get; set; }

        /// <summary>
        /// 课堂文档已经上传时间。
        /// </summary>
        [JsonProperty("postedTime")]
        public string PostedTime { get; set; }

        /// <summary>
        /// 课堂文档上传用户ID。
        /// </summary>
        [JsonProperty("userId")]
        public string UserId { get; set; }

        /// <summary>
        /// 课堂文档远程ID。
        /// </summary>
        [JsonProperty("fileId")]
        public string FileId { get; set; }

        /// <summary>
        /// 课堂文档缩略图名称。
        /// </summary>
        [JsonProperty("thumbnailFileName")]
        public string ThumbnailFileName { get; set; }

        /// <summary>
        /// 课堂文档缩略图路径。
        /// </summary>
        [JsonProperty("thumbnailFilePath")]
        public string ThumbnailFilePath { get; set; }

        /// <summary>
        /// 课堂文档缩略图远程ID。
        /// </summary>
        [JsonProperty("thumbnailFileId")]
        public string ThumbnailFileId { get; set; }

        /// <summary>
        /// 课堂文档缩略图大小。
        /// </summary>
        [JsonProperty("thumbnailFileLength")]
        public int ThumbnailFileLength { get; set; }

        /// <summary>
        /// 课堂文档缩略图后缀。
        /// </summary>
        [JsonProperty("thumbnailFileExt")]
        public string ThumbnailFileExt { get; set; }
    }
}
