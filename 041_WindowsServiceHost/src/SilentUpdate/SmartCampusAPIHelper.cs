/*
 * Adds signed authentication headers to outgoing HTTP requests, but only when the static
 * IsSmartCampus flag is set. SetHeaders gets a millisecond timestamp and signs the app key,
 * upper-cased HTTP method, stage and timestamp with HMAC-SHA256, keyed by the Base64-decoded
 * secret. It then adds four headers to the request. All settings are shared static fields read at
 * signing time.
 */
using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace WindowsServiceHost.SilentUpdate
{
    public class SmartCampusAPIHelper
    {
        public static bool IsSmartCampus = false;
        public static string AppKey = "YOUR_APP_KEY";
        public static string CallStage = "1";
        public static string AppSecret = "YOUR_APP_SECRET";

        public static void SetHeaders(HttpWebRequest request, string httpMethod)
        {
            // When the flag is false the request is left unchanged.
            if (IsSmartCampus)
            {
                string stage = CallStage;
                string appkey = AppKey;
                string timeStamp = ToJavaTimestamp();
                string signature = GetSignature(httpMethod, timeStamp);

                request.Headers.Add("TY-Stage", stage);
                request.Headers.Add("TY-AppKey", appkey);
                request.Headers.Add("TY-Timestamp", timeStamp);
                request.Headers.Add("TY-Signature", signature);
            }
        }

        public static string ToJavaTimestamp()
        {
            DateTime baseTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // A tick is 100 ns, so dividing by 10000 gives milliseconds since the Unix epoch.
            long ticks = (DateTime.UtcNow.Ticks - baseTime.Ticks) / 10000;

            return ticks.ToString();
        }

        public static string GetSignature(string httpMethod, string timestamp)
        {
            // Fields are joined with '&' in fixed order; for example, "get" is signed as "GET".
            string content = AppKey + "&" + httpMethod.ToUpper() + "&" + CallStage + "&" + timestamp;

            return HmacSHA256Encrypt(AppSecret,content);
        }

        public static string HmacSHA256Encrypt(string key, string content)
        {
            key = key ?? "";
            UTF8Encoding utf8 = new UTF8Encoding();
            // The key must be valid Base64 text, or FromBase64String throws FormatException.
            byte[] keyByte = Convert.FromBase64String(key);
            byte[] value = utf8.GetBytes(content);

            using (var hmac = new HMACSHA256(keyByte))
            {
                var hash = hmac.ComputeHash(value);
                return Convert.ToBase64String(hash);
            }
        }
    }
}
