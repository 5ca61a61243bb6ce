using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.Interface
{
    /// <summary>
    /// 画布元素的内容控件：保存为课件 XML 和从 XML 载入
    /// </summary>
    public interface IElementControl
    {
        XElement Save(XElement rawitem);

        IElementControl Load(XElement item, bool isEdited = false);
    }
}
