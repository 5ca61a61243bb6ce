using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty
{
    /// <summary>
    /// 排列面板的ViewModel：所选对象的位置、大小和角度（ArrangementModel）
    /// </summary>
    public class ArrangementViewModel : ObservableObject
    {
        private ArrangementModel _arrangementModel;

        private bool _canGroup;
        private bool _canUnGroup;

        public Courseware Course { get; set; }

        public bool CanGroup
        {
            get { return _canGroup; }
            set { _canGroup = value; Notify("CanGroup"); }
        }

        public bool CanUnGroup
        {
            get { return _canUnGroup; }
            set { _canUnGroup = value; Notify("CanUnGroup"); }
        }

        public ArrangementModel ArrangementModel
        {
            get { return _arrangementModel; }
            set { _arrangementModel = value; Notify("ArrangementModel"); }
        }

        public ArrangementViewModel(Courseware course)
        {
            Course = course;
        }
    }
}
