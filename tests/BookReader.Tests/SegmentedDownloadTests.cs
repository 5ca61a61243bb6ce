using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Quanevel.Common.Data.Interface;
using Quanevel.Common.Events;
using Quanevel.Common.ManageMyResource;
using Quanevel.Common.NetTask;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Model;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network;
using TeacherAssistant.Plugins;
using TeacherAssistant.Plugins.Interface;
using Xunit;

namespace BookReader.Tests
{
    /// <summary>
    /// Book downloads (SimpleDownloader, started as DownloaderManager starts them) from a file served
    /// on 127.0.0.1, with their state in the DOWNLOAD table of DB/Course.db.
    /// </summary>
    public class SegmentedDownloadTests : IDisposable
    {
        private class User : IUser
        {
            public string UserId { get { return "u1"; } }
            public string UserName { get { return "teacher"; } }
            public string RealName { get { return "teacher"; } }
            public string USessionId { get { return ""; } }
            public string PlatformCode { get { return "p1"; } }
            public string LoginPlatformCode { get { return "p1"; } }
            public string SchoolId { get { return ""; } }
        }

        private class Host : IPluginHost
        {
            public IEventFacade EventFacade { get; } = new EventFacade();
            public IUser User { get; } = new User();
        }

        private static readonly object InitLock = new object();
        private static bool _initialized;

        private readonly byte[] _book = new byte[900000];
        private int _shortSent;
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _baseUrl;
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "BookReaderTests_" + Guid.NewGuid().ToString("N"));

        public SegmentedDownloadTests()
        {
            lock (InitLock)
            {
                if (!_initialized)
                {
                    // The store the program uses (SqlLiteHelper: DB/Course.db beside the program), made new.
                    string db = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DB", "Course.db");
                    Directory.CreateDirectory(Path.GetDirectoryName(db));
                    SQLiteConnection.ClearAllPools();
                    if (File.Exists(db)) File.Delete(db);
                    SQLiteConnection.CreateFile(db);
                    PluginContext.Current = new Host();
                    _initialized = true;
                }
            }
            new Random(7).NextBytes(_book);
            Directory.CreateDirectory(_dir);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _baseUrl = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(_baseUrl);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Serves /book.pdf with byte ranges; anything else is 404.
        /// </summary>
        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = _listener.GetContext(); } catch { return; }
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        string path = ctx.Request.Url.AbsolutePath;
                        if (path != "/book.pdf" && path != "/short.pdf" && path != "/split.pdf")
                        {
                            ctx.Response.StatusCode = 404;
                            ctx.Response.Close();
                            return;
                        }
                        long from = 0, to = _book.Length - 1;
                        string range = ctx.Request.Headers["Range"];
                        if (range != null)
                        {
                            string[] parts = range.Substring("bytes=".Length).Split('-');
                            from = long.Parse(parts[0]);
                            if (parts[1].Length > 0) to = Math.Min(long.Parse(parts[1]), to);
                            ctx.Response.StatusCode = 206;
                            ctx.Response.AddHeader("Content-Range", string.Format("bytes {0}-{1}/{2}", from, to, _book.Length));
                        }
                        ctx.Response.AddHeader("Accept-Ranges", "bytes");
                        ctx.Response.ContentType = "application/pdf";
                        if (path == "/short.pdf" && from == 300000 && Interlocked.Exchange(ref _shortSent, 1) == 0)
                        {
                            // The first answer for the second part ends after 100,000 of its bytes.
                            ctx.Response.SendChunked = true;
                            ctx.Response.OutputStream.Write(_book, (int)from, 100000);
                            ctx.Response.Close();
                            return;
                        }
                        ctx.Response.ContentLength64 = to - from + 1;
                        if (path == "/split.pdf" && from == 450000)
                        {
                            // The second part starts slowly, so the first one ends while most of it is missing.
                            ctx.Response.OutputStream.Write(_book, (int)from, 8192);
                            ctx.Response.OutputStream.Flush();
                            Thread.Sleep(700);
                            from += 8192;
                        }
                        else if (path == "/split.pdf" && from > 450000)
                        {
                            // The part split off the second one answers after the second one has ended.
                            Thread.Sleep(2000);
                        }
                        ctx.Response.OutputStream.Write(_book, (int)from, (int)(to - from + 1));
                        ctx.Response.Close();
                    }
                    catch
                    {
                        // The client stops reading once it has the headers or its range.
                    }
                });
            }
        }

        private static LoaderInfo SavedRecord(string glid)
        {
            return OrmSys.Serialize<LoaderInfo>(SqlLiteHelper.ExecuteDataTable(
                "SELECT * FROM DOWNLOAD WHERE Glid = @glid", new SQLiteParameter("@glid", glid))).SingleOrDefault();
        }

        [Fact]
        public void DownloadsInSegmentsSavesItsStateAndRestoresFinished()
        {
            string local = Path.Combine(_dir, "book.pdf");
            var loader = new SimpleDownloader("book1", _baseUrl + "book.pdf", local, 3, "u1", null);
            Assert.Equal(TaskState.Paused, loader.State);
            loader.InnerStart();

            LoaderInfo saved = null;
            for (int i = 0; i < 300 && (saved == null || saved.Fs == null || saved.Lm == null); i++)
            {
                Thread.Sleep(100);
                saved = SavedRecord("book1");
            }
            Assert.Equal(Status.Finish, loader.Status);
            Assert.Equal(TaskState.Completed, loader.State);
            Assert.True(System.Xml.Linq.XDocument.Load(local + ".dlg").Root.Elements("Segment").Count() >= 3);
            Assert.Equal(_book, File.ReadAllBytes(local));
            Assert.Equal(_book.Length, saved.Fs);
            Assert.Equal(local, saved.Path);
            Assert.Equal("u1", saved.UserId);
            Assert.Equal("p1", saved.LoginPlatformCode);
            Assert.True(saved.Ar);

            // Restored from its record and its .dlg side file, the download is already finished.
            var restored = new SimpleDownloader(saved);
            Assert.Equal(Status.Finish, restored.Status);
            Assert.Equal("book1", restored.Pkid);
            Assert.Equal(100, restored.Progress);
        }

        [Fact]
        public void MissingFileOnServerReportsError()
        {
            var loader = new SimpleDownloader("book404", _baseUrl + "missing.pdf", Path.Combine(_dir, "missing.pdf"), 3, "u1", null);
            Exception error = null;
            var failed = new ManualResetEvent(false);
            loader.Error += (l, ex) => { error = ex; failed.Set(); };
            loader.InnerStart();

            Assert.True(failed.WaitOne(20000));
            var web = Assert.IsType<WebException>(error);
            Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)web.Response).StatusCode);
            Assert.Equal(TaskState.Error, loader.State);
            Assert.False(File.Exists(Path.Combine(_dir, "missing.pdf")));
            Assert.NotNull(SavedRecord("book404"));
        }

        private static bool WaitForFinish(SimpleDownloader loader, int seconds)
        {
            for (int i = 0; i < seconds * 10 && loader.Status != Status.Finish; i++)
            {
                Thread.Sleep(100);
            }
            return loader.Status == Status.Finish;
        }

        [Fact]
        public void PartWhoseStreamEndsEarlyIsRequestedAgain()
        {
            string local = Path.Combine(_dir, "short.pdf");
            var loader = new SimpleDownloader("short1", _baseUrl + "short.pdf", local, 3, "u1", null);
            loader.InnerStart();

            Assert.True(WaitForFinish(loader, 30));
            Assert.Equal(_book, File.ReadAllBytes(local));
        }

        [Fact]
        public void PartSplitOffAfterTheOthersEndIsWaitedFor()
        {
            string local = Path.Combine(_dir, "split.pdf");
            var loader = new SimpleDownloader("split1", _baseUrl + "split.pdf", local, 2, "u1", null);
            loader.InnerStart();

            Assert.True(WaitForFinish(loader, 20));
            Assert.True(System.Xml.Linq.XDocument.Load(local + ".dlg").Root.Elements("Segment").Count() >= 3);
            Assert.Equal(_book, File.ReadAllBytes(local));
        }

        public void Dispose()
        {
            _listener.Close();
            try { Directory.Delete(_dir, true); } catch { }
        }
    }
}
