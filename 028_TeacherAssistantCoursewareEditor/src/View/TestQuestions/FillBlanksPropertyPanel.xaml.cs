using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls;
using TeacherAssistant.CoursewareEditor.Model.TestQuestions;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.TestQuestions
{
    /// <summary>
    /// FillBlanksPropertyPanel.xaml 的交互逻辑
    /// </summary>
    public partial class FillBlanksPropertyPanel : UserControl
    {

        public FillBlanksPropertyPanel()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Backing value for ShowElementVisibility; the setter also pushes each new value on to the
        /// arrangement control's RoateVisiable, so the two stay in step.
        /// </summary>
        private Visibility _showElementVisibility;
        public Visibility ShowElementVisibility
        {
            get { return _showElementVisibility; }
            set
            {
                this._showElementVisibility = value;
                this.ArrangementControl.RoateVisiable = value;
            }
        }
        /// <summary>
        /// The radio button's Tag holds the Grid whose DataContext is the question being edited;
        /// the button's name picks the display mode, and any other name leaves the mode unchanged.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as RadioButton;
            var grid = btn.Tag as Grid;
            var data = grid.DataContext as FillBlanks;
            switch (btn.Name)
            {
                case "onlyTextBtn":
                    data.DisplayMode = FillBlanksDisplayMode.TitleWithOnlyText;
                    break;
                case "titleMediaBtn":
                    data.DisplayMode = FillBlanksDisplayMode.TitleWithMultiMedia;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Adds a blank at the editor's current caret position unless a blank is already there, and
        /// only while RightAnswer holds fewer than 10 entries.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            var btn = (sender as Button);
            var grid = btn.Tag as Grid;
            var data = grid.DataContext as FillBlanks;
            var isExist = false;
            foreach (var b in data.Blanks)
            {
                if (b.Position == RichTextBoxEx.CurrentPosition)
                {
                    isExist = true;
                }
            }
            if (!isExist)
            {
                if (data.RightAnswer.Count < 10)
                {
                    data.Blanks.Add(new Blank()
                    {
                        Position = RichTextBoxEx.CurrentPosition
                    });
                    // Replaces Blanks with a new collection sorted by Position, so blanks at 12
                    // and 3 plus a new one at 7 become 3, 7, 12.
                    data.Blanks = new ObservableCollection<Blank>(data.Blanks.OrderBy(b => b.Position));
                }
            }
        }
        /// <summary>
        /// Tag carries the blank's position as a boxed int; this works on the question stored in
        /// data, which the list's preview mouse-up handler must have set first.
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            var position = (int)btn.Tag;
            // Keeps every blank whose position differs, so all blanks at that position are
            // dropped.
            var blanks = from p in data.Blanks where p.Position != position select p;
            data.Blanks = new ObservableCollection<Blank>(blanks);
        }

        private void correctAnswerView_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var list = sender as ListView;
            // Records which question's list was clicked, for RemoveButton_Click to use.
            data = list.DataContext as FillBlanks;
        }
        FillBlanks data;
    }
}
