/*
 * A user control with a TitleString dependency property that has a fixed default message, so the
 * text can be set or bound from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib.PublishCoursewareImage
{
    /// <summary>
    /// PublishCoursewareImage.xaml 的交互逻辑
    /// </summary>
    public partial class PublishCoursewareImage : UserControl
    {
        //动态依赖属性，英文+Poperty后缀
        public static readonly DependencyProperty TitleStringProperty =
            DependencyProperty.Register(
                "TitleString",  //属性名
                typeof(string),  //属性类型
                    typeof(PublishCoursewareImage),  //本控件类型，固定写法
                    new PropertyMetadata("未找到您所需的共享课件")); //默认值
        public PublishCoursewareImage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// CLR wrapper over TitleStringProperty; bindings set the dependency property directly and
        /// bypass these accessors.
        /// </summary>
        public string TitleString
        {
            get { return (string)GetValue(TitleStringProperty); }
            set { SetValue(TitleStringProperty, value); }
        }
    }
}
