using System;
using System.IO;
using System.Text;
using System.Threading;
using Quanevel.Common.Tool.Preview;
using Quanevel.Common.Utility;
using Xunit;

namespace Media.Tests
{
    public class PreviewRunner : MarshalByRefObject
    {
        /// <summary>"allowed|isH5|message" (plain text: a nullable out value does not cross domains under Mono).</summary>
        public string CanPreview(string resId)
        {
            string message;
            bool? isH5;
            bool allowed = PreviewControlResource.CanPreview(resId, out message, out isH5);
            return allowed + "|" + isH5 + "|" + message;
        }
    }

    public class PreviewTests
    {
        [Fact]
        public void PreviewPermissionIsAskedByResourceId()
        {
            using (var server = new Server())
            {
                var runner = Settings.Run<PreviewRunner>(
                    "<add key='CMSDomain' value='" + server.Prefix + "'/><add key='CanPreview' value='res/canPreview?fid={0}'/>");

                server.Answer = "{\"result\":\"000000\",\"data\":{\"canPreview\":\"1\",\"isH5\":\"1\"}}";
                Assert.Equal("True|True|", runner.CanPreview("r 1"));
                Assert.Equal("/res/canPreview?fid=r%201", server.LastUrl);

                server.Answer = "{\"result\":\"100002\",\"resultDesc\":\"资源已下架\"}";
                Assert.Equal("False||资源已下架", runner.CanPreview("r2"));
            }
        }

        [Fact]
        public void PlayTypeAndViewerFollowFileAndNetwork()
        {
            string local = Path.GetTempFileName();
            Assert.Equal(PreviewPlayType.Offline, PreviewType.CheckPlayType(false, local, false));
            Assert.Equal(PreviewPlayType.Localline, PreviewType.CheckPlayType(true, local, true));
            Assert.Equal(PreviewPlayType.OneDriveOnline, PreviewType.CheckPlayType(true, local + ".gone", true));
            Assert.Equal(PreviewPlayType.Offline, PreviewType.CheckPlayType(false, "", false));
            Assert.True(PreviewType.CheckControlType(PreviewControlType.Video, ".MP4"));
            Assert.Equal(PreviewControlType.Other, PreviewType.GetPreviewType("exe"));
            File.Delete(local);
        }
    }
}
