// Stands in for the update server that the silent update of WindowsServiceHost asks
// (GetCheckNewSilentUrl_2 under HTDomain in TeacherAssistant.exe.config) and downloads packages from.
// Usage: UpdateServer <port> [packagesFolder]; listens on http://127.0.0.1:<port>/ only.
// The folder (default: Packages beside the exe) holds packages named <versionCode>.zip; the newest one
// newer than the asked versionCode is offered, its download URL pointing back at this server.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UpdateServer
{
    public static class Program
    {
        static string prefix;
        static string folder;

        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            folder = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Packages");
            Directory.CreateDirectory(folder);
            prefix = "http://127.0.0.1:" + port + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("listening " + prefix);
            Console.Out.Flush();
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        static void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            if (context.Request.HttpMethod == "GET" && path.StartsWith("/package/"))
            {
                string file = Path.Combine(folder, Path.GetFileName(path));
                if (!File.Exists(file))
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                byte[] data = File.ReadAllBytes(file);
                context.Response.ContentType = "application/zip";
                context.Response.ContentLength64 = data.Length;
                context.Response.OutputStream.Write(data, 0, data.Length);
                return;
            }
            if (context.Request.HttpMethod != "POST")
            {
                context.Response.StatusCode = 404;
                return;
            }
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            var asked = JObject.Parse(body);
            Version current = Version.Parse((string)asked["versionCode"]);
            var newest = Directory.GetFiles(folder, "*.zip")
                .Select(f => Path.GetFileNameWithoutExtension(f))
                .Select(n => { Version v; return Version.TryParse(n, out v) ? v : null; })
                .Where(v => v != null && v > current)
                .OrderByDescending(v => v)
                .FirstOrDefault();
            object answer;
            if (newest == null)
            {
                answer = new { result = "000000", resultDesc = "", isNew = "0" };
            }
            else
            {
                string code = newest.ToString();
                answer = new
                {
                    result = "000000",
                    resultDesc = "",
                    isNew = "1",
                    data = new
                    {
                        id = code,
                        softName = "TeacherAssistant",
                        versionCode = code,
                        updateContent = "",
                        forceUpdate = "0",
                        userUpdate = "0",
                        allUserUpgrade = "1",
                        upgradePackage = prefix + "package/" + code + ".zip",
                        fileSize = new FileInfo(Path.Combine(folder, code + ".zip")).Length.ToString()
                    }
                };
            }
            byte[] json = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            context.Response.ContentType = "application/json;charset=utf-8";
            context.Response.ContentLength64 = json.Length;
            context.Response.OutputStream.Write(json, 0, json.Length);
        }
    }
}
