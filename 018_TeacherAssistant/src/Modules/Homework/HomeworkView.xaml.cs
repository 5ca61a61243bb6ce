using System;
using System.Windows;
using Quanevel.Common.Controls;

namespace TeacherAssistant.Modules.Homework
{
    /// <summary>
    /// 课后作业: the homework the teacher has set (on the chosen month's days that have some), the
    /// completion and the detail of the chosen one, and the dialog that sets a new one.
    /// </summary>
    public partial class HomeworkView : TUserControl
    {
        private readonly HomeworkViewModel vm = new HomeworkViewModel();

        public HomeworkView()
        {
            InitializeComponent();
            DataContext = vm;
            dateSelect.SelectDateDay = vm.SearchTime;
            Loaded += (s, e) => vm.QueryData();
        }

        private void dateSelect_DateTimeChange(object sender, RoutedPropertyChangedEventArgs<DateTime> e)
        {
            vm.SearchTime = e.NewValue;
            vm.QueryList();
        }
    }
}
