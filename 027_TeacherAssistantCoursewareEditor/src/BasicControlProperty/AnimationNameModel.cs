using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.Model
{
    /// <summary>
    /// 元素的进入、强调、退出动画名称（"无"表示没有）
    /// </summary>
    public class AnimationNameModel : ObservableObject
    {
        private string _showUpName = "无";
        private string _stressName = "无";
        private string _disapperName = "无";

        public string ShowUpName
        {
            get { return _showUpName; }
            set { _showUpName = value; Notify("ShowUpName"); }
        }

        public string StressName
        {
            get { return _stressName; }
            set { _stressName = value; Notify("StressName"); }
        }

        public string DisapperName
        {
            get { return _disapperName; }
            set { _disapperName = value; Notify("DisapperName"); }
        }
    }
}
