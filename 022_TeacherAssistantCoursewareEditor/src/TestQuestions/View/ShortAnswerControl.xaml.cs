/*
 * Code-behind for a short-answer question view that only loads its XAML markup; it keeps no state
 * and does no loading, saving or media handling.
 */
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Model.TestQuestions;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls;


namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View
{
    /// <summary>
    /// 简答题题目显示类
    /// </summary>
    public partial class ShortAnswerControl : UserControl
    {



        public ShortAnswerControl()
        {
            InitializeComponent();
        }


    }
}
