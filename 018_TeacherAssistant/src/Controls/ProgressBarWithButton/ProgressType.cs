using System.Windows.Resources;

namespace TeacherAssistant.Controls.ProgressBarWithButton
{
    /// <summary>
    /// 显示的进度条类型枚举
    /// </summary>
    public enum ProgressType
    {
        /// <summary>
        /// First member, so it is 0 and the default of an unset field.
        /// </summary>
        None,
        /// <summary>
        /// 0-100自动滚动进度条
        /// </summary>
        Bar_Auto,
        /// <summary>
        /// 0-100进度条
        /// </summary>
        Bar,
        /// <summary>
        /// 带进度的0-100进度条
        /// </summary>
        Bar_Value,
        /// <summary>
        /// 带进度和按钮的0-100进度条
        /// </summary>
        Bar_Value_Button,
        /// <summary>
        /// 带按钮的0-100进度条
        /// </summary>
        Value_Button,
        /// <summary>
        /// Numbers here are implicit, so inserting a member earlier shifts this value.
        /// </summary>
        Bar_Button
    }
}
