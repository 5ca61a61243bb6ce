using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ToolCenter.Tests
{
    /// <summary>
    /// An HttpListener on 127.0.0.1 at a free port; Handle answers each request.
    /// </summary>
    public class LocalServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly ConcurrentQueue<HttpListenerRequest> Requests = new ConcurrentQueue<HttpListenerRequest>();
        public readonly string Url;
        readonly Action<HttpListenerContext> handle;

        public LocalServer(Action<HttpListenerContext> handle)
        {
            this.handle = handle;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    Requests.Enqueue(ctx.Request);
                    try { handle(ctx); } catch { }
                    try { ctx.Response.Close(); } catch { }
                });
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
