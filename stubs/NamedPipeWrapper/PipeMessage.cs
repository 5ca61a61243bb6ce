// Stand-in for NamedPipeWrapper (the project's build): the message and the connect check the project's pipes use.
using System;
using System.IO.Pipes;

namespace NamedPipeWrapper
{
    [Serializable]
    public class PipeMessage
    {
        public string Id { get; set; }
        public string Message { get; set; }
        public bool IsError { get; set; }
    }

    public static class NamedPipeClientHelper
    {
        /// <summary>
        /// True when a server of pipeName accepts a connection within a second.
        /// </summary>
        public static bool CanConnectPipe(string pipeName)
        {
            using (NamedPipeClientStream stream = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
            {
                try
                {
                    stream.Connect(1000);
                    return true;
                }
                catch (TimeoutException)
                {
                    return false;
                }
            }
        }
    }
}
