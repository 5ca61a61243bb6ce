/*
 * Font panel for the sentence-building template. It sets a new TeachingTemplateFontViewModel as
 * its DataContext and exposes its two named child font controls to outside code.
 */
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.TestQuestions;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.TeachingTemplate
{
    /// <summary>
    /// MakeSenTextFontControl.xaml 的交互逻辑
    /// </summary>
    public partial class MakeSenTextFontControl : UserControl
    {
        public MakeSenTextFontControl()
        {
            InitializeComponent();
            // This is set after InitializeComponent. Child elements that set no DataContext of
            // their own inherit this one through WPF property inheritance.
            this.DataContext = new TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.TeachingTemplate.TeachingTemplateFontViewModel();
        }

        public TextFontControl TextFontControlPublic
        {
            get
            {
                return this.TeachingTemplateFontControl;
            }
        }


        public QuestionFontControl QuestionTextFontControl
        {
            get
            {
                return this.fontControl;
            }
        }
    }
}
