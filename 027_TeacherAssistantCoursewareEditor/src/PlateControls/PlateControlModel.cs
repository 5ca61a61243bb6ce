using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.Model.PlateControls
{
    /// <summary>
    /// 版式控件数据：文字字体、样式，以及是否为复制出来的版式控件
    /// </summary>
    public class PlateControlModel : ObservableObject
    {
        private FontModel _textFontModel = new FontModel();
        private StylesItemModel _stylesItemModel = new StylesItemModel();
        private bool _isPlateControlCopy;

        public FontModel TextFontModel
        {
            get { return _textFontModel; }
            set { _textFontModel = value; Notify("TextFontModel"); }
        }

        public StylesItemModel StylesItemModel
        {
            get { return _stylesItemModel; }
            set { _stylesItemModel = value; Notify("StylesItemModel"); }
        }

        public bool IsPlateControlCopy
        {
            get { return _isPlateControlCopy; }
            set { _isPlateControlCopy = value; Notify("IsPlateControlCopy"); }
        }
    }
}
