// Stand-in for NamedPipeWrapper: a client of one pipe name, connecting in the background.
using System;
using System.IO.Pipes;
using System.Threading;

namespace NamedPipeWrapper
{
    public class NamedPipeClient<TRead, TWrite> where TRead : class where TWrite : class
    {
        /// <summary>
        /// Connects again when the server goes away (not after Stop).
        /// </summary>
        public bool AutoReconnect { get; set; }

        public event ConnectionMessageEventHandler<TRead, TWrite> ServerMessage;
        public event ConnectionEventHandler<TRead, TWrite> Disconnected;

        private readonly string pipeName;
        private readonly string serverName;
        private readonly ManualResetEvent connected = new ManualResetEvent(false);
        private readonly ManualResetEvent disconnected = new ManualResetEvent(false);
        private NamedPipeConnection<TRead, TWrite> connection;
        private volatile bool stopped;

        public NamedPipeClient(string pipeName, string serverName = ".")
        {
            this.pipeName = pipeName;
            this.serverName = serverName;
            AutoReconnect = true;
        }

        public bool IsConnected
        {
            get { return connection != null && connection.IsConnected; }
        }

        public void Start()
        {
            stopped = false;
            new Thread(Connect) { IsBackground = true }.Start();
        }

        public bool WaitForConnection(int millisecondsTimeout)
        {
            return connected.WaitOne(millisecondsTimeout);
        }

        public bool WaitForDisconnection(int millisecondsTimeout)
        {
            return disconnected.WaitOne(millisecondsTimeout);
        }

        public void PushMessage(TWrite message)
        {
            if (connection != null) connection.PushMessage(message);
        }

        public void Stop()
        {
            stopped = true;
            if (connection != null) connection.Close();
        }

        private void Connect()
        {
            NamedPipeClientStream stream = new NamedPipeClientStream(serverName, pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
            while (!stream.IsConnected)
            {
                if (stopped)
                {
                    stream.Dispose();
                    return;
                }
                try
                {
                    stream.Connect(500);
                }
                catch (TimeoutException)
                {
                }
                catch (System.IO.IOException)
                {
                    Thread.Sleep(500);
                }
            }
            connection = new NamedPipeConnection<TRead, TWrite>(pipeName, stream);
            connection.ReceiveMessage += (c, message) =>
            {
                if (ServerMessage != null) ServerMessage(c, message);
            };
            connection.Disconnected += c =>
            {
                if (Disconnected != null) Disconnected(c);
                connected.Reset();
                disconnected.Set();
                if (AutoReconnect && !stopped) Start();
            };
            disconnected.Reset();
            connected.Set();
            connection.Open();
        }
    }

    public class NamedPipeClient<T> : NamedPipeClient<T, T> where T : class
    {
        public NamedPipeClient(string pipeName, string serverName = ".") : base(pipeName, serverName)
        {
        }
    }
}
