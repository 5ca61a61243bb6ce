using System;
using System.IO;
using System.IO.Pipes;

namespace TRecorder
{
    /// <summary>
    /// The recorder's two pipes to the companion teaching app: "Close" is received on
    /// Pipe_WeCourse_S, and on closing the saved file, or "None", is sent on Pipe_WeCourse_C.
    /// </summary>
    public class RecorderPipe
    {
        /// <summary>
        /// Message mode as on Windows; Mono on Unix has byte mode only.
        /// </summary>
        internal static PipeTransmissionMode TransmissionMode = PipeTransmissionMode.Message;

        bool isClosed = false;
        bool isManualClosed = false;
        NamedPipeServerStream pipeStream;
        StreamReader sr = null;

        /// <summary>
        /// Waits for the companion; closeRecorder runs on a pool thread when its "Close" comes first.
        /// </summary>
        public void Listen(Action closeRecorder)
        {
            // A single server instance in message mode. Asynchronous is required for
            // BeginWaitForConnection to work as an overlapped wait.
            pipeStream = new NamedPipeServerStream("Pipe_WeCourse_S", PipeDirection.InOut, 1, TransmissionMode, PipeOptions.Asynchronous);
            pipeStream.BeginWaitForConnection((o) =>
            {
                try
                {
                    // This throws when the pipe is closed before any client connects, for example
                    // by the Closed handler. The callback then just ends.
                    pipeStream.EndWaitForConnection(o);
                }
                catch { return; }
                
                sr = new StreamReader(pipeStream);
                while( !isClosed)
                {
                    string cmd = null;
                    try
                    {
                        // Each command is one line of text. A read error is treated the same as an
                        // explicit "Close".
                        cmd = sr.ReadLine();
                    }
                    catch (Exception  ){ cmd = "Close"; }
                    if ("Close".Equals(cmd))
                    {
                        isClosed = true;
                        pipeStream.Close();

                        // isManualClosed is shared with the Closed handler. Whichever path runs
                        // first does the shutdown work, and the other skips it.
                        if (!isManualClosed)
                        {
                            isManualClosed = true;
                            closeRecorder();
                        }
                    }
                }

            }, null);
        }

        /// <summary>
        /// Runs when the window has closed; notify tells whether a companion is running to be told.
        /// </summary>
        public void Closed(string dstFilePath, bool notify)
        {
                    if (!isManualClosed)
                    {
                        isManualClosed = true;
                        if (notify)
                        {
                            //通知老师端关闭录制
                            NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", "Pipe_WeCourse_C", PipeDirection.InOut, PipeOptions.Asynchronous);
                            pipeClient.Connect();
                            StreamWriter sw = new StreamWriter(pipeClient);
                            // "None" tells the companion that no destination file was produced.
                            sw.WriteLine(string.IsNullOrEmpty(dstFilePath) ? "None" : dstFilePath);

                            sw.Close();
                            pipeClient.Close();
                        }
                        if (sr != null)
                        {
                            sr.Close();
                        }
                        // Closing the server also ends a pending connection wait, via the
                        // exception caught in the callback.
                        pipeStream.Close();
                    }
        }
    }
}
