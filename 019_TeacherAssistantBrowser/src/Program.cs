using System;
using System.Windows.Forms;

namespace TeacherAssistant.Browser
{
    static class Program
    {
        /// <summary>
        /// 参数：窗口标题(地址类型) 地址 [类型，默认1] [是否需要ticket，默认true]
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new WinformBroswerWindowNew(args[0], args.Length > 1 ? args[1] : "",
                args.Length > 2 ? int.Parse(args[2]) : 1, args.Length < 4 || bool.Parse(args[3])));
        }
    }
}
