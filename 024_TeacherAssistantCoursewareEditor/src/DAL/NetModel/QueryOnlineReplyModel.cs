/*
 * Reads a paged list of replies from an XML reply with a result root. Header numbers fall back to
 * 0 and ServiceTime to the local time. Each row adds reply fields such as parent_id and the
 * reply_to values. If the root has another name, every property stays at its default, so
 * OnlineReviews stays null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    class QueryOnlineReplyModel:ModelBase
    {
        public QueryOnlineReplyModel()
        {
            NameSpace = "netbk/queryOnlineReply";
        }
        public string Code { get; private set; }
        public string Message { get; private set; }
        public int Count { get; private set; }
        public int CurrentPage { get; private set; }
        public int PageSize { get; private set; }
        public DateTime ServiceTime { get; private set; }
        public List<OnlineReview> OnlineReviews { get; private set; }
        public override void Init(string result)
        {
            XDocument doc = XDocument.Parse(result);
            XElement ele = doc.Element("result");
            if (ele != null)
            {
                Code = GetElementValue(ele, "code");
                Message = GetElementValue(ele, "message");
                Count = GetElementIntValue(ele, "count") ?? 0;
                CurrentPage = GetElementIntValue(ele, "currentpage") ?? 0;
                PageSize = GetElementIntValue(ele, "pagesize") ?? 0;
                ServiceTime = GetElementDateTimeValue(ele, "servicetime") ?? DateTime.Now;
                // Descendants finds OnlineReview elements at any depth, so rows nested inside
                // other rows are listed flat beside them.
                var elementProps = ele.Descendants("OnlineReview");
                // A row without intime gets DateTime.MinValue, and every other field is kept as
                // text.
                OnlineReviews = elementProps.Select(x => new OnlineReview()
                {
                    PersonId = GetElementValue(x, "person_id"),
                    UserImg = GetElementValue(x, "userimg"),
                    ReplyToId = GetElementValue(x, "reply_to_id"),
                    Content = GetElementValue(x, "content"),
                    UserName = GetElementValue(x, "username"),
                    CType = GetElementValue(x, "c_type"),
                    BusinessId = GetElementValue(x, "business_id"),
                    ReplyToUserid = GetElementValue(x, "reply_to_userid"),
                    Pkid = GetElementValue(x, "pkid"),
                    BusinessType = GetElementValue(x, "business_type"),
                    InTime = GetElementDateTimeValue(x, "intime") ?? DateTime.MinValue,
                    ParentId = GetElementValue(x, "parent_id"),
                    ReplyToName = GetElementValue(x, "reply_to_name"),
                }).ToList();

            }
        }

        /// <summary>
        /// Separate from OnlineCommentModel.OnlineReview despite the shared name. It adds the
        /// reply_to, parent_id and c_type fields and has no star or reply count.
        /// </summary>
        internal class OnlineReview
        {
            public string PersonId { get; set; }

            public string UserImg { get; set; }

            public string ReplyToId { get; set; }

            public string Content { get; set; }

            public string UserName { get; set; }

            public string CType { get; set; }

            public string BusinessId { get; set; }

            public string ReplyToUserid { get; set; }

            public string Pkid { get; set; }

            public string BusinessType { get; set; }

            public DateTime InTime { get; set; }

            public string ParentId { get; set; }

            public string ReplyToName { get; set; }
        }
    }
}
