using System;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions
{
    #region 表示动画的方式

    /// <summary>
    /// 方向
    /// </summary>
    public enum StraightLineDirectionEnum
    {
        /// <summary>
        /// 方向向下
        /// </summary>
        Down,
        /// <summary>
        /// 方向向左
        /// </summary>
        KeepLeft,
        /// <summary>
        /// 方向向右
        /// </summary>
        Right,
        /// <summary>
        /// 方向向上
        /// </summary>
        Up
    }


    /// <summary>
    /// 旋转圈数
    /// </summary>
    public enum RotaionCount
    {
        /// <summary>
        /// 达到四分之一圈
        /// </summary>
        Quarter,
        /// <summary>
        /// 达到二分之一圈
        /// </summary>
        Half,
        /// <summary>
        /// 达到一圈
        /// </summary>
        Whole,
        /// <summary>
        ///  达到二圈
        /// </summary>
        Two
    }

    /// <summary>
    /// 旋转方向
    /// </summary>
    public enum RotationDirection
    {
        /// <summary>
        /// 顺时针
        /// </summary>
        Clockwise,
        /// <summary>
        /// 逆时针
        /// </summary>
        Anticlockwise
    }

    /// <summary>
    /// 劈裂方式
    /// </summary>
    public enum SplittingOptionEnum
    {
        /// <summary>
        /// 横向扩大
        /// </summary>
        TopBottomToCenter,
        /// <summary>
        /// 横向缩小
        /// </summary>
        CenterToTopBottom,
        /// <summary>
        /// 纵向扩大
        /// </summary>
        LeftRightToCenter,
        /// <summary>
        /// 纵向缩小
        /// </summary>
        CenterToLeftRight,
    }

    /// <summary>
    /// 浮动方式
    /// </summary>
    public enum FloatEffectEnum
    {
        /// <summary>
        /// 浮动
        /// </summary>
        Floating,
        /// <summary>
        /// 下沉
        /// </summary>
        FloatDownward
    }

    /// <summary>
    /// 透明度数值
    /// </summary>
    public enum TransparentRate
    {
        /// <summary>
        /// 25%
        /// </summary>
        TwentyFivePercent,
        /// <summary>
        /// 50%
        /// </summary>
        FiftyPercent,
        /// <summary>
        /// 75%
        /// </summary>
        SeventyFivePercent,
        /// <summary>
        /// 100%
        /// </summary>
        OneHundredPercent,
    }

    #endregion
}
