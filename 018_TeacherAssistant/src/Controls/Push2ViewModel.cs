using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Utility;
using TeacherAssistant.Models;
using TeacherAssistant.Services;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// The push picker (PushView2): the teacher's classes with their students to tick. The
    /// classes are copies of the cached ones, so narrowing a class to its ticked students on OK
    /// leaves the cache whole.
    /// </summary>
    public class Push2ViewModel : ViewModelBase
    {
        private ObservableCollection<Class> _classList = new ObservableCollection<Class>();

        /// <summary>Which list asks for the push (the action codes logged depend on it).</summary>
        public PushSource SourceType { get; set; }

        public ObservableCollection<Class> ClassList
        {
            get { return _classList; }
            set { _classList = value; RaisePropertyChanged(); }
        }

        public List<Student> SelectedStudentList
        {
            get { return ClassList.SelectMany(c => c.StudentList).Where(s => s.IsChecked).ToList(); }
        }

        /// <summary>
        /// Loads the classes in the background: a failure shows the time-out panel, no class the
        /// panel that leads to the workspace.
        /// </summary>
        public override void InitializeData()
        {
            AsyncHelper.DoAsync(() => UserManager.Instance.GetAllClass(), e =>
            {
                var view = View as PushView2;
                if (e.Error != null || e.Result == null)
                {
                    if (view != null)
                    {
                        view.ClassStuInfo.Visibility = Visibility.Collapsed;
                        view.TimeOutInfo.Visibility = Visibility.Visible;
                    }
                    return;
                }
                ClassList = new ObservableCollection<Class>(e.Result.Select(c => new Class
                {
                    ClassId = c.ClassId,
                    ClassName = c.ClassName,
                    StudentList = new ObservableCollection<Student>((c.StudentList ?? new ObservableCollection<Student>()).Select(s => new Student
                    {
                        StudentId = s.StudentId,
                        UserId = s.UserId,
                        RealName = s.RealName,
                        ClassId = s.ClassId,
                        ClassName = s.ClassName
                    }))
                }));
                if (ClassList.Count == 0 && view != null)
                {
                    view.ClassStuInfo.Visibility = Visibility.Collapsed;
                    view.NoSourceTip.Visibility = Visibility.Visible;
                }
            });
        }
    }
}
