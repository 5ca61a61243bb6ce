using System;
using System.Windows;
using System.Windows.Data;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity
{
   /// <summary>
   /// One-way converter from a whole number of seconds to a TimeSpan.
   /// </summary>
   public class TimeSpanConvert : IValueConverter
    {
       /// <summary>
       /// 将时间值转成span类型
       /// </summary>
       /// <param name="value"></param>
       /// <param name="targetType"></param>
       /// <param name="parameter"></param>
       /// <param name="culture"></param>
       /// <returns></returns>
       public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
       {
           int time;
           // Null, or text that is not a whole number such as "10.5", gives null. Example: 10
           // gives 00:00:10.
           if (value == null || !int.TryParse(value.ToString(), out time))
           {
               return null;
           }
           else
           {
               return TimeSpan.FromSeconds(time);
           }
       }

       /// <summary>
       /// 类型转换
       /// </summary>
       /// <param name="value"></param>
       /// <param name="targetType"></param>
       /// <param name="parameter"></param>
       /// <param name="culture"></param>
       /// <returns></returns>
       public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
       {
           // Only one-way bindings are supported.
           throw new NotSupportedException();
       }
    }
}
