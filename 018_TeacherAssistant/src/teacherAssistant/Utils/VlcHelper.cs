using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace teacherAssistant.Utils
{
    internal class VlcHelper
    {
        private static VlcHelper instance;
        internal static VlcHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new VlcHelper();
                }
                return instance;
            }
        }



        private bool is_mserver_started;
        internal static Process p;

        /// <summary>
        /// Runs on a background task so the caller never waits for the player. An already running
        /// player is killed first, so only one player is open at a time.
        /// </summary>
        internal void Start()
        {
            Task.Factory
              .StartNew(() =>
              {
                  if (PrcessIsRunning())
                  {
                      p.Kill();
                      p.Close();
                      p.Dispose();
                  }
                  p = new Process();
                  p.StartInfo = new ProcessStartInfo("vlc\\teacherAssistant.Winform.Vlc.exe");
                  p.StartInfo.Arguments = "\"rtsp://" + ("" + Config.ip).Replace("\"", "") + ":1554/brasator/live\"";
                  p.StartInfo.UseShellExecute = false;
                  p.StartInfo.RedirectStandardInput = true;
                  p.StartInfo.RedirectStandardOutput = true;
                  p.StartInfo.RedirectStandardError = true;
                  p.StartInfo.CreateNoWindow = true;
                  p.Start();
                  p.BeginOutputReadLine();            
              })
              .ContinueWith(async t =>
              {
                  // Polls every 500 ms and ends after 6 ticks, about 3 seconds, by setting the
                  // flag itself.
                  long reset_time = 0;
                 while(!is_mserver_started)
                  {
                      await Task.Delay(500);
                      Console.WriteLine(DateTime.Now);
                      if (++reset_time >= 6)
                      {
                          is_mserver_started = true;                         
                      }
                  }
              });
        }

        /// <summary>
        /// Matches any process whose name contains the player name. When one is found, p is rebound
        /// to it and the flag is set.
        /// </summary>
        internal bool PrcessIsRunning()
        {
            if (Process.GetProcesses().Any(x=>x.ProcessName.Contains("teacherAssistant.Winform.Vlc")))
            {
                p = Process.GetProcesses().SingleOrDefault(x => x.ProcessName.Contains("teacherAssistant.Winform.Vlc"));
                is_mserver_started = true;
            }
            else
            {
                is_mserver_started = false;
            }
            return is_mserver_started;
        }
        /// <summary>
        /// Returns before the kill happens, because the kill runs on a background task.
        /// </summary>
        internal void Stop()
        {
            Task.Factory
                .StartNew(() =>
                {
                    if (p != null)
                    {
                        p.Kill();
                        p.Close();
                    }
                });
        }
    }
}
