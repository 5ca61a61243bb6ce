/*
 * Plays the control's Storyboard1 animation each time the bound AnimationTrigger value changes, so
 * a caller replays it by toggling the flag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View
{
    /// <summary>
    /// Interaction logic for DialPathAnimation.xaml
    /// </summary>
    public partial class DialPathAnimation : UserControl
    {
        #region 构造函数
        public DialPathAnimation()
        {          
            // Loads the XAML, which is where Storyboard1 must be defined for the trigger callback
            // to find it.
            this.InitializeComponent();
          
        }
        #endregion
        #region 依赖属性
        /// <summary>
        /// The default is true, so setting true initially raises no callback; the callback runs
        /// whenever the value actually changes, whether to true or to false.
        /// </summary>
        public static readonly DependencyProperty AnimationTriggerProperty = DependencyProperty.Register(
                "AnimationTrigger", typeof(bool), typeof(DialPathAnimation), new PropertyMetadata(true, new PropertyChangedCallback(AnimationTriggerChangedCallBack)));
        public bool AnimationTrigger
        {
            get
            {
                return (bool)this.GetValue(AnimationTriggerProperty);
            }
            set
            {
                this.SetValue(AnimationTriggerProperty, value);
            }
        }
        ///动画触发回调
        private static void AnimationTriggerChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DialPathAnimation sender = d as DialPathAnimation;
            // FindResource throws if no resource with this key exists up the element tree.
            var story = sender.FindResource("Storyboard1") as Storyboard;
            // Calling Begin again restarts the storyboard from its start.
            story.Begin();
        }
        #endregion
    }
}
