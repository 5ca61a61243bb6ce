/*
 * Data model for a comment or rating, mapped by Newtonsoft.Json to the camelCase keys named in
 * each JsonProperty. It extends NotifyBase, but its plain auto-properties raise no change
 * notifications, so bindings only see values present when they first read them. Every field,
 * numeric ones included, is held as a string.
 */
using System;
using Newtonsoft.Json;
using Quanevel.Common.Business.ViewModel;

namespace TeacherAssistant.Models.Comments
{
    /// <summary>
    /// 评论
    /// </summary>
    [Serializable]
    public class Comment : NotifyBase
    {
        /// <summary>
        /// 业务ID
        /// </summary>
        [JsonProperty("businessId")]
        public string BusinessId { get; set; }

        /// <summary>
        /// 业务类型
        /// </summary>
        [JsonProperty("businessType")]
        public string BusinessType { get; set; }

        /// <summary>
        /// 评论内容
        /// </summary>
        [JsonProperty("content")]
        public string Content { get; set; }

        /// <summary>
        /// 当前用户账号
        /// </summary>
        [JsonProperty("account")]
        public string Account { get; set; }

        /// <summary>
        /// 当前用户真实姓名
        /// </summary>
        [JsonProperty("realName")]
        public string RealName { get; set; }

        /// <summary>
        /// 类型：1（评价）
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// 父ID：0（评论）
        /// </summary>
        [JsonProperty("parentId")]
        public string ParentId { get; set; }

        /// <summary>
        /// This and the following "replyed" fields describe the user and comment being replied to.
        /// The JSON keys must match the server exactly, spelling included, or the values stay null.
        /// </summary>
        [JsonProperty("replyedUserId")]
        public string ReplyedUserId { get; set; }

        [JsonProperty("replyedRealName")]
        public string ReplyedRealName { get; set; }

        [JsonProperty("replyedCommentId")]
        public string ReplyedCommentId { get; set; }

        [JsonProperty("replyedPlatformCode")]
        public string ReplyedPlatformCode { get; set; }

        [JsonProperty("replyedLoginPlatformCode")]
        public string ReplyedLoginPlatformCode { get; set; }

        [JsonProperty("replyedWorkspaceUrl")]
        public string ReplyedWorkspaceUrl { get; set; }

        /// <summary>
        /// Kept as a string like every other field here; callers must parse it themselves before
        /// using it as a number.
        /// </summary>
        [JsonProperty("score")]
        public string Score { get; set; }

    }
}
