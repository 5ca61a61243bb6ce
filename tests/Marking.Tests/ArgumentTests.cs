using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using TeacherAssistant.Marking;
using Xunit;

namespace Marking.Tests
{
    public class ArgumentTests
    {
        /// <summary>
        /// The host's encoding: UTF-8 JSON, XOR with key 0, Deflate, Base64.
        /// </summary>
        private static string Encode(string json)
        {
            using (var ms = new MemoryStream())
            {
                using (var ds = new DeflateStream(ms, CompressionLevel.Optimal))
                {
                    var bytes = Encoding.UTF8.GetBytes(json);
                    ds.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        [Fact]
        public void DecodesTheArgumentTheHostEncodes()
        {
            var line = Encode("{\"Entropy\":\"AQID\",\"HWnd\":{\"value\":4660},\"source\":\"ta\",\"ExamID\":\"E1001\",\"orgaID\":\"O7\",\"PersonID\":\"P1\",\"PlatformCode\":\"PC9\"}");

            var argument = Argument.FromCommandLine(line);

            Assert.Equal(new IntPtr(0x1234), argument.HWnd);
            Assert.Equal("E1001", argument.ExamID);
            Assert.Equal("O7", argument.OrgaID);
            Assert.Equal("P1", argument.PersonID);
            Assert.StartsWith("examId=E1001&personId=P1&platformCode=PC9&", argument.ToQueryString());
        }

        [Fact]
        public void EmptyOrBrokenArgumentGivesNoArgument()
        {
            Assert.Null(Argument.FromCommandLine(""));
            Assert.Null(Argument.FromCommandLine("not base64 at all!"));
            Assert.Null(Argument.FromCommandLine(Encode("{ broken json")));
        }
    }
}
