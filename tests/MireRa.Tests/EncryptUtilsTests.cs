using System;
using MireRa.CommonUtils.Authorization;
using Xunit;

namespace MireRa.Tests
{
    public class EncryptUtilsTests
    {
        [Fact]
        public void DesRoundTrip()
        {
            var encrypted = EncryptUtils.DESEncrypt("教学助手 data", "12345678", "87654321");
            Assert.NotEqual("教学助手 data", encrypted);
            Assert.Equal("教学助手 data", EncryptUtils.DESDecrypt(encrypted, "12345678", "87654321"));
        }

        [Fact]
        public void DesDecryptOfTextThatIsNotBase64GivesNull()
        {
            Assert.Null(EncryptUtils.DESDecrypt("not base64!", "12345678", "87654321"));
        }

        [Fact]
        public void Des3WithRandomKeyRoundTrip()
        {
            EncryptUtils.GenRandom(out var random);
            var encrypted = EncryptUtils.DES3EncryptEx(random, "0123456789abcdef".ToUTF8Bytes());
            Assert.Equal("0123456789abcdef", EncryptUtils.DES3DecryptEx(random, Convert.FromBase64String(encrypted)));
        }
    }
}
