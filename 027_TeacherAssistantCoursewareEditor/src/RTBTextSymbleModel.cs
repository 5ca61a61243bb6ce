using System;

namespace TeacherAssistant.CoursewareEditor.Model
{
    /// <summary>
    /// These are menu labels for list markers. Box, Square, Disc and Circle are single marker
    /// characters. The numbering entries are sample sequences that name a style, not text to
    /// insert. Title and None are captions, so callers tell them apart by comparing against these
    /// fields.
    /// </summary>
    public class RTBTextSymbleModel
    {
        /// <summary>
        /// 菜单标题“项目符号”
        /// </summary>
        public static readonly string Title = "项目符号";
        /// <summary>
        /// 没有项目符号
        /// </summary>
        public static readonly string None = "无";
        /// <summary>
        /// 黑色实心方形
        /// </summary>
        public static readonly string Box = "■";
        /// <summary>
        /// 白色空心方形
        /// </summary>
        public static readonly string Square = "□";
        /// <summary>
        /// 黑色实心圆形
        /// </summary>
        public static readonly string Disc = "●";
        /// <summary>
        /// 白色中空圆形
        /// </summary>
        public static readonly string Circle = "○";
        /// <summary>
        /// 阿拉伯数字序列
        /// </summary>
        public static readonly string Decimal = "1,2,3...";
        /// <summary>
        /// 小写罗马数字序列
        /// </summary>
        public static readonly string LowerRoman = "i,ii,iii...";
        /// <summary>
        /// 大写罗马数字序列
        /// </summary>
        public static readonly string UpperRoman = "I,II,III...";
        /// <summary>
        /// 小写拉丁字母序列
        /// </summary>
        public static readonly string LowerLatin = "a,b,c...";
        /// <summary>
        /// 大写拉丁字母序列
        /// </summary>
        public static readonly string UpperLatin = "A,B,C...";
    }
}
