using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.Core
{
    /// <summary>
    /// 版式页面上版式控件的内容：标题、副标题、正文（文档 XML）和图片、视频的文件。
    /// 保存页面时按属性逐个写成页面的特性，所以只有这些要保存的值是属性；
    /// 标题文字和文字改动记录是字段
    /// </summary>
    public class PlateControlInfo
    {
        public XElement Title { get; set; }

        public XElement SubTitle { get; set; }

        public XElement Content { get; set; }

        public string FirstImage { get; set; }

        public string SecondImage { get; set; }

        public string ThirdImage { get; set; }

        public string FirstMovie { get; set; }

        /// <summary>
        /// 标题的纯文字（页面名称）
        /// </summary>
        public string TitleText;

        public RecordTextChange TitleChangedRecord = new RecordTextChange();

        public RecordTextChange SubTitleChangedRecord = new RecordTextChange();

        public RecordTextChange ContentChangedRecord = new RecordTextChange();
    }

    /// <summary>
    /// 版式文字的字号、字体、颜色是否被用户改过（改过的不再随主题变化）
    /// </summary>
    public class RecordTextChange
    {
        public bool IsFontSizeChanged { get; set; }

        public bool IsFontFamilyChanged { get; set; }

        public bool IsForegroundChanged { get; set; }
    }
}
