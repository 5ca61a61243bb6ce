using System;
using System.Diagnostics;
using System.Threading.Tasks;
using IntelligentDesktop.Ipc;
using Xunit;

namespace MireRa.Tests
{
    public class IpcMemoryTests
    {
        /// <summary>
        /// Run as "MireRa.Tests.exe fire COMMAND TEXT": sends one event from its own process.
        /// </summary>
        public static int Main(string[] args)
        {
            return args.Length == 3 && args[0] == "fire" && IpcMemory.FireEvent(args[1], args[2].ToUTF8Bytes()) ? 0 : 1;
        }

        [Fact]
        public async Task EventFiredByAnotherProcessReachesTheSubscriber()
        {
            var received = new TaskCompletionSource<string>();
            Action<byte[]> handler = bytes => received.TrySetResult(bytes.ToUTF8String());
            IpcMemory.On("Tests/ping", handler);
            try
            {
                // CodeBase, not Location: the runner may load a shadow copy that lacks the referenced assemblies.
                var exe = new Uri(typeof(IpcMemoryTests).Assembly.CodeBase).LocalPath;
                var isMono = Type.GetType("Mono.Runtime") != null;
                var startInfo = new ProcessStartInfo(isMono ? "mono" : exe, (isMono ? "\"" + exe + "\" " : "") + "fire Tests/ping 你好") { UseShellExecute = false };
                using (var process = Process.Start(startInfo))
                {
                    Assert.True(process.WaitForExit(30000));
                    Assert.Equal(0, process.ExitCode);
                }
                Assert.Same(received.Task, await Task.WhenAny(received.Task, Task.Delay(10000)));
                Assert.Equal("你好", await received.Task);
            }
            finally
            {
                IpcMemory.Un("Tests/ping", handler.Target);
            }
        }

        [Fact]
        public void FireEventRejectsMessagesOverOneMegabyte()
        {
            Assert.Throws<Exception>(() => IpcMemory.FireEvent("Tests/big", new byte[1024 * 1024 + 1]));
        }
    }
}
