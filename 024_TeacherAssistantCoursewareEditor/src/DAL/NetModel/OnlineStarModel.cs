/*
 * Reads the reply to a star rating query: code and message from the result root, plus one StarInfo
 * built from the first star element beneath it. Star stays null when no star element exists. If
 * the root has another name, all three properties stay null.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    class OnlineStarModel:ModelBase
    {
        public OnlineStarModel()
        {
            NameSpace = "netbk/onlinestar";
        }

        /// <summary>
        /// Holds one rating row. Star carries the numeric score, and Start keeps the text of a
        /// separate start element.
        /// </summary>
        internal class StarInfo
        {
            public string BusinessId { get; set; }

            public string BusinessType { get; set; }

            public DateTime? Intime { get; set; }

            public string Ip { get; set; }

            public string PersonId { get; set; }

            public string Pkid { get; set; }

            public int Star { get; set; }

            public string Start { get; set; }

            public string Userimg { get; set; }

            public string Username { get; set; }
        }
        public string Code { get; private set; }
        public string Message { get; private set; }

        public StarInfo Star { get; private set; }

        public override void Init(string result)
        {
            XDocument doc = XDocument.Parse(result);
            XElement ele = doc.Element("result");
            if (ele != null)
            {
                Code = GetElementValue(ele, "code");
                Message = GetElementValue(ele, "message");
                // Descendants yields elements in document order, so an outer star element is
                // picked before any star child nested inside it. The score is then read from that
                // nested star child.
                var eleStar = ele.Descendants("star").FirstOrDefault();
                if (eleStar != null)
                {
                    // The score is cast from double to int, so 3.7 becomes 3. Intime stays null
                    // when intime gives no value.
                    Star = new StarInfo()
                    {
                        BusinessId = GetElementValue(eleStar, "business_id"),
                        BusinessType = GetElementValue(eleStar, "business_type"),
                        Intime = GetElementDateTimeValue(eleStar, "intime"),
                        Ip = GetElementValue(eleStar, "ip"),
                        Pkid = GetElementValue(eleStar, "pkid"),
                        Star = (int)(GetElementDoubleValue(eleStar, "star") ?? 0),
                        Start = GetElementValue(eleStar, "start"),
                        Userimg = GetElementValue(eleStar, "userimg"),
                        Username = GetElementValue(eleStar, "username"),
                    };
                }
            }
        }
    }
}
