using System.Windows;

namespace MireRa.Diagnostor.Windows
{
    /// <summary>
    /// 依赖对象服务
    /// </summary>
    internal static class DependencyObjectService
    {
        /// <summary>
        /// 附加属性 Source
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.RegisterAttached("Source", typeof(string), typeof(DependencyObjectService), new PropertyMetadata("/Resources/Images/通用.透明.png"));

        /// <summary>
        /// 获取附加属性 Source 的值
        /// </summary>
        /// <param name="obj">要从中读取属性值的 System.Windows.DependencyObject</param>
        /// <returns>obj 的 Source 属性值</returns>
        public static string GetSource(this DependencyObject obj) => (string)obj.GetValue(SourceProperty);

        /// <summary>
        /// 设置附加属性 Source 的值
        /// </summary>
        /// <param name="obj">要在其上面设置属性值的 System.Windows.DependencyObject</param>
        /// <param name="value">Source 属性的新值</param>
        public static void SetSource(this DependencyObject obj, string value) => obj.SetValue(SourceProperty, value);
    }
}
