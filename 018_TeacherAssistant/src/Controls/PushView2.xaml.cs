/*
 * A picker window for push targets. The view model supplies classes, each with a list of students.
 * Clicking a student row toggles that student and recomputes the class's all-checked flag. OK
 * builds SelectedClassStudent from the classes that have at least one checked student. OK and the
 * close button first queue a code chosen by Model.SourceType, then set DialogResult: true after OK
 * with a selection, false on the close button. Cancel and GoTo close without setting it.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.Business;
using TeacherAssistant.Models;
using TeacherAssistant.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Quanevel.Common.ManageUserBehavior;
using System.Threading.Tasks;

namespace TeacherAssistant.Controls
{
    public partial class PushView2 : TWindow
    {
        /// <summary>
        /// Null until an OK click runs; after that it holds the picked classes, each with
        /// StudentList cut down to its checked students.
        /// </summary>
        public List<Class> SelectedClassStudent;

        public Push2ViewModel Model;
        /// <summary>
        /// Initializes a new instance of the PushView2 class.
        /// </summary>
        public PushView2()
        {
            InitializeComponent();
            Model = new Push2ViewModel();
            this.DataContext = Model;
        }

        private void GoTo_Click(object sender, RoutedEventArgs e)
        {
            // The URL is chosen and opened on a thread-pool task, so Close below runs without
            // waiting for the browser; country-plant logins append USessionId to
            // App.User.WorkspaceUrl, while other logins use the interface info's URL.
            Task.Factory.StartNew(() =>
            {
                if (!string.IsNullOrEmpty(App.User.WorkspaceUrl) || !string.IsNullOrWhiteSpace(App.User.ClientCurrentInterfaceInfo.WorkspaceUrl))
                {
                    if (UserManager.Instance.IsCountryPlantLogin)
                    {
                        Modules.Login.LoginViewModel.OpenBrowser(App.User.WorkspaceUrl + App.User.USessionId);
                    }
                    else
                        Modules.Login.LoginViewModel.OpenBrowser(App.User.ClientCurrentInterfaceInfo.WorkspaceUrl);
                }
            });

            Close();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Source types other than these three queue nothing.
            switch (Model.SourceType)
            {
                case PushSource.MyDaoXue:
                    MessageQueueManage.MessageQueue("KQDX-PC029");
                    break;
                case PushSource.MyExercise:
                    MessageQueueManage.MessageQueue("STJC-PC086");
                    break;
                case PushSource.MyHomeworkEdit:
                    MessageQueueManage.MessageQueue("KHZY-PC034");
                    break;
            }
            // Rebuilt on each OK click, so an attempt with nothing selected leaves an empty list
            // rather than the previous result.
            SelectedClassStudent = new List<Class>();
            foreach (Class c in Model.ClassList)
            {

                // All is true for an empty list, so a class with no students is skipped along with
                // classes that have none checked.
                if (c.StudentList.All(r => r.IsChecked == false))
                    continue;
                // Narrows the Class object itself, which is the same instance held in
                // Model.ClassList; for example, three students with one checked leaves a list of
                // one.
                c.StudentList = new ObservableCollection<Student>(c.StudentList.Where(r => r.IsChecked == true).ToList());
                SelectedClassStudent.Add(c);
            }
            if (SelectedClassStudent.Count < 1)
            {
                Msg.ShowInfo("请至少选择一个推送对象！");
                return;
            }
            DialogResult = true;
            Close();
        }
        protected override void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            switch (Model.SourceType)
            {
                case PushSource.MyDaoXue:
                    MessageQueueManage.MessageQueue("KQDX-PC030");
                    break;
                case PushSource.MyExercise:
                    MessageQueueManage.MessageQueue("STJC-PC087");
                    break;
                case PushSource.MyHomeworkEdit:
                    MessageQueueManage.MessageQueue("KHZY-PC035");
                    break;
            }
            DialogResult = false;
            Close();
        }

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Image img = sender as Image;
            Class c = img.DataContext as Class;
            c.Expand = !c.Expand;
        }

        private void Grid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Grid g = sender as Grid;
            Student s = g.DataContext as Student;
            s.IsChecked = !s.IsChecked;
            // SelectedStudentList depends on the IsChecked flags, so the view is told to refresh
            // it after each toggle.
            Model.RaisePropertyChanged(r => r.SelectedStudentList);
            // The enclosing ItemsControl is bound to the owning Class; its check becomes true only
            // when every student is checked, so two of three checked gives false.
            var panel = g.FindParent<ItemsControl>();
            if (panel == null)
                return;
            var c = panel.DataContext as Class;
            c.IsChecked = c.StudentList.All(r => r.IsChecked == true);
        }

        private void ScrollViewer_OnManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the feedback handled stops WPF from shifting the window when touch panning
            // reaches the end of the scroll area.
            e.Handled = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets the window be dragged from this element and needs the left button to
            // be down.
            this.DragMove();
        }
    }
}
