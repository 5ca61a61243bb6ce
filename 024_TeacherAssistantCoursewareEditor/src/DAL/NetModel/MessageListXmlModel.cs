/*
 * Turns an XML message-list response for "netbk/messageList" into a MessageListModel. Init reads
 * the code attribute of the first head element. When it is "000000", Succ becomes true and Init
 * reads count and pagesize from the first body element, works out the page count, and turns each
 * message element's attributes into a MessageInfoModel. Any other code sets Succ false and leaves
 * a fresh MessageList whose list was never created. Callers should check Succ before reading
 * MessageList.list.
 */
namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;

    internal class MessageListXmlModel : ModelBase
    {
        private bool succ;

        public MessageListXmlModel()
        {
            base.NameSpace = "netbk/messageList";
        }

        public override void Init(string text)
        {
            // A new MessageListModel on each call keeps results from an earlier Init out of this
            // one.
            this.MessageList = new MessageListModel();
            XDocument xdoc = XDocument.Parse(text);
            // First throws when there is no head element. A missing code attribute yields null,
            // which counts as failure.
            string retCode = base.GetAttributeValue(xdoc.Descendants(XName.Get("head")).First<XElement>(), XName.Get("code"));
            if (retCode != "000000")
            {
                this.succ = false;
            }
            else
            {
                this.succ = true;
                IEnumerable<XElement> bodyNodes = xdoc.Descendants(XName.Get("body"));
                XElement bodyNode = bodyNodes.First<XElement>();
                // Value throws when count or pagesize is missing or not an integer, because the
                // helper then returns null.
                this.MessageList.Count = base.GetAttributeIntValue(bodyNode, XName.Get("count")).Value;
                this.MessageList.PageSize = base.GetAttributeIntValue(bodyNode, XName.Get("pagesize")).Value;
                // The page count rounds up. With count 45 and pagesize 20, integer division gives
                // 2 and the remainder of 5 raises it to 3. A pagesize of 0 throws
                // DivideByZeroException.
                this.MessageList.PageCount = this.MessageList.Count / this.MessageList.PageSize;
                if ((this.MessageList.Count % this.MessageList.PageSize) != 0)
                {
                    MessageListModel messageList = this.MessageList;
                    messageList.PageCount++;
                }
                // A count of 0 gives 0 pages, which is raised to 1 so there is always at least one
                // page.
                if (this.MessageList.PageCount <= 0)
                {
                    this.MessageList.PageCount = 1;
                }
                this.MessageList.list = new List<MessageInfoModel>();
                // Collects message elements under every body element, not only the first one read
                // above.
                IEnumerable<XElement> collection = from x in bodyNodes.Descendants<XElement>("message")
                    select x;
                foreach (XElement elem in collection)
                {
                    MessageInfoModel messageItem = new MessageInfoModel();
                    // Each attribute is optional; a missing one leaves that property at its
                    // default.
                    if (elem.Attribute("messageid") != null)
                    {
                        messageItem.MessageID = elem.Attribute("messageid").Value;
                    }
                    if (elem.Attribute("typeid") != null)
                    {
                        messageItem.TypeID = elem.Attribute("typeid").Value;
                    }
                    if (elem.Attribute("typename") != null)
                    {
                        messageItem.TypeName = elem.Attribute("typename").Value;
                    }
                    if (elem.Attribute("theme") != null)
                    {
                        messageItem.Theme = elem.Attribute("theme").Value;
                    }
                    if (elem.Attribute("create_time") != null)
                    {
                        messageItem.CreateTimeStr = elem.Attribute("create_time").Value;
                    }
                    if (elem.Attribute("isread") != null)
                    {
                        // IsRead is set true only when the attribute is exactly "0"; any other
                        // value sets it false.
                        messageItem.IsRead = elem.Attribute("isread").Value == "0";
                    }
                    if (elem.Attribute("business_id") != null)
                    {
                        messageItem.BusinessID = elem.Attribute("business_id").Value;
                    }
                    if (elem.Attribute("content") != null)
                    {
                        messageItem.Content = elem.Attribute("content").Value;
                    }
                    if (elem.Attribute("sendorgname") != null)
                    {
                        messageItem.Author = elem.Attribute("sendorgname").Value;
                    }
                    this.MessageList.list.Add(messageItem);
                }
            }
        }

        public MessageListModel MessageList { get; set; }

        /// <summary>
        /// Reflects only the most recent Init; it is false before the first call.
        /// </summary>
        public bool Succ
        {
            get
            {
                return this.succ;
            }
        }
    }
}
