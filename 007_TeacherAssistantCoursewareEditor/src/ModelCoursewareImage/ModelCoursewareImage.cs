/*
 * A user control with a TitleText dependency property that has a fixed default message, so the
 * text can be set or bound from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib.ModelCoursewareImage
{
    /// <summary>
    /// ModelCoursewareImage.xaml 的交互逻辑
    /// </summary>
    public partial class ModelCoursewareImage : UserControl
    {
        //动态依赖属性，英文+Poperty后缀
        public static readonly DependencyProperty TitleTextProperty =
            DependencyProperty.Register(
                "TitleText",  //属性名
                typeof(string),  //属性类型
                    typeof(ModelCoursewareImage),  //本控件类型，固定写法
                    new PropertyMetadata("我们正在加班加点制作课件，就快好了......")); //默认值
        public ModelCoursewareImage()
        {
            InitializeComponent();
        }



        /// <summary>
        /// CLR wrapper over TitleTextProperty; XAML bindings set the dependency property directly
        /// and bypass these accessors, so keep logic out of them.
        /// </summary>
        public string TitleText
        {
            get { return (string)GetValue(TitleTextProperty); }
            set { SetValue(TitleTextProperty, value); }
        }
    }
}
