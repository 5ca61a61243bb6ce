/*
 * Plays a one-shot animation whenever the control becomes visible, then hides the control. The
 * visibility handler starts the "OnLoaded1" storyboard, and its completion handler stops it and
 * sets Visibility to Hidden.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View.TreeControl
{
    /// <summary>
    ///Cloud1Control.xaml 的交互逻辑
    /// </summary>
    public partial class Cloud1Control : UserControl
    {
        private Storyboard loadedStoryboard = new Storyboard();
        public Cloud1Control()
        {
            InitializeComponent();
        }

        private void userControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            #region 动画

            if ((bool)e.NewValue)//根据Visible的Bool值来判断是显示元素还是隐藏元素，这里是第一次启动程序显示元素
            {

                // FindResource throws if the key is missing, while a resource that is not a
                // Storyboard yields null and the next line throws.
                loadedStoryboard = this.FindResource("OnLoaded1") as Storyboard;
                loadedStoryboard.Completed += loadedStoryboard_Completed;
                loadedStoryboard.Begin();
            }
            #endregion
           
        }
        private void loadedStoryboard_Completed(object sender, EventArgs e)
        {
            loadedStoryboard.Stop();
            // Hiding raises IsVisibleChanged with false, which starts nothing, so the animation
            // does not loop.
            this.Visibility = Visibility.Hidden;
        }


    }
}
