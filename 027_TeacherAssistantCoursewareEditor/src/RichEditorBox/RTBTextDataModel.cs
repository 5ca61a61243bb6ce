using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.Model.RichEditorBox
{
    /// <summary>
    /// 文本框元素的数据：样式
    /// </summary>
    public partial class RTBTextDataModel : ObservableObject
    {
        private StylesItemModel _stylesItemModel = new StylesItemModel();

        public StylesItemModel StylesItemModel
        {
            get { return _stylesItemModel; }
            set { _stylesItemModel = value; Notify("StylesItemModel"); }
        }
    }
}
