// Part of the stand-in for the platform back end of TeacherAssistant (018): the data it answers
// from (data/platform.json) and the rules of login, sessions and the book shelf.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace TeacherAssistantServer
{
    public sealed class PlatformStore
    {
        private readonly JObject data;
        private readonly ConcurrentDictionary<string, JObject> sessions = new ConcurrentDictionary<string, JObject>();
        private readonly object shelfLock = new object();
        private readonly ConcurrentDictionary<string, JObject> scans = new ConcurrentDictionary<string, JObject>();
        private readonly ConcurrentDictionary<string, string[]> codes = new ConcurrentDictionary<string, string[]>();
        private readonly ConcurrentDictionary<string, JObject> tokens = new ConcurrentDictionary<string, JObject>();

        private PlatformStore(JObject data)
        {
            this.data = data;
        }

        public static PlatformStore Load(string path)
        {
            return new PlatformStore(JObject.Parse(File.ReadAllText(path, Encoding.UTF8))) { Folder = Path.GetDirectoryName(Path.GetFullPath(path)) };
        }

        /// <summary>The data folder (where platform.json is; uploaded files go to its files/ subfolder).</summary>
        public string Folder { get; private set; }

        public IEnumerable<JObject> Platforms => data["platforms"].Children<JObject>();
        public IEnumerable<JObject> Books => data["books"].Children<JObject>();
        public IEnumerable<JObject> Partners => data["partners"].Children<JObject>();
        public JArray Tools => (JArray)data["tools"];
        public JArray Versions => (JArray)data["versions"];
        /// <summary>Resources of the resource centre (kind "my": uploaded by a teacher; "classic", "edu").</summary>
        public JArray Resources => (JArray)data["resources"];
        public JArray ResourceTypes => (JArray)data["resourceTypes"];
        /// <summary>A top-level section of the data by its name (the editor's e-books, subject tools, resource classes).</summary>
        public JToken Section(string name) => data[name];

        public JObject Platform(string code) => Platforms.FirstOrDefault(p => (string)p["code"] == code);
        public JObject School(string orgId) => data["schools"].Children<JObject>().FirstOrDefault(s => (string)s["orgId"] == orgId);
        public JObject Class(string classId) => data["classes"].Children<JObject>().FirstOrDefault(c => (string)c["classId"] == classId);
        public JObject Book(string folderId) => Books.FirstOrDefault(b => (string)b["folderId"] == folderId);

        public JObject UserByAccount(string account) =>
            data["users"].Children<JObject>().FirstOrDefault(u => string.Equals((string)u["account"], account, StringComparison.OrdinalIgnoreCase));

        public JObject UserById(string personId) => data["users"].Children<JObject>().FirstOrDefault(u => (string)u["personId"] == personId);

        /// <summary>The platform a user belongs to: his school's.</summary>
        public string PlatformOf(JObject user)
        {
            var school = School((string)user["orgId"]);
            return school == null ? null : (string)school["platform"];
        }

        public JObject UserByThirdAccount(string kind, string id) =>
            string.IsNullOrEmpty(id) ? null : data["users"].Children<JObject>().FirstOrDefault(u => (string)u[kind] == id);

        /// <summary>
        /// Checks the password as the platform's secret type sends it: MD5 (hex of the UTF-8 text),
        /// SHA1 (Base64 of the password followed by 9 random digits), else RC4 of the MD5 (hex, key
        /// "rc4Key" of the data, the client's RC4Key). The RC4 form is what a QR-code login sends,
        /// so it is taken on every platform.
        /// </summary>
        public bool PasswordMatches(JObject user, string sent, string secretType)
        {
            string password = (string)user["password"];
            if (string.IsNullOrEmpty(sent)) return false;
            if (string.Equals(Rc4(Md5(password)), sent, StringComparison.OrdinalIgnoreCase)) return true;
            switch (secretType)
            {
                case "MD5":
                    return string.Equals(Md5(password), sent, StringComparison.OrdinalIgnoreCase);
                case "SHA1":
                    try
                    {
                        string text = Encoding.UTF8.GetString(Convert.FromBase64String(sent));
                        return text.Length == password.Length + 9 && text.StartsWith(password, StringComparison.Ordinal);
                    }
                    catch (FormatException)
                    {
                        return false;
                    }
                default:
                    return false;
            }
        }

        /// <summary>RC4 over the UTF-8 text, as hex; the key schedule is skipped for an empty key, as the client does.</summary>
        public string Rc4(string text)
        {
            var key = Encoding.UTF8.GetBytes((string)data["rc4Key"] ?? string.Empty);
            var bytes = Encoding.UTF8.GetBytes(text);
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
            for (int n = 0, i = 0, j = 0; n < bytes.Length; n++)
            {
                i = (i + 1) & 255;
                j = (j + s[i]) & 255;
                var t = s[i]; s[i] = s[j]; s[j] = t;
                sb.Append(((byte)(bytes[n] ^ s[(s[i] + s[j]) & 255])).ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>A QR code scanned and confirmed on the phone: what LoginFlagCheck hands out for its flag.</summary>
        public void PutScan(string loginFlag, JObject info) => scans[loginFlag] = info;

        /// <summary>The confirmed scan of a flag, taken once; null while none.</summary>
        public JObject TakeScan(string loginFlag)
        {
            JObject info;
            return loginFlag != null && scans.TryRemove(loginFlag, out info) ? info : null;
        }

        public JObject Partner(string appId) => Partners.FirstOrDefault(p => (string)p["appId"] == appId);

        /// <summary>An authorization code of the partner login, for a user and a partner app.</summary>
        public string IssueCode(JObject user, string appId)
        {
            string code = Guid.NewGuid().ToString("N");
            codes[code] = new[] { (string)user["personId"], appId };
            return code;
        }

        /// <summary>Swaps a code (once) for an access token of the same app; null when the code is unknown or of another app.</summary>
        public string RedeemCode(string code, string appId, out string userId)
        {
            string[] entry;
            userId = null;
            if (code == null || !codes.TryRemove(code, out entry) || entry[1] != appId) return null;
            userId = entry[0];
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = UserById(userId);
            return token;
        }

        /// <summary>The user of a partner access token, or null.</summary>
        public JObject TokenUser(string token)
        {
            JObject user;
            return token != null && tokens.TryGetValue(token, out user) ? user : null;
        }

        public static string Md5(string text)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("X2")));
            }
        }

        public string OpenSession(JObject user)
        {
            string id = Guid.NewGuid().ToString("N");
            sessions[id] = user;
            return id;
        }

        /// <summary>The user of a session id, or null.</summary>
        public JObject SessionUser(string sessionId)
        {
            JObject user;
            return sessionId != null && sessions.TryGetValue(sessionId, out user) ? user : null;
        }

        /// <summary>The folder ids on a user's shelf.</summary>
        public List<string> Shelf(JObject user)
        {
            lock (shelfLock)
            {
                return user["books"].Values<string>().ToList();
            }
        }

        /// <summary>Puts a book on the shelf; false when it is there already.</summary>
        public bool AddToShelf(JObject user, string folderId)
        {
            lock (shelfLock)
            {
                var books = (JArray)user["books"];
                if (books.Values<string>().Contains(folderId)) return false;
                books.Add(folderId);
                return true;
            }
        }

        /// <summary>Takes a book off the shelf; false when it was not there.</summary>
        public bool RemoveFromShelf(JObject user, string folderId)
        {
            lock (shelfLock)
            {
                var books = (JArray)user["books"];
                var entry = books.FirstOrDefault(t => (string)t == folderId);
                if (entry == null) return false;
                entry.Remove();
                return true;
            }
        }
    }
}
