/*
 * Modal prompt shown when a courseware is closed. Its first button marks the courseware for saving
 * and closes with a true result. The second closes with true and leaves the courseware unmarked.
 * The third closes with false. When the window closes, it unhooks its Closed handler and disposes
 * the indicater element.
 */
using System;
using System.Windows;

using TeacherAssistant.CoursewareEditor.PageManager;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.ViewModel;

namespace TeacherAssistant.CoursewareEditor.View
{
    /// <summary>
    /// ClosedToSave.xaml 的交互逻辑
    /// </summary>
    public partial class ClosedToSave : Window
    {
        /// <summary>
        /// 是否保存课件
        /// </summary>
        public bool? IsUploadCheck = true;
        public ClosedToSave(Courseware course,bool CheckBoxIsVisibility = true)
        {
            InitializeComponent();
            Course = course;
            Closed += ClosedToSave_Closed;
        }
        #region 属性
        private Courseware Course;
        private bool IsSaving;
        #endregion

        #region 方法
        private void ClosedToSave_Closed(object sender, EventArgs e)
        {
            // The handler removes itself before disposing indicater, so the disposal runs once per
            // window.
            Closed -= ClosedToSave_Closed;
            indicater.Dispose();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Only this button sets the save flag on the courseware, so the caller has to read
            // IsSaveCourseware to tell it apart from the other true-returning button.
            Course.IsSaveCourseware = true;
            DialogResult = true;
            this.Close();
        }
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the borderless window be moved by dragging with the left button.
            DragMove();
        }
        #endregion
    }
}
