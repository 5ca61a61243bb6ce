/*
 * Maps a detection Status to a new solid brush for XAML bindings. Failed detection or repair gives
 * light red, 点击修复 gives orange, 解决办法 gives blue, and 使用建议 gives a darker green. Ready, in
 * progress, passed, repairing and repaired give the standard green (99, 196, 35), as do any other
 * value and any input that is not a Status.
 */
using System;
using System.Windows.Media;
using System.Windows.Markup;
using MireRa.Diagnostor.Models;
using MireRa.Windows.Data;

namespace MireRa.Diagnostor.Windows.Media
{
    /// <summary>
    /// 将检测状态转换为 System.Windows.Media.Brush 的值转换器
    /// </summary>
    [MarkupExtensionReturnType(typeof(Brush))]
    internal sealed class StatusToBrushConverterExtension : ValueConverterExtension
    {
        /// <summary>
        /// 将检测状态转换为 System.Windows.Media.Brush
        /// </summary>
        /// <param name="value">要转换的值</param>
        /// <param name="targetType">目标类型</param>
        /// <param name="parameter">要使用的转换器参数</param>
        /// <param name="culture">要在转换器中使用的区域性</param>
        /// <returns>转换后的 System.Windows.Media.Brush</returns>
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Input that is null or not a Status skips the switch and gets the standard green at
            // the end.
            if (value is Status status)
            {
                switch (status)
                {
                    case Status.准备就绪:
                        return new SolidColorBrush(Color.FromArgb(255, 99, 196, 35));
                    case Status.正在检测:
                        return new SolidColorBrush(Color.FromArgb(255, 99, 196, 35));
                    case Status.检测通过:
                        return new SolidColorBrush(Color.FromArgb(255, 99, 196, 35));
                    case Status.检测失败:
                        return new SolidColorBrush(Color.FromArgb(255, 255, 136, 136));
                    case Status.点击修复:
                        return new SolidColorBrush(Color.FromArgb(255, 216, 113, 37));
                    case Status.解决办法:
                        return new SolidColorBrush(Color.FromArgb(255, 60, 137, 217));
                    case Status.使用建议:
                        return new SolidColorBrush(Color.FromArgb(255, 66, 154, 110));
                    case Status.正在修复:
                        return new SolidColorBrush(Color.FromArgb(255, 99, 196, 35));
                    case Status.修复成功:
                        return new SolidColorBrush(Color.FromArgb(255, 99, 196, 35));
                    case Status.修复失败:
                        return new SolidColorBrush(Color.FromArgb(255, 255, 136, 136));
                    // An unlisted Status value leaves the switch and also gets the standard green.
                    default:
                        break;
                }
            }
            // Every call returns a new, unshared brush, including this fallback.
            return new SolidColorBrush(Color.FromArgb(255, 99, 196, 35));
        }
    }
}
