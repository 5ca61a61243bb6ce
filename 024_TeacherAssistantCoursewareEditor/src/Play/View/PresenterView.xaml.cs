using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.Play.ViewModel;

namespace TeacherAssistant.CoursewareEditor.Play.View
{
    public partial class PresenterView : Window
    {
        private int index = -1;

        public PresenterView()
        {
            InitializeComponent();
            Loaded += (s, e) =>
            {
                var vm = DataContext as PresenterViewModel;
                ChangePage(vm == null ? 0 : Math.Max(vm.StartPage - 1, 0));
            };
            KeyDown += View_KeyDown;
        }

        /// <summary>
        /// Set when the show was started for class teaching; the teaching button then hands the courseware over.
        /// </summary>
        public bool IsTeaching
        {
            get { return teachingButton.Visibility == Visibility.Visible; }
            set { teachingButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Action NotifyTeaching { get; set; }

        /// <summary>
        /// Shows the page at the index (0-based); out-of-range indexes are ignored.
        /// </summary>
        public void ChangePage(int newIndex)
        {
            var vm = DataContext as PresenterViewModel;
            if (vm == null || vm.PresenterCourse == null) return;
            var pages = vm.PresenterCourse.PageList;
            if (newIndex < 0 || newIndex >= pages.Count) return;
            index = newIndex;
            pageView.Fill = new VisualBrush(pages[index].DesingerCanvas) { Stretch = Stretch.Uniform };
            pageNumber.Text = string.Format("{0}/{1}", index + 1, pages.Count);
        }

        private void View_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Right:
                case Key.Down:
                case Key.PageDown:
                case Key.Space:
                    ChangePage(index + 1);
                    break;
                case Key.Left:
                case Key.Up:
                case Key.PageUp:
                    ChangePage(index - 1);
                    break;
                case Key.Escape:
                    Close();
                    break;
            }
        }

        private void Teaching_Click(object sender, RoutedEventArgs e)
        {
            if (NotifyTeaching != null)
            {
                NotifyTeaching();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
