/*
 * Holds one login history row and formats two of its values for display. LoginArea returns
 * placeholder text when no usable area was stored. LonginDuration turns a stored count of seconds
 * into an hours, minutes and seconds string, or into placeholder text when the count does not
 * parse.
 */
using System;

namespace TeacherAssistant.CoursewareEditor.Model.NetAPIModel
{
    public class UserLoginInfoModel
    {
        private int number;
        private string longintime;
        private string loginarea;
        private string longinduration;

        /// <summary>
        /// 列表序号
        /// </summary>
        public int Number
        {
            set { this.number = value; }
            get { return this.number; }
        }
        /// <summary>
        /// 登入时间
        /// </summary>
        public string LoginTime
        {
            set { this.longintime = value; }
            get { return this.longintime; }
        }
        /// <summary>
        /// 登入区域
        /// </summary>
        public string LoginArea
        {
            set { this.loginarea = value; }
            get
            {
                // Checks null first so ToLower and Trim never run on null, and the literal text
                // null in any letter case and whitespace-only values also count as missing.
                if (this.loginarea == null || "null".Equals(this.loginarea.ToLower()) || this.loginarea.Trim() == string.Empty)
                {
                    return "[暂无数据]";
                }
                return this.loginarea;
            }
        }
        /// <summary>
        /// 登入时长
        /// </summary>
        public string LonginDuration
        {
            set { this.longinduration = value; }
            get
            {
                int d;
                // A null, empty or non-numeric stored value fails TryParse and gives the no-record
                // text.
                if (int.TryParse(longinduration, out d))
                {
                    TimeSpan ts = TimeSpan.FromSeconds(d);
                    // Picks the largest non-zero unit: 3725 seconds shows hours, minutes and
                    // seconds as 1, 2 and 5; 125 shows 2 minutes 5 seconds; 45 shows 45 seconds;
                    // and 0 shows 0 seconds.
                    if(ts.Hours > 0)
                    {
                        return string.Format("{0}时{1}分{2}秒", ts.Hours, ts.Minutes, ts.Seconds);
                    }
                    else if (ts.Minutes > 0)
                    {
                        return string.Format("{0}分{1}秒",  ts.Minutes, ts.Seconds);
                    }
                    return string.Format("{0}秒", ts.Seconds);
                }
                else
                {
                    return "[无记录]";
                }
            }
        }
    }
}
