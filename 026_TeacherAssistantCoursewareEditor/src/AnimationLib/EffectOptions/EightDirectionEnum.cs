namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions
{
    /// <summary>
    /// 八个进入方向，顺序同 EightDirectionForOutEnum
    /// </summary>
    public enum EightDirectionEnum
    {
        Bottom,
        LeftBottom,
        Left,
        LeftTop,
        Top,
        RightTop,
        Right,
        RightBottom
    }
}
