/*
 * Launches the TRecorder executable and collects a single result line from it over named pipes.
 * Start runs the process on its own thread, which blocks until the recorder exits, and opens the
 * server pipe Pipe_WeCourse_C, whose connection callback reads one line and passes it to the
 * caller. Close asks a running recorder to quit by writing "Close" to its pipe Pipe_WeCourse_S,
 * then closes the reader and server pipe that Start left in the static fields.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using Quanevel.Common.Utility.Logger;

namespace TeacherAssistant.Modules.PreLearning
{
    public class RecorderLoader
    {
        public static bool IsRunning()
        {
           // A debugger-hosted process named TRecorder.vshost also counts as running.
           return RecorderLoader.IsRunning("TRecorder") || RecorderLoader.IsRunning("TRecorder.vshost");
        }

        /// <summary>
        /// Static so that Close can shut the reader and server pipe opened by the most recent
        /// Start.
        /// </summary>
        private static StreamReader sr = null;

        /// <summary>
        /// Message mode as on Windows; Mono on Unix has byte mode only (the result is one line either way).
        /// </summary>
        public static PipeTransmissionMode TransmissionMode = PipeTransmissionMode.Message;

        private static NamedPipeServerStream pipeStream1 = null;

        public static void Start(string floderPath,string args,Action<string> resultAction=null)
        {
            // Does nothing while a recorder is already running, so no second process or pipe is
            // created.
            if (RecorderLoader.IsRunning())
                return;
            // The folder used is the application's base directory; the value passed in is replaced
            // here.
            floderPath= AppDomain.CurrentDomain.BaseDirectory;
            new Thread(() =>
            {
                string path = Path.Combine(floderPath, "TRecorder.exe");
                ExcuteProcess(path, args, null);
            }).Start();
            try
            {
                // A single server instance, asynchronous so the connection wait below does not
                // block the caller.
                pipeStream1 = new NamedPipeServerStream("Pipe_WeCourse_C",
                    PipeDirection.InOut, 1,
                    TransmissionMode,
                    PipeOptions.Asynchronous);
                pipeStream1.BeginWaitForConnection((o1) =>
                {
                    string msg = "";
                    try
                    {
                        pipeStream1.EndWaitForConnection(o1);
                        sr = new StreamReader(pipeStream1);
                        // Only the first line the recorder sends is read; any failure while
                        // connecting or reading turns the message into an empty string.
                        msg = sr.ReadLine();
                    }
                    catch { msg = ""; }
                    finally
                    {
                        if (sr != null) sr.Close();
                        pipeStream1.Close();
                    }
                    // An empty message or the literal "None" means no result and the callback is
                    // skipped; otherwise it runs on a thread-pool thread, not the UI thread.
                    if (!"None".Equals(msg) && !string.IsNullOrEmpty(msg))
                    {
                        if (resultAction != null)
                        {
                            ThreadPool.QueueUserWorkItem(state =>
                            {
                                resultAction(msg);
                            });
                        }
                    }                  
                }, null);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        public static void Close()
        {
            if (!(RecorderLoader.IsRunning("TRecorder") || RecorderLoader.IsRunning("TRecorder.vshost")))
                return;

            NamedPipeClientStream pipeStream = new NamedPipeClientStream(".", "Pipe_WeCourse_S",
                  PipeDirection.InOut, PipeOptions.Asynchronous);
            // Connect with no timeout waits until the recorder's server pipe is available.
            pipeStream.Connect();
            StreamWriter sw = new StreamWriter(pipeStream);
            sw.WriteLine("Close");
            try
            {
                sw.Close();
            }
            catch { }
            pipeStream.Close();
            if (sr != null)
                sr.Close();
            if (pipeStream1 != null)
                pipeStream1.Close();
        }

        static void ExcuteProcess(string exe, string arg, DataReceivedEventHandler output)
        {
            using (Process p = new Process())
            {
                p.StartInfo.FileName = exe;
                p.StartInfo.Arguments = arg;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.RedirectStandardOutput = true;
                if (output != null)
                {
                    p.OutputDataReceived += output;
                    p.ErrorDataReceived += output;
                }
                p.Start();
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                // Output and error are drained asynchronously and discarded when no handler is
                // given, and the call blocks until the process exits; Start therefore runs it on a
                // separate thread.
                p.WaitForExit();
            }
        }

        private static bool IsRunning(string processName)
        {
            Process[] processes = System.Diagnostics.Process.GetProcessesByName(processName);
            // True when at least one process with exactly this name exists.
            return !(processes.Count() == 0);
        }
    }
}
