using System.Windows;
using System.Windows.Controls;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// TextBox with a watermark shown by its template while empty.
    /// </summary>
    public class TWatermarkTextBox : TextBox
    {
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(string), typeof(TWatermarkTextBox), new PropertyMetadata(null));

        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }
    }
}
