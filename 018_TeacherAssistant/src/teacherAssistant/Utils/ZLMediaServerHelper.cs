using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace teacherAssistant.Utils
{
    /// <summary>
    /// 使用清单：
    /// 启动时需要调用：ZLMediaServerHelper.Instance.Start(); //初始化常用正则
    /// 退出时需要调用：ZLMediaServerHelper.Instance.Close(); //清空
    /// </summary>


    internal class ZLMediaServerHelper
    {
        /// <summary>
        /// The values are bit flags: Hosted is 2 (2 &lt;&lt; 0) and PusherRequestTeardown is 8 (2
        /// &lt;&lt; 2). They are combined into ZKSession.Status with |=.
        /// </summary>
        internal enum KSessionState : ushort
        {
            None = 0,
            Hosted = 2 << 0,
            PusherRequestTeardown = 2 << 2,
        }

        // 声明event
        internal event OnDataReceiveHandler OnStatChangedEvent;
        internal event OnDataReceiveHandler OnMessageReceivedEvent;

        internal delegate void OnDataReceiveHandler(Dictionary<string, string> result);

        private bool is_mserver_started = false;
        private WeakReference wrSocket = new WeakReference(null);
        private string socketActionCache;
        private Dictionary<string, ZKSession> session_track = new Dictionary<string, ZKSession>();
        private static ZLMediaServerHelper instance;
        internal static Process p;

        /// <summary>
        /// 弱引用socket
        /// </summary>
        public Socket Socket
        {
            get { return (Socket)this.wrSocket.Target; }
            set { this.wrSocket.Target = value; }
        }
        private string socketAction;
        /// <summary>
        /// socket接口的Action
        /// </summary>
        public string SocketAction
        {
            get { return socketAction; }
            set { socketAction = value; }
        }

        internal static ZLMediaServerHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ZLMediaServerHelper();
                }
                return instance;
            }
        }

        private Regex r;
        private Regex ip_;
        private Regex ip_port;
        private Regex reg_session_start;
        private Regex reg_session_stop;
        internal Dictionary<string, ZKSession> Session_track { get => session_track; set => session_track = value; }

        private ZLMediaServerHelper()
        {
        }

        /// <summary>
        /// The socket and action arguments are not used here. This behaves the same as Start().
        /// </summary>
        internal void Start(Socket socket, string socketAction)
        {
            Start();
        }
        /// <summary>
        /// recentipp holds the ip:port of the latest RtspSession line. The next regist line is
        /// credited to that session, so the two lines must arrive in that order.
        /// </summary>
        string recentip, recentipp;
        internal void Start()
        {
            //等待几秒,或者做个等待,直到media server成功运行后再执行后面的事

            Task.Factory
              .StartNew(() =>
              {
                  // Matches a dotted quad with each part from 0 to 255. ex_ip_port adds an
                  // optional :port.
                  string ex_ip = "((2[0-4]\\d|25[0-5]|[01]?\\d\\d?)\\.){3}(2[0-4]\\d|25[0-5]|[01]?\\d\\d?)";
                  string ex_ip_port = ex_ip + "(:\\d+)?";
                  r = new Regex($"TCP Server listening on {ex_ip_port}");
                  ip_ = new Regex($"{ex_ip}");
                  ip_port = new Regex($"{ex_ip_port}");
                 // The leading space before RtspSession keeps this from matching the ~RtspSession
                 // line, where "~" comes right before the name.
                 reg_session_start = new Regex($" RtspSession \\| \\d+\\({ex_ip_port}\\)");
                 reg_session_stop = new Regex($" ~RtspSession \\| \\d+\\({ex_ip_port}\\)");
                 // Any running MediaServer is killed so that the new process's output reaches this
                 // handler.
                 if (PrcessIsRunning())
                 {
                     p.Kill();
                     p.Close();
                     p.Dispose();
                 }
                 p = new Process();
                 p.StartInfo = new ProcessStartInfo($"MediaServer.exe");
                 p.StartInfo.Arguments = "";
                 p.StartInfo.UseShellExecute = false;
                 p.StartInfo.RedirectStandardInput = true;
                 p.StartInfo.RedirectStandardOutput = true;
                 p.StartInfo.RedirectStandardError = true;
                 p.StartInfo.CreateNoWindow = true;
                 // Removing the handler before adding it keeps exactly one subscription.
                 p.OutputDataReceived -= TerminalDataReceivedEventHandler;
                 p.OutputDataReceived += TerminalDataReceivedEventHandler;
                 p.Start();
                 p.BeginOutputReadLine();
             })
             .ContinueWith(async t =>
             {
                 // If no listening line arrives within about 3 seconds (6 × 500 ms), a StartServer
                 // failure with "timeout" is raised. If an earlier MediaServer was found, the flag
                 // is already true and this loop does not wait.
                 long reset_time = 0;
                 while (!is_mserver_started)
                 {
                     await Task.Delay(500);
                      Console.WriteLine(DateTime.Now);
                     if (++reset_time >= 6)
                     {
                         OnStatChangedEvent?.Invoke(new Dictionary<string, string> { { "cmd", "StartServer" }, { "is_success", "false" }, { "str_message", $"timeout" }, });
                         is_mserver_started = true;
                     }
                 }
             });
        }

        internal void Stop()
        {
            Task.Factory
            .StartNew(() =>
            {
                if (p != null)
                {
                    p.OutputDataReceived -= TerminalDataReceivedEventHandler;
                    p.Kill();
                    p.Close();
                }
            });
        }

        /// <summary>
        /// Matches any process whose name contains "MediaServer". As a side effect, p is rebound to
        /// the match and the started flag is updated.
        /// </summary>
        internal bool PrcessIsRunning()
        {
            if (Process.GetProcesses().Any(x => x.ProcessName.Contains("MediaServer")))
            {
                p = Process.GetProcesses().SingleOrDefault(x => x.ProcessName.Contains("MediaServer"));
                is_mserver_started = true;
            }
            else
            {
                is_mserver_started = false;
            }
            return is_mserver_started;
        }

        /// <summary>
        /// The regexes are nulled so the ?. checks in the handler stop matching. Each -= removes
        /// the whole current invocation list.
        /// </summary>
        internal void Close()
        {
            r = null;
            reg_session_start = null;
            ip_port = null;
            ip_ = null;
            while (OnStatChangedEvent != null)
                OnStatChangedEvent -= OnStatChangedEvent;
            while (OnMessageReceivedEvent != null)
                OnMessageReceivedEvent -= OnMessageReceivedEvent;
            Stop();
        }
        /// <summary>
        /// Finalization also stops the server process through Close.
        /// </summary>
        ~ZLMediaServerHelper()
        {
            Close();
        }

        private void TerminalDataReceivedEventHandler(object sender, DataReceivedEventArgs e)
        {
            try
            {
                // Every line is forwarded before filtering, including the null that marks end of
                // output.
                OnMessageReceivedEvent?.Invoke(new Dictionary<string, string> { { $"msg: ", e.Data } });
                if (string.IsNullOrEmpty(e.Data)) return;
                // The listening line marks the server as up whether it succeeded or not. A
                // "failed:" in the line reports it as a failure.
                if (r?.IsMatch(e.Data) ?? false)
                {
                    //StartServer => server is opened
                    if (e.Data.Contains("failed:"))
                    {
                        is_mserver_started = true;
                        Dictionary<string, string> notify = new Dictionary<string, string>
                        {
                            { "cmd","StartServer" },
                            { "is_success","false"},
                            { "str_message","failed" },
                            { "str_ip_port", ip_port.Match(e.Data)?.Value??"" },
                        };
                        OnStatChangedEvent?.Invoke(notify);
                    }
                    else
                    {
                        is_mserver_started = true;
                        Dictionary<string, string> notify = new Dictionary<string, string>
                        {
                            { "cmd","StartServer" },
                            { "is_success","true"},
                            { "str_message","success" },
                            { "str_ip_port", ip_port.Match(e.Data)?.Value??"" },
                        };
                        OnStatChangedEvent?.Invoke(notify);

                    }
                }
                else if (is_mserver_started)
                {
                    if (reg_session_start?.IsMatch(e.Data) ?? false)
                    {
                        var ip_tmp = $"{ ip_port.Match(e.Data)?.Value ?? ""}";
                        recentipp = ip_tmp;                                                
                    }
                    else if (e.Data?.Contains(" regist | rtsp __defaultVhost__") ?? false)
                    {
                        var ip_tmp = $"{ ip_port.Match(recentipp)?.Value ?? ""}";
                        var ip = ip_.Match(ip_tmp)?.Value ?? "";//提取ip
                        var port = ip_tmp.Replace(ip, "").Replace(":", "").Trim();
                        // Tokens 0 to 3 are "regist", "|", "rtsp" and "__defaultVhost__". Tokens 4
                        // and 5 are joined as the path; for example, "brasator" and "live" give
                        // "brasator/live". With fewer than 6 tokens the path stays empty.
                        string[] array = e.Data.Substring(e.Data.IndexOf("regist | rtsp __defaultVhost__")).Split(" ".ToArray(), StringSplitOptions.RemoveEmptyEntries);
                        string _tmp_path = string.Empty;                       
                        if (array.Length >= 6)
                        {
                            _tmp_path = array[4]+"/"+array[5];
                        }
                        // Only an ip:port not yet tracked is registered. Older sessions with the
                        // same path are dropped first, so each path keeps one publisher.
                        if (!Session_track.ContainsKey(recentipp))
                        {
                            foreach (var item in Session_track.ToList().Where(x => x.Value?.Path == _tmp_path))
                                Session_track.Remove(item.Key);
                            AddRtspSession(recentipp);
                            Session_track[recentipp].Status |= (ushort)KSessionState.Hosted;                            
                            Session_track[recentipp].Ip = ip;
                            Session_track[recentipp].Port = port;
                            Session_track[recentipp].Path = _tmp_path;
                            // A new publisher opens the player on the live stream.
                            VlcHelper.Instance.Start();
                            OnStatChangedEvent?.Invoke(Session_track[recentipp].ToDict("Hosted"));
                        }
                    }
                    else if (e.Data?.Contains("rtsp player send teardown request") ?? false)
                    {
                        // Teardown is keyed by the ip:port in the line. Lines with an untracked
                        // key are ignored.
                        string v = ip_port.Match(e.Data)?.Value ?? "";

                        if (Session_track.ContainsKey(v))
                        {
                            Session_track[v].Status = (ushort)KSessionState.None;
                            VlcHelper.Instance.Stop();
                            OnStatChangedEvent?.Invoke(Session_track[v].ToDict("None"));
                            RemoveRtspSession(v);
                        }
                    }
                    else if (reg_session_stop?.IsMatch(e.Data) ?? false)
                    {
                        string stop_ = ip_port.Match(e.Data)?.Value ?? "";
                        if (Session_track.ContainsKey(stop_))
                        {
                            Session_track[stop_].Status = (ushort)KSessionState.None;
                            OnStatChangedEvent?.Invoke(Session_track[stop_].ToDict("None"));
                            RemoveRtspSession(stop_);
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                // Errors are logged and not rethrown, so later output lines are still handled.
                Config.server.logger.Error("TerminalDataReceivedEventHandler==>" + ee.Message);
            }
        }


        void AddRtspSession(string identy)
        {
            if (!string.IsNullOrEmpty(identy))
            {
                if (!Session_track.ContainsKey(identy))
                    Session_track.Add(identy, new ZKSession() { Id = identy });
                else
                    Session_track[identy] = new ZKSession() { Id = identy };
            }
        }

        void RemoveRtspSession(string identy)
        {
            if (!string.IsNullOrEmpty(identy))
            {
                if (Session_track.ContainsKey(identy))
                {
                    Session_track.Remove(identy);
                }
                else Session_track[identy] = new ZKSession() { Id = identy };
            }
            recentip = string.Empty;
        }
    }
}
