/*
 * Writes error and info entries to a single text file in a fixed folder on drive C. Each method
 * checks whether the file exists: if it does not, the method creates the folder and the file; if
 * it does, it appends. Every entry carries a message and the local date and time, and the
 * exception overloads add the exception message and stack trace. Each method catches every
 * exception raised while writing, so logging does not throw back to its caller.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace WcfJudgeService
{
    public class Log
    {
        /// <summary>
        /// Created before the first write; it must stay the folder that contains LogPath because
        /// the folder and the file are handled separately.
        /// </summary>
        public static string basePath = @"C:\WcfJudgeServiceLog";

        public static string LogPath
        {
            get
            {
                // In every method below, the existence check on this path chooses between creating
                // the file and appending to it.
                return @"C:\WcfJudgeServiceLog\WcfJudgeServiceLog.txt";
            }
        }

        /// <summary>
        /// Entry layout: a fixed header line, then the date and time joined with no separator, then
        /// the exception message and the stack trace.
        /// </summary>
        public static void LogError(Exception e)
        {
            try
            {
                if (!File.Exists(LogPath))
                {
                    // CreateDirectory succeeds without change when the folder already exists, so
                    // this also works when only the file is missing.
                    Directory.CreateDirectory(basePath);
                    FileStream fs = new FileStream(LogPath, FileMode.OpenOrCreate);
                    StreamWriter sw = new StreamWriter(fs);
                    // The long date and time strings depend on the current culture.
                    string content = "调用服务发生异常：\r\n" + DateTime.Now.ToLongDateString() + DateTime.Now.ToLongTimeString() + "\r\n" + e.Message + "\r\n";
                    sw.WriteLine(content);
                    sw.WriteLine(e.StackTrace.ToString() + "\r\n");

                    sw.Flush();
                    sw.Close();

                }
                else
                {
                    // File.AppendText opens the existing file positioned at its end, with UTF-8
                    // encoding.
                    StreamWriter swEnd = File.AppendText(LogPath);
                    string content1 = "调用服务发生异常：\r\n" + DateTime.Now.ToLongDateString() + DateTime.Now.ToLongTimeString() + "\r\n" + e.Message + "\r\n";
                    swEnd.WriteLine(content1);
                    swEnd.WriteLine(e.StackTrace.ToString() + "\r\n");
                    swEnd.Flush();
                    swEnd.Close();
                }
            }
            catch
            {
                // Errors such as a denied folder or a file locked by another writer are dropped
                // here, so a logging problem does not change the service's reply.
                return;
            }
        }

        /// <summary>
        /// Same layout as LogError(Exception), except that the caller's warnMessage replaces the
        /// fixed header line.
        /// </summary>
        public static void LogError(Exception e, string warnMessage)
        {
            try
            {
                if (!File.Exists(LogPath))
                {
                    Directory.CreateDirectory(basePath);
                    FileStream fs = new FileStream(LogPath, FileMode.OpenOrCreate);
                    StreamWriter sw = new StreamWriter(fs);
                    // warnMessage goes in as the {0} argument; the date, time and exception
                    // message follow on their own lines.
                    string content = string.Format("{0}\r\n" + DateTime.Now.ToLongDateString() + DateTime.Now.ToLongTimeString() + "\r\n" + e.Message + "\r\n", warnMessage);
                    sw.WriteLine(content);
                    sw.WriteLine(e.StackTrace.ToString() + "\r\n");
                    sw.Flush();
                    sw.Close();
                }
                else
                {
                    StreamWriter swEnd = File.AppendText(LogPath);
                    string content1 = string.Format("{0}\r\n" + DateTime.Now.ToLongDateString() + DateTime.Now.ToLongTimeString() + "\r\n" + e.Message + "\r\n", warnMessage);
                    swEnd.WriteLine(content1);
                    swEnd.WriteLine(e.StackTrace.ToString() + "\r\n");
                    swEnd.Flush();
                    swEnd.Close();
                }
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Message-only overload with no exception lines; the trailing "\r\n\r\n" together with
        /// WriteLine's own newline leaves blank lines between entries.
        /// </summary>
        public static void LogError(string warnMessage)
        {
            try
            {
                if (!File.Exists(LogPath))
                {
                    Directory.CreateDirectory(basePath);
                    FileStream fs = new FileStream(LogPath, FileMode.OpenOrCreate);
                    StreamWriter sw = new StreamWriter(fs);
                    string content = string.Format("{0}\r\n" + DateTime.Now.ToLongDateString() + DateTime.Now.ToLongTimeString() + "\r\n\r\n", warnMessage);
                    sw.WriteLine(content);
                    sw.Flush();
                    sw.Close();
                }
                else
                {
                    StreamWriter swEnd = File.AppendText(LogPath);
                    string content1 = string.Format("{0}\r\n" + DateTime.Now.ToLongDateString() + DateTime.Now.ToLongTimeString() + "\r\n\r\n", warnMessage);
                    swEnd.WriteLine(content1);
                    swEnd.Flush();
                    swEnd.Close();
                }
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// 记录普通信息
        /// </summary>
        /// <param name="warnMessage"></param>
        public static void LogInfo(string warnMessage)
        {
            // Writes the same format as LogError(string), so info and error entries look identical
            // in the file.
            try
            {
                if (!File.Exists(LogPath))
                {
                    Directory.CreateDirectory(basePath);
                    FileStream fs = new FileStream(LogPath, FileMode.OpenOrCreate);
                    StreamWriter sw = new StreamWriter(fs);
                    string content = string.Format("{0}\r\n" + DateTime.Now.ToLongDateString() + DateTime.Now.ToLongTimeString() + "\r\n\r\n", warnMessage);
                    sw.WriteLine(content);
                    sw.Flush();
                    sw.Close();
                }
                else
                {
                    StreamWriter swEnd = File.AppendText(LogPath);
                    string content1 = string.Format("{0}\r\n" + DateTime.Now.ToLongDateString() + DateTime.Now.ToLongTimeString() + "\r\n\r\n", warnMessage);
                    swEnd.WriteLine(content1);
                    swEnd.Flush();
                    swEnd.Close();
                }
            }
            catch
            {
                return;
            }

        }    
    }
}
