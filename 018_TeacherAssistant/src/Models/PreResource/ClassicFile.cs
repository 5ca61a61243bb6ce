using System;
using System.Collections.Generic;

namespace TeacherAssistant.Models.PreResource
{
    /// <summary>
    /// 精品资源: a resource file of the classic (and educational cloud) lists.
    /// </summary>
    [Serializable]
    public class ClassicFile
    {
        /// <summary>The classic resource's own id (sent as "id" when collected on download).</summary>
        public string CourseId { get; set; }
        /// <summary>The resource ids behind it; the first is the one counted and collected.</summary>
        public List<string> ResIdList { get; set; }
        public string ProductCode { get; set; }
        public string Title { get; set; }
        public string Intro { get; set; }
        public string FileExt { get; set; }
        public string FileSize { get; set; }
        public long FileLength { get; set; }
        public string Fid { get; set; }
        public string Md5 { get; set; }
        public string ThumbnailUrl { get; set; }
        public string ClassfiitonId { get; set; }
        public string CreatorName { get; set; }
        public DateTime? CreateTime { get; set; }
        public int CollectedCount { get; set; }
        public int ViewCount { get; set; }
        public int DownCount { get; set; }
    }
}
