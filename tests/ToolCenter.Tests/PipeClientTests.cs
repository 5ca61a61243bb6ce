using System;
using NamedPipeWrapper;
using Quanevel.Common.ToolCenter.Services;
using Xunit;

namespace ToolCenter.Tests
{
    /// <summary>
    /// PipeClient against a tool's pipe server (the NamedPipeWrapper stand-in, byte mode, so it
    /// also runs under Mono on Linux).
    /// </summary>
    public class PipeClientTests
    {
        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void MessageIsAnsweredUnderItsId(bool toolFails, bool expected)
        {
            string pipeName = "ToolCenterTest_" + Guid.NewGuid().ToString("N");
            var server = new NamedPipeServer<PipeMessage>(pipeName);
            string received = null;
            server.ClientMessage += (connection, message) =>
            {
                received = message.Message;
                connection.PushMessage(new PipeMessage { Id = "other", Message = "not for this call" });
                connection.PushMessage(new PipeMessage { Id = message.Id, Message = "opened", IsError = toolFails });
            };
            server.Start();
            try
            {
                PipeMessage answer = null;
                bool result = PipeClient.PushMessage(pipeName, "open", "lesson-1", m => answer = m);

                Assert.Equal(expected, result);
                Assert.Equal("lesson-1", received);
                Assert.Equal("open", answer.Id);
                Assert.Equal("opened", answer.Message);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
