/*
 * Maps a group name from the view to the icon path shown for that group in the tool center. It
 * finds the first tool in the shared ToolCenterViewModel.ToolList whose GroupName matches and uses
 * its GroupIcon. It falls back to a fixed pack URI for the common group image when the value is
 * null, no icon is set or the lookup fails. Only one-way binding is supported.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using Quanevel.Common.NetTask;
using Quanevel.Common.Utility;
using Quanevel.Common.Controls;
using Quanevel.Common.ToolCenter.ViewModel;

namespace Quanevel.Common.ToolCenter.Converter
{
    /// <summary>
    /// 分组图片 转换器
    /// </summary>
    public class GroupImageConverter : IValueConverter
    {
        /// <summary>
        /// 正向 转换
        /// </summary>
        public object Convert(object value, Type targetType, object parameter,
                              CultureInfo culture)
        {
            string defaultImg = "/TeacherAssistant;component/Images/NewImage/ToolCenter/common_tool_group.png";
            if (null == value)
                return defaultImg;

            try
            {
                var groupName = value.ToString();
                // If no tool matches, obj is null and the next line throws, so the catch below
                // returns the default image.
                var obj = ToolCenterViewModel.ToolList.FirstOrDefault(p => p.ToolInfo.GroupName == groupName);
                return string.IsNullOrEmpty(obj.ToolInfo.GroupIcon) ? defaultImg : obj.ToolInfo.GroupIcon;
            }
            catch (Exception)
            {
                return defaultImg;
            }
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
