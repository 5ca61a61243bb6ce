/*
 * Wraps the remote comment, praise, score and label services: each method builds a JSON body,
 * posts it with HttpHelperEx.HttpPost and turns the reply agent into a result. Every request
 * carries userSessionId, loginPlatformCode and platformCode read from App.User at call time, so a
 * user with session and platform data must be set before any call. The methods share no state and
 * need no call order. Calls are synchronous and block until the post returns.
 */
using System.Collections.Generic;
using TeacherAssistant.Core;
using TeacherAssistant.Models.Comments;
using Quanevel.Common.Network;
using Newtonsoft.Json.Linq;
using TeacherAssistant.Models;

namespace TeacherAssistant.Services
{
    public sealed class CommentsManager
    {
        /// <summary>
        /// Created once when the type is first used; Instance always hands back this same object.
        /// </summary>
        private static readonly CommentsManager _Instance = new CommentsManager();

        public CommentsManager()
        { }

        public static CommentsManager Instance
        {
            get
            {
                return _Instance;
            }
        }

        /// <summary>
        /// 添加评论
        /// </summary>
        public string AddComment(Comment comment, TeachingChapter tc = null)
        {
            // Comment fields are copied as they are, so null members go out as JSON nulls; the
            // posting user, session and platform codes come from App.User instead.
            // App.User.PlatformData must not be null, or building the body throws a
            // NullReferenceException.
            var obj = new JObject(new JProperty("userId", App.User.UserId),
                   new JProperty("businessId", comment.BusinessId),
                   new JProperty("businessType", comment.BusinessType),
                   new JProperty("content", comment.Content),
                   new JProperty("account", comment.Account),
                   new JProperty("realName", comment.RealName),
                   new JProperty("type", comment.Type),
                   new JProperty("parentId", comment.ParentId),
                   new JProperty("replyedUserId", comment.ReplyedUserId),
                   new JProperty("replyedRealName", comment.ReplyedRealName),
                   new JProperty("replyedCommentId", comment.ReplyedCommentId),
                   new JProperty("score", comment.Score),
                   new JProperty("userSessionId", App.User.USessionId),
                   new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                   new JProperty("replyedPlatformCode", comment.ReplyedPlatformCode),
                   new JProperty("replyedLoginPlatformCode", comment.ReplyedLoginPlatformCode),
                   new JProperty("platformCode", App.User.PlatformCode));
            // With no chapter the subjectId and periodId keys are left out entirely rather than
            // sent as null.
            if (tc != null)
            {
                obj.Add(new JProperty("subjectId", tc.SubjectId));
                obj.Add(new JProperty("periodId", tc.PeriodId));
            }
            // The timeout argument 10000 and the UTF-8 JSON content type are passed the same way
            // by every method here.
            var agent = HttpHelperEx.HttpPost(AppConfig.AddCommentUrl, obj.ToString(), 10000, "application/json;charset=utf-8");
            if (agent.CheckIsSucceed)
            {
                // The reply is read dynamically, expecting the new comment's id under a nested
                // data object, as in {"data":{"id":...}}.
                dynamic data = agent.JObject;
                return data.data.id;
            }
            // Any unsuccessful reply gives null, so callers must check for null before using the
            // id.
            return null;
        }

        /// <summary>
        /// 取一级评论和回复
        /// </summary>
        public PageListAgent<ReplyEntity> GetCommentAndReply(string businessId, string businessType, string commentId, int currentPage, int pageSize)
        {
            // Paging is nested under pageInfo; for example, currentPage 2 and pageSize 20 produce
            // "pageInfo":{"currPage":2,"pageSize":20}.
            JObject obj = new JObject(new JProperty("businessId", businessId),
                   new JProperty("businessType", businessType),
                   new JProperty("userSessionId", App.User.USessionId),
                   new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                   new JProperty("platformCode", App.User.PlatformCode),
                   new JProperty("pageInfo", new JObject(new JProperty("currPage", currentPage), new JProperty("pageSize", pageSize))));
            // A null or empty commentId leaves the key out, so both cases send the same request.
            if (!string.IsNullOrEmpty(commentId))
            {
                obj.Add(new JProperty("commentId", commentId));
            }
            var agent = HttpHelperEx.HttpPost(AppConfig.QueryCommentAndReplyUrl, obj.ToString(), 10000, "application/json;charset=utf-8");
            // The agent, not this method, decides how the reply maps into the paged ReplyEntity
            // list.
            return agent.GetPageData<ReplyEntity>();
        }

        /// <summary>
        /// 删除评论 回复
        /// </summary>
        public bool DeleteReply(string replyId)
        {
            // Only the record id and session fields are sent, with no userId.
            var obj = new JObject(new JProperty("id", replyId),
                   new JProperty("userSessionId", App.User.USessionId),
                   new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                   new JProperty("platformCode", App.User.PlatformCode));
            var agent = HttpHelperEx.HttpPost(AppConfig.DeletePraiseUrl, obj.ToString(), 10000, "application/json;charset=utf-8");
            // Success here means the Result code equals the literal "000000", rather than the
            // CheckIsSucceed test the other methods use.
            return agent.Result == "000000"; ;
        }

        /// <summary>
        /// 查询评分
        /// </summary>
        public ScoreEntity QueryScore(string businessId, string businessType)
        {
            // Same body shape as QueryLabels; only the target URL and result type differ.
            JObject obj = new JObject(new JProperty("userId", App.User.UserId),
                                  new JProperty("businessId", businessId),
                                  new JProperty("businessType", businessType),
                                  new JProperty("userSessionId", App.User.USessionId),
                                  new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                                  new JProperty("platformCode", App.User.PlatformCode));
            var agent = HttpHelperEx.HttpPost(AppConfig.QueryScoreUrl, obj.ToString(), 10000, "application/json;charset=utf-8");
            // The reply's data is converted into a single ScoreEntity by the agent.
            return agent.GetData<ScoreEntity>();
        }

        /// <summary>
        /// 赞操作
        /// </summary>
        public bool Praise(string businessId, string type)
        {
            // Praise and CancelPraise send identical bodies, including App.User.UserName, and
            // differ only in the URL they post to.
            var obj = new JObject(new JProperty("userId", App.User.UserId),
                   new JProperty("businessId", businessId),
                   new JProperty("type", type),
                   new JProperty("userName", App.User.UserName),
                   new JProperty("userSessionId", App.User.USessionId),
                   new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                   new JProperty("platformCode", App.User.PlatformCode));
            var agent = HttpHelperEx.HttpPost(AppConfig.PraiseUrl, obj.ToString(), 10000, "application/json;charset=utf-8");
            // Returns only the success flag; any data in the reply is ignored.
            return agent.CheckIsSucceed;
        }

        /// <summary>
        /// 取消赞操作
        /// </summary>
        public bool CancelPraise(string businessId, string type)
        {
            // Mirrors Praise field for field, so a change to one body likely needs the same change
            // here.
            var obj = new JObject(new JProperty("userId", App.User.UserId),
                   new JProperty("businessId", businessId),
                   new JProperty("type", type),
                   new JProperty("userName", App.User.UserName),
                   new JProperty("userSessionId", App.User.USessionId),
                   new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                   new JProperty("platformCode", App.User.PlatformCode));
            var agent = HttpHelperEx.HttpPost(AppConfig.CancelPraiseUrl, obj.ToString(), 10000, "application/json;charset=utf-8");
            return agent.CheckIsSucceed;
        }

        /// <summary>
        /// 获取PraiseEntity
        /// </summary>
        public PraiseEntity GetPraiseInfo(string businessId, string type, TeachingChapter tc = null)
        {
            // isLocal is sent as the string "1", not as a number or boolean.
            var obj = new JObject(new JProperty("userId", App.User.UserId),
                   new JProperty("businessId", businessId),
                   new JProperty("type", type),
                   new JProperty("isLocal", "1"),
                   new JProperty("userSessionId", App.User.USessionId),
                   new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                   new JProperty("platformCode", App.User.PlatformCode));
            // As in AddComment, subjectId and periodId are added only when a chapter is given.
            if (tc != null)
            {
                obj.Add(new JProperty("subjectId", tc.SubjectId));
                obj.Add(new JProperty("periodId", tc.PeriodId));
            }
            var agent = HttpHelperEx.HttpPost(AppConfig.GetPraiseInfoUrl, obj.ToString(), 10000, "application/json;charset=utf-8");
            // The agent converts the reply's data into one PraiseEntity.
            return agent.GetData<PraiseEntity>();
        }

        /// <summary>
        /// 获取本课程Labels
        /// </summary>
        public List<LabelEntity> QueryLabels(string businessId, string businessType)
        {
            // Asks for the labels attached to one business item for the current user.
            JObject obj = new JObject(new JProperty("userId", App.User.UserId),
                                  new JProperty("businessId", businessId),
                                  new JProperty("businessType", businessType),
                                  new JProperty("userSessionId", App.User.USessionId),
                                  new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                                  new JProperty("platformCode", App.User.PlatformCode));
            var agent = HttpHelperEx.HttpPost(AppConfig.QueryLabelsUrl, obj.ToString(), 10000, "application/json;charset=utf-8");
            // The agent converts the reply into a list of LabelEntity.
            return agent.GetListData<LabelEntity>();
        }

        /// <summary>
        /// 增加评论标签
        /// </summary>
        public bool AddLabel(string businessId, string labelId)
        {
            // Attaches one label by id to a business item; no businessType is sent, unlike
            // QueryLabels.
            JObject obj = new JObject(new JProperty("userId", App.User.UserId),
                                  new JProperty("businessId", businessId),
                                  new JProperty("labelId", labelId),
                                  new JProperty("userSessionId", App.User.USessionId),
                                  new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                                  new JProperty("platformCode", App.User.PlatformCode));
            var agent = HttpHelperEx.HttpPost(AppConfig.AddLabelUrl, obj.ToString(), 10000, "application/json;charset=utf-8");
            // Like Praise, the result is just the agent's success flag.
            return agent.CheckIsSucceed;
        }

    }
}
