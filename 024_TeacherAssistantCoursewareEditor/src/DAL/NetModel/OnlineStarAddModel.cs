/*
 * Reads code, message and servicetime from the result root of the reply to adding a star rating.
 * All three stay null if the root has another name.
 */
using System;
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    class OnlineStarAddModel : ModelBase
    {
        public OnlineStarAddModel()
        {
            NameSpace = "netbk/onlinestaradd";
        }
        public string Code { get; private set; }
        public string Message { get; private set; }

        /// <summary>
        /// Left null when servicetime gives no value, unlike the comment and reply list models,
        /// which fall back to the local time.
        /// </summary>
        public DateTime? ServiceTime { get; private set; }

        public override void Init(string result)
        {
            XDocument doc = XDocument.Parse(result);
            XElement ele = doc.Element("result");
            if (ele != null)
            {
                Code = GetElementValue(ele, "code");
                Message = GetElementValue(ele, "message");
                ServiceTime = GetElementDateTimeValue(ele, "servicetime");
            }
        }
    }
}
