// Part of the stand-in for the marking and exam services: an HttpListener on 127.0.0.1 that answers
// the calls TeacherAssistant.Marking makes, from an ExamStore.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace MarkingServer
{
    public sealed class MarkingHost : IDisposable
    {
        private const string Marking = "/normal-marking-service/scoringMark/";
        private readonly HttpListener listener = new HttpListener();
        private readonly ExamStore store;
        private readonly string imageDir;
        private Thread thread;

        /// <param name="port">Port on 127.0.0.1.</param>
        /// <param name="imageDir">Folder of answer images (images/NAME.png), or null.</param>
        public MarkingHost(ExamStore store, int port, string imageDir = null)
        {
            this.store = store;
            this.imageDir = imageDir;
            BaseAddress = "http://127.0.0.1:" + port + "/";
            store.ImageBase = BaseAddress;
            listener.Prefixes.Add(BaseAddress);
        }

        public string BaseAddress { get; }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Run) { IsBackground = true, Name = "MarkingHost" };
            thread.Start();
        }

        public void Dispose()
        {
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
        }

        private void Run()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var request = context.Request;
                var path = request.Url.AbsolutePath;
                var query = Parse(request.Url.Query);
                Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery);
                if (request.HttpMethod == "HEAD")
                {
                    response.StatusCode = 200;
                }
                else if (path.StartsWith("/images/"))
                {
                    var file = imageDir == null ? null : Path.Combine(imageDir, Path.GetFileName(path));
                    if (file != null && File.Exists(file))
                        Write(response, File.ReadAllBytes(file), "image/png");
                    else
                        response.StatusCode = 404;
                }
                else
                {
                    JObject body = null;
                    if (request.HttpMethod == "POST")
                    {
                        using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                        {
                            var text = reader.ReadToEnd();
                            var token = string.IsNullOrWhiteSpace(text) ? null : JToken.Parse(text);
                            body = token as JObject ?? new JObject { ["data"] = token };
                        }
                    }
                    var reply = Answer(path, query, body);
                    if (reply == null)
                        response.StatusCode = 404;
                    else
                        Write(response, Encoding.UTF8.GetBytes(reply.ToString(Newtonsoft.Json.Formatting.None)), "application/json; charset=utf-8");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                response.StatusCode = 500;
            }
            finally
            {
                try { response.Close(); } catch (Exception) { }
            }
        }

        /// <summary>
        /// The reply of a call, or null for a path the services don't have.
        /// </summary>
        private JObject Answer(string path, Dictionary<string, string> query, JObject body)
        {
            query.TryGetValue("examId", out string examId);
            if (path == "/normal-marking-service/native/markTasks")
                return WrongExam(examId) ?? Ok(store.Tasks());
            if (!path.StartsWith(Marking))
                return null;
            var name = path.Substring(Marking.Length);
            query.TryGetValue("answerSheetItemId", out string itemId);
            query.TryGetValue("sheetId", out string sheetId);
            switch (name)
            {
                case "getByAnswerSheetItemId":
                case "getByAnswerSheetItemIdWeb":
                    return WrongExam(examId) ?? Paper(store.NextByQuestion(itemId));
                case "getByPerson":
                    return WrongExam(examId) ?? Paper(store.NextByPerson(sheetId));
                case "getHistoryByAnswerSheetItemId":
                case "getHistoryByAnswerSheetItemIdWeb":
                    return WrongExam(examId) ?? Ok(store.History(itemId, null));
                case "getHistoryByPeople":
                    return WrongExam(examId) ?? Ok(store.History(null, sheetId));
                case "queryCtProgressByMarkItem":
                    return WrongExam(examId) ?? Ok(new JArray(store.Tasks().Select(t => new JObject { ["answerSheetItemId"] = t["answerSheetItemId"], ["name"] = t["name"], ["markedCount"] = t["markedCount"], ["totalMarkCount"] = t["totalMarkCount"] })));
                case "queryCtProgressByPeople":
                    return WrongExam(examId) ?? Ok(store.Classes());
                case "getExamPaper":
                    return WrongExam(examId) ?? Ok(store.Raw(sheetId));
                case "reSubmit":
                    if (body == null)
                        return Fail("100001", "缺少提交内容");
                    return WrongExam((string)body["examId"]) ?? Result(store.Submit(body));
                case "addGraffiti":
                    var graffitis = body?["data"] as JArray ?? new JArray();
                    var markIds = graffitis.Select(g => (string)g["markId"]).Distinct().ToList();
                    foreach (var markId in markIds)
                    {
                        var error = store.Attach(markId, "graffitiList", new JArray(graffitis.Where(g => (string)g["markId"] == markId)));
                        if (error != null)
                            return Fail("100002", error);
                    }
                    return Ok(null);
                case "addAnnotation":
                    return Result(store.Attach((string)body?["markId"], "annotationList", body?["data"] as JArray ?? new JArray()));
                default:
                    return null;
            }
        }

        private JObject WrongExam(string examId)
        {
            return examId == store.ExamID ? null : Fail("100003", "考试不存在：" + examId);
        }

        private static JObject Paper(JObject paper)
        {
            // retCodeTypeWhenNoMark=2: nothing left to mark is a reply of its own, not an error.
            return paper == null ? Fail("000002", "没有待批改的试卷") : Ok(paper);
        }

        private static JObject Result(string error) => error == null ? Ok(null) : Fail("100002", error);

        private static JObject Ok(JToken result) => new JObject { ["retCode"] = "000000", ["msg"] = "成功", ["result"] = result };

        private static JObject Fail(string code, string message) => new JObject { ["retCode"] = code, ["msg"] = message, ["result"] = null };

        private static void Write(HttpListenerResponse response, byte[] bytes, string contentType)
        {
            response.StatusCode = 200;
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private static Dictionary<string, string> Parse(string query)
        {
            var result = new Dictionary<string, string>();
            foreach (var pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var i = pair.IndexOf('=');
                var key = Uri.UnescapeDataString(i < 0 ? pair : pair.Substring(0, i));
                result[key] = i < 0 ? "" : Uri.UnescapeDataString(pair.Substring(i + 1).Replace('+', ' '));
            }
            return result;
        }
    }
}
