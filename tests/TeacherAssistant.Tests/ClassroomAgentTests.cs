using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using teacherAssistant.Sockets;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// The classroom device agent's socket server (built, started by nothing), on 127.0.0.1: frames as SocketContext
    /// writes them (action, length, data) are put together again from split and merged packets, and each command
    /// is answered by the handler HandlerFactory picks for it. SocketServer and Config are internal, so they are
    /// reached by reflection.
    /// </summary>
    public class ClassroomAgentTests
    {
        [Fact]
        public void SplitAndMergedFramesReachTheirHandlers()
        {
            Assembly agent = typeof(SocketContext).Assembly;
            Type serverType = agent.GetType("teacherAssistant.Sockets.SocketServer");
            object server = Activator.CreateInstance(serverType);
            agent.GetType("teacherAssistant.Config").GetField("server").SetValue(null, server);
            // startServer binds and listens, then runs its accept loop; under Mono it does not compile (it names
            // WPF's MessageBox for a bind failure), so the test listens and runs that loop itself.
            var watch = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            watch.Bind(new IPEndPoint(IPAddress.Loopback, 0));
            watch.Listen(1);
            int port = ((IPEndPoint)watch.LocalEndPoint).Port;
            serverType.GetField("watch").SetValue(server, watch);
            MethodInfo acceptLoop = serverType.GetMethods(BindingFlags.NonPublic | BindingFlags.Instance)
                .Single(m => m.Name.StartsWith("<startServer>") && m.GetParameters().Length == 0);
            new Thread(() => acceptLoop.Invoke(server, null)) { IsBackground = true }.Start();
            var client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp) { NoDelay = true, ReceiveTimeout = 5000 };
            try
            {
                client.Connect(IPAddress.Loopback, port);
                // Split: the header alone, then the data in two parts.
                byte[] split = Frame("XX", "第一条");
                client.Send(split.Take(6).ToArray());
                Thread.Sleep(200);
                client.Send(split.Skip(6).Take(4).ToArray());
                Thread.Sleep(200);
                client.Send(split.Skip(10).ToArray());
                AssertAnswer(client, "XX", "-1", "未知命令：XX");

                // Split inside the header: three bytes of it, then the rest of the frame.
                client.Send(split.Take(3).ToArray());
                Thread.Sleep(200);
                client.Send(split.Skip(3).ToArray());
                AssertAnswer(client, "XX", "-1", "未知命令：XX");

                // Merged: a mirror-cast start (MirrorCastHandler, no answer) and another command in one packet.
                client.Send(Frame("TP", "{}").Concat(Frame("YY", "2")).ToArray());
                AssertAnswer(client, "YY", "-1", "未知命令：YY");

                // GE: its packet is acknowledged, then the command is handled.
                client.Send(Frame("GE", "x"));
                AssertAnswer(client, "GE", "1", "");
                AssertAnswer(client, "GE", "-1", "未知命令：GE");
            }
            finally
            {
                client.Close();
                serverType.GetMethod("stopServer").Invoke(server, null);
            }
            Assert.Throws<SocketException>(() => new TcpClient().Connect(IPAddress.Loopback, port));
        }

        private static byte[] Frame(string action, string data)
        {
            return new SocketContext { Action = action, Data = Encoding.UTF8.GetBytes(data) }.toArrays().Single();
        }

        private static void AssertAnswer(Socket client, string action, string success, string msg)
        {
            byte[] head = Receive(client, 6);
            Assert.Equal(action, Encoding.UTF8.GetString(head, 0, 2));
            JObject answer = JObject.Parse(Encoding.UTF8.GetString(Receive(client, BitConverter.ToInt32(head, 2))));
            Assert.Equal(success, (string)answer["success"]);
            Assert.Equal(msg, (string)answer["msg"]);
        }

        private static byte[] Receive(Socket client, int length)
        {
            byte[] bytes = new byte[length];
            for (int got = 0, read; got < length; got += read)
            {
                read = client.Receive(bytes, got, length - got, SocketFlags.None);
                Assert.True(read > 0, "the server closed the connection");
            }
            return bytes;
        }
    }
}
