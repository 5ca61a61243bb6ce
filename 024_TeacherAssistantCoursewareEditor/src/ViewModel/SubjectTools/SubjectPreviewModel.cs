using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.ViewModel.SubjectTools
{
    /// <summary>
    /// What the subject tool / resource preview shows of one resource.
    /// </summary>
    public class SubjectPreviewModel : ObservableObject
    {
        public string ResId { get; set; }
        public string Fid { get; set; }
        public string Title { get; set; }
        public string FileName { get; set; }
        public string FileFormat { get; set; }
        public string FileSize { get; set; }
        public long FileLength { get; set; }
        public string FileDiscrip { get; set; }
        public string FileSavePath { get; set; }
        public string PreviewFilePath { get; set; }
        public string DocPreviewHtml { get; set; }
        public string DownUrl { get; set; }
        public string H5Data { get; set; }
        public string ThumbnailUrl { get; set; }
        public List<string> ListFileImage { get; set; }
        public string ToolsType { get; set; }
        public string ChapterId { get; set; }
        public string ClassfiitonId { get; set; }
        public string CourseId { get; set; }
        public string CreatorId { get; set; }
        public string CreatorName { get; set; }
        public string Provider { get; set; }
        public string Source { get; set; }
        public string CreateTime { get; set; }
        public string ModifyTime { get; set; }
        public string UpdateTime { get; set; }
        public string RunTime { get; set; }
        public int CollectedCount { get; set; }
        public int CommentCount { get; set; }
        public int DownCount { get; set; }
        public int ViewCount { get; set; }
        public double Score { get; set; }
        public bool IsNeedScore { get; set; }
    }
}
