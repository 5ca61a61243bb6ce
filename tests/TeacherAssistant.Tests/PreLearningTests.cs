using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using TeacherAssistant.Modules.PreLearning;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// The micro-lesson of a guide: RecorderLoader starts TRecorder with the chapter name and takes
    /// the recorded file back over Pipe_WeCourse_C. The recorder here is a shell script in its
    /// place that notes its arguments; the test sends what TRecorder sends when its window closes.
    /// (PreLearningManager and the guide models read App and WPF types, which do not load under Mono.)
    /// </summary>
    public class PreLearningTests
    {
        private readonly string argsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TRecorder.args");

        public PreLearningTests()
        {
            RecorderLoader.TransmissionMode = PipeTransmissionMode.Byte;
            string recorder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TRecorder.exe");
            File.Delete(argsFile);
            File.WriteAllText(recorder, "#!/bin/sh\necho \"$@\" > '" + argsFile + "'\n");
            Process.Start("chmod", "+x \"" + recorder + "\"").WaitForExit();
        }

        /// <summary>What TRecorder sends on Pipe_WeCourse_C: the saved file, or "None".</summary>
        private static void SendResult(string line)
        {
            using (var client = new NamedPipeClientStream(".", "Pipe_WeCourse_C", PipeDirection.InOut, PipeOptions.Asynchronous))
            {
                client.Connect(5000);
                var sw = new StreamWriter(client);
                sw.WriteLine(line);
                sw.Flush();
            }
        }

        [Theory]
        [InlineData("/tmp/第一章201612131015-微课.mp4", true)]
        [InlineData("None", false)]
        public void RecorderIsStartedWithTheChapterAndItsFileComesBack(string sent, bool handedOn)
        {
            string received = null;
            var done = new ManualResetEventSlim();
            RecorderLoader.Start(null, "\"第一章 认识图形\"", path => { received = path; done.Set(); });
            SendResult(sent);

            Assert.Equal(handedOn, done.Wait(handedOn ? 5000 : 1000));
            Assert.Equal(handedOn ? sent : null, received);
            for (int i = 0; i < 50 && (!File.Exists(argsFile) || new FileInfo(argsFile).Length == 0); i++) Thread.Sleep(100);
            Assert.Equal("第一章 认识图形", File.ReadAllText(argsFile).Trim());
        }
    }
}
