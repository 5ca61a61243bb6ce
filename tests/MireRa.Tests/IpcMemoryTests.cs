using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using IntelligentDesktop.Ipc;
using IntelligentDesktop.Ipc.MemoryFileImpl;
using Xunit;

namespace MireRa.Tests
{
    public class IpcMemoryTests
    {
        /// <summary>
        /// Run as "MireRa.Tests.exe fire COMMAND TEXT": sends one event from its own process;
        /// as "MireRa.Tests.exe hold": takes the reader counter's lock and ends without releasing it.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length == 1 && args[0] == "hold")
                return NamedWaitHandle.Mutex("ReadWriteLock_Mutex_IntelligentDesktop_ReaderCounter").WaitOneNotCareAbandoned() ? 0 : 1;
            return args.Length == 3 && args[0] == "fire" && IpcMemory.FireEvent(args[1], args[2].ToUTF8Bytes()) ? 0 : 1;
        }

        [Fact]
        public async Task EventFiredByAnotherProcessReachesTheSubscriber()
        {
            // A process that ended while holding the lock: the next one takes it over, as from an abandoned mutex.
            var received = new TaskCompletionSource<string>();
            Action<byte[]> handler = bytes => received.TrySetResult(bytes.ToUTF8String());
            IpcMemory.On("Tests/ping", handler);
            try
            {
                // CodeBase, not Location: the runner may load a shadow copy that lacks the referenced assemblies.
                var exe = new Uri(typeof(IpcMemoryTests).Assembly.CodeBase).LocalPath;
                var isMono = Type.GetType("Mono.Runtime") != null;
                foreach (var arguments in new[] { "hold", "fire Tests/ping 你好" })
                    using (var process = Process.Start(new ProcessStartInfo(isMono ? "mono" : exe, (isMono ? "\"" + exe + "\" " : "") + arguments) { UseShellExecute = false }))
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
