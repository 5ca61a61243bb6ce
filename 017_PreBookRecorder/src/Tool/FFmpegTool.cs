using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using PreBookRecorder.Logger;
using PreBookRecorder.Tool.Libs;

namespace PreBookRecorder.Tool
{
    /// <summary>
    /// Screen and sound recording over ffmpeg.exe (Tool folder): frames of the record area are piped
    /// into one ffmpeg that writes the mp4, the sound is taken by a second ffmpeg (dshow) and mixed in
    /// when the recorder closes.
    /// </summary>
    public static class FFmpegTool
    {
        /// <summary>
        /// Sound file written by the audio ffmpeg, relative to the program folder.
        /// </summary>
        public const string TEMPAUDIO = "temp.aac";
        public const string SYSVOICE = "virtual-audio-capturer";

        public static int FPS = 15;
        public static int RATE = 2000000;

        private static readonly object syncObject = new object();
        private static Process videoProcess;
        private static Process audioProcess;
        private static bool writing;
        private static int recordVoice;
        private static string videoFile;
        private static Rectangle area;
        private static byte[] frame;

        public static bool IsWin8Above()
        {
            Version v = Environment.OSVersion.Version;
            return v.Major > 6 || (v.Major == 6 && v.Minor >= 2);
        }

        /// <summary>
        /// 设置视频录制参数：帧率与码率
        /// </summary>
        public static void SetVideoOption()
        {
            FPS = 15;
            RATE = 2000000;
        }

        /// <summary>
        /// Starts the video ffmpeg for the area (pixels). Frames are written only between StartWrite and StopWrite.
        /// Returns -1 when ffmpeg.exe can't be started.
        /// </summary>
        public static int InitRecorder(int isRecordVoice, string file, int fps, int rate, int left, int top, int width, int height)
        {
            lock (syncObject)
            {
                writing = false;
                recordVoice = isRecordVoice;
                videoFile = file;
                area = new Rectangle(left, top, width, height);
                frame = new byte[width * height * 4];
                try
                {
                    File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, TEMPAUDIO));
                    videoProcess = ToolProcess.Start("ffmpeg.exe", string.Format(@"-y -f rawvideo -pix_fmt bgra -s {0}x{1} -framerate {2} -i - -c:v libx264 -pix_fmt yuv420p -b:v {3} ""{4}""", width, height, fps, rate, file), true);
                    return 0;
                }
                catch (Exception ex)
                {
                    videoProcess = null;
                    Log.Write("ffmpeg启动失败:" + ex.Message);
                    return -1;
                }
            }
        }

        public static void StartWrite()
        {
            writing = true;
        }

        public static void StopWrite()
        {
            writing = false;
        }

        /// <summary>
        /// Captures the record area once and hands it to ffmpeg. Returns -1 when there is no recorder or the write fails.
        /// </summary>
        public static int WriteFrame()
        {
            lock (syncObject)
            {
                if (videoProcess == null) return -1;
                if (!writing) return 0;
                try
                {
                    using (Bitmap bmp = new Bitmap(area.Width, area.Height, PixelFormat.Format32bppArgb))
                    {
                        using (Graphics g = Graphics.FromImage(bmp))
                        {
                            g.CopyFromScreen(area.Left, area.Top, 0, 0, area.Size);
                        }
                        BitmapData data = bmp.LockBits(new Rectangle(Point.Empty, area.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                        Marshal.Copy(data.Scan0, frame, 0, frame.Length);
                        bmp.UnlockBits(data);
                    }
                    videoProcess.StandardInput.BaseStream.Write(frame, 0, frame.Length);
                    return 0;
                }
                catch (Exception ex)
                {
                    Log.Write("WriteFrame:" + ex.Message);
                    return -1;
                }
            }
        }

        /// <summary>
        /// Stops the sound ffmpeg, lets the video ffmpeg finish the file, then mixes the sound into it.
        /// </summary>
        public static void CloseRecorder()
        {
            lock (syncObject)
            {
                writing = false;
                if (audioProcess != null)
                {
                    try
                    {
                        audioProcess.StandardInput.Write("q");
                        audioProcess.StandardInput.Flush();
                        if (!audioProcess.WaitForExit(5000)) audioProcess.Kill();
                    }
                    catch (Exception ex)
                    {
                        Log.Write("关闭音频录制:" + ex.Message);
                    }
                    audioProcess = null;
                }
                if (videoProcess == null) return;
                try
                {
                    videoProcess.StandardInput.Close();
                    videoProcess.WaitForExit();
                }
                finally
                {
                    videoProcess.Dispose();
                    videoProcess = null;
                }
                string audio = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, TEMPAUDIO);
                if (recordVoice != 0 && File.Exists(audio) && File.Exists(videoFile))
                {
                    string mixed = Path.ChangeExtension(videoFile, ".mix.mp4");
                    int exitCode;
                    ToolProcess.Run("ffmpeg.exe", string.Format(@"-y -i ""{0}"" -i ""{1}"" -c:v copy -c:a aac -shortest ""{2}""", videoFile, audio, mixed), out exitCode);
                    if (exitCode == 0 && File.Exists(mixed))
                    {
                        File.Delete(videoFile);
                        File.Move(mixed, videoFile);
                    }
                }
            }
        }

        /// <summary>
        /// Runs an ffmpeg command line ("ffmpeg -y ...") to its end. Type 1 is the sound capture of the
        /// open recorder: CloseRecorder stops it, and it is not started once the recorder is closed.
        /// </summary>
        public static int ExecuteFFmpeg(string cmd, int type)
        {
            Process p;
            lock (syncObject)
            {
                if (type == 1 && videoProcess == null) return -1;
                try
                {
                    p = ToolProcess.Start("ffmpeg.exe", ToolProcess.Arguments(cmd, "ffmpeg"), true);
                }
                catch (Exception ex)
                {
                    Log.Write("ffmpeg启动失败:" + ex.Message);
                    return -1;
                }
                if (type == 1) audioProcess = p;
            }
            using (p)
            {
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        /// <summary>
        /// Runs "qt &lt;in&gt; &lt;out&gt;": qt-faststart moves the index to the front of the mp4. Throws when it fails.
        /// </summary>
        public static void ExecuteQtfaststart(string cmd)
        {
            int exitCode;
            string err = ToolProcess.Run("qt-faststart.exe", ToolProcess.Arguments(cmd, "qt"), out exitCode);
            if (exitCode != 0)
            {
                throw new IOException("qt-faststart:" + err);
            }
        }

        /// <summary>
        /// 麦克风设备名，没有时为空
        /// </summary>
        public static string GetInVoiceName()
        {
            foreach (string name in GetAudioDevices())
            {
                if (name != SYSVOICE) return name;
            }
            return "";
        }

        /// <summary>
        /// 系统声音设备名(audio_sniffer.dll 注册的 virtual-audio-capturer)，没有时为空
        /// </summary>
        public static string GetSysVoiceName()
        {
            return GetAudioDevices().Contains(SYSVOICE) ? SYSVOICE : "";
        }

        /// <summary>
        /// Names of the dshow audio devices as ffmpeg lists them; empty when ffmpeg can't run.
        /// </summary>
        private static List<string> GetAudioDevices()
        {
            List<string> names = new List<string>();
            string output;
            try
            {
                int exitCode;
                output = ToolProcess.Run("ffmpeg.exe", "-hide_banner -list_devices true -f dshow -i dummy", out exitCode);
            }
            catch (Exception ex)
            {
                Log.Write("ffmpeg启动失败:" + ex.Message);
                return names;
            }
            bool audioSection = false;
            foreach (string line in output.Split('\n'))
            {
                if (line.Contains("DirectShow audio devices")) { audioSection = true; continue; }
                if (line.Contains("DirectShow video devices")) { audioSection = false; continue; }
                Match m = Regex.Match(line, "\\]\\s+\"(.+)\"(\\s+\\((audio|video)\\))?\\s*$");
                if (!m.Success || line.Contains("Alternative name")) continue;
                if (m.Groups[3].Value == "audio" || (m.Groups[3].Value == "" && audioSection))
                {
                    names.Add(m.Groups[1].Value);
                }
            }
            return names;
        }
    }
}
