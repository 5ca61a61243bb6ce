namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum
{
    /// <summary>
    /// 可视化元素相关的枚举类
    /// </summary>
    public class AnimatioanEnum
    {
        /// <summary>
        /// 动画类型
        /// </summary>
        public enum AnimationType
        {
            /// <summary>
            /// 无动画效果
            /// </summary>
            None,

            /// <summary>
            /// 插入/进入效果动画
            /// </summary>
            Enter,

            /// <summary>
            /// 强调效果动画
            /// </summary>
            Stress,

            /// <summary>
            /// 退出效果动画
            /// </summary>
            Quit,

            /// <summary>
            /// 路径效果动画
            /// </summary>
            Path
        }

        /// <summary>
        /// 动画冲突的属性
        /// </summary>
        public enum ConflictPropertyEnum
        {
            /// <summary>
            /// 没有冲突属性
            /// </summary>
            None,

            /// <summary>
            /// 不透明蒙版（动画）
            /// </summary>
            OpacityMask
        }

        /// <summary>
        /// 效果选项类型
        /// </summary>
        public enum EffectOptionType
        {
            /// <summary>
            /// 通用形式（八个方向，放大，缩小，淡出，形状，轮子，翻转，旋转等）
            /// </summary>
            Common,

            /// <summary>
            /// 颜色类型（比如有填充颜色：字体颜色，文本框的底色，形状颜色，渐变颜色，线条颜色，等）
            /// </summary>
            Color
        }

        /// <summary>
        /// 开始类型枚举
        /// </summary>
        public enum StartType
        {
            /// <summary>
            /// 单击时
            /// </summary>
            Click,

            /// <summary>
            /// 与上一动画效果同时
            /// </summary>
            AtSameTimeLast,

            /// <summary>
            /// 在上一动画效果后
            /// </summary>
            AfterLast
        }
    }
}
