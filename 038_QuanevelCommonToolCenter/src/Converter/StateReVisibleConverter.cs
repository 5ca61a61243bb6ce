/*
 * Shows an element whenever a download is not in TaskState.Loading and collapses it while loading,
 * the reverse of StateVisibleConverter. A null value gives Hidden, which still reserves the
 * element's layout space, unlike Collapsed.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using Quanevel.Common.NetTask;

namespace Quanevel.Common.ToolCenter.Converter
{
    /// <summary>
    /// 正在载入 状态可见性 转换器
    /// </summary>
    public class StateReVisibleConverter : IValueConverter
    {
        /// <summary>
        /// 正向 转换
        /// </summary>
        public object Convert(object value,Type targetType,object parameter,
                              CultureInfo culture)
        {
            if (null == value)
                return Visibility.Hidden;

            var val = (TaskState) value;
            return val == TaskState.Loading ? Visibility.Collapsed : Visibility.Visible;
        }


        /// <summary>
        /// 反向 转换
        /// </summary>
        public object ConvertBack(object value,Type targetType,
                                  object parameter,CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
