/*
 * Launches external executables as tools and exchanges messages with them over named pipes. Show
 * either runs an installed program located through the registry, or runs the configured file from
 * the application folder; for setup-type tools that file is an installer, and the installed
 * program follows it. ExeApp starts the process on a background thread only when no listed process
 * is running and the tool's pipe cannot be reached. It then either pushes a message to the tool's
 * pipe or opens a one-shot pipe server, whose reply goes to a handler registered in ToolManager
 * under the exe name.
 */
using System;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using Quanevel.Common.Utility;
using Logger = Quanevel.Common.Utility.Logger;
using Quanevel.Common.ToolCenter.Models;
using Quanevel.Common.Controls;
using Microsoft.Win32;
using NamedPipeWrapper;
using Quanevel.Common.ToolCenter.Services;
using TeacherAssistant.Plugins;
using System.Windows;
using System.IO.Pipes;
using System.IO;
using Quanevel.Common.ToolCenter.ViewModel;

namespace Quanevel.Common.ToolCenter.Tools
{
    public class ExeTool : ITool
    {
        #region ITool 成员

        /// <summary>
        /// Exceptions while choosing or starting the program are logged, not thrown, so the caller
        /// gets no failure signal.
        /// </summary>
        public void Show(Models.ToolInfo toolInfo, Models.ToolConfig toolConfig, ShellWindow hostWindow, string messageContent)
        {
            try
            {
                if (toolInfo == null)
                {
                    return;
                }
                // Setup-type tools (IsNeedSetup "1") skip the installer when their uninstall
                // registry entry exists; other tools never consult the registry here, because of
                // the short-circuit &&.
                if ("1".Equals(toolConfig.IsNeedSetup) && CheckIsSetuped (toolConfig,toolInfo) )
                {
                    //如果需要安装并且工具已安装 
                    ExeSetupedApp(toolInfo, toolConfig, messageContent);
                }
                else
                {
                    // Non-built-in tools with a FilePath resolve it under the application base
                    // folder, and the rest use that folder itself. Path.Combine returns an already
                    // rooted FilePath unchanged, so running Show again on the same config does not
                    // nest folders.
                    toolConfig.FilePath = !ToolCenterViewModel.BuildInToolCodes.Contains(toolInfo.Code)
                        && !string.IsNullOrEmpty(toolConfig.FilePath) ? System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, toolConfig.FilePath)
                        : AppDomain.CurrentDomain.BaseDirectory;
                    // With setup-type tools this runs the installer, and true makes ExeApp launch
                    // the installed program once the installer has exited.
                    ExeApp(toolInfo, toolConfig, messageContent,  "1".Equals(toolConfig.IsNeedSetup) );
                }
            }
            catch (Exception ex)
            {
                Quanevel.Common.Utility.Logger.Log.Error("执行EXE类型工具失败", ex);
            }
        }

        /// <summary>
        /// A tool counts as installed when the Uninstall subkey named by RegUninstallName (or by
        /// the tool's Name when that is empty) exists under HKLM and has a DisplayName value;
        /// registry errors count as not installed.
        /// </summary>
        public static bool CheckIsSetuped(Models.ToolConfig toolConfig ,Models.ToolInfo toolInfo)
        {
            var exeIsSetuped = false;
            try
            {
                 
                var regName =string.IsNullOrEmpty (toolConfig.RegUninstallName)?toolInfo.Name:toolConfig.RegUninstallName ;
                string keyRoot = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\";
                var key = Registry.LocalMachine.OpenSubKey(keyRoot + regName);
                if (key != null)
                {
                    var dobj = key.GetValue("DisplayName");
                    if (dobj != null )
                    {
                        exeIsSetuped = true;
                    } 
                    key.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error("取注册表程序信息有误", ex);
            }
            return exeIsSetuped;
        }

        /// <summary>
        /// Reads the RegKey value under RegPath from the 32-bit view of HKLM; a missing key or
        /// value, or an error, returns an empty string.
        /// </summary>
        private string GetExeToolPath( ToolConfig toolConfig)
        {
            string exePath = string.Empty;
            try
            {
                RegistryKey baseKey = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);
                RegistryKey key2 = baseKey.OpenSubKey(toolConfig .RegPath, false);
                if (key2 != null)
                {
                    var path = key2.GetValue(toolConfig.RegKey);
                    if (path != null)
                    {
                        exePath = path.ToString();
                    }
                    else
                    {
                        Logger.Log.Error("取EXE工具安装路径失败");
                    }
                    key2.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error("取EXE工具安装路径异常", ex);
            }
            return exePath;
        }

        /// <summary>
        /// Runs the program described by InsertedToolConfig from the folder found in the registry;
        /// passing isSetup false keeps the installer step from repeating.
        /// </summary>
        private void ExeSetupedApp(Models.ToolInfo toolInfo, Models.ToolConfig toolConfig, string messageContent)
        {
            var exeToolConfig = toolConfig.InsertedToolConfig;
            exeToolConfig.FilePath = GetExeToolPath(exeToolConfig);
            ExeApp(toolInfo, exeToolConfig, messageContent, false);
        }

        /// <summary>
        /// 执行EXE应用
        /// </summary>
        /// <param name="toolInfo"></param>
        /// <param name="toolConfig"></param>
        /// <param name="messageContent"></param>
        /// <param name="isSetup"></param>
        private void ExeApp(Models.ToolInfo toolInfo, Models.ToolConfig toolConfig, string messageContent, bool isSetup = false)
        {
            string exeName = toolConfig.FileName;
            string exePath = System.IO.Path.Combine(toolConfig.FilePath, exeName);

            //管道服务器名称
            var pipeName = GetPipeServerName(exeName);

            // Starting is skipped for a running tool, but the messaging below still happens, so an
            // already running tool still receives the new message.
            var isStart = AppIsStart(toolInfo, toolConfig);
            if (!isStart)
            {
                //启动进程
                new Thread(new ThreadStart(() =>
                {
                    try
                    {
                        // ExcuteProcess blocks until the process exits, so the installed program
                        // starts only after the installer has finished.
                        ExcuteProcess(exePath , toolConfig);
                        //安装操作  
                        if (isSetup)
                        {
                            ExeSetupedApp(toolInfo, toolConfig, messageContent);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log.Error("EXE工具安装或是运行异常", ex);
                    }
                })).Start();
            }
            //发送消息
            if (toolConfig.IsNeedMessage == "1")
            {
                // The push runs on its own thread, unordered with the start thread, so it may run
                // while the tool is still starting up.
                new Thread(new ThreadStart(() =>
                {
                    PipeClient.PushMessage(pipeName, toolConfig.MessageID, messageContent, null);
                })).Start();
            }
            else
            {
                //执行回调
                this.ExecutePipeServer(pipeName, exeName);
            }
        }

        /// <summary>
        ///  应用是否启动，可能启动但还没建立管道服务器
        /// </summary>
        /// <param name="toolInfo"></param>
        /// <param name="toolConfig"></param>
        /// <returns></returns>
        private bool AppIsStart(Models.ToolInfo toolInfo, Models.ToolConfig toolConfig)
        {
            string exeName = toolConfig.FileName;
            string exePath = System.IO.Path.Combine(toolConfig.FilePath, exeName);
            //管道服务器名称
            var pipeName = GetPipeServerName( exeName);
             

            // ProcessesName is a comma-separated list of names as GetProcessesByName expects them,
            // without ".exe"; the first running one ends the check, and when none is running the
            // result is whether the tool's pipe accepts a connection.
            string[] processNames = toolConfig.ProcessesName.Split(',');
            foreach (var pName in processNames)
            {
                if (Process.GetProcessesByName(pName).Count() > 0)
                {
                    //进程已启动
                    return true;
                }
            }

            //检测管道服务器是否已建立
            return PipeClient.CanConnect(pipeName);
        }



        //execute exe file
        private void ExcuteProcess(string exe, Models.ToolConfig toolConfig)
        {
            try
            {
                ProcessStartInfo psInfo = new ProcessStartInfo();
                psInfo.FileName = exe;
                // On XP the shell is never used; elsewhere it is used only when IsAdminRun is "1".
                if (IsWindowsXP())
                {
                    psInfo.UseShellExecute = false;
                }
                else
                {
                    psInfo.UseShellExecute = "1".Equals(toolConfig.IsAdminRun);
                }

                psInfo.CreateNoWindow = true;
                //添加要传入的参数，若无则为空。<添加前需确保程序要求的外部参数形式与方法中已给出的是否一致>
                psInfo.Arguments = toolConfig.ProcessArgs;
                // Verb, and with it elevation through runas, applies only with shell execution,
                // while CreateNoWindow applies only without it.
                psInfo.Verb = "runas";

                Process proc = Process.Start(psInfo);//启动程序
                proc.WaitForExit();
            }
            catch (Exception ex)
            {
                Logger.Log.Error("启动EXE程序失败", ex);
            }
        }

        /// <summary>
        /// 是否Windows XP
        /// </summary>
        /// <returns></returns>
        private bool IsWindowsXP()
        {
            var os = System.Environment.OSVersion;
            var platform = os.Platform;
            var majorVersion = os.Version.Major;
            var minorVersion = os.Version.Minor;
            // XP reports NT 5.1; Server 2003 reports 5.2 and Vista 6.0, so both give false.
            return platform == PlatformID.Win32NT && majorVersion == 5 && minorVersion == 1;
        }

        /// <summary>
        /// Maps the exe name to a pipe name by exact, case-sensitive match; other names give an
        /// empty string. For TRecorder.exe it also minimizes the host application's main window,
        /// which happens twice per launch because ExeApp and AppIsStart both call this.
        /// </summary>
        private string GetPipeServerName(string exeName)
        {
            string pipeServerName = string.Empty;
            switch (exeName)
            {
                case "TRecorder.exe":
                    pipeServerName = "Pipe_WeCourse_C";
                    if (PluginContext.Current is System.Windows.Application)
                    {
                        (PluginContext.Current as System.Windows.Application).MainWindow.WindowState
                            = System.Windows.WindowState.Minimized;
                    }
                    break;
                case "MireRaApp.exe":
                    pipeServerName = "MireRa_ServerPipe";
                    break;
            }
            return pipeServerName;
        }

        /// <summary>
        /// 启动管道服务端，准备接受回调消息
        /// </summary>
        private void ExecutePipeServer(string pipeServerName, string exeName)
        {
            try
            {
                if (string.IsNullOrEmpty(pipeServerName))
                {
                    return;
                }
                System.IO.StreamReader sr = null;
                // Creates one server instance in message mode with asynchronous I/O; if this pipe
                // name is already served, the constructor throws and the error is logged below.
                NamedPipeServerStream pipeStream1 = new NamedPipeServerStream(pipeServerName, PipeDirection.InOut, 1, PipeTransmissionMode.Message, PipeOptions.Asynchronous);

                // Waits for one client without blocking the caller, reads only its first line and
                // then closes the stream, so each call delivers at most one reply.
                pipeStream1.BeginWaitForConnection(o1 =>
                {
                    string retmsg = string.Empty;
                    try
                    {
                        pipeStream1.EndWaitForConnection(o1);

                        sr = new System.IO.StreamReader(pipeStream1);
                        retmsg = sr.ReadLine();
                    }
                    catch (Exception)
                    {
                        // Connection or read failures become an empty message, which
                        // ExecuteCallback ignores.
                        retmsg = "";
                    }
                    finally
                    {
                        if (sr != null)
                        {
                            sr.Close();
                        }
                        pipeStream1.Close();
                    } 
                    ExecuteCallback(exeName,retmsg); 
                }, null);

            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }

        /// <summary>
        /// Empty replies, the literal "None" and exe names with no registered handler are dropped;
        /// otherwise the handler registered for the exe name gets the reply on a thread-pool
        /// thread.
        /// </summary>
        private void ExecuteCallback(string exeName, string msg)
        {
            if (string.IsNullOrEmpty(msg) || "None".Equals(msg)
                || string.IsNullOrEmpty(exeName))
            {
                return;
            }
            if (!ToolManager.Instance.ExeCallbackManger.ContainsKey(exeName))
            {
                return;
            }
            System.Threading.ThreadPool.QueueUserWorkItem(state =>
            {
                ToolManager.Instance.ExeCallbackManger[exeName](msg);
            });
        }
        #endregion










    }
}
