using System.ComponentModel;
using TeacherAssistant.CoursewareEditor.PlateControls.Model;

namespace TeacherAssistant.CoursewareEditor.Model.PlateTemplate
{
    /// <summary>
    /// 模板基类：属性变更通知
    /// </summary>
    public class TemplateModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public static class CommonMethod
    {
        /// <summary>
        /// 版式名称：None 没有名称，其余为版式类型名
        /// </summary>
        public static string GetStyleName(PlateStyleType styleType)
        {
            return styleType == PlateStyleType.None ? string.Empty : styleType.ToString();
        }
    }
}
