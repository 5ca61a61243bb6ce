/*
 * A WPF user control that exposes a background brush, defaulting to gray, and a message string as
 * dependency properties, so XAML can set, style or bind them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TeacherAssistant.CoursewareEditor.BasicElements.BasicControl
{
    /// <summary>
    /// CustomBusyIndicator.xaml 的交互逻辑
    /// </summary>
    public partial class CustomBusyIndicator : UserControl
    {
        /// <summary>
        /// Every control that leaves this unset shares the single default gray brush created here.
        /// </summary>
        public static readonly DependencyProperty LocalbackgroundProperty =
DependencyProperty.Register("Localbackground", typeof(SolidColorBrush), typeof(CustomBusyIndicator), new PropertyMetadata(new SolidColorBrush(Colors.Gray)));

        /// <summary>
        /// The default message applies until TextContent is set or bound.
        /// </summary>
        public static readonly DependencyProperty TextContentProperty =
DependencyProperty.Register("TextContent", typeof(string), typeof(CustomBusyIndicator), new PropertyMetadata("正在加载中..."));

        public CustomBusyIndicator()
        {
            // Loads the companion XAML markup, which builds the control's visual tree.
            InitializeComponent();
        }
        public SolidColorBrush Localbackground
        {
            get
            {
                // The cast holds because the property is registered as SolidColorBrush, so
                // SetValue rejects values of any other type.
                return (SolidColorBrush)GetValue(LocalbackgroundProperty);
            }
            set
            {
                SetValue(LocalbackgroundProperty, value);
            }
        }

        public string TextContent
        {
            get
            {
                return (string)GetValue(TextContentProperty);
            }
            set
            {
                SetValue(TextContentProperty, value);
            }
        }
    }
}
