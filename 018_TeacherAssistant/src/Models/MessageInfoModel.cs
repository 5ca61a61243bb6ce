/*
 * Holds one pushed message, filled by Newtonsoft.Json from the JSON keys named in the JsonProperty
 * attributes, plus client-side state: a keyword, selection, list position and links to
 * neighbouring items. Each settable property except Index and PageCount stores its value and then
 * raises PropertyChanged through Notify, so subscribers learn of every change. The derived
 * read-only properties IsLink, IsRead and CreateTime raise no notification of their own and are
 * recomputed on each read. PreModel and NextModel let callers chain items into a doubly linked
 * sequence that they assign themselves.
 */
using System;
using Newtonsoft.Json;
using System.ComponentModel;

namespace TeacherAssistant.Models
{
    /// <summary>
    /// 消息推送内容
    /// </summary>
    public class MessageInfoModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The field: target puts NonSerialized on the event's hidden backing field, so a formatter
        /// that honours the attribute does not try to serialize the subscribers along with the
        /// message.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check skips raising when no one has subscribed; the property name is passed as
        /// a plain string, so it must match the property exactly or listeners will not match it.
        /// </summary>
        protected void Notify(string property)
        {
            if (null != PropertyChanged)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        private string messageID;
        /// <summary>
        /// 待办事项ID
        /// </summary>
        [JsonProperty("id")]
        public string MessageID
        {
            get { return this.messageID; }
            set
            {
                this.messageID = value;
                Notify("MessageID");
            }
        }
        private string createTimeStr;
        /// <summary>
        /// 推送时间
        /// </summary>
        [JsonProperty("createTime")]
        public string CreateTimeStr
        {
            get { return this.createTimeStr; }
            set
            {
                this.createTimeStr = value;
                Notify("CreateTimeStr");
            }
        }
        private int status;
        /// <summary>
        /// 待办事项状态 推送的状态  0未读 1已读 未开启消息推送 则状态都为已读
        /// </summary>
        [JsonProperty("status")]
        public int Status
        {
            get { return this.status; }
            set
            {
                this.status = value;
                Notify("Status");
            }
        }
        private string typeName;
        /// <summary>
        /// 消息类型的名称
        /// </summary>
        [JsonProperty("messageTypeName")]
        public string TypeName
        {
            get { return this.typeName; }
            set
            {
                this.typeName = value;
                Notify("TypeName");
            }
        }
        private string content;
        /// <summary>
        /// 消息内容
        /// </summary>
        [JsonProperty("content")]
        public string Content
        {
            get { return this.content; }
            set
            {
                this.content = value;
                Notify("Content");
            }
        }
        private string theme;
        /// <summary>
        /// 标题
        /// </summary>
        [JsonProperty("theme")]
        public string Theme
        {
            get { return this.theme; }
            set 
            {
                this.theme = value;
                Notify("Theme");
            }
        }
        private string author;
        /// <summary>
        /// 作者
        /// </summary>
        [JsonProperty("sendOrgName")]
        public string Author
        {
            get { return this.author; }
            set
            {
                this.author = value;
                Notify("Author");
            }
        }
        private int textOrLink;
        /// <summary>
        /// 文本或者是对链接
        /// </summary>
        [JsonProperty("textOrLink")]
        public int TextOrLink
        {
            get { return this.textOrLink; }
            set
            {
                this.textOrLink = value;
                Notify("TextOrLink");
            }
        }
        /// <summary>
        /// True only when TextOrLink is exactly 0, and any other value counts as not a link;
        /// changing TextOrLink raises no notification for IsLink, so listeners must re-read it.
        /// </summary>
        public bool IsLink
        {
            get
            {
                return this.TextOrLink == 0;
            }
        }
        /// <summary>
        /// Reads the status field directly and is true only when it holds 0; setting Status
        /// notifies only "Status", not "IsRead".
        /// </summary>
        public bool IsRead
        {
            get {
                return this.status == 0;
            }
        
        }
        /// <summary>
        /// KeyHL has no JsonProperty attribute, so any JSON key it receives comes from Newtonsoft's
        /// default name matching rather than an explicit mapping.
        /// </summary>
        private string keyHL;
        /// <summary>
        /// 关键字
        /// </summary>
        public string KeyHL {
            get { return this.keyHL; }
            set
            {
                this.keyHL = value;
                Notify("KeyHL");
            }
        }
        /// <summary>
        /// 时间转换格式 yyyy-MM-dd HH:mm:ss
        /// </summary>
        public DateTime CreateTime
        {
            get
            {
                // A null CreateTimeStr throws ArgumentNullException and a text not matching the
                // pattern exactly throws FormatException, for example one that lacks the seconds;
                // both are caught and give DateTime.MinValue, so such items sort as the earliest.
                try
                {
                    // The digits are matched exactly, but the current culture decides the calendar
                    // and separators used when parsing.
                    return DateTime.ParseExact(this.CreateTimeStr, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture);
                }
                catch
                {
                    return DateTime.MinValue;
                }
            }
        }
        private bool _IsSelected;
        /// <summary>
        /// 当前条目是否被选中
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this._IsSelected;
            }
            set
            {
                this._IsSelected = value;
                Notify("IsSelected");
            }
        }
        /// <summary>
        /// The setters of Index and PageCount store the value without calling Notify, so bound
        /// views are not told when they change.
        /// </summary>
        private int index;
        /// <summary>
        /// 当前条目在列表的索引
        /// </summary>
        public int Index { get { return this.index; } set { this.index = value; } }
        private int pageCount;
        /// <summary>
        /// 当前条目在列表的总页数
        /// </summary>
        public int PageCount { get { return this.pageCount; } set { this.pageCount = value; } }

        /// <summary>
        /// Setting PreModel does not set the other item's NextModel; callers must link both
        /// directions themselves.
        /// </summary>
        private MessageInfoModel _preModel;
        /// <summary>
        /// 上一个：因为服务器的排序问题，故在此需要做一下处理
        /// </summary>
        public MessageInfoModel PreModel { get {
            return this._preModel;
        } set {
            this._preModel = value;
            Notify("PreModel");
        } }
        private MessageInfoModel _nextModel;
        /// <summary>
        /// 下一个：因为服务器的排序问题，故在此需要做一下处理
        /// </summary>
        public MessageInfoModel NextModel {
            get {
                return this._nextModel;
            }
            set
            {
                this._nextModel = value;
                Notify("NextModel");
            }
        }
    }
}
