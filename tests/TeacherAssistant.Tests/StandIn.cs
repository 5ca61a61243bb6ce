using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TeacherAssistantServer;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// The stand-in platform's data, and a free port and a small server on this machine for the answers the tests give.
    /// </summary>
    internal static class StandIn
    {
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>A server at url ("http://127.0.0.1:port/"): answer writes each reply, which is then closed.</summary>
        public static HttpListener Serve(Action<HttpListenerContext> answer, out string url)
        {
            url = "http://127.0.0.1:" + FreePort() + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    answer(ctx);
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        public static void Write(HttpListenerResponse response, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        public static PlatformStore Store()
        {
            return PlatformStore.Load(Path.Combine(Path.GetDirectoryName(typeof(PlatformHost).Assembly.Location), "data", "platform.json"));
        }
    }
}
