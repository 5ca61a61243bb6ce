using System;
using System.IO;

namespace PreBookRecorder.Logger
{
    /// <summary>
    /// Appends one timestamped line per message to Logs\PreBookRecorder.log under the program folder.
    /// </summary>
    public static class Log
    {
        private static readonly object syncObject = new object();

        public static void Write(string msg)
        {
            try
            {
                lock (syncObject)
                {
                    string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
                    Directory.CreateDirectory(dir);
                    File.AppendAllText(Path.Combine(dir, "PreBookRecorder.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + msg + Environment.NewLine);
                }
            }
            catch { }
        }
    }

    /// <summary>
    /// LogHelper.Log.Error(ex) writes the exception through Log.Write.
    /// </summary>
    public class LogHelper
    {
        public static readonly LogHelper Log = new LogHelper();

        public void Error(Exception ex)
        {
            PreBookRecorder.Logger.Log.Write(ex.ToString());
        }
    }
}
