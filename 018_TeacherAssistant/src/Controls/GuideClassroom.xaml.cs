/*
 * Guide overlay that fades in from transparent to opaque over two seconds each time it becomes
 * visible. One button just collapses it. The other starts a new pre-learning session for
 * TeachingSelectorControl.LastSelectedChapter and collapses the overlay only if that call returns
 * without throwing; otherwise it logs both error entries and the overlay stays shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.Models;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// 引导页面
    /// </summary>
    public partial class GuideClassroom : UserControl
    {
        public GuideClassroom()
        {
            InitializeComponent();
            this.IsVisibleChanged += GuideClassroom_IsVisibleChanged;
        }

        void GuideClassroom_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((Boolean)e.NewValue)
            {
                // FillBehavior.Stop releases Opacity after the two seconds, so it returns to its
                // base value instead of being held by the animation.
                DoHandlerStop(UIElement.OpacityProperty, 0.0, 1.0, 2.0, this);
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Collapsed;
        }

        private void ButtonBase_OnClick1(object sender, RoutedEventArgs e)
        {
            try
            {
                var chapter = TeachingSelectorControl.LastSelectedChapter;
                TeacherAssistant.Modules.Classroom.MyClassroomViewListModel.StartNewPreLearning(chapter, null, false, false);
                Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                Log.Error("下载互动课堂出错");
            }
        }

        /// <summary>
        /// Duration is in seconds; BeginAnimation replaces any animation already running on dp, so
        /// repeated visibility changes restart the fade.
        /// </summary>
        public void DoHandlerStop(DependencyProperty dp, Double from, Double to, Double duration, UIElement element, EventHandler complateHander = null)
        {
            var aniNew = new DoubleAnimation
                {
                    From = from,
                    To = to,
                    Duration = TimeSpan.FromSeconds(duration),
                    FillBehavior = FillBehavior.Stop
                };
            if (complateHander != null) aniNew.Completed += complateHander;
            element.BeginAnimation(dp, aniNew);
        }
    }
}
