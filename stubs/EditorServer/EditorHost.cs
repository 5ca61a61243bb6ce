// Stand-in for the courseware editor's back end: answers netbk/userLogin and netbk/mycoursewarelist on 127.0.0.1
// in the XML the editor's DAL (024 DAL/NetModel) reads.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace EditorServer
{
    public class EditorHost : IDisposable
    {
        private readonly EditorStore store;
        private readonly HttpListener listener = new HttpListener();
        private Thread thread;

        public EditorHost(EditorStore store, int port)
        {
            this.store = store;
            BaseAddress = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseAddress);
        }

        public string BaseAddress { get; private set; }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                try
                {
                    string body;
                    using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }
                    var form = HttpUtility.ParseQueryString(ctx.Request.HttpMethod == "GET" ? ctx.Request.Url.Query.TrimStart('?') : body);
                    string reply = Answer(ctx.Request.Url.AbsolutePath.Trim('/'), form);
                    ctx.Response.StatusCode = reply == null ? 404 : 200;
                    byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "not found");
                    ctx.Response.ContentType = "text/xml; charset=utf-8";
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                catch (Exception ex)
                {
                    ctx.Response.StatusCode = 500;
                    byte[] bytes = Encoding.UTF8.GetBytes(ex.Message);
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                finally
                {
                    ctx.Response.Close();
                }
            }
        }

        public string Answer(string path, NameValueCollection form)
        {
            switch (path)
            {
                case "netbk/userLogin":
                    return Login(form["account"], form["password"]);
                case "netbk/mycoursewarelist":
                    return CoursewareList(form["personid"], ToInt(form["currentpage"], 1), ToInt(form["pagesize"], 10));
                default:
                    return null;
            }
        }

        private string Login(string account, string password)
        {
            var user = store.FindUser(account);
            bool ok = user != null && user.Password == password;
            var result = new XElement("result", new XAttribute("code", ok ? "000000" : "000005"),
                new XElement("message", ok ? "ok" : "wrong account or password"),
                new XElement("systemTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
                new XElement("guid", ok ? Guid.NewGuid().ToString() : string.Empty));
            var root = new XElement("root", result);
            if (ok)
            {
                root.Add(new XElement("ueserinfo",
                    new XAttribute("personid", user.Personid), new XAttribute("name", user.Name ?? string.Empty),
                    new XAttribute("account", user.Account), new XAttribute("phone_number", user.Phone ?? string.Empty),
                    new XAttribute("email", user.Email ?? string.Empty)));
                root.Add(new XElement("product_list",
                    new XElement("list", user.Products.Select(p => new XElement("item", new XAttribute("id", p.Id), new XAttribute("name", p.Name)))),
                    // No product is ever sold by this stand-in: the licence check (CheckPower) refuses.
                    new XElement("sale_product_list")));
            }
            return new XDocument(root).ToString();
        }

        private string CoursewareList(string personid, int page, int size)
        {
            var mine = store.Coursewares.Where(c => c.Personid == personid).ToList();
            var body = new XElement("body", new XAttribute("count", mine.Count), new XAttribute("currentpage", page), new XAttribute("pagesize", size));
            foreach (var c in mine.Skip((Math.Max(page, 1) - 1) * size).Take(size))
            {
                body.Add(new XElement("courseware",
                    new XElement("course_ware_id", c.Id), new XElement("course_ware_name", c.Name),
                    new XElement("course_ware_author", c.Author), new XElement("course_ware_describe", c.Describe),
                    new XElement("file_size", c.Size), new XElement("update_time", c.Updated),
                    new XElement("download_number", "0"), new XElement("view_number", "0"),
                    new XElement("rjs_grade_id", c.Grade), new XElement("rjs_version_id", c.Version), new XElement("rjs_chapter_id", c.Chapter)));
            }
            return new XDocument(new XElement("root", body)).ToString();
        }

        private static int ToInt(string s, int fallback)
        {
            int n;
            return int.TryParse(s, out n) ? n : fallback;
        }

        public void Dispose()
        {
            if (listener.IsListening)
            {
                listener.Stop();
            }
            listener.Close();
        }
    }
}
