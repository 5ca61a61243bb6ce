/*
 * Starts the WPF diagnostic tool on an STA thread, as WPF requires, and returns App.Run's exit
 * code.
 */
using System;

namespace MireRa.Diagnostor
{
    /// <summary>
    /// 智慧教室设备巡检工具
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// 智慧教室设备巡检工具主入口点
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            return new App().Run();
        }
    }
}
