using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Interface
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// 颜色动画的接口
    /// </summary>
    public interface IColorAnimation
    {
        /// <summary>
        /// 填充颜色
        /// </summary>
        Brush FillColor { get; set; }
    }
}
