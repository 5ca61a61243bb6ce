/*
 * Makes an element visible only while a download's TaskState is Loading and collapses it for every
 * other state. A null value gives Hidden, so the element keeps its layout slot.
 * StateReVisibleConverter gives the opposite result for non-null states.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using Quanevel.Common.NetTask;

namespace Quanevel.Common.ToolCenter.Converter
{
    /// <summary>
    /// 下载状态可见性 转换器
    /// </summary>
    public class StateVisibleConverter : IValueConverter
    {
        /// <summary>
        /// 正向 转换
        /// </summary>
        public object Convert(object value, Type targetType, object parameter,
                              CultureInfo culture)
        {
            if (null == value)
                return Visibility.Hidden;

            var val = (TaskState) value;
            return val == TaskState.Loading ? Visibility.Visible : Visibility.Collapsed;
        }


        /// <summary>
        /// 反向 转换
        /// </summary>
        public object ConvertBack(object value, Type targetType,
                                  object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
