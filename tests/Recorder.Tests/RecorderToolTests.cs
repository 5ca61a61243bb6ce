using System;
using System.Diagnostics;
using System.IO;
using PreBookRecorder;
using PreBookRecorder.Tool;
using Xunit;

namespace Recorder.Tests
{
    public class RecorderToolTests
    {
        private static readonly string ffmpeg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tool", "ffmpeg.exe");

        [Fact]
        public void WeikeNameIsChapterAndMinuteWithoutIllegalCharacters()
        {
            var model = new RecorderConfigModel { ChapterName = "第1章:力/运动" };
            string name = model.WeikeName;
            Assert.Matches("^第1章力运动\\d{12}-微课$", name);
            Assert.Equal(name, model.WeikeName);

            model.WeikeName = "a<b>|c?*";
            Assert.Equal("abc", model.WeikeName);
        }

        /// <summary>
        /// Without Tool\ffmpeg.exe every call returns the value its caller handles.
        /// </summary>
        [Fact]
        public void MissingFFmpegFailsTheWayCallersHandle()
        {
            File.Delete(ffmpeg);
            string temp = Path.Combine(Path.GetTempPath(), "temp.mp4");
            Assert.Equal(-1, FFmpegTool.InitRecorder(0, temp, FFmpegTool.FPS, FFmpegTool.RATE, 0, 0, 100, 100));
            FFmpegTool.StartWrite();
            Assert.Equal(-1, FFmpegTool.WriteFrame());
            Assert.Equal(-1, FFmpegTool.ExecuteFFmpeg("ffmpeg -y -f dshow -i audio=\"mic\" temp.aac", 1));
            FFmpegTool.CloseRecorder();
            Assert.Equal("", FFmpegTool.GetInVoiceName());
            Assert.Equal("", FFmpegTool.GetSysVoiceName());
            Assert.ThrowsAny<Exception>(() => FFmpegTool.ExecuteQtfaststart(string.Format(@"qt ""{0}"" ""{1}""", temp, temp + ".out")));
        }

        /// <summary>
        /// The microphone is the first dshow audio device that is not virtual-audio-capturer, in the
        /// device list of older (sections) and newer ffmpeg ("(audio)" marks).
        /// </summary>
        [Theory]
        [InlineData("[dshow @ 01] DirectShow video devices\n[dshow @ 01]  \"screen-capture-recorder\"\n[dshow @ 01] DirectShow audio devices\n[dshow @ 01]  \"麦克风 (Realtek Audio)\"\n[dshow @ 01]     Alternative name \"@device_cm_{33D9}\\wave_{AB}\"\n[dshow @ 01]  \"virtual-audio-capturer\"\n")]
        [InlineData("[dshow @ 01] \"screen-capture-recorder\" (video)\n[dshow @ 01] \"virtual-audio-capturer\" (audio)\n[dshow @ 01]   Alternative name \"@device_sw_{33D9}\"\n[dshow @ 01] \"麦克风 (Realtek Audio)\" (audio)\n")]
        public void AudioDevicesAreReadFromFFmpegList(string list)
        {
            if (Environment.OSVersion.Platform != PlatformID.Unix) return;
            Directory.CreateDirectory(Path.GetDirectoryName(ffmpeg));
            File.WriteAllText(ffmpeg, "#!/bin/sh\ncat >&2 <<'EOF'\n" + list + "EOF\nexit 1\n");
            Process.Start("chmod", "+x \"" + ffmpeg + "\"").WaitForExit();
            try
            {
                Assert.Equal("麦克风 (Realtek Audio)", FFmpegTool.GetInVoiceName());
                Assert.Equal("virtual-audio-capturer", FFmpegTool.GetSysVoiceName());
            }
            finally
            {
                File.Delete(ffmpeg);
            }
        }
    }
}
