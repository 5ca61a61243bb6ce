/*
 * Shows a tool implemented as a ToolShellWindow subclass in a separate assembly. The assembly is
 * loaded from the tool's folder and the configured class is created through its parameterless
 * constructor. The window gets the host window and ToolConfig.Params before it is shown.
 */
using System;
using System.Linq;
using Quanevel.Common.ToolCenter.Models;
using Quanevel.Common.Controls;
using System.Reflection;
using System.IO;
using Quanevel.Common.ToolCenter.ViewModel;

namespace Quanevel.Common.ToolCenter.Tools
{
    /// <summary>
    ///  wpf窗口工具
    /// </summary>
    public class ShellWindowTool : ITool
    {

        #region ITool 成员

        public void Show(ToolInfo toolInfo, ToolConfig toolConfig, ShellWindow hostWindow, string messageContent)
        {
            ToolShellWindow shwindow = GetShellWindow(toolInfo, toolConfig);
            shwindow.HostWindow = hostWindow;
            shwindow.Params = toolConfig.Params;
            shwindow.Show(); 
        }

        private ToolShellWindow GetShellWindow(ToolInfo toolInfo, ToolConfig toolConfig)
        {
            try
            {
                string exeName =toolConfig.FileName;
                // Built-in tool codes, and tools without a FilePath, load from the application
                // base folder; the others load from FilePath under it.
                string toolPath = !ToolCenterViewModel.BuildInToolCodes.Contains(toolInfo.Code) && !string.IsNullOrEmpty(toolConfig.FilePath)?
                    Path.Combine(AppDomain.CurrentDomain.BaseDirectory, toolConfig.FilePath) : AppDomain.CurrentDomain.BaseDirectory;
                
                string path = Path.Combine(toolPath, toolPath, exeName);
                string classname = toolConfig.ClassFullName;
                
                Assembly a = Assembly.LoadFrom(path);
                Type t = a.GetType(classname);
                object m = Activator.CreateInstance(t); 
                return m as ToolShellWindow;

            }
            catch (Exception ex)
            {
                // Load or creation errors propagate to the caller of Show.
                throw;
            }
        }

        #endregion
    }
}
