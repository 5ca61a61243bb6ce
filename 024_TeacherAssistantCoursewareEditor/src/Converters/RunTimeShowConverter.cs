/*
 * A one-way WPF binding converter. It turns a duration string of whole seconds into a Chinese
 * label in hours (小时), minutes (分) and seconds (秒). Parts that are zero are left out, except in
 * exact-hour values. ConvertBack throws.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace TeacherAssistant.CoursewareEditor.Converters
{
    public class RunTimeShowConverter : IValueConverter
    {
        /// <summary>
        /// 转换:音频视频播放时间 > 播放时长标识
        /// </summary>
        /// <param name="value">转换源</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a string or null. Null, empty or whitespace input gives an empty
            // label.
            string strTime = (string)value;
            if (!String.IsNullOrWhiteSpace(strTime))
            {
                strTime = ChangeTimeFormat(strTime);
                return strTime;
            }
            else
            {
                return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 转换时长格式
        /// </summary>
        /// <param name="strTime">要转换的时间字符串</param>
        /// <returns></returns>
        private string ChangeTimeFormat(string strTime)
        {
            // The text is parsed as an Int32, so a non-numeric or fractional string throws here.
            int totalSeconds = System.Convert.ToInt32(strTime);
            strTime = "";
            string hourText = "";
            string minuteText = "";
            string secondText = "";
            // Exact hours show only the hour part, e.g. 7200 gives "2小时". Zero also lands here and
            // gives "0小时".
            if (totalSeconds % 3600 == 0)
            {
                int hours = totalSeconds / 3600;
                hourText = hours.ToString() + "小时";
                strTime = hourText;
            }


            else
            {
                int hours = totalSeconds / 3600;
                hourText = hours.ToString() + "小时";
                // The hour part is shown only when there is at least one full hour.
                if (totalSeconds / 3600 != 0)
                {
                    strTime = hourText;
                }
                int secondsPastHour = totalSeconds % 3600;
                // Whole minutes leave out seconds, e.g. 3660 gives "1小时1分" and 120 gives "2分".
                if (secondsPastHour % 60 == 0)
                {
                    int minutes = secondsPastHour / 60;
                    minuteText = minutes.ToString() + "分";
                    strTime += minuteText;
                }
                else
                {
                    minuteText = (secondsPastHour / 60).ToString() + "分";
                    int seconds = secondsPastHour % 60;
                    secondText = seconds.ToString() + "秒";
                    // The minute part is left out when it is zero, e.g. 3605 gives "1小时5秒", 45
                    // gives "45秒" and 3725 gives "1小时2分5秒".
                    if (secondsPastHour / 60 != 0)
                    {
                        strTime += minuteText;
                    }
                    strTime += secondText;
                }
            }
            return strTime;
        }
    }
}
