/*
 * Maps a tool type code to the ITool that shows that kind of tool.
 */
using System;

namespace Quanevel.Common.ToolCenter.Tools
{
    /// <summary>
    /// 工具工厂
    /// </summary>
    public class ToolFactory
    {
        public static ITool GetTool(string type)
        {
            ITool tool = null;
            // Codes "1" to "4" select the window, executable, image and page tools; any other code
            // yields null. ToUpper leaves these digits unchanged.
            switch (type.ToUpper())
            {
                case "1":
                    tool = new ShellWindowTool ();
                    break;
                case "2":
                    tool = new ExeTool();
                    break;
                case "3":
                    tool = new ImageTool();
                    break;
                case "4":
                    tool = new PageTool();
                    break;
                    
            }
            return tool;
        }
    }
}
