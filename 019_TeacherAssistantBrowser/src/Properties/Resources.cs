using System.Drawing;

namespace TeacherAssistant.Browser.Properties
{
    /// <summary>
    /// 窗体用到的图片，嵌入在程序集中（Resources 文件夹下的 png）
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap back => Load("back");
        internal static Bitmap backhover => Load("backhover");
        internal static Bitmap forword => Load("forword");
        internal static Bitmap forwordhover => Load("forwordhover");
        internal static Bitmap min32 => Load("min32");
        internal static Bitmap huifu => Load("huifu");
        internal static Bitmap max20 => Load("max20");
        internal static Bitmap close21 => Load("close21");
        internal static Bitmap TimeOut => Load("TimeOut");

        private static Bitmap Load(string name)
        {
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("TeacherAssistant.Browser.Resources." + name + ".png"));
        }
    }
}
