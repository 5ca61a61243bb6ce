using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    /// <summary>
    /// 动画效果按钮：图片加效果名的单选按钮，不可用时显示UnEnabledImage
    /// </summary>
    public partial class AnimationStyleTemplateControl : UserControl
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool?), typeof(AnimationStyleTemplateControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty GroupNameProperty = DependencyProperty.Register("GroupName", typeof(string), typeof(AnimationStyleTemplateControl));

        public static readonly DependencyProperty NormalImageProperty = DependencyProperty.Register("NormalImage", typeof(ImageSource), typeof(AnimationStyleTemplateControl));

        public static readonly DependencyProperty UnEnabledImageProperty = DependencyProperty.Register("UnEnabledImage", typeof(ImageSource), typeof(AnimationStyleTemplateControl));

        public static readonly DependencyProperty AnimationTypeProperty = DependencyProperty.Register("AnimationType", typeof(string), typeof(AnimationStyleTemplateControl));

        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public string GroupName
        {
            get { return (string)GetValue(GroupNameProperty); }
            set { SetValue(GroupNameProperty, value); }
        }

        public ImageSource NormalImage
        {
            get { return (ImageSource)GetValue(NormalImageProperty); }
            set { SetValue(NormalImageProperty, value); }
        }

        public ImageSource UnEnabledImage
        {
            get { return (ImageSource)GetValue(UnEnabledImageProperty); }
            set { SetValue(UnEnabledImageProperty, value); }
        }

        /// <summary>
        /// 按钮下显示的效果名
        /// </summary>
        public string AnimationType
        {
            get { return (string)GetValue(AnimationTypeProperty); }
            set { SetValue(AnimationTypeProperty, value); }
        }

        /// <summary>
        /// 按钮被选中时发生
        /// </summary>
        public event RoutedEventHandler Checked;

        public AnimationStyleTemplateControl()
        {
            InitializeComponent();
            IsEnabledChanged += (s, e) => image.Source = IsEnabled ? NormalImage : (UnEnabledImage ?? NormalImage);
        }

        private void radioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (Checked != null)
            {
                Checked(this, e);
            }
        }
    }
}
