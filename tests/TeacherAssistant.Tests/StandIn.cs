using System.IO;
using System.Net;
using System.Net.Sockets;
using TeacherAssistantServer;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// The stand-in platform's data and a free port on this machine for the servers the tests start.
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

        public static PlatformStore Store()
        {
            return PlatformStore.Load(Path.Combine(Path.GetDirectoryName(typeof(PlatformHost).Assembly.Location), "data", "platform.json"));
        }
    }
}
