/*
 * Question font panel whose code only builds the XAML content and subscribes a Loaded handler;
 * both that handler and the button click handler have empty bodies.
 */
using System.Windows;
using System.Windows.Controls;


namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.TestQuestions
{
    /// <summary>
    /// QuestionFontControl.xaml 的交互逻辑
    /// </summary>
    public partial class QuestionFontControl : UserControl
    {
        public QuestionFontControl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(QuestionFontControl_Loaded);
        }

        void QuestionFontControl_Loaded(object sender, RoutedEventArgs e)
        {
           
        }        
        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

    }
}
