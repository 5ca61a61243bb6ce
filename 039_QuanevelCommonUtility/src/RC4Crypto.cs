using System.Configuration;
using System.Text;

namespace Quanevel.Common.Utility
{
    /// <summary>
    /// RC4 over UTF-8 text, hex output. The key is the appSettings value "RC4Key".
    /// </summary>
    public class RC4Crypto
    {
        private static readonly RC4Crypto _Instance = new RC4Crypto();
        public static RC4Crypto Instance { get { return _Instance; } }

        public string encode(string text)
        {
            var key = Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["RC4Key"] ?? string.Empty);
            var data = Encoding.UTF8.GetBytes(text ?? string.Empty);
            var s = new byte[256];
            for (int i = 0; i < 256; i++) s[i] = (byte)i;
            if (key.Length > 0)
            {
                for (int i = 0, j = 0; i < 256; i++)
                {
                    j = (j + s[i] + key[i % key.Length]) & 255;
                    var t = s[i]; s[i] = s[j]; s[j] = t;
                }
            }
            var sb = new StringBuilder();
            for (int n = 0, i = 0, j = 0; n < data.Length; n++)
            {
                i = (i + 1) & 255;
                j = (j + s[i]) & 255;
                var t = s[i]; s[i] = s[j]; s[j] = t;
                sb.Append(((byte)(data[n] ^ s[(s[i] + s[j]) & 255])).ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
