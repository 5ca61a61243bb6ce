using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using MarkingServer;
using TeacherAssistant.Marking;
using TeacherAssistant.Marking.Model;
using TeacherAssistant.Marking.Properties;
using TeacherAssistant.Marking.Services;
using Xunit;

namespace Marking.Tests
{
    /// <summary>
    /// The stand-in services on a free 127.0.0.1 port, set as the program's base address before
    /// the services first run (they read it once).
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public MarkingHost Host { get; }

        public ServerFixture()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Host = new MarkingHost(new ExamStore(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "exam.json")), port);
            Host.Start();
            Settings.Default["BaseAddress"] = Host.BaseAddress.TrimEnd('/');
            Argument.Current = Argument.FromCommandLine(Argument.BuildCommandLine(IntPtr.Zero, "ta", "E1001", "O1", "P1", "PC"));
        }

        public void Dispose() => Host.Dispose();
    }

    public class MarkingServiceTests : IClassFixture<ServerFixture>
    {
        [Fact]
        public async Task LoadsMarksSubmitsAndResubmitsAPaper()
        {
            var loaded = await MarkingService.GetPaperAsync(ExamType.在线, "Q1", false);
            Assert.True(loaded.IsSuccess, loaded.Desc);
            var paper = loaded.Data;
            Assert.Equal("张三", paper.StudentName);
            Assert.Equal(new double?[] { 2, 3 }, paper.ScorePoints.Select(p => p.Score));

            paper.BeginEdit();
            paper.ScorePoints[0].Current = 2;
            paper.ScorePoints[1].Current = 2.5;
            Assert.Equal(4.5, paper.ScorePoints.TotalScore);
            var submitted = await MarkingService.SubmitAsync(new Submit("P1", paper), false);
            Assert.True(submitted.IsSuccess, submitted.Desc);
            Assert.True((await MarkingService.SaveGraffitisAsync(new[] { new Graffiti { MarkId = paper.MarkID, PropertieType = 1, X = 10, Y = 20 } })).IsSuccess);

            var next = await MarkingService.GetPaperAsync(ExamType.在线, "Q1", false);
            Assert.Equal("李四", next.Data.StudentName);

            var history = await MarkingService.GetHistoryAsync(ExamType.在线, "Q1", false);
            var reviewed = Assert.Single(history.Data);
            Assert.Equal("2,2.5", reviewed.Scores);
            Assert.Single(reviewed.Graffitis);
            reviewed.BeginEdit();
            Assert.Equal(2.5, reviewed.ScorePoints[1].Current);
            reviewed.ScorePoints[1].Current = 3;
            Assert.True((await MarkingService.SubmitAsync(new Submit("P1", reviewed), true)).IsSuccess);

            var after = Assert.Single((await MarkingService.GetHistoryAsync(ExamType.在线, "Q1", false)).Data);
            Assert.Equal(5, after.Score);
            Assert.NotNull(after.ResubmitTime);
        }

        [Fact]
        public async Task RejectedAndFailedRequestsComeBackAsFailures()
        {
            var paper = (await MarkingService.GetPaperAsync(ExamType.在线, "Q2", false)).Data;
            paper.ScorePoints[0].Current = 7;
            var rejected = await MarkingService.SubmitAsync(new Submit("P1", paper), false);
            Assert.False(rejected.IsSuccess);
            Assert.Contains("要点", rejected.Desc);

            var unknown = await MarkingService.GetPaperAsync(ExamType.在线, "Q9", false);
            Assert.False(unknown.IsSuccess);

            var failed = await DetailService.CheckAnswerAsync();
            Assert.False(failed.IsSuccess);
            Assert.Equal("Failed", failed.Result);
        }
    }
}
