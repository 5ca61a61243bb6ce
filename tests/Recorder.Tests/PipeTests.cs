using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using TRecorder;
using TRecorderClientTest;
using Xunit;

namespace Recorder.Tests
{
    /// <summary>
    /// The recorder (TRecorder.RecorderPipe) and the client (TRecorderClientTest.ResultPipe) over
    /// Pipe_WeCourse_S / Pipe_WeCourse_C. Mono on Linux runs named pipes over Unix domain sockets
    /// in byte mode only (message mode throws PlatformNotSupportedException), so byte mode is set here.
    /// </summary>
    public class PipeTests
    {
        public PipeTests()
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                RecorderPipe.TransmissionMode = PipeTransmissionMode.Byte;
                ResultPipe.TransmissionMode = PipeTransmissionMode.Byte;
            }
        }

        [Fact]
        public void CloseFromCompanionClosesRecorderAndSendsNothingBack()
        {
            var recorder = new RecorderPipe();
            var closed = new ManualResetEventSlim();
            recorder.Listen(() => closed.Set());

            // What the teaching app sends (RecorderLoader.Close).
            using (var client = new NamedPipeClientStream(".", "Pipe_WeCourse_S", PipeDirection.InOut, PipeOptions.Asynchronous))
            {
                client.Connect(5000);
                var sw = new StreamWriter(client);
                sw.WriteLine("Close");
                sw.Flush();
                Assert.True(closed.Wait(5000));
            }

            // The window closing afterwards must not try to reach Pipe_WeCourse_C (no one listens).
            var closing = new Thread(() => recorder.Closed(@"C:\a.mp4", true));
            closing.Start();
            Assert.True(closing.Join(5000));
        }

        [Theory]
        [InlineData(@"D:\微课\第一章201612131015-微课.mp4", @"D:\微课\第一章201612131015-微课.mp4")]
        [InlineData(null, "None")]
        public void WindowClosedSendsSavedFileOrNoneToClient(string dstFilePath, string expected)
        {
            var client = new ResultPipe();
            string received = null;
            var done = new ManualResetEventSlim();
            client.Listen(data => { received = data; done.Set(); });

            var recorder = new RecorderPipe();
            bool closeCalled = false;
            recorder.Listen(() => closeCalled = true);
            recorder.Closed(dstFilePath, true);

            Assert.True(done.Wait(5000));
            Assert.Equal(expected, received);
            Assert.False(closeCalled);
        }
    }
}
