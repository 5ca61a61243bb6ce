using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace Quanevel.Common.Utility
{
    /// <summary>
    /// Deep copies through binary serialization and file hashes.
    /// </summary>
    public static class SerializableHelper
    {
        public static T Clone<T>(T source)
        {
            if (source == null) return default(T);
            using (var ms = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(ms, source);
                ms.Position = 0;
                return (T)formatter.Deserialize(ms);
            }
        }

        /// <summary>
        /// Reads an object from its XML serialization.
        /// </summary>
        public static T Deserialize<T>(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        public static string GetMD5HashFromFile(this string fileName)
        {
            using (var fs = File.OpenRead(fileName))
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (var b in md5.ComputeHash(fs)) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
