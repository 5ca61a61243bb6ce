using System.Windows;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls
{
    /// <summary>
    /// Radio button of a matching answer: it shows Text, which the answer manager swaps between
    /// two clicked buttons.
    /// </summary>
    public class RadioImageTextButton : RadioButton
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(RadioImageTextButton),
            new PropertyMetadata(null, (d, e) => ((RadioImageTextButton)d).Content = e.NewValue));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
