namespace TeacherAssistant.CoursewareEditor.Core.Model
{
    /// <summary>
    /// 定义用户操作类型
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// 删除
        /// </summary>
        Delete,
        /// <summary>
        /// 移动
        /// </summary>
        Move,
        /// <summary>
        /// 改变大小
        /// </summary>
        Resize,
        /// <summary>
        /// 插入/Copy
        /// </summary>
        Insert,
        /// <summary>
        /// 旋转 
        /// </summary>
        Rotate,
        /// <summary>
        /// 组合
        /// </summary>
        Group,
        /// <summary>
        /// 取消组合
        /// </summary>
        UnGroup,
        /// <summary>
        /// 玩伴背景改变
        /// </summary>
        PlateChange,
        /// <summary>
        /// 玩伴背景上控件改变
        /// </summary>
        PlateControlChange,
        /// <summary>
        /// 改变样式
        /// </summary>
        ChangeStyle,
        /// <summary>
        /// 复制
        /// </summary>
        Copy,
        /// <summary>
        /// 动画
        /// </summary>
        Animation,
        /// <summary>
        /// 动画删除
        /// </summary>
        DeleteAnimation,
        /// <summary>
        /// 幻灯片样式动画
        /// </summary>
        PageAnimation,
        /// <summary>
        /// 玩伴边框填充色改变
        /// </summary>
        PlayBorderChange,
        /// <summary>
        /// 玩伴控件移动色改变
        /// </summary>
        PlayBackChange,
        /// <summary>
        /// 调整层级关系
        /// </summary>
        ZIndex,
    }
}
