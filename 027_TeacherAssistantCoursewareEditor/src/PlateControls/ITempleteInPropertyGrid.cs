using System.Collections.Generic;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.Model.PlateControls
{
    /// <summary>
    /// 纯版式类型
    /// </summary>
    public enum PlateControlType
    {
        /// <summary>
        /// 标题
        /// </summary>
        Title,
        /// <summary>
        /// 副标题
        /// </summary>
        SubTitle,
        /// <summary>
        /// 内容
        /// </summary>
        Content,
        /// <summary>
        /// 图片
        /// </summary>
        Image,
        /// <summary>
        /// 媒体
        /// </summary>
        Media
    }
}

namespace TeacherAssistant.CoursewareEditor.Model.Interface
{
    /// <summary>
    /// 属性表模板接口转换
    /// </summary>
    public interface ITempleteInPropertyGrid
    {
        /// <summary>
        /// The return value's meaning is left to each implementation.
        /// </summary>
        int SetTempleteCheck(List<Dictionary<StylesItemModel, RadioButton>> retList);
    }
}
