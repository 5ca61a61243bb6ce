using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Quanevel.Common.Utility
{
    /// <summary>
    /// MD5 摘要（小写十六进制），用于课件清单中资源与页面文件的校验值。
    /// </summary>
    public static class MD5Security
    {
        public static string GetMd5(Stream stream)
        {
            using (var md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(stream));
            }
        }

        public static string GetMd5(byte[] data)
        {
            using (var md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(data));
            }
        }

        private static string ToHex(byte[] hash)
        {
            var sb = new StringBuilder();
            foreach (byte b in hash) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }
}
