using System;

namespace BlackBoard.Model
{
    /// <summary>
    /// 批注工具/批注项类型；按位取值，撤销时用掩码区分画板层与控件层。
    /// </summary>
    [Flags]
    public enum BrushNoteType
    {
        None = 0,
        Ink = 1,
        Line = 2,
        Rectangle = 4,
        Round = 8,
        Text = 16,
        Correct = 32,
        Erro = 64,
        HalfCorrect = 128,
        ScoreText = 256,
        BackgroundImage = 512
    }

    /// <summary>
    /// 打开时已有的批阅图：无、老版（底图与批阅图分开叠放）、新版（批阅图已含底图）。
    /// </summary>
    public enum BrushType
    {
        NoBrush,
        OldTypeBrush,
        NewTypeBrush
    }

    /// <summary>
    /// 批注画板关闭的方式。
    /// </summary>
    public enum BrushNoteCloseType
    {
        Complete,
        Cancel,
        ClearNote
    }
}
