using System;

namespace TeacherAssistant.CoursewareEditor.FormulaEditor
{
    public enum MathSubject
    {
        math,
        che,
        phy
    }

    /// <summary>
    /// 公式编辑器当前的学科（数学、化学、物理）
    /// </summary>
    public static class Subject
    {
        public static MathSubject subject = MathSubject.math;

        /// <summary>
        /// 切换学科（"math"、"che"、"phy"），由公式工具栏设置
        /// </summary>
        public static Action<string> SetSubject;
    }
}
