// Stand-in for NamedPipeWrapper: a server taking any number of clients on one pipe name.
using System.Collections.Generic;
using System.IO.Pipes;

namespace NamedPipeWrapper
{
    public class NamedPipeServer<TRead, TWrite> where TRead : class where TWrite : class
    {
        public event ConnectionEventHandler<TRead, TWrite> ClientConnected;
        public event ConnectionEventHandler<TRead, TWrite> ClientDisconnected;
        public event ConnectionMessageEventHandler<TRead, TWrite> ClientMessage;

        private readonly string pipeName;
        private readonly List<NamedPipeConnection<TRead, TWrite>> connections = new List<NamedPipeConnection<TRead, TWrite>>();
        private NamedPipeServerStream waiting;
        private volatile bool running;

        public NamedPipeServer(string pipeName)
        {
            this.pipeName = pipeName;
        }

        public void Start()
        {
            running = true;
            Listen();
        }

        /// <summary>
        /// Sends the message to every connected client.
        /// </summary>
        public void PushMessage(TWrite message)
        {
            foreach (NamedPipeConnection<TRead, TWrite> connection in Connections())
            {
                connection.PushMessage(message);
            }
        }

        public void Stop()
        {
            running = false;
            lock (connections)
            {
                if (waiting != null) waiting.Close();
            }
            foreach (NamedPipeConnection<TRead, TWrite> connection in Connections())
            {
                connection.Close();
            }
        }

        private List<NamedPipeConnection<TRead, TWrite>> Connections()
        {
            lock (connections)
            {
                return new List<NamedPipeConnection<TRead, TWrite>>(connections);
            }
        }

        private void Listen()
        {
            NamedPipeServerStream stream;
            lock (connections)
            {
                if (!running) return;
                stream = new NamedPipeServerStream(pipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                waiting = stream;
            }
            stream.BeginWaitForConnection(ar =>
            {
                try
                {
                    stream.EndWaitForConnection(ar);
                }
                catch
                {
                    // Closed by Stop.
                    return;
                }
                Listen();
                NamedPipeConnection<TRead, TWrite> connection = new NamedPipeConnection<TRead, TWrite>(pipeName, stream);
                connection.ReceiveMessage += (c, message) =>
                {
                    if (ClientMessage != null) ClientMessage(c, message);
                };
                connection.Disconnected += c =>
                {
                    lock (connections) connections.Remove(c);
                    if (ClientDisconnected != null) ClientDisconnected(c);
                };
                lock (connections) connections.Add(connection);
                if (ClientConnected != null) ClientConnected(connection);
                connection.Open();
            }, null);
        }
    }

    public class NamedPipeServer<T> : NamedPipeServer<T, T> where T : class
    {
        public NamedPipeServer(string pipeName) : base(pipeName)
        {
        }
    }
}
