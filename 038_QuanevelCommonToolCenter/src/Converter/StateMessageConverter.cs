/*
 * Turns a download TaskState into the Chinese status text shown beside a download. A null value
 * keeps the loading message, and each listed state gets its own text. Any other state reads as an
 * error that asks for a retry. Converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Quanevel.Common.NetTask;

namespace Quanevel.Common.ToolCenter.Converter
{
    /// <summary>
    /// 下载主状态消息 转换器 
    /// </summary>
    public class StateMessageConverter : IValueConverter
    {
        /// <summary>
        /// 正向 转换
        /// </summary>
        public object Convert(object value, Type targetType, object parameter,
                              CultureInfo culture)
        {
            // This initial text is what a null binding value returns.
            string message = "正在进行下载...";
            if (null != value)
            {
                // A non-null value that is not a boxed TaskState can throw InvalidCastException
                // here, and nothing in this method catches it.
                var state = (TaskState) value;
                switch (state)
                {
                    case TaskState.Loading:
                        message = "正在进行下载...";
                        break;
                    case TaskState.Paused:
                        message = "下载已暂停";
                        break;
                    case TaskState.Error:
                        message = "下载出错,请重试";
                        break;
                    case TaskState.Ending:
                        message = "下载处理中";
                        break;
                    case TaskState.NetError:
                        message = "网络异常，请重试";
                        break;
                    // Reached for any state not listed above, including values outside the named
                    // enum members.
                    default:
                        message = "下载出错，请重试";
                        break;
                }
            }

            return message;
        }


        /// <summary>
        /// 反向 转换
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter,
                                  CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
