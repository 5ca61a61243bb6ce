using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace System
{
    /// <summary>
    /// 字节组、字符串与时间的转换扩展
    /// </summary>
    public static class BytesExtensions
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static byte[] ToUTF8Bytes(this string s) => Encoding.UTF8.GetBytes(s);

        public static string ToUTF8String(this byte[] bytes) => Encoding.UTF8.GetString(bytes);

        /// <summary>
        /// 转为 Unix 毫秒时间戳
        /// </summary>
        public static long ToUnixMilliseconds(this DateTime dateTime) => (long)(dateTime.ToUniversalTime() - UnixEpoch).TotalMilliseconds;

        /// <summary>
        /// Unix 毫秒时间戳转为本地时间
        /// </summary>
        public static DateTime ToDateTime(this long unixMilliseconds) => UnixEpoch.AddMilliseconds(unixMilliseconds).ToLocalTime();

        public static byte[] ToSHA256Bytes(this byte[] bytes)
        {
            using (var sha256 = SHA256.Create())
                return sha256.ComputeHash(bytes);
        }

        /// <summary>
        /// AES 加密（CBC，PKCS7），向量取密钥的前 16 字节
        /// </summary>
        public static byte[] ToAESEncryptBytes(this byte[] bytes, byte[] key)
        {
            using (var aes = CreateAes(key))
            using (var encryptor = aes.CreateEncryptor())
                return encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// AES 解密，与 <see cref="ToAESEncryptBytes"/> 对应
        /// </summary>
        public static byte[] ToAESDecryptBytes(this byte[] bytes, byte[] key)
        {
            using (var aes = CreateAes(key))
            using (var decryptor = aes.CreateDecryptor())
                return decryptor.TransformFinalBlock(bytes, 0, bytes.Length);
        }

        private static Aes CreateAes(byte[] key)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = key;
            aes.IV = key.Take(16).ToArray();
            return aes;
        }
    }
}
