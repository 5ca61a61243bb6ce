using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using Quanevel.Common.NetTaskCore;
using Quanevel.Common.ToolCenter.Download;
using Xunit;

namespace ToolCenter.Tests
{
    /// <summary>
    /// The tool center's download queue (DownloaderManage_ToolCenter, internal, reached by reflection)
    /// with loaders fetching from a server on 127.0.0.1 that sends its file a byte at a time.
    /// </summary>
    public class DownloadQueueTests : IDisposable
    {
        static readonly Assembly ToolCenter = typeof(DownEnum_ToolCenter).Assembly;
        static readonly Type ManagerType = ToolCenter.GetType("Quanevel.Common.ToolCenter.Download.DownloaderManage_ToolCenter");
        static readonly Type LoaderType = ToolCenter.GetType("Quanevel.Common.ToolCenter.Download.DownLoader_ToolCenter");

        readonly ManualResetEventSlim done = new ManualResetEventSlim();
        readonly LocalServer server;
        readonly string dir = Path.Combine(Path.GetTempPath(), "toolqueue-" + Guid.NewGuid().ToString("N"));
        readonly object manager = ManagerType.GetProperty("Instance").GetValue(null);

        public DownloadQueueTests()
        {
            server = new LocalServer(Trickle);
        }

        void Trickle(HttpListenerContext ctx)
        {
            ctx.Response.ContentLength64 = 1000000;
            if (ctx.Request.HttpMethod == "HEAD") return;
            for (int i = 0; i < 1000 && !done.IsSet; i++)
            {
                ctx.Response.OutputStream.Write(new byte[1], 0, 1);
                Thread.Sleep(20);
            }
        }

        Downloader Add(string glid, bool autoStart)
        {
            return (Downloader)ManagerType.GetMethod("AddDownloader").Invoke(manager,
                new object[] { glid, server.Url + glid + ".zip", Path.Combine(dir, glid + ".zip"), 1, autoStart });
        }

        static DownEnum_ToolCenter LoadType(object loader)
        {
            return (DownEnum_ToolCenter)LoaderType.GetProperty("LoadType").GetValue(loader);
        }

        static object NewLoader(string glid)
        {
            return Activator.CreateInstance(LoaderType, glid, Quanevel.Common.NetTaskCore.ResourceLocation.FromURL("http://127.0.0.1/" + glid), null, glid + ".zip", 1);
        }

        public void Dispose()
        {
            done.Set();
            foreach (var glid in new[] { "q1", "q2", "q3" })
            {
                var loader = ManagerType.GetMethod("GetDownLoader", new[] { typeof(string) }).Invoke(manager, new object[] { glid });
                if (loader != null) ManagerType.GetMethod("RomoveDownLoader").Invoke(manager, new[] { loader });
            }
            server.Dispose();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        [Fact]
        public void AddedDownloadStarts()
        {
            var loader = Add("q1", true);

            Assert.Equal(DownEnum_ToolCenter.Loading, LoadType(loader));
            Assert.True(loader.IsWorking());
        }

        [Fact]
        public void QueueOrderIsByLoadTypeThenQueueTime()
        {
            var paused = NewLoader("p");
            LoaderType.GetProperty("LoadType").SetValue(paused, DownEnum_ToolCenter.Pause);
            Thread.Sleep(20);
            var waiting = NewLoader("w");
            LoaderType.GetMethod("ToStart").Invoke(waiting, null);
            var sort = Activator.CreateInstance(ManagerType.GetNestedType("TimeSort", BindingFlags.NonPublic));
            MethodInfo compare = sort.GetType().GetMethod("Compare");

            // A paused loader queued earlier still comes after a waiting one, and an item equals itself.
            Assert.True((int)compare.Invoke(sort, new[] { paused, waiting }) > 0);
            Assert.True((int)compare.Invoke(sort, new[] { waiting, paused }) < 0);
            Assert.Equal(0, (int)compare.Invoke(sort, new[] { waiting, waiting }));
        }

        [Fact]
        public void PauseAllPausesEveryLoader()
        {
            var first = Add("q1", true);
            var second = Add("q2", true);
            Assert.Equal(DownEnum_ToolCenter.Loading, LoadType(second));

            ManagerType.GetMethod("PauseAll").Invoke(manager, null);

            Assert.Equal(DownEnum_ToolCenter.Pause, LoadType(first));
            Assert.Equal(DownEnum_ToolCenter.Pause, LoadType(second));
            Assert.False(first.IsWorking());
            Assert.False(second.IsWorking());
        }

        [Fact]
        public void NewLoadingLimitRequeuesTheDownloadsButNotThePausedOne()
        {
            PropertyInfo limit = ManagerType.GetProperty("MaxLoadingNumber");
            var first = Add("q1", true);
            var second = Add("q2", true);
            var paused = Add("q3", false);
            LoaderType.GetMethod("ToPause").Invoke(paused, null);
            try
            {
                limit.SetValue(manager, 1);

                Assert.Equal(DownEnum_ToolCenter.Loading, LoadType(first));
                Assert.True(first.IsWorking());
                Assert.Equal(DownEnum_ToolCenter.WaitLoading, LoadType(second));
                Assert.Equal(DownEnum_ToolCenter.Pause, LoadType(paused));
            }
            finally
            {
                limit.SetValue(manager, 5);
            }
        }
    }
}
