using System;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor
{
    /// <summary>
    /// The editor's status bar tools. Alarm gets the tool name ("Thumbnail", "Property", "Remark", "Scale"),
    /// "Slider" with the slider's change, or a zoom percentage as text.
    /// </summary>
    public partial class BottomControlView : UserControl
    {
        public BottomControlView()
        {
            InitializeComponent();
        }

        public event EventHandler Alarm;

        /// <summary>
        /// Hands the courseware (its root path) to class teaching.
        /// </summary>
        public Action<string> TeachingAction { get; set; }

        public Courseware Course { get; set; }

        /// <summary>
        /// The zoom shown, e.g. "100%".
        /// </summary>
        public string MyTextBlockText
        {
            get { return MyTextBlock.Text; }
            set { MyTextBlock.Text = value; }
        }

        private void Tool_Click(object sender, RoutedEventArgs e)
        {
            Raise((sender as FrameworkElement).Tag, e);
        }

        private void Teaching_Click(object sender, RoutedEventArgs e)
        {
            if (TeachingAction != null && Course != null)
            {
                TeachingAction(Course.RootPath);
            }
        }

        private void ScaleSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (IsLoaded)
            {
                Raise("Slider", e);
            }
        }

        private void ScaleBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = ScaleBox.SelectedItem as ComboBoxItem;
            if (item != null)
            {
                Raise(item.Content, e);
            }
        }

        private void Raise(object name, EventArgs e)
        {
            if (Alarm != null)
            {
                Alarm(name, e);
            }
        }
    }
}
