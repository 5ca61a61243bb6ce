namespace TeacherAssistant.CoursewareEditor.Model.RichEditorBox
{
    /// <summary>
    /// 文本框元素的数据：字体
    /// </summary>
    public partial class RTBTextDataModel
    {
        private FontModel _textFontModel = new FontModel();

        public FontModel TextFontModel
        {
            get { return _textFontModel; }
            set { _textFontModel = value; Notify("TextFontModel"); }
        }
    }
}
