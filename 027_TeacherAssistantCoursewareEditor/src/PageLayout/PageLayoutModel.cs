using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.Model.PageLayout
{
    /// <summary>
    /// 页面布局：页面背景填充（画布背景绑定到FillBrush）
    /// </summary>
    public class PageLayoutModel : ObservableObject
    {
        private Brush _fillBrush;

        public Brush FillBrush
        {
            get { return _fillBrush; }
            set { _fillBrush = value; Notify("FillBrush"); }
        }
    }
}
