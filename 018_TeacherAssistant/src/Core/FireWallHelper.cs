/*
 * Wraps the Windows Firewall COM interfaces (NetFwTypeLib, created from the HNetCfg ProgIDs) for
 * the current profile. Each public call creates its own FwMgr instance, so no state is shared
 * between calls. EnsureAppAllow is the main path: when the firewall is on, it looks the
 * application up by path and has SudoProcess.exe add or enable it. It then searches the live list
 * again to confirm. CheckEnvironment reports whether that helper executable is present. The
 * remaining methods add or remove open ports and authorized applications in-process through the
 * COM manager.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using Quanevel.Common.Utility.Logger;

namespace TeacherAssistant.Core
{
    /// <summary>
    /// 微软的API, http://msdn.microsoft.com/en-us/library/windows/desktop/ms678310(v=vs.85).aspx
    /// </summary>
    public static class FireWallHelper
    {
        /// <summary>
        /// 检查运行环境
        /// </summary>
        public static bool CheckEnvironment()
        {           
            // Looks in the executing assembly's folder, not the working directory, which is the
            // same place SudoProcess launches the helper from.
            string appDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); 
            string exePath = Path.Combine(appDir, "SudoProcess.exe");
            return File.Exists(exePath);
        }

        /// <summary>
        /// 确保信任指定应用程序
        /// </summary>
        /// <returns>成功</returns>
        public static bool EnsureAppAllow(string appPath)
        {
            // Returns true when the firewall is off, or when the application ends up listed and
            // enabled. It returns false if the entry is still missing or disabled, or if starting
            // the helper throws a Win32Exception. COM and other failures are logged and return
            // true.
            try
            {
                if (NetFwEnable())
                {
                    NetFwTypeLib.INetFwAuthorizedApplication app = NetFwSearch(appPath);
                    if(app != null)
                    {
                        if (!app.Enabled)
                            SudoProcess(string.Format("-fireWallEnable {0}", Uri.EscapeDataString(appPath)));
                    }
                    else
                    {
                        SudoProcess(string.Format("-fireWallAdd {0}", Uri.EscapeDataString(appPath))); 
                    }

                    // Queries the list again because the helper's own result is never read; only
                    // the live firewall entry decides the return value.
                    app = NetFwSearch(appPath);
                    return app != null && app.Enabled;
                }
                return true;
            }
            catch (COMException e)
            {
                Logger.Log.Error("FireWallHelper EnsureAppAllow, COM调用失败，可能原因为防火墙服务器没有启动，等原因", e);
                return true;
            }
            catch (Win32Exception e)
            {
                Logger.Log.Error("FireWallHelper EnsureAppAllow, UAC 用户取消等原因导致调用失败", e);
                return false;
            }
            catch (Exception e)
            {
                Logger.Log.Error("FireWallHelper EnsureAppAllow", e);
                return true;
            }
        }

        /// <summary>
        /// 开启防火墙端口
        /// </summary>
        /// <param name="name">端口名称</param>
        /// <param name="port">端口号</param>
        /// <param name="protocol">协议类型（TCP或者UDP）</param>
        public static void NetFwAddPorts(string name, int port, string protocol)
        {
            // Opens the port for all scopes and enables it. The protocol is compared
            // case-insensitively, so "tcp" or "TCP" selects TCP and any other value selects UDP.
            NetFwTypeLib.INetFwMgr Mgr = (NetFwTypeLib.INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
            NetFwTypeLib.INetFwOpenPort objPort = (NetFwTypeLib.INetFwOpenPort)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwOpenPort"));
            objPort.Name = name;
            objPort.Port = port;
            if (protocol.ToUpper() == "TCP")
            {
                objPort.Protocol = NetFwTypeLib.NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP;
            }
            else
            {
                objPort.Protocol = NetFwTypeLib.NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_UDP;
            }
            objPort.Scope = NetFwTypeLib.NET_FW_SCOPE_.NET_FW_SCOPE_ALL;
            objPort.Enabled = true;
            bool exists = false;
            foreach (NetFwTypeLib.INetFwOpenPort portItem in Mgr.LocalPolicy.CurrentProfile.GloballyOpenPorts)  //写入防火墙
            {
                if (objPort == portItem)    //已存在
                {
                    exists = true;
                    break;
                }
            }
            if (exists)
            {
                System.Windows.Forms.MessageBox.Show("exist");
            }
            if (!exists)
                Mgr.LocalPolicy.CurrentProfile.GloballyOpenPorts.Add(objPort); 
        }

        /// <summary>
        /// 开启防火墙应用程序
        /// </summary>
        /// <param name="name">应用程序名</param>
        /// <param name="executablePath">应用程序路径</param>
        public static void NetFwAddApps(string name, string executablePath)
        {
            NetFwTypeLib.INetFwMgr Mgr = (NetFwTypeLib.INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
            // An entry whose path already matches (case-insensitively) is re-enabled instead of
            // added, so the same path is never added twice. The existing entry's name is left as
            // it was.
            NetFwTypeLib.INetFwAuthorizedApplication objApp = (NetFwTypeLib.INetFwAuthorizedApplication)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwAuthorizedApplication"));
            objApp.Name = name;
            objApp.ProcessImageFileName = executablePath;
            objApp.Enabled = true;
            NetFwTypeLib.INetFwAuthorizedApplication existsApp = NetFwSearch(Mgr, objApp.ProcessImageFileName);
            if (existsApp == null)
            {
                Mgr.LocalPolicy.CurrentProfile.AuthorizedApplications.Add(objApp);
            }
            else
            {
                existsApp.Enabled = true;
            }
        }

        /// <summary>
        /// 关闭防火墙端口
        /// </summary>
        /// <param name="port">端口号</param>
        /// <param name="protocol">协议</param>
        public static void NetFwDelApps(int port, string protocol)
        {
            // The protocol comparison is exact and case-sensitive: only "TCP" removes the TCP
            // entry, while "tcp" or any other value removes the UDP entry for that port.
            NetFwTypeLib.INetFwMgr Mgr = (NetFwTypeLib.INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
            if (protocol == "TCP")
            {
                Mgr.LocalPolicy.CurrentProfile.GloballyOpenPorts.Remove(port, NetFwTypeLib.NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP);
            }
            else
            {
                Mgr.LocalPolicy.CurrentProfile.GloballyOpenPorts.Remove(port, NetFwTypeLib.NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_UDP);
            }
        }

        /// <summary>
        /// 关闭防火墙应用程序
        /// </summary>
        /// <param name="executablePath">应用程序路径</param>
        public static void NetFwDelApps(string executablePath)
        {
            NetFwTypeLib.INetFwMgr Mgr = (NetFwTypeLib.INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
            // Removes the authorized application whose image path matches executablePath.
            Mgr.LocalPolicy.CurrentProfile.AuthorizedApplications.Remove(executablePath);
        }

        /// <summary>
        /// 判断应用程序是否存在
        /// </summary>
        /// <param name="executablePath">应用程序路径</param>
        public static bool NetFwExists(string executablePath)
        {
            NetFwTypeLib.INetFwMgr Mgr = (NetFwTypeLib.INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
            // True whenever an entry with this path exists, whether it is enabled or not.
            return NetFwSearch(Mgr, executablePath) != null;
        }

        /// <summary>
        /// Puts back the firewall as it was before the classroom device agent's client connected (teacherAssistant
        /// SocketServer.clearLogin). The agent's handlers that would change it were never shipped: nothing to put back.
        /// </summary>
        public static void ResumeFirewallStatus()
        {
        }

        /// <summary>
        /// 防火墙已经开启
        /// </summary>
        public static bool NetFwEnable()
        {
            NetFwTypeLib.INetFwMgr Mgr = (NetFwTypeLib.INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
            // Reports the state of the current profile only.
            return Mgr.LocalPolicy.CurrentProfile.FirewallEnabled;
        }


        public static NetFwTypeLib.INetFwAuthorizedApplication NetFwSearch(string executablePath)
        {
            NetFwTypeLib.INetFwMgr Mgr = (NetFwTypeLib.INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
            return NetFwSearch(Mgr, executablePath);
        }

        /// <summary>
        /// 查找已经加入防火墙的应用程序，如果不存在就返回null
        /// </summary>
        /// <param name="executablePath">应用程序路径</param>
        private static NetFwTypeLib.INetFwAuthorizedApplication NetFwSearch(NetFwTypeLib.INetFwMgr netFwMgr, string executablePath)
        {
            // Linear scan using an invariant, case-insensitive comparison of image paths. It
            // returns the first match, or null if there is none.
            foreach (NetFwTypeLib.INetFwAuthorizedApplication netItem in netFwMgr.LocalPolicy.CurrentProfile.AuthorizedApplications)
            {
                if (string.Equals(executablePath, netItem.ProcessImageFileName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return netItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Starts SudoProcess.exe with the given switch and waits at most 10000 ms. The exit code
        /// is not read, and on timeout the method simply returns. Start failures are logged and
        /// rethrown, which is how a Win32Exception reaches EnsureAppAllow.
        /// </summary>
        private static void SudoProcess(string param)
        {
            try
            {
                //执行申请权限启动
                string appDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string exePath = Path.Combine(appDir, "SudoProcess.exe"); 

                ProcessStartInfo startInfo = new ProcessStartInfo();
                // UseShellExecute must be true so that the shell launches the helper;
                // CreateNoWindow and Hidden keep it from showing a console.
                startInfo.UseShellExecute = true;
                startInfo.CreateNoWindow = true;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                startInfo.WorkingDirectory = Environment.CurrentDirectory;
                startInfo.FileName = exePath;
                startInfo.Arguments = param;
                Process p = Process.Start(startInfo);
                p.WaitForExit(10000);
            }
            catch (Exception e)
            {
                Logger.Log.Error(string.Format("SudoProcess Param: {0}", param), e); 
                throw e;
            }
        }

        /// <summary>
        /// Adds an allow or deny rule for the account on the folder. ContainerInherit with
        /// ObjectInherit and no propagation limits makes the rule apply to the folder, its
        /// subfolders and its files. Failures are logged and not rethrown.
        /// </summary>
        private static void AddDirectorySecurity(string FileName, string Account, System.Security.AccessControl.FileSystemRights Rights, System.Security.AccessControl.AccessControlType ControlType)
        {
            try
            {
                //创建一个DirectoryInfo对象
                DirectoryInfo dInfo = new DirectoryInfo(FileName);

                //调用DirectoryInfo对象的GetAccessControl方法得到该文件夹的访问控制许可  
                System.Security.AccessControl.DirectorySecurity dSecurity = dInfo.GetAccessControl();

                //添加指定账户的访问权限规则
                dSecurity.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(Account, Rights, System.Security.AccessControl.InheritanceFlags.ContainerInherit |
                    System.Security.AccessControl.InheritanceFlags.ObjectInherit, System.Security.AccessControl.PropagationFlags.None, ControlType));

                //将新的文件夹访问权限控制赋予文件夹
                dInfo.SetAccessControl(dSecurity);
            }
            catch (Exception ex)
            {
                Logger.Log.Error("文件夹设置权限失败", ex);
            }
        }
    }
}
