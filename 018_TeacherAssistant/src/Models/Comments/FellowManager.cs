using System;
using System.Linq;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Models.Comments;

namespace TeacherAssistant.Services
{
    /// <summary>
    /// 精彩评论 of a business object (a resource, a pushed classroom ...): its best-scored comment
    /// and the number of comments, asked of the comment service after a comment is added or
    /// deleted (ReplyItem), and handed to the callback on the calling thread's dispatcher.
    /// </summary>
    public sealed class FellowManager
    {
        private static readonly FellowManager _Instance = new FellowManager();

        public static FellowManager Instance { get { return _Instance; } }

        public class ExcellenceCommentResult
        {
            public string BusinessId { get; set; }
            /// <summary>The best-scored comment (the newest among equals); null when there is none.</summary>
            public ReplyEntity Comment { get; set; }
            public int CommentCount { get; set; }
        }

        /// <summary>
        /// Asks for the comments of businessId (all its comments when isAll, else the first page)
        /// and passes the best one and the count to callback; a failed request is logged and the
        /// callback not called.
        /// </summary>
        public void QueryExcellenceCommentEntity(bool isAll, string businessId, Action<ExcellenceCommentResult> callback)
        {
            AsyncHelper.DoAsync(() => CommentsManager.Instance.GetCommentAndReply(businessId, null, null, 1, isAll ? 1000 : 20), e =>
            {
                if (e.Error != null || e.Result == null)
                {
                    Log.Error("获取精彩评论失败", e.Error);
                    return;
                }
                var list = e.Result.DataList ?? new System.Collections.Generic.List<ReplyEntity>();
                var result = new ExcellenceCommentResult
                {
                    BusinessId = businessId,
                    Comment = list.OrderByDescending(r => r.Score).ThenByDescending(r => r.CreateTime).FirstOrDefault(),
                    CommentCount = e.Result.PageInfo == null ? list.Count : e.Result.PageInfo.RecordCount
                };
                if (callback != null) callback(result);
            });
        }
    }
}
