namespace Quanevel.Common.ToolCenter.Models
{
    /// <summary>
    /// String codes for how a tool is presented; they are compared as text, not numbers.
    /// </summary>
    public class ToolType
    {
        /// <summary>
        /// 类型 wpf窗口
        /// </summary>
        public const string ShellWindow = "1";
        /// <summary>
        /// 类型 exe 程序
        /// </summary>
        public const string Exe = "2";
        /// <summary>
        /// 类型 图片或者是滚动图片
        /// </summary>
        public const string Image = "3";
        /// <summary>
        /// 类型 页面
        /// </summary>
        public const string Page = "4";
    }

    public class ToolCode {

        public static readonly string TRecorder = "101";
        public static readonly string VideoEditer = "102";
        /// <summary>
        /// The leading zeros are part of the code, so comparisons must use the string as written.
        /// </summary>
        public static readonly string MireRaApp = "003";
    }
}
