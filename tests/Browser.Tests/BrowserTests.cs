using System;
using System.Configuration;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using IntelligentDesktop.Ipc;
using TeacherAssistant.Browser;
using Xunit;

namespace Browser.Tests
{
    public class BrowserTests
    {
        /// <summary>
        /// Run as "Browser.Tests.exe close TITLE": opens the browser window with that title (no ticket) and, once
        /// shown, the page ends through the "bounds" object as a page does.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            var window = new WinformBroswerWindowNew(args[1], "about:blank", 1, false);
            window.Shown += (s, e) => new BoundObjectHost<BoundObject, WinformBroswerWindowNew>(new BoundObject(), window).ReturnMain(0);
            Application.Run(window);
            return 0;
        }

        [Fact]
        public async Task ClosingTheWindowTellsAnotherProcessToRefreshItsList()
        {
            var received = new TaskCompletionSource<bool>();
            Action<byte[]> handler = bytes => received.TrySetResult(true);
            IpcMemory.On("Browser/refreshPaperList", handler);
            try
            {
                // CodeBase, not Location: the runner may load a shadow copy that lacks the referenced assemblies.
                var exe = new Uri(typeof(BrowserTests).Assembly.CodeBase).LocalPath;
                var isMono = Type.GetType("Mono.Runtime") != null;
                // Under mono WinForms needs an X display: xvfb-run gives the window one.
                var startInfo = isMono
                    ? new ProcessStartInfo("xvfb-run", "-a mono \"" + exe + "\" close 选题组卷")
                    : new ProcessStartInfo(exe, "close 选题组卷");
                startInfo.UseShellExecute = false;
                using (var process = Process.Start(startInfo))
                {
                    Assert.True(process.WaitForExit(60000));
                    Assert.Equal(0, process.ExitCode);
                }
                Assert.Same(received.Task, await Task.WhenAny(received.Task, Task.Delay(10000)));
            }
            finally
            {
                IpcMemory.Un("Browser/refreshPaperList", handler.Target);
            }
        }

        [Theory]
        [InlineData(200, "TK-1")]
        [InlineData(500, null)]
        public async Task TicketIsFetchedFromTheConfiguredAddress(int status, string expected)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var prefix = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/ticket/";
            listener.Stop();
            var config = ConfigurationManager.OpenExeConfiguration(typeof(DataServices).Assembly.Location);
            config.AppSettings.Settings["TicketUrl"].Value = prefix;
            config.Save();
            using (var server = new HttpListener())
            {
                server.Prefixes.Add(prefix);
                server.Start();
                var answered = server.GetContextAsync().ContinueWith(t =>
                {
                    t.Result.Response.StatusCode = status;
                    var body = Encoding.UTF8.GetBytes(" TK-1\r\n");
                    t.Result.Response.OutputStream.Write(body, 0, body.Length);
                    t.Result.Response.Close();
                });
                Assert.Equal(expected, await DataServices.GetTicketAsync());
                await answered;
            }
        }
    }
}
