/*
 * Static helpers that turn strings and byte arrays into Base64 text, DES or TripleDES ciphertext
 * and MD5 digests. Overloads without an Encoding use UTF-8 and forward to the overload that takes
 * one. DES3EncryptEx and DES3DecryptEx build a TripleDES key from an 8-byte random value: the
 * value is encrypted under GK, every bit of the result is inverted by change, and byteMerger puts
 * the random value in front. GenRandom produces such an 8-byte value along with its Base64 form,
 * and GK is the only shared state.
 */
using System;
using System.Linq;
using System.Text;

namespace MireRa.CommonUtils.Authorization
{
    using System.IO;
    using System.Security.Cryptography;

    public class EncryptUtils
    {
        /// <summary>
        /// This only encodes and uses no key; Base64Decrypt with the same Encoding gives the input
        /// back.
        /// </summary>
        public static string Base64Encrypt(string input)
        {
            UTF8Encoding encode = new UTF8Encoding();
            return Base64Encrypt(input, encode);
        }

        public static string Base64Encrypt(string input, Encoding encode)
        {
            return Convert.ToBase64String(encode.GetBytes(input));
        }

        public static string Base64Decrypt(string input)
        {
            UTF8Encoding encode = new UTF8Encoding();
            return Base64Decrypt(input, encode);
        }

        public static string Base64Decrypt(string input, Encoding encode)
        {
            // FromBase64String throws on text that is not valid Base64, whereas DESDecrypt returns
            // null in that case.
            return encode.GetString(Convert.FromBase64String(input));
        }

        public static string DESEncrypt(string data, string key, string iv)
        {
            // DES needs an 8-byte key and IV, so key and iv must each be 8 ASCII characters or the
            // provider rejects them when the encryptor is created.
            var byKey = ASCIIEncoding.ASCII.GetBytes(key);
            var byIV = ASCIIEncoding.ASCII.GetBytes(iv);


            var cryptoProvider = new DESCryptoServiceProvider();

            var ms = new MemoryStream();

            var cst = new CryptoStream(ms, cryptoProvider.CreateEncryptor(byKey, byIV), CryptoStreamMode.Write);

            // StreamWriter writes UTF-8 by default, so the plaintext bytes are the UTF-8 form of
            // data.
            var sw = new StreamWriter(cst);
            sw.Write(data);
            // The first Flush pushes the buffered text into the CryptoStream, and FlushFinalBlock
            // then writes the padded last block; without it the tail of the ciphertext would be
            // missing from ms.
            sw.Flush();
            cst.FlushFinalBlock();
            sw.Flush();

            // GetBuffer returns the whole backing array, which can be longer than what was
            // written, so only the first ms.Length bytes are encoded.
            return Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);
        }

        public static string DESDecrypt(string data, string key, string iv)
        {
            var byKey = ASCIIEncoding.ASCII.GetBytes(key);
            var byIV = ASCIIEncoding.ASCII.GetBytes(iv);

            byte[] byEnc;
            try
            {
                // Invalid Base64 gives null, but a wrong key or damaged ciphertext is only
                // detected while reading below and may throw there.
                byEnc = Convert.FromBase64String(data);
            }
            catch
            {
                return null;
            }

            var cryptoProvider = new DESCryptoServiceProvider();
            var ms = new MemoryStream(byEnc);
            var cst = new CryptoStream(ms, cryptoProvider.CreateDecryptor(byKey, byIV), CryptoStreamMode.Read);
            var sr = new StreamReader(cst);
            return sr.ReadToEnd();
        }

        /// <summary>
        /// MD5 加密
        /// </summary>
        public static string MD5Encrypt(string input)
        {
            UTF8Encoding encode = new UTF8Encoding();
            return MD5Encrypt(input, encode);
        }

        /// <summary>
        /// MD5 加密
        /// </summary>
        /// <param name="encode">代码页</param>
        public static string MD5Encrypt(string input, Encoding encode)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // Returns the 16-byte digest as Base64, which is 24 characters, while the Stream
            // overload returns 32 lowercase hex characters.
            return Convert.ToBase64String(md5.ComputeHash(encode.GetBytes(input)));
        }

        public static string MD5Encrypt(Stream stream) {
            // The hash covers the stream from its current position to its end.
            byte[] md5bytes = MD5.Create().ComputeHash(stream);
            StringBuilder sb = new StringBuilder();
            foreach (byte b in md5bytes) {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        public static string MD5Encrypt16(string input, Encoding encode)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // Bytes 4 to 11 of the digest come back from BitConverter as "AB-CD-..." in uppercase;
            // removing the dashes leaves 16 hex characters.
            return BitConverter.ToString(md5.ComputeHash(encode.GetBytes(input)), 4, 8).Replace("-", "");
        }

        /// <summary>
        /// Fixed 24-byte TripleDES key, used only to derive the per-call key in DES3EncryptEx and
        /// DES3DecryptEx.
        /// </summary>
        public static byte[] GK = new byte[]
        {
            0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x10,
            0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18
        };

        /// <summary>
        /// DES3 加密
        /// </summary>
        public static byte[] DES3Encrypt(byte[] data, byte[] key)
        {
            TripleDESCryptoServiceProvider des3 = new TripleDESCryptoServiceProvider();
            des3.Key = key;
            // ECB uses no IV, and zero padding pads a short final block with 0x00 bytes;
            // decryption does not strip them, so decrypted text can end in NUL characters.
            des3.Mode = CipherMode.ECB;
            des3.Padding = PaddingMode.Zeros;
            return des3.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
        }

        /// <summary>
        /// DES3 解密
        /// </summary>
        public static byte[] DES3Decrypt(byte[] data, byte[] key)
        {
            TripleDESCryptoServiceProvider des3 = new TripleDESCryptoServiceProvider();
            des3.Key = key;
            des3.Mode = CipherMode.ECB;
            des3.Padding = PaddingMode.Zeros;
            return des3.CreateDecryptor().TransformFinalBlock(data, 0, data.Length);
        }

        /// <summary>
        /// Returns a new array with each byte bitwise inverted, for example 0x0F becomes 0xF0; the
        /// input array is left as it is.
        /// </summary>
        public static byte[] change(byte[] bytes)
        {
            byte temp;
            byte[] changebytes = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                temp = bytes[i];
                changebytes[i] = (byte)(~temp);
            }
            return changebytes;
        }

        /// <summary>
        /// Concatenates the arrays with byte_1 first, for example 8 bytes plus 8 bytes gives a
        /// 16-byte array.
        /// </summary>
        public static byte[] byteMerger(byte[] byte_1, byte[] byte_2)
        {
            byte[] byte_3 = new byte[byte_1.Length + byte_2.Length];
            Buffer.BlockCopy(byte_1, 0, byte_3, 0, byte_1.Length);
            Buffer.BlockCopy(byte_2, 0, byte_3, byte_1.Length, byte_2.Length);
            return byte_3;
        }

        public static string DES3EncryptEx(byte[] byteRandom, byte[] data)
        {
            // With an 8-byte byteRandom, one block under GK gives 8 bytes, which are inverted and
            // appended to byteRandom, giving a 16-byte TripleDES key.
            byte[] keyTemp = change(DES3Encrypt(byteRandom, GK));
            byte[] keyByte = byteMerger(byteRandom, keyTemp);
            return Convert.ToBase64String(DES3Encrypt(data, keyByte));
        }

        public static string DES3DecryptEx(byte[] byteRandom, byte[] data)
        {
            // Derives the key exactly as DES3EncryptEx does, so the same byteRandom that encrypted
            // the data must be passed here.
            byte[] keyTemp = change(DES3Encrypt(byteRandom, GK));
            byte[] keyByte = byteMerger(byteRandom, keyTemp);
            return Encoding.UTF8.GetString(DES3Decrypt(data, keyByte));
        }

        public static string GenRandom()
        {
            byte[] _;
            return GenRandom(out _);
        }

        public static string GenRandom(out byte[] data)
        {
            using (var rng = RandomNumberGenerator.Create())
            {
                // 8 random bytes encode to a 12-character Base64 string ending in one '='.
                data = new byte[8];
                rng.GetBytes(data);
                return Convert.ToBase64String(data);
            }
        }
    }
}
