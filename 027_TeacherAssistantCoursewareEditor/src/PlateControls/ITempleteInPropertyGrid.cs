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
        Media,
        /// <summary>
        /// 内容（无项目符号），旧版式的名称
        /// </summary>
        NoSeqContent,
        /// <summary>
        /// 内容（带项目符号）
        /// </summary>
        SeqContent,
        /// <summary>
        /// 图片，旧版式的名称
        /// </summary>
        IamgeContent,
        /// <summary>
        /// 媒体，旧版式的名称
        /// </summary>
        PlayBackContent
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
