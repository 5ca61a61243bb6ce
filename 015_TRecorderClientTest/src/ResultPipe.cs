using System;
using System.IO;
using System.IO.Pipes;

namespace TRecorderClientTest
{
    /// <summary>
    /// Listens once on Pipe_WeCourse_C for the recorder's result line (the saved file, or "None").
    /// </summary>
    public class ResultPipe
    {
        /// <summary>
        /// Message mode as on Windows; Mono on Unix has byte mode only.
        /// </summary>
        internal static PipeTransmissionMode TransmissionMode = PipeTransmissionMode.Message;

        StreamReader sr = null;
        NamedPipeServerStream pipeStream = null;

        /// <summary>
        /// result gets the line read, or "" when the pipe closed or failed first.
        /// </summary>
        public void Listen(Action<string> result)
        {
                pipeStream = new NamedPipeServerStream("Pipe_WeCourse_C", PipeDirection.InOut, 1, TransmissionMode, PipeOptions.Asynchronous);
                // Runs on a pool thread: the reader and pipe are closed here after a single line,
                // so each click receives at most one message.
                pipeStream.BeginWaitForConnection((o1) =>
                {
                    String data = "";
                    try
                    {
                        pipeStream.EndWaitForConnection(o1);
                        sr = new StreamReader(pipeStream);
                        data = sr.ReadLine();
                    }
                    catch
                    {
                        data = "";
                    }
                    finally
                    {
                        if (sr != null) sr.Close();
                        pipeStream.Close();
                    }
                    result(data);
                }, null);
        }

        public void Close()
        {
                if (sr != null) sr.Close();
                if (pipeStream != null) pipeStream.Close();
        }
    }
}
