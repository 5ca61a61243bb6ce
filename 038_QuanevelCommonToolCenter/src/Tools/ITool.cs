/*
 * Contract for showing a tool, given its info, config, host shell window and a message text.
 */
using Quanevel.Common.Controls;
using Quanevel.Common.ToolCenter.Models;

namespace Quanevel.Common.ToolCenter.Tools
{
    public interface ITool
    {
        /// <summary>
        /// 显示工具箱
        /// </summary>
        void Show(ToolInfo toolInfo, ToolConfig toolConfig, ShellWindow hostWindow,string messageContent);
    }
}
