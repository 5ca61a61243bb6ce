/*
 * Reads a paged list of online comments from an XML reply whose root element is result. Init fills
 * the header values and builds one OnlineReview for each OnlineReview element found at any depth
 * under that root. If the root has another name, every property keeps its default, so
 * OnlineReviews stays null and Count stays 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    class OnlineCommentModel:ModelBase
    {
        public OnlineCommentModel()
        {
            NameSpace = "netbk/onlinecomment";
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
                // A null from these helpers becomes 0 for Count, CurrentPage and PageSize.
                Count = GetElementIntValue(ele, "count") ?? 0;
                CurrentPage = GetElementIntValue(ele, "currentpage") ?? 0;
                PageSize = GetElementIntValue(ele, "pagesize") ?? 0;
                // If servicetime gives no value, the local clock is used, so ServiceTime is never
                // left at its default.
                ServiceTime = GetElementDateTimeValue(ele, "servicetime") ?? DateTime.Now;
                var elementProps = ele.Descendants("OnlineReview");
                // Star is read as a double and then cast to int, which drops the fraction: 4.5
                // becomes 4. A missing intime becomes DateTime.MinValue, and ReplyCount is kept as
                // text.
                OnlineReviews = elementProps.Select(x => new OnlineReview()
                    {
                        Content = GetElementValue(x, "content"),
                        UserName = GetElementValue(x, "username"),
                        PersonId = GetElementValue(x, "person_id"),
                        ReplyCount = GetElementValue(x, "reply_count"),
                        UserImg = GetElementValue(x, "userimg"),
                        Star = (int)(GetElementDoubleValue(x, "star") ?? 0),
                        BusinessId = GetElementValue(x, "business_id"),
                        Pkid = GetElementValue(x, "pkid"),
                        BusinessType = GetElementValue(x, "business_type"),
                        InTime = GetElementDateTimeValue(x, "intime") ?? DateTime.MinValue,
                    }).ToList();

            }
        }

        /// <summary>
        /// Holds one comment row. It is a separate type from the OnlineReview nested in
        /// QueryOnlineReplyModel.
        /// </summary>
        internal class OnlineReview
        {
            public string Content { get; set; }

            public string UserName { get; set; }

            public string PersonId { get; set; }

            public string ReplyCount { get; set; }

            public string UserImg { get; set; }

            public int Star { get; set; }

            public string BusinessId { get; set; }

            public string Pkid { get; set; }

            public string BusinessType { get; set; }

            public DateTime InTime { get; set; }
        }
    }
}
