using System.Threading;
using NamedPipeWrapper;
using TeacherAssistant.Core.Pipe;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// The program's pipe server (TeacherAssistant_ServerPipe): a tool's RefreshClassRoom message
    /// reaches it, and it keeps the open connections while they last. (PipeService's routing posts to
    /// the WPF dispatcher, which does not load under Mono.)
    /// </summary>
    public class PipeServerTests
    {
        [Fact]
        public void RefreshClassRoomReachesTheServerAndConnectionsAreTracked()
        {
            var server = new TeacherAssistantPipeService();
            var received = new ManualResetEvent(false);
            string id = null;
            server.ClientMessage += (connection, message) => { id = message.Id; received.Set(); };
            server.Start();
            var client = new NamedPipeClient<PipeMessage>(TeacherAssistantPipeService.TeacherAssistantPipeName);
            try
            {
                client.Start();
                Assert.True(client.WaitForConnection(10000));
                client.PushMessage(new PipeMessage { Id = "TeacherAssistant_Func_RefreshClassRoom" });
                Assert.True(received.WaitOne(10000));
                Assert.Equal("TeacherAssistant_Func_RefreshClassRoom", id);
                Assert.Single(server.NamedPipeConnectionList);

                client.Stop();
                for (int i = 0; i < 100 && server.NamedPipeConnectionList.Count > 0; i++) Thread.Sleep(100);
                Assert.Empty(server.NamedPipeConnectionList);
            }
            finally
            {
                client.Stop();
                server.Stop();
            }
        }
    }
}
