using Quanevel.Common.Business;
using Quanevel.Common.Controls;

namespace TeacherAssistant.Modules.PreLearning
{
    /// <summary>
    /// 我的导学: the page of MyListViewModel (one model for the program, so the create and
    /// micro-lesson windows refresh the same list).
    /// </summary>
    public partial class MyListView : TUserControl, IView
    {
        public MyListView()
        {
            InitializeComponent();
            DataContext = MyListViewModel.GetInstance();
        }
    }
}
