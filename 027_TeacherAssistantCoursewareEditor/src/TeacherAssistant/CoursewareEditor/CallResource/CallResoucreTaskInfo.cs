using System;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using Quanevel.Common.NetTask;

namespace TeacherAssistant.CoursewareEditor.CallResource
{
    /// <summary>
    /// 电子书包 基础任务类 用于 基础资源上传
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class BaseUploaderTaskInfo<T> : UploaderInfo<T>
    {
        /// <summary>
        /// 被上传资源所属的章节
        /// </summary>
        public TeachingChapterInfo TeachingChapterInfo { get; set; }

        /// <summary>
        /// 上传人
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 上传人用户名
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 上传人真实姓名
        /// </summary>
        public string RealName { get; set; }
    }

    /// <summary>
    /// 基础任务类,用于 基础资源下载
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class BaseDownloadTaskInfo<T> : DownloadInfo<T>
    {
        /// <summary>
        /// 被下载的资源所属的章节
        /// </summary>
        public TeachingChapterInfo TeachingChapterInfo { get; set; }

        /// <summary>
        /// 下载资源用户
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 下载资源用户名
        /// </summary>
        public string UserName { get; set; }
    }

    /// <summary>
    /// 教学章节 信息类
    /// </summary>
    public class TeachingChapterInfo
    {
        /// <summary>
        /// The six values are taken as id and name pairs for chapter, subject and textbook. Each
        /// argument is stored as given, with no null or empty checks.
        /// </summary>
        public TeachingChapterInfo(string chapterId, string chapterName, string subjectId, string subjectName, string textbookId, string textbookName)
        {
            this.ChapterId = chapterId;
            this.ChapterName = chapterName;
            this.SubjectId = subjectId;
            this.SubjectName = subjectName;
            this.TextbookId = textbookId;
            this.TextbookName = textbookName;
        }

        /// <summary>
        /// 教学章节 编号
        /// </summary>
        public string ChapterId { get; set; }
        /// <summary>
        /// 教学章节 名称
        /// </summary>
        public string ChapterName { get; set; }
        /// <summary>
        /// 学科 编号
        /// </summary>
        public string SubjectId { get; set; }
        /// <summary>
        /// 学科 名称
        /// </summary>
        public string SubjectName { get; set; }
        /// <summary>
        /// 教材 编号
        /// </summary>
        public string TextbookId { get; set; }
        /// <summary>
        /// 教材 名称
        /// </summary>
        public string TextbookName { get; set; }
    }

    /// <summary>
    /// 记录PPT  下载实现
    /// </summary>
    public class PPTApplyPage:IDownType
    {
        public bool IsApplyAll { get; private set; }

        public int StartPage { get; private set; }

        public int EndPage { get; private set; }
        /// <summary>
        /// When only isApplyAll is passed, both page numbers stay at -1. The setters are private,
        /// so the values cannot change after construction.
        /// </summary>
        public PPTApplyPage(bool isApplyAll, int start = -1, int end = -1)
        {
            this.IsApplyAll = isApplyAll;
            this.StartPage = start;
            this.EndPage = end;
        }
    }

    /// <summary>
    /// This download task passes its own type as the base type argument.
    /// </summary>
    public class CallResoucreDownTaskInfo : BaseDownloadTaskInfo<CallResoucreDownTaskInfo>, ICallResoucreTaskInfo
    {
        /// <summary>
        /// 本地资源对象
        /// </summary>
        public LocalCallResoucre LocalRes { get; set; }
      public IDownType DownType { get; set; }
      /// <summary>
      /// Any exception raised inside the try block is logged here and not rethrown, so the caller
      /// of Completed never sees it.
      /// </summary>
      public override void Completed()
        {
            try
            {
               
            }
            catch (Exception ex)
            {
                Log.Error("课件下载完成时出错！", ex);
            }
        }
    }
}
