using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Media.Tests
{
    /// <summary>
    /// An HttpListener on a free 127.0.0.1 port that answers every request with the given text and
    /// keeps the last request's address and body.
    /// </summary>
    public sealed class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public string Prefix { get; private set; }
        public string Answer { get; set; }
        public byte[] AnswerBytes { get; set; }
        public string LastUrl { get; private set; }
        public string LastBody { get; private set; }

        public Server()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Prefix = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch { return; }
                LastUrl = context.Request.Url.PathAndQuery;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    LastBody = reader.ReadToEnd();
                byte[] data = AnswerBytes ?? Encoding.UTF8.GetBytes(Answer ?? "");
                context.Response.ContentLength64 = data.Length;
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }

    /// <summary>
    /// Runs code in an AppDomain whose config file holds the given appSettings, as a program's
    /// TeacherAssistant.exe.config would.
    /// </summary>
    public static class Settings
    {
        public static T Run<T>(string appSettings) where T : MarshalByRefObject
        {
            string config = Path.Combine(Path.GetTempPath(), "Media.Tests." + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(config, "<configuration><appSettings>" + appSettings + "</appSettings></configuration>");
            var domain = AppDomain.CreateDomain("Media.Tests." + Guid.NewGuid().ToString("N"), null, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = config,
            });
            return (T)domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
        }
    }
}
