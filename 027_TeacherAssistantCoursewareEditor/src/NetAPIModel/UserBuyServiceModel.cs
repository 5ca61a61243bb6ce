/*
 * Holds one purchased service record and formats its dates for display. BuyTime and EndTime store
 * the raw text but return only its first ten characters, with '-' turned into '/'. BuyTime2 gives
 * back the raw buy time. LimitExt joins Limit with both trimmed dates into one display line.
 */
using System;

namespace TeacherAssistant.CoursewareEditor.Model.NetAPIModel
{
    /// <summary>
    /// 用户购买的服务模型
    /// </summary>
    public class UserBuyServiceModel
    {
        private string serviceID;
        private int number;
        private string servicename;
        private string section;
        private string subject;
        private string grade;
        private string volume;
        private string limit;
        private string serviceprice;
        private string buytime;
        private string endtime;
        private string servicecontent;
        public string ServiceID
        {
            set { this.serviceID = value; }
            get { return this.serviceID; }
        }
        public int Number
        {
            set { this.number = value; }
            get { return this.number; }
        }
        public string ServiceName
        {
            set { this.servicename = value; }
            get { return this.servicename; }
        }
        public string Section
        {
            set { this.section = value; }
            get { return this.section; }
        }
        public string Subject
        {
            set { this.subject = value; }
            get { return this.subject; }
        }
        public string Grade
        {
            set { this.grade = value; }
            get { return this.grade; }
        }
        public string Volume
        {
            set { this.volume = value; }
            get { return this.volume; }
        }
        public string Limit
        {
            set { this.limit = value; }
            get { return this.limit; }
        }
        public string ServicePrice
        {
            set { this.serviceprice = value; }
            get { return this.serviceprice; }
        }
        public string BuyTime
        {
            set { this.buytime = value; }
            // Expects text that starts with a yyyy-MM-dd date, which comes back as yyyy/MM/dd; a
            // null or shorter stored value makes Substring throw.
            get { return this.buytime.Substring(0, 10).Replace('-','/'); }
        }
        /// <summary>
        /// Read-only view of the same field BuyTime sets, returned untouched with any time part
        /// included.
        /// </summary>
        public string BuyTime2
        {
            get { return this.buytime; }
        }
        public string EndTime
        {
            set { this.endtime = value; }
            // Same trimming as BuyTime, applied to the end time, with the same ten-character
            // requirement.
            get { return this.endtime.Substring(0, 10).Replace('-', '/'); }
        }
        public string ServiceContent
        {
            set { this.servicecontent = value; }
            get { return this.servicecontent; }
        }
        public string LimitExt
        {
            get
            {
                // Reads BuyTime and EndTime, so it throws whenever either getter would. Limit is
                // inserted as given, before the month word and the bracketed date range.
                return string.Format("{0}个月（{1} —— {2}）", Limit, BuyTime, EndTime);
            }
        }
        public UserBuyServiceExtModel ExtModel { get; set; }
    }
}
