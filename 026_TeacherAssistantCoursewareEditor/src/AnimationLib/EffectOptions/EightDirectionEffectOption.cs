/*
 * Option holding one of eight entry directions, defaulting to Bottom. GetEnumValue returns the
 * member name, such as "Bottom" for a new instance, or null when the stored value is not a defined
 * EightDirectionEnum member.
 */
using System;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions
{
    /// <summary>
    /// 八个方向效果选项
    /// </summary>
    public class EightDirectionEffectOption : EffectOptionsBase
    {
        private EightDirectionEnum _eightDirEnum;
        /// <summary>
        /// 效果参数枚举
        /// </summary>
        public EightDirectionEnum EightDirEnum
        {
            get { return _eightDirEnum; }
            set { _eightDirEnum = value; }
        }

        /// <summary>
        /// 八个方向效果选项
        /// </summary>
        public EightDirectionEffectOption()
            : base()
        {
            _eightDirEnum = EightDirectionEnum.Bottom;
        }

        public override string GetEnumValue()
        {
            return System.Enum.GetName(this._eightDirEnum.GetType(), this._eightDirEnum);
        }

    }
}
