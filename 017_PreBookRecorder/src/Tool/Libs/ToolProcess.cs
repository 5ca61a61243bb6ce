using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace PreBookRecorder.Tool.Libs
{
    /// <summary>
    /// Starts the outside programs kept in the Tool folder (ffmpeg.exe, qt-faststart.exe).
    /// A missing program throws from Start/Run (Win32Exception).
    /// </summary>
    public static class ToolProcess
    {
        public static string ToolFolder
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tool"); }
        }

        /// <summary>
        /// Starts exe with args; stderr is drained in the background so the program never stalls on it.
        /// </summary>
        public static Process Start(string exe, string args, bool redirectInput)
        {
            Process p = new Process();
            p.StartInfo = CreateStartInfo(exe, args);
            p.StartInfo.RedirectStandardInput = redirectInput;
            p.ErrorDataReceived += (o, e) => { };
            p.Start();
            p.BeginErrorReadLine();
            return p;
        }

        /// <summary>
        /// Runs exe with args to its end and returns what it wrote to stderr.
        /// </summary>
        public static string Run(string exe, string args, out int exitCode)
        {
            using (Process p = new Process())
            {
                p.StartInfo = CreateStartInfo(exe, args);
                p.Start();
                string err = p.StandardError.ReadToEnd();
                p.WaitForExit();
                exitCode = p.ExitCode;
                return err;
            }
        }

        /// <summary>
        /// Drops the program name in front of a command line, "ffmpeg -y ..." gives "-y ...".
        /// </summary>
        public static string Arguments(string cmd, string program)
        {
            cmd = cmd.Trim();
            return cmd.StartsWith(program + " ") ? cmd.Substring(program.Length + 1) : cmd;
        }

        private static ProcessStartInfo CreateStartInfo(string exe, string args)
        {
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(ToolFolder, exe), args);
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            info.RedirectStandardError = true;
            info.StandardErrorEncoding = Encoding.UTF8;
            info.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            return info;
        }
    }
}
