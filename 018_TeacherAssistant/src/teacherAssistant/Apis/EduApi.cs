using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using teacherAssistant.Utils;


namespace teacherAssistant.Apis {
    public class EduApi : BaseApi {

        [StructLayoutAttribute(LayoutKind.Sequential)]
        public struct StorageInfo {
            // 结构的大小
            public uint dwLength;

            // 当前使用的内存利用率
            public uint dwMemoryLoad;

            // 总的物理内存大小
            public uint dwTotalPhys;

            // 可用的物理的内存大小
            public uint dwAvailPhys;

            // 交换文件总的大小
            public uint dwTotalPageFile;

            // 尚可用的交换文件大小
            public uint dwAvailPageFile;

            // 总的虚拟内存大小     
            public uint dwTotalVirtual;

            // 可用的虚拟内存大小
            public uint dwAvailVirtual;
        }
        [StructLayoutAttribute(LayoutKind.Sequential)]
        public struct CPUInfo {
            public uint cpu的OemId;
            public uint cpu页面大小;
            public uint lpMinimumApplicationAddress;
            public uint lpMaximumApplicationAddress;
            public uint dwActiveProcessorMask;
            public uint cpu个数;
            public uint cpu类别;
            public uint dwAllocationGranularity;
            public uint cpu等级;
            public uint cpu修正;
        }
        [StructLayoutAttribute(LayoutKind.Sequential)]
        public struct SystemTimeInfo {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
        }

        [DllImport("kernel32")]
        public static extern void GetWindowsDirectory(StringBuilder WinDir, int count);

        [DllImport("kernel32")]
        public static extern void GetSystemDirectory(StringBuilder SysDir, int count);

        [DllImport("kernel32")]//引用动态链接库
        private static extern void GlobalMemoryStatus(ref StorageInfo memibfo);

        [DllImport("kernel32")]//引用动态链接库
        public static extern void GetSystemInfo(ref CPUInfo cpuinfo);

        [DllImport("kernel32")]// 获取系统时间的动态链接库
        public static extern void GetSystemTime(ref SystemTimeInfo stinfo);

        [DllImport("Iphlpapi.dll")]
        public static extern int SendARP(Int32 DestIP, Int32 SrcIP, ref Int64 MacAddr, ref Int32 PhyAddrLen);
        [DllImport("Ws2_32.dll")]
        public static extern Int32 inet_addr(string ipaddr);
        [DllImport("user32")]
        public static extern int SystemParametersInfo(int uAction, int uParam, string lpvParam, int fuWinIni);
        [DllImport("user32", EntryPoint = "ExitWindowsEx")]//注销
        public static extern bool ExitWindowsEx(uint uFlags,
        uint dwReason);
        [DllImport("user32", EntryPoint = "LockWorkStation")]//锁屏
        public static extern void LockWorkStation();
        [DllImport("user32")]
        public static extern int SendMessage(int hWnd, int hMsg, int wParam, int lParam);

        public JObject login() {

            string url = getUrl("/saas/base-server/user/get-user-info");
            return HttpUtil.doGet(url, getHeader());

        }
        public string GetTimeStamp() {
            TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return Convert.ToInt64(ts.TotalMilliseconds).ToString();
        }
        public string downFile(string url, string path) {
            return HttpUtil.HttpDownloadFile(url, path);
        }
        public string getAlratoreduName() {
            string installPath = "";
            string brasatorEduPath = "BrasatorEDU";
            try {
                string eduRegPath = @"Software\BrasatorEDU\EDU";
                RegistryKey key = Registry.CurrentUser.OpenSubKey(eduRegPath, false);
                object eduPath = key.GetValue(brasatorEduPath);
                if (key.GetValueKind(brasatorEduPath) == RegistryValueKind.String) {
                     installPath = eduPath.ToString();

                }
            } catch {
                installPath = "";
            }
            if (installPath != "") {
                //EDU的路径
                Directory.SetCurrentDirectory(Directory.GetParent(installPath).FullName);
                Directory.SetCurrentDirectory(Directory.GetParent(Directory.GetCurrentDirectory()).FullName);
                Process.Start(Directory.GetCurrentDirectory() + @"\BrasatorEDULauncher.exe", "LaunchEduAsNormalUser Login EDUService " + Config.ticket);

            }
            return installPath;


        }
        public string InsertWhiteBoard(string url) {
            string installPath = "";
            string cmdPath = "";
            string brasatorEduPath = "BrasatorEDU";
            try {
                string eduRegPath = @"Software\BrasatorEDU\EDU";
                RegistryKey key = Registry.CurrentUser.OpenSubKey(eduRegPath, false);
                object eduPath = key.GetValue(brasatorEduPath);
                if (key.GetValueKind(brasatorEduPath) == RegistryValueKind.String) {
                    installPath = eduPath.ToString();

                }
            } catch {
                installPath = "";
            }
            if (installPath != "") {
                cmdPath = "LaunchEduAsNormalUser DownloadFile EDUService " + Config.ticket + " " + QuoteArgument(url);
                //EDU的路径
                Directory.SetCurrentDirectory(Directory.GetParent(installPath).FullName);
                Directory.SetCurrentDirectory(Directory.GetParent(Directory.GetCurrentDirectory()).FullName);
                Process.Start(Directory.GetCurrentDirectory() + @"\BrasatorEDULauncher.exe", cmdPath);

            }

            return installPath + " " + cmdPath;
        }
        private static string QuoteArgument(string arg) {
            if (string.IsNullOrEmpty(arg) || arg.IndexOfAny(new[] { ' ', '\t', '\n', '\v', '"' }) < 0) {
                return arg ?? "";
            }
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in arg) {
                if (c == '\\') {
                    backslashes++;
                    continue;
                }
                sb.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                sb.Append(c);
            }
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }
        public string getIp() {
            IPAddress[] addressList = Dns.GetHostByName(Dns.GetHostName()).AddressList;
            return addressList[0].ToString();
        }
        public string getMacAddress() {

            return HttpUtil.GetMacAddress();

        }

        public void log(string str) {
            Config.server.logger.Info(str);
        }

        #region 注册表信息
        
        private bool IsRegeditKeyExit() {
            RegistryKey reg = Microsoft.Win32.Registry.CurrentUser;

            foreach (string regName in reg.OpenSubKey("SOFTWARE\\BrasatorEduServer").GetValueNames()) {
                if (regName == "schoolId") {
                    reg.Close();
                    return true;
                }
            }
            reg.Close();
            return false;

        }
        public void RegistryKey() {
            Microsoft.Win32.RegistryKey root = Registry.CurrentUser;
            Microsoft.Win32.RegistryKey newKey = root.CreateSubKey("software\\BrasatorEduServer");
            // 如果注册表项有"schoolId"这个值，对不起，我就不修改了，如果没有，给你设置了 
            if (!IsRegeditKeyExit()) {
                newKey.SetValue("schoolId", Config.schoolId);
            }
            root.Close();
        }
        public string GetSchoolId() {
            string schoolId = "";
            Microsoft.Win32.RegistryKey root = Registry.CurrentUser;
            Microsoft.Win32.RegistryKey newKey = root.OpenSubKey("software\\BrasatorEduServer");
            if (IsRegeditKeyExit()) {
                schoolId = newKey.GetValue("schoolId").ToString();
            }
            root.Close();
            return schoolId;
        }
        public string GetServerSchoolId() {
            string schoolId = "";
            string mac = getMacAddress();

            JObject response = new JObject();

            response = HttpUtil.doGet(getUrl("/common/edu-server/equ/get-info-bye-key?eKey=") + mac,getHeader());
            if (response.ContainsKey("schoolId")) {
                schoolId = response.GetValue("schoolId").ToString();
                Config.schoolId = schoolId;
                Config.roomId = response.GetValue("id").ToString();
                Config.roomName = response.GetValue("eName").ToString();
                return schoolId;
            } else {
                schoolId = "error";
                return schoolId;
            }
        }

        public string GetEdition() {
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public JObject EditRoomName(string roomName) {
            JObject data = new JObject();
            data.Add("id", Config.roomId);
            data.Add("eName", roomName);
            log("更改一体机名称:" + data.ToString());
            return HttpUtil.doPost(getUrl("/common/edu-server/equ/add-equ"), getHeader(), data.ToString());

        }

        public void runCommand(string action, string type, string text) {
            switch (action) {
                case "DP":
                    break;
                case "SD":
                    ShutDown();
                    break;
                case "RS":
                    Restart();
                    break;
                case "LO":
                    LogOff();
                    break;
                case "LP":
                    LockPC();
                    break;
                case "TF":
                    Turnoffmonitor();
                    break;
                case "TO":
                    Turnonmonitor();
                    break;
                case "CI":
                    Turnonmonitor();
                    break;
                case "GB":
                    UIUtil.sendScroll(type, text);
                    break;
                case "JM":
                    UIUtil.sendMessage(type, text);
                    break;
                case "GBJM":
                    UIUtil.closeForm("MessageWindow");
                    break;


            }
            log("runCommand:" + action + " " + type + " " + text);
        }
        #endregion

        #region 一体机 API
        public JObject EquLogin() {
            StorageInfo storageInfo = get_StorageInfo();
            string version = get_OSVersion();
            string mac = getMacAddress();
            JObject data = new JObject();
            
            data.Add("eKey", mac);
            data.Add("eName", Config.roomName);
            data.Add("ip", Config.ip);
            data.Add("schoolId", Config.schoolId);
            data.Add("eType", "1");
            data.Add("cpuT", 40);
            data.Add("memoryTotal", storageInfo.dwMemoryLoad );
            data.Add("memoryUsed", storageInfo.dwMemoryLoad );
            data.Add("diskTotal", 40);
            data.Add("diskUsed", 40);
            data.Add("osVersion", version);
           
            log("注册一体机 EquLogin():" + data.ToString());
            return HttpUtil.doPost(getUrl("/common/edu-server/equ/equ-login"), getHeader(), data.ToString());

        }

        public JObject GetEquOrder() {
            string mac= getMacAddress();
            return HttpUtil.doGet(getUrl("/common/edu-server/equ-order/get-order?eKey=") + mac, getHeader());

        }

        public JObject EquHeartbeat() {
            StorageInfo storageInfo = get_StorageInfo();
            string version = get_OSVersion();
            string mac = getMacAddress();
            JObject data = new JObject();
            data.Add("eKey", mac );
            data.Add("cpuT", 40);
            data.Add("memoryTotal", storageInfo.dwMemoryLoad );
            data.Add("memoryUsed", storageInfo.dwMemoryLoad );
            data.Add("diskTotal", 40 );
            data.Add("diskUsed", 40);
            return HttpUtil.doPost(getUrl("/common/edu-server/equ-order/heartbeat"), getHeader(), data.ToString());

        }
        #endregion

        #region 电脑信息
        public string GetRedegitApp() {
            RegistryKey reg = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
            if (reg.GetValue("teacherAssistantService") != null) {
                return reg.GetValue("teacherAssistantService").ToString();
            }
            return "";
        }
        public JObject getComputerInfo() {
            StorageInfo storageInfo = get_StorageInfo();
            string version = get_OSVersion();
            JObject ret = new JObject();
            ret.Add("dwMemoryLoad", storageInfo.dwMemoryLoad);
            ret.Add("OSVersion", version); 
            return ret;
        }

        public static StorageInfo get_StorageInfo() {
            StorageInfo info = new StorageInfo();
            GlobalMemoryStatus(ref info);
            return info;
        }
        public static CPUInfo get_CPUInfo() {
            CPUInfo cPUInfo = new CPUInfo();
            GetSystemInfo(ref cPUInfo);
            return cPUInfo;
        }
        public static SystemTimeInfo get_SystemTimeInfo() {
            SystemTimeInfo systemTimeInfo = new SystemTimeInfo();
            GetSystemTime(ref systemTimeInfo);
            return systemTimeInfo;
        }
        public static string get_utilization_rate() {
            StorageInfo info = new StorageInfo();
            GlobalMemoryStatus(ref info);
            return info.dwMemoryLoad.ToString("0.0");
        }
        public static string get_system_path() {
            StringBuilder s = new StringBuilder(128);
            GetSystemDirectory(s, 128);
            return s.ToString();
        }
        public static string get_window_path() {
            StringBuilder s = new StringBuilder(128);
            GetWindowsDirectory(s, 128);
            return s.ToString();
        }
        public static string get_CPUID() {
            try {
                string cpuInfo = "";//cpu序列号 
                ManagementClass mc = new ManagementClass("Win32_Processor");
                foreach (ManagementObject mo in mc.GetInstances()) {
                    cpuInfo = mo.Properties["ProcessorId"].Value.ToString();
                }

                return cpuInfo;
            } catch {
                return "unknow";
            }
        }

        public static string get_Disk_VolumeSerialNumber() {
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"d:\"");
            disk.Get();
            return disk.GetPropertyValue("VolumeSerialNumber").ToString();
        }

        public static string get_mac_address() {
            string macAddress = "";
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            foreach (ManagementObject mo in mc.GetInstances()) {
                if ((bool)mo["IPEnabled"]) {
                    macAddress = mo["MacAddress"].ToString();
                }
                mo.Dispose();
            }
            return macAddress;
        }

        public static string get_remote_mac(string ip) {
            StringBuilder macList = new StringBuilder();
            try {
                Int32 destIP = inet_addr(ip);   //ip为需获得mac地址的客户端ip
                Int64 macInfo = new Int64();
                Int32 length = 6;
                SendARP(destIP, 0, ref macInfo, ref length);
                string tmpMac = Convert.ToString(macInfo, 16).PadLeft(12, '0').ToUpper();
                int x = 12;
                for (int i = 0; i < 6; i++) {
                    if (i == 5) {
                        macList.Append(tmpMac.Substring(x - 2, 2));
                    } else {
                        macList.Append(tmpMac.Substring(x - 2, 2) + "-");
                    }
                    x -= 2;
                }
                return macList.ToString();
            } catch {
                return macList.ToString();
            }
        }
        public static string get_ip() {
            try {
                string ip = "";
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                foreach (ManagementObject mo in mc.GetInstances()) {
                    if ((bool)mo["IPEnabled"]) {
                        ip = ((String[])mo.Properties["IpAddress"].Value).GetValue(0).ToString();
                        break;
                    }
                }
                return ip;
            } catch {
                return "unknow";
            }
        }

        public static string get_disk_id() {
            try {
                string hdId = "";
                ManagementClass mc = new ManagementClass("Win32_DiskDrive");
                foreach (ManagementObject mo in mc.GetInstances()) {
                    hdId = (string)mo.Properties["Model"].Value;
                }
                return hdId;
            } catch {
                return "unknow";
            }
        }

        public static string get_user() {
            try {
                string hdId = "";
                ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
                foreach (ManagementObject mo in mc.GetInstances()) {
                    hdId = mo["UserName"].ToString();
                }
                return hdId;
            } catch {
                return "unknow";
            }
        }
        public static string get_SystemType() {
            try {
                string hdId = "";
                ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
                foreach (ManagementObject mo in mc.GetInstances()) {
                    hdId = mo["SystemType"].ToString();
                }
                return hdId;
            } catch {
                return "unknow";
            }
        }
        public static string get_TotalPhysicalMemory() {
            try {
                string hdId = "";
                ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
                foreach (ManagementObject mo in mc.GetInstances()) {
                    hdId = mo["TotalPhysicalMemory"].ToString();
                }
                return hdId;
            } catch {
                return "unknow";
            }
        }
        public static string get_ComputerName() {
            try {
                return Environment.GetEnvironmentVariable("ComputerName");
            } catch {
                return "unknow";
            }
        }
        public static float 性能显示状况2(string CategoryName, string CounterName) {
            PerformanceCounter pf = new PerformanceCounter(CategoryName, CounterName);
            Thread.Sleep(500);
            var x = pf.NextValue(); //refresh data
            return x;
        }
        public static float 性能显示状况3(string CategoryName, string CounterName, string InstanceName) 
        {
            PerformanceCounter pf = new PerformanceCounter(CategoryName, CounterName, InstanceName);
            Thread.Sleep(500);
            var x = pf.NextValue(); //refresh data
            return x;
        }


        public static string get_OSVersion() {
            OperatingSystem os = System.Environment.OSVersion;
            PlatformID platformID = os.Platform;
            switch (platformID) {
                case System.PlatformID.Win32Windows:
                    switch (os.Version.Minor) {
                        case 0:
                            return "Windows 95";

                        case 10:
                            if (os.Version.Revision.ToString() == "2222A") {
                                return "Windows 98 Second Edition";
                            } else {
                                return "Windows 98";
                            }

                        case 90:
                            return "Windows Me";
                    }
                    break;

                case System.PlatformID.Win32NT:

                    switch (os.Version.Major) {

                        case 3:
                            return "Windows NT 3.51";

                        case 4:
                            return "Windows NT 4.0";

                        case 5:
                            if (os.Version.Minor == 0) {
                                return "Windows 2000";
                            } else {
                                return "Windows XP";
                            }

                        case 6:
                            return "Windows 10";
                    }
                    break;
            }
            return "发现失败";
        }
        #endregion
        #region 其它
        public static void ShutDown() {
            try {
                Process.Start(new ProcessStartInfo("shutdown.exe", "-s -t 00"));
            } catch {

            }

        }
        public static void Restart() {
            try {
                Process.Start(new ProcessStartInfo("shutdown.exe", "-r -t 00"));
            } catch {

            }
        }
        public static void LogOff() {
            try {
                ExitWindowsEx(0, 0);
            } catch {

            }
        }
        public static void LockPC() {
            try {
                LockWorkStation();
            } catch {

            }
        }
        public static void Turnoffmonitor() {
            SetMonitorInState(MonitorState.MonitorStateOff);
        }
        public static void Turnonmonitor() {
            SetMonitorInState(MonitorState.MonitorStateOn);
        }

        public enum MonitorState {
            MonitorStateOn = -1,//开
            MonitorStateOff = 2,//关
            MonitorStateStandBy = 1
        }

        private static void SetMonitorInState(MonitorState state) {
            const int WM_SYSCOMMAND = 274;// hex=112
            const uint SC_MONITORPOWER = 61808;// hex=f170
            SendMessage(0xffff, WM_SYSCOMMAND, (int)SC_MONITORPOWER, (int)state);
        }



        #endregion
    }
}
