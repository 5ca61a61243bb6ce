/*
 * Declares the members that several kinds of animation share, a settable integer Frame and a
 * settable name, so callers can handle them alike.
 */
using System.Windows.Media.Animation;
using System.Windows;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;

namespace TeacherAssistant.CoursewareEditor.Core
{
    /// <summary>
    /// 动画的通用接口，由于几个基本的动画其实是相同的。
    /// </summary>
    public interface IAnimation
    {
        int Frame { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        string AnimationName { get; set; }
    }
}
