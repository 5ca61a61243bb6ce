using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Security.Principal;
using Microsoft.Win32;

using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

namespace WcfJudgeService
{
    public class StartProcessHelper
    {

        #region 调用win32 api
        /// <summary>
        /// 创建进程
        /// </summary>
        private const int CREATE_NEW_CONSOLE = 0x00000010;
        /// <summary>
        /// The environment block from CreateEnvironmentBlock is Unicode, and this flag tells
        /// CreateProcessAsUser to read it that way.
        /// </summary>
        private const int CREATE_UNICODE_ENVIRONMENT = 0x00000400;
        private const int NORMAL_PRIORITY_CLASS = 0x00000020;


        private const int WTS_CURRENT_SERVER_HANDLE = 0;
        /// <summary>
        /// Message id used by SendMessage to copy a string into another process's window.
        /// </summary>
        public const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// Returns a native array of WTS_SESSION_INFO and its count in the ref parameters; the
        /// caller must release the array with WTSFreeMemory.
        /// </summary>
        [DllImport("WTSAPI32.DLL", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool WTSEnumerateSessions(
                IntPtr hServer,
                [MarshalAs(UnmanagedType.U4)] UInt32 Reserved,
                [MarshalAs(UnmanagedType.U4)] UInt32 Version,
                ref IntPtr ppSessionInfo,
                [MarshalAs(UnmanagedType.U4)] ref UInt32 pSessionInfoCount);


        [DllImport("WTSAPI32.DLL", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern void WTSFreeMemory(
                IntPtr pMemory);

        /// <summary>
        /// Builds the environment block for the user of hToken; bInherit false keeps the service's
        /// own environment variables out of it.
        /// </summary>
        [DllImport("userenv.dll", SetLastError = true)]
        private static extern bool CreateEnvironmentBlock(
                out IntPtr lpEnvironment,
                IntPtr hToken,
                bool bInherit);

        /// <summary>
        /// Gets the primary token of the user logged on to the given session; it needs the
        /// SE_TCB_NAME privilege, which LocalSystem services hold.
        /// </summary>
        [DllImport("WTSAPI32.DLL", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool WTSQueryUserToken(
                uint sessionId,
                out IntPtr Token);

        /// <summary>
        /// CharSet.Ansi binds this to CreateProcessAsUserA, so the application name, command line
        /// and directory are marshalled as ANSI strings.
        /// </summary>
        [DllImport("ADVAPI32.DLL", SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern bool CreateProcessAsUser(
                IntPtr hToken,
                string lpApplicationName,
                string lpCommandLine,
                IntPtr lpProcessAttributes,
                IntPtr lpThreadAttributes,
                bool bInheritHandles,
                Int32 dwCreationFlags,
                IntPtr lpEnvironment,
                string lpCurrentDirectory,
                ref STARTUPINFO lpStartupInfo,
                out PROCESS_INFORMATION lpProcessInformation);

        /// <summary>
        /// The layout must match the native element exactly, because LaunchChildProcess reads the
        /// array by pointer arithmetic using this struct's size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct WTS_SESSION_INFO
        {
            public UInt32 SessionID;

            public String pWinStationName;

            public WTS_CONNECTSTATE_CLASS State;
        }

        /// <summary>
        /// Only cb is filled in before use, so every other field stays zero and the child gets
        /// default window placement and show state.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct STARTUPINFO
        {
            public Int32 cb;
            public String lpReserved;
            public String lpDesktop;
            public String lpTitle;
            public Int32 dwX;
            public Int32 dwY;
            public Int32 dwXSize;
            public Int32 dwYSize;
            public Int32 dwXCountChars;
            public Int32 dwYCountChars;
            public Int32 dwFillAttribute;
            public Int32 dwFlags;
            public Int16 wShowWindow;
            public Int16 cbReserved2;
            public IntPtr lpReserved2;
            public IntPtr hStdInput;
            public IntPtr hStdOutput;
            public IntPtr hStdError;
        }

        /// <summary>
        /// The order matches the native enum; only WTSActive (value 0) leads to a launch.
        /// </summary>
        enum WTS_CONNECTSTATE_CLASS
        {

            WTSActive,
            WTSConnected,
            WTSConnectQuery,
            WTSShadow,
            WTSDisconnected,
            WTSIdle,
            WTSListen,
            WTSReset,
            WTSDown,
            WTSInit,

        }

        /// <summary>
        /// Receives the new process and thread handles, which the caller must close.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct PROCESS_INFORMATION
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public Int32 dwProcessId;
            public Int32 dwThreadId;
        }

        [DllImport("KERNEL32.DLL", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool CloseHandle(IntPtr hHandle);

        [DllImport("User32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("User32.dll")]
        public static extern IntPtr FindWindowA(string lpClassName, string lpWindowName);

        [DllImport("User32.dll")]
        static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpClassName, string lpWindowName);

        /// <summary>
        /// This overload passes lParam as a reference to CopyDataStruct, because WM_COPYDATA
        /// expects a pointer to a COPYDATASTRUCT.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, ref CopyDataStruct lParam);

        /// <summary>
        /// Mirrors COPYDATASTRUCT; lpData is marshalled as an ANSI string, which is why SendMessage
        /// sizes cbData by the ANSI byte count.
        /// </summary>
        public struct CopyDataStruct
        {
            public IntPtr dwData;
            public Int32 cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }
        #endregion

        /// <summary>
        /// 以当前登录用户身份创建进程
        /// </summary>
        /// <param name="ChildProcName"></param>
        public static void LaunchChildProcess(string ChildProcName,string args)
        {
            // Receives the native session array from WTSEnumerateSessions; it is read inside the
            // try below and freed at the end of it.
            IntPtr hSessions = IntPtr.Zero;
            UInt32 nCount = 0;
            // IntPtr.Zero selects the local server; if enumeration fails, the method returns
            // without launching anything and without an error.
            if (WTSEnumerateSessions(IntPtr.Zero,  //WTS_CURRENT_SERVER_HANDLE=0                
                             0,                                    // Reserved. Must be zero.              
                      1,                                    // This parameter must be 1.              
                    ref hSessions,                         // Receives a pointer to an array of WTS_SESSION_INFO structures. Use the WTSFreeMemory function to free the memory when the returned value is no longer needed.              
                      ref nCount                           // Receives the number of sessions enumerated.              
                      )
                      )
            {
                try
                {
                    // The offset of element i is i times the marshalled struct size. For example,
                    // on 64-bit the layout is a 4-byte id, 4 bytes of padding, an 8-byte pointer,
                    // a 4-byte state and 4 bytes of padding, so the stride is 24 bytes; on 32-bit
                    // it is 12.
                    for (int i = 0; i < nCount; i++)
                    {
                        WTS_SESSION_INFO sessionInfo =
                    (WTS_SESSION_INFO)Marshal.PtrToStructure(hSessions +
                   i * Marshal.SizeOf(typeof(WTS_SESSION_INFO)), typeof(WTS_SESSION_INFO));

                        //Connection state做了汉化，用途为检测是否为登陆后桌面（必须是有图形化桌面用户通过快速切换身份连入的远程桌面）           
                        switch (sessionInfo.State)
                        {
                            // Only a session with a logged-on, active user goes on to the launch;
                            // disconnected, idle, listener and other sessions are skipped.
                            case WTS_CONNECTSTATE_CLASS.WTSActive:// 活动的会话连接状态，即用户登陆系统(WTSActive),               
                                break;
                            default:
                                continue;
                        }

                        PROCESS_INFORMATION pi;

                        STARTUPINFO si = new STARTUPINFO();

                        // CreateProcessAsUser requires cb to hold the structure size.
                        si.cb = Marshal.SizeOf(typeof(STARTUPINFO));
                        IntPtr hToken = IntPtr.Zero;

                        //根据会话的Session Id获取用户的Token           
                        if (WTSQueryUserToken(sessionInfo.SessionID, out hToken))
                        {
                            IntPtr lpEnvironment = IntPtr.Zero;

                            // 登陆用户Environment变量，用系统提供的函数得到用户Environment           
                            bool resultEnv = CreateEnvironmentBlock(out lpEnvironment, hToken, false);
                            // A failed environment block ends the whole search: break leaves the
                            // loop instead of trying later sessions.
                            if (!resultEnv)
                            {
                                //回收资源               
                                CloseHandle(hToken);
                                break;
                            }

                            // The child's working directory is set to the folder that holds the
                            // executable.
                            FileInfo file = new FileInfo(ChildProcName);
                            // The full executable path is the application name, and args is passed
                            // as the entire command line rather than appended to the path.
                            bool result = CreateProcessAsUser(hToken,
                                ChildProcName, args,
                                IntPtr.Zero,
                                IntPtr.Zero,
                                false,
                                CREATE_NEW_CONSOLE | CREATE_UNICODE_ENVIRONMENT | NORMAL_PRIORITY_CLASS,
                                lpEnvironment,
                                file.DirectoryName,
                                ref si,
                                out pi);
                            if (result)
                            {
                                //回收资源               
                                CloseHandle(pi.hThread);
                                CloseHandle(pi.hProcess);
                            }
                            //回收资源           
                            CloseHandle(hToken);

                            // Stops after the first active session whose token was obtained,
                            // whether or not the process started.
                            break;
                        }
                    }

                    //The WTSFreeMemory function frees memory that contains wide-character strings.     
                    WTSFreeMemory(hSessions);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        public static string GetProcessFullPath(string processName)
        {
            string result = string.Empty;

            // The empty name selects the key's default (unnamed) value, which App Paths uses to
            // hold the executable's full path.
            string keyValue = "";

            string subkeyStr = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\";

            RegistryKey machine = Registry.LocalMachine;

            RegistryKey lkey = machine.OpenSubKey(subkeyStr + processName, false);

            // "000001" is returned for every failure in this method, and CheckAndStartProgram
            // passes it back to its caller unchanged.
            if (lkey == null)
                return "000001";//检测不到教师助手

            object obj = lkey.GetValue(keyValue);

            // GetValueKind throws when the default value is not set; CheckAndStartProgram catches
            // that exception.
            RegistryValueKind valueKind = lkey.GetValueKind(keyValue);

            // Only a plain REG_SZ value is accepted; a REG_EXPAND_SZ value containing %variables%
            // gets the not-found result.
            if (valueKind == RegistryValueKind.String)
            {
                result = obj.ToString();

                // The file must also exist on disk, so a leftover key for a removed program gives
                // "000001".
                if (System.IO.File.Exists(result))
                    return result;
                else
                    return "000001";//检测指定路径不存在执行的代码
            }
            else
                return "000001";//检测不到教师助手
        }

        public static string RelaceXmlType(string xml)
        {
            // Replaces the two spaces in that exact declaration text with '*' and adds a leading
            // space; other spellings of the declaration are left alone. For example, <?xml
            // version='1.0' encoding='utf-8'?><a/> becomes "
            // <?xml*version='1.0'*encoding='utf-8'?><a/>".
            xml = " "+xml.Replace("xml version='1.0' encoding='utf-8'", "xml*version='1.0'*encoding='utf-8'");

            return xml;
        }

        /// <summary>
        /// 向其他打开的程序发送消息
        /// </summary>
        /// <param name="windowName">窗口句柄名</param>
        /// <param name="strMsg">消息</param>
        public static void SendMessage(string windowName, string strMsg)
        {
            try
            {
                // A null message sends nothing.
                if (strMsg == null)
                    return;
                IntPtr ptrWnd = new IntPtr();
                if (Environment.OSVersion.Platform.Equals(PlatformID.Win32NT) && (Environment.OSVersion.Version.Major >= 6) && (Environment.OSVersion.Version.Minor >= 1))
                {
                    // The window is looked up by title alone, with a null class name; if no window
                    // matches, either lookup returns IntPtr.Zero.
                    ptrWnd = FindWindow(null, windowName);
                }
                else
                {
                    ptrWnd = FindWindowA(null, windowName);
                }

                // If no window has that title, nothing is sent.
                if (ptrWnd != IntPtr.Zero)
                {
                    CopyDataStruct cds;
                    cds.dwData = IntPtr.Zero;
                    cds.lpData = strMsg;
                    // The byte count in the ANSI code page, plus one for the terminating null that
                    // LPStr marshalling adds; for example, "abc" gives 3 + 1 = 4.
                    cds.cbData = Encoding.Default.GetBytes(strMsg).Length + 1;
                    int iResult = 0;
                    // SendMessage blocks until the target window has handled WM_COPYDATA.
                    iResult = SendMessage(ptrWnd, WM_COPYDATA, iResult, ref cds);
                }

            }
            catch (Exception ee)
            {
                throw ee;
            }
        }


        /// <summary>
        /// 判断教师助手进程是否存在
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool CheckRuning(string fileName)
        {
            // The name is matched without ".exe"; one or more matching processes counts as
            // running.
            Process[] processes = Process.GetProcessesByName(fileName);
            if (processes.Length > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 检查url的string是否解析成功（使用匹配）
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static string CheckString(string xml)
        {
            string url = "[Tt]eacher[Aa]ssistant://(.*)/";


            Regex getKey = new Regex(url);
            var ma = getKey.Matches(xml);
            #region 如果匹配个数小于0
            // A match count cannot be negative, so this branch handles the case where nothing
            // matched.
            if (ma.Count <= 0)
            {
                return "参数个数为空";
            }
            var key = ma[0];
            var count = key.Groups.Count;
            if (count < 2)
            {
                return "参数解析出错";
            }
            var param = key.Groups[1].Value;
            #endregion

            #region 解析Param
            // The captured text is URL-decoded first, so the XML can arrive percent-encoded inside
            // the URL.
            param = HttpUtility.UrlDecode(param);
            // Any '/' in the first three characters is removed, e.g. "/<webParam>" becomes
            // "<webParam>". Decoded text shorter than three characters throws here, and
            // CheckAndStartProgram turns that into its generic error.
            string Cort = param.Substring(0, 3);
            if (Cort.Contains("/"))
            {
                Cort = Cort.Replace("/", "");
                param = Cort.Replace("/", "") + param.Substring(3);
            }
            WebParam webParam = null;
            string returnParam = string.Empty;
            try
            {
                using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(param)))
                {
                    var serializer = new System.Xml.Serialization.XmlSerializer(typeof(WebParam));
                    // DtdProcessing.Prohibit makes any DOCTYPE in the input throw, and the catch
                    // below reports that as a deserialization error.
                    XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    using (XmlReader reader = XmlReader.Create(ms, settings))
                    {
                        // Without an XmlRoot attribute, XmlSerializer expects a root element named
                        // WebParam; any other root throws and is reported as a deserialization
                        // error.
                        webParam = serializer.Deserialize(reader) as WebParam;
                    }
                }
            }
            catch (Exception ee)
            {
                return "XML反序列化错误";
            }

            // Builds a space-separated key=value command line that starts with a space; a missing
            // element is formatted as an empty value, e.g. "bookId= ".
            returnParam = string.Format(" usessionId={0} bookId={1} sectionId={2} startType={3} platformCode={4} userPlatformCode={5} uid={6} accessToken={7} SystemId={8} Account={9}", webParam.UsessionId, webParam.BookId, webParam.SectionId, webParam.StartType, webParam.PlatformCode, webParam.UserPlatformCode, webParam.Uid, webParam.AccessToken, webParam.SystemId, webParam.Account);


            // Only platformCode and startType are required; the other eight fields may be empty.
            if (string.IsNullOrEmpty(webParam.PlatformCode) || string.IsNullOrEmpty(webParam.StartType))
            {
                return "主要参数为空";
            }

            #endregion

            return returnParam;
        }
    }


}
