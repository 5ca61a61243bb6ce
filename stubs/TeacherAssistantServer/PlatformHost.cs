// Part of the stand-in for the platform back end of TeacherAssistant (018): an HttpListener on
// 127.0.0.1 answering the calls of the login, the licence check and the main window from a
// PlatformStore. Paths: the appSettings key names of 018's App.config (e.g. /LoginUrl,
// /ServicesAuthorization), and under /aam/ the platform's own addresses it hands out in its
// parameters (login, user info, session check, experience), under /score/ the credit calls,
// under /oauth/ the partner (third-party) login. Platform answers are JSON with "result"
// ("000000" = success) and "resultStr".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace TeacherAssistantServer
{
    public sealed partial class PlatformHost : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly PlatformStore store;
        private readonly Dictionary<string, Func<Request, JObject>> routes;
        private Thread thread;

        public PlatformHost(PlatformStore store, int port)
        {
            this.store = store;
            BaseAddress = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseAddress);
            routes = new Dictionary<string, Func<Request, JObject>>(StringComparer.OrdinalIgnoreCase)
            {
                // login and platform parameters (HTDomain)
                ["LoginUrl"] = FindPlatforms,
                ["ClientInterfaceUrl"] = ClientInterfaces,
                ["GetUserPlatformParamsUrl"] = PlatformParams,
                ["ServicesAuthorization"] = Authorization,
                ["QuertPartner"] = r => Ok(new JProperty("data", new JArray(store.Partners.Select(p => new JObject(
                    new JProperty("platformName", (string)p["platformName"]), new JProperty("platformCode", (string)p["platformCode"])))))),
                ["SynUserInfoUrl"] = SyncUsers,
                ["BatchSynUserInfoUrl"] = SyncUsers,
                ["TestNetWorkUrl"] = r => Ok(new JProperty("data", new JObject(new JProperty("serverTime", Now())))),
                ["MessageQueryList"] = Messages,
                ["MessageOperate"] = r => SessionOrUser(r) == null ? Refuse("000003", "用户不存在") : Ok(),
                ["GetCheckNewUrl"] = CheckNew,
                ["QueryToolListUrl"] = ToolList,
                ["QueryToolDetailUrl"] = ToolDetail,
                // the platform's own addresses (handed out in ClientInterfaceInfo)
                ["aam/commonAccount/login"] = AccountLogin,
                ["commonAccount/login"] = AccountLogin, // CountryBaseUrl + commonAccount/login (national platform)
                ["aamty/accountBind/login"] = BoundLogin,
                ["LoginFlagCheck"] = QrCheck,
                ["WebLoginUrl"] = WebLogin,
                ["WebLoginNationUrl"] = NationLogin,
                ["LoginFlagCheck/scan"] = QrScan,
                ["aam/user"] = UserInfo,
                ["aam/usessionid/check"] = SessionCheck,
                ["aam/userExperience"] = Experience,
                ["aam/QueryUserOrgInfo"] = OrgInfo,
                ["queryClassStudentReq"] = ClassStudents,
                ["score/total"] = Credit,
                // books (WebAPIDomain)
                ["QueryMyBooksUrl"] = MyBooks,
                ["QueryCatalogUrl"] = Catalog,
                ["QueryPeriodsUrl"] = r => Distinct(r, "period"),
                ["QuerySubjectsUrl"] = r => Distinct(r, "subject"),
                ["QueryEditionsUrl"] = r => Distinct(r, "edition"),
                ["QueryVolumesUrl"] = r => Distinct(r, "volume"),
                ["QueryBookUrl"] = FindBooks,
                ["AddBookUrl"] = AddBook,
                ["DeleteBookUrl"] = DeleteBook,
                ["QueryClassByTeacher"] = TeacherClasses,
                // the textbooks' page images (BookPagesDomain, BZHTDomain)
                ["bookpages"] = BookPage,
                // the network textbook reader's catalogue and page info (BZHTDomain)
                ["QueryCatalog"] = NetworkCatalog,
                ["QueryPageInfo"] = PageInfo,
                // behaviour records (UserBehaviorDomain)
                ["UserBehaviorUpdate"] = r => Ok(),
                ["ErrorLogUrl"] = r => Ok(),
                ["QueryClientActivityInfo"] = Activities,
                // the partner login (OAuth 2, form posts)
                ["oauth/api/oauth2/authorize"] = Authorize,
                ["oauth/api/oauth2/access_token"] = AccessToken,
                ["oauth/api/users/show.json"] = PartnerUser,
                ["oauth/api/users/query_classes.json"] = PartnerClasses,
                ["oauth/api/users/query_students.json"] = PartnerStudents,
            };
            // the modules' calls, one file each (PlatformHost.<Module>.cs)
            AddOnlineTestRoutes();
            AddCoursewareRoutes();
            AddResourceRoutes();
            AddPreLearningRoutes();
            AddHomeworkRoutes();
            AddStartRoutes();
            AddUserRoutes();
            AddToolRoutes();
            AddFileRoutes();
            AddSyncRoutes();
            AddEditorRoutes();
        }

        partial void AddOnlineTestRoutes();
        partial void AddCoursewareRoutes();
        partial void AddResourceRoutes();
        partial void AddPreLearningRoutes();
        partial void AddHomeworkRoutes();
        partial void AddStartRoutes();
        partial void AddUserRoutes();
        partial void AddToolRoutes();
        partial void AddFileRoutes();
        partial void AddSyncRoutes();
        partial void AddEditorRoutes();

        public string BaseAddress { get; }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Run) { IsBackground = true, Name = "PlatformHost" };
            thread.Start();
        }

        public void Dispose()
        {
            try { listener.Stop(); listener.Close(); } catch (Exception) { } // also when Start failed (port taken)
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

        /// <summary>A call: the path after the route, the query and the JSON body (empty when none).</summary>
        private sealed class Request
        {
            public string Rest;
            public System.Collections.Specialized.NameValueCollection Query;
            public JObject Body;
            /// <summary>The body as sent (the parts of a multipart upload) and the call's headers (a download's Range).</summary>
            public byte[] Raw;
            public System.Collections.Specialized.NameValueCollection Headers;
            public int Status = 200;
            /// <summary>Set by a handler to answer a redirect or a page instead of JSON.</summary>
            public string Redirect, Html;
            /// <summary>Set by a handler to answer bytes (a file) instead of JSON, with these headers.</summary>
            public byte[] Bytes;
            public System.Collections.Specialized.NameValueCollection BytesHeaders = new System.Collections.Specialized.NameValueCollection();
        }

        private void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            JObject answer;
            int status = 200;
            try
            {
                string path = context.Request.Url.AbsolutePath.Trim('/');
                // The longest route the path starts with; what follows is Rest (e.g. aam/user/U1001).
                var route = routes.Keys.Where(k => path.Equals(k, StringComparison.OrdinalIgnoreCase) ||
                                                   path.StartsWith(k + "/", StringComparison.OrdinalIgnoreCase))
                                       .OrderByDescending(k => k.Length).FirstOrDefault();
                if (route == null)
                {
                    status = 404;
                    answer = Refuse("999999", "接口不存在：" + path);
                }
                else
                {
                    byte[] raw;
                    using (var buffer = new MemoryStream())
                    {
                        context.Request.InputStream.CopyTo(buffer);
                        raw = buffer.ToArray();
                    }
                    string body = "";
                    if (!(context.Request.ContentType ?? "").StartsWith("multipart/", StringComparison.OrdinalIgnoreCase))
                    {
                        using (var reader = new StreamReader(new MemoryStream(raw), Encoding.UTF8))
                        {
                            body = reader.ReadToEnd();
                        }
                    }
                    var request = new Request
                    {
                        Rest = path.Length > route.Length ? path.Substring(route.Length + 1) : "",
                        Query = context.Request.QueryString,
                        Raw = raw,
                        Headers = context.Request.Headers,
                        // JSON bodies, and the form posts of the partner login.
                        Body = string.IsNullOrWhiteSpace(body) ? new JObject()
                             : body.TrimStart().StartsWith("{") ? JObject.Parse(body)
                             : Form(body)
                    };
                    answer = routes[route](request);
                    status = request.Status;
                    if (request.Redirect != null)
                    {
                        response.Redirect(request.Redirect);
                        response.Close();
                        return;
                    }
                    if (request.Html != null)
                    {
                        byte[] page = Encoding.UTF8.GetBytes(request.Html);
                        response.ContentType = "text/html;charset=utf-8";
                        response.ContentLength64 = page.Length;
                        response.OutputStream.Write(page, 0, page.Length);
                        response.Close();
                        return;
                    }
                    if (request.Bytes != null)
                    {
                        response.StatusCode = status;
                        response.ContentType = "application/octet-stream";
                        foreach (string name in request.BytesHeaders) response.AddHeader(name, request.BytesHeaders[name]);
                        response.ContentLength64 = request.Bytes.Length;
                        response.OutputStream.Write(request.Bytes, 0, request.Bytes.Length);
                        response.Close();
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // A body that is not JSON or lacks what the call needs.
                answer = Refuse("111111", "系统错误：" + ex.Message);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(Newtonsoft.Json.Formatting.None));
            response.StatusCode = status;
            response.ContentType = "application/json;charset=utf-8";
            response.ContentLength64 = bytes.Length;
            try
            {
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception) { }
        }

        private static JObject Form(string body)
        {
            var form = new JObject();
            foreach (var pair in body.Split('&').Where(p => p.Length > 0))
            {
                int eq = pair.IndexOf('=');
                string name = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
                form[name] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
            }
            return form;
        }

        private static JObject Ok(params object[] content)
        {
            var answer = new JObject(new JProperty("result", "000000"), new JProperty("resultStr", "成功"));
            foreach (var item in content) answer.Add(item);
            return answer;
        }

        private static JObject Refuse(string code, string message)
        {
            return new JObject(new JProperty("result", code), new JProperty("resultStr", message));
        }

        private static string Field(JObject body, string name)
        {
            // Calls of the score service nest their fields under "params".
            var inner = body["params"] as JObject;
            return (string)body[name] ?? (inner == null ? null : (string)inner[name]);
        }

        /// <summary>The caller by its session id when it sends one, else by the user id it sends.</summary>
        private JObject SessionOrUser(Request r)
        {
            string session = Field(r.Body, "userSessionId") ?? Field(r.Body, "usessionid");
            if (session != null) return store.SessionUser(session);
            string userId = Field(r.Body, "userId") ?? Field(r.Body, "userid");
            return userId == null ? null : store.UserById(userId);
        }

        private JObject SessionUser(Request r)
        {
            return store.SessionUser(Field(r.Body, "userSessionId") ?? Field(r.Body, "usessionid"));
        }

        #region login

        /// <summary>Step 1 of the login: the platforms of an account (the password is checked in step 3).</summary>
        private JObject FindPlatforms(Request r)
        {
            var user = store.UserByAccount(Field(r.Body, "userName"));
            var code = user == null ? null : store.PlatformOf(user);
            var platform = code == null ? null : store.Platform(code);
            if (platform == null) return Refuse("000001", "用户名或密码错误");
            return Ok(new JProperty("data", new JArray(new JObject(
                new JProperty("id", code),
                new JProperty("platformCode", code),
                new JProperty("platformName", (string)platform["name"]),
                new JProperty("status", "1"),
                new JProperty("platformUrl", BaseAddress),
                new JProperty("loginUrl", BaseAddress + "aam/commonAccount/login"),
                new JProperty("encryption", (string)platform["secretType"])))));
        }

        /// <summary>Step 2: the addresses and parameters of each platform asked for.</summary>
        private JObject ClientInterfaces(Request r)
        {
            var codes = r.Body["loginPlatformCode"]?.Values<string>() ?? Enumerable.Empty<string>();
            var list = codes.Select(store.Platform).Where(p => p != null).Select(InterfaceInfo);
            return Ok(new JProperty("clientInterface", new JArray(list)));
        }

        private JObject PlatformParams(Request r)
        {
            var platform = store.Platform(Field(r.Body, "loginPlatformCode"));
            if (platform == null) return Refuse("301001", "平台不存在");
            return Ok(new JProperty("data", InterfaceInfo(platform)));
        }

        private JObject InterfaceInfo(JObject platform)
        {
            string aam = BaseAddress + "aam/";
            return new JObject(
                new JProperty("platformCode", (string)platform["code"]),
                new JProperty("updateTime", (string)platform["updateTime"]),
                new JProperty("sercretType", (string)platform["secretType"]),
                new JProperty("platformResTag", (string)platform["resTag"]),
                new JProperty("aam_url", aam),
                new JProperty("aam_url_user", aam + "user/"),
                new JProperty("aam_usessionid_check", aam + "usessionid/check/"),
                new JProperty("aam_url_queryClassStudentReq", BaseAddress + "queryClassStudentReq"),
                new JProperty("edu_user_experience", aam + "userExperience?app=ta&userid="),
                new JProperty("workspaceUrl", BaseAddress + "workspace?app=ta&uid="),
                new JProperty("spaceVisitUrl", BaseAddress + "workspace?app=ta"),
                new JProperty("userlogodomain", BaseAddress + "logo/"),
                new JProperty("check_msg", "1"),
                new JProperty("check_msg_time", "300"),
                new JProperty("taskListUrl", BaseAddress + "score/tasks"),
                new JProperty("taskTotalscore", BaseAddress + "score/total"),
                new JProperty("receiveTaskUrl", BaseAddress + "score/receive"),
                new JProperty("jfShopping", ""),
                new JProperty("tempTicket", ""),
                new JProperty("esekUrl", ""),
                new JProperty("login_url", aam + "commonAccount/login"));
        }

        /// <summary>Step 3: account and password on the platform; opens a session.</summary>
        private JObject AccountLogin(Request r)
        {
            var user = store.UserByAccount(Field(r.Body, "account"));
            string code = user == null ? null : store.PlatformOf(user);
            var platform = code == null ? null : store.Platform(code);
            if (platform == null || code != Field(r.Body, "platformcode") ||
                !store.PasswordMatches(user, Field(r.Body, "password"), (string)platform["secretType"]))
            {
                return Refuse("000001", "用户名或密码错误");
            }
            string session = store.OpenSession(user);
            return Ok(new JProperty("usessionid", session), new JProperty("userinfo", UserJson(user, code)));
        }

        /// <summary>Start from the web portal: the user of the portal's session {usessionid, platformCode}.</summary>
        private JObject WebLogin(Request r)
        {
            var user = store.SessionUser(Field(r.Body, "usessionid"));
            if (user == null) return Refuse("000003", "会话已失效");
            string code = store.PlatformOf(user);
            var platform = store.Platform(code);
            var school = store.School((string)user["orgId"]);
            return Ok(new JProperty("userInfo", new JObject(
                    new JProperty("userId", (string)user["personId"]),
                    new JProperty("account", (string)user["account"]),
                    new JProperty("usessionid", Field(r.Body, "usessionid")),
                    new JProperty("realName", (string)user["name"]),
                    new JProperty("userType", (string)user["userType"]),
                    new JProperty("orgId", (string)user["orgId"]),
                    new JProperty("orgName", school == null ? "" : (string)school["name"]),
                    new JProperty("areaId", school == null ? "" : (string)school["areaCode"]),
                    new JProperty("areaName", school == null ? "" : (string)school["areaName"]),
                    new JProperty("platformCode", code),
                    new JProperty("nowTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")))),
                new JProperty("platformData", new JObject(
                    new JProperty("id", code),
                    new JProperty("platformCode", code),
                    new JProperty("platformName", platform == null ? "" : (string)platform["name"]),
                    new JProperty("platformUrl", BaseAddress),
                    new JProperty("loginUrl", BaseAddress + "aam/commonAccount/login"))),
                new JProperty("platformResTag", platform == null ? "0" : (string)platform["resTag"]));
        }

        /// <summary>GET WebLoginNationUrl/{session}: start from the national portal.</summary>
        private JObject NationLogin(Request r)
        {
            var user = store.SessionUser(r.Rest);
            if (user == null) return Refuse("000003", "会话已失效");
            return Ok(new JProperty("userinfo", UserJson(user, store.PlatformOf(user))));
        }

        /// <summary>QR code login of an account bound to QQ or WeChat: {"qq": id} or {"wechat": id}.</summary>
        private JObject BoundLogin(Request r)
        {
            var user = store.UserByThirdAccount("qq", Field(r.Body, "qq")) ?? store.UserByThirdAccount("wechat", Field(r.Body, "wechat"));
            if (user == null) return Refuse("301004", "该账号未绑定");
            string code = store.PlatformOf(user);
            return Ok(new JProperty("usessionid", store.OpenSession(user)), new JProperty("userinfo", UserJson(user, code)),
                new JProperty("data", new JObject(new JProperty("platformCode", code))));
        }

        /// <summary>
        /// LoginFlagCheck: the client polls with the flag its QR code shows; data stays null until the
        /// phone has confirmed the scan (LoginFlagCheck/scan), then carries the login once.
        /// </summary>
        private JObject QrCheck(Request r)
        {
            var info = store.TakeScan(Field(r.Body, "loginFlag"));
            return Ok(new JProperty("data", info));
        }

        /// <summary>
        /// LoginFlagCheck/scan: what the phone app sends after scanning, {loginFlag, account, password}
        /// or {loginFlag, qq|wechat}. A wrong password or an unbound account is refused here.
        /// </summary>
        private JObject QrScan(Request r)
        {
            string flag = Field(r.Body, "loginFlag");
            if (string.IsNullOrEmpty(flag)) return Refuse("111111", "缺少loginFlag");
            var info = new JObject(new JProperty("loginFlag", flag), new JProperty("timestamp", DateTime.Now.ToString("yyyyMMddHHmmss")));
            string qq = Field(r.Body, "qq"), wechat = Field(r.Body, "wechat");
            if (qq != null || wechat != null)
            {
                if (store.UserByThirdAccount(qq != null ? "qq" : "wechat", qq ?? wechat) == null) return Refuse("301004", "该账号未绑定");
                info.Add(new JProperty("operType", qq != null ? "3" : "4"));
                info.Add(new JProperty("thirdAccount", qq ?? wechat));
            }
            else
            {
                var user = store.UserByAccount(Field(r.Body, "account"));
                if (user == null || (string)user["password"] != Field(r.Body, "password")) return Refuse("000001", "用户名或密码错误");
                string code = store.PlatformOf(user);
                info.Add(new JProperty("operType", "1"));
                info.Add(new JProperty("account", (string)user["account"]));
                // The client sends this on as RC4 of it (the QR form of the password check).
                info.Add(new JProperty("password", PlatformStore.Md5((string)user["password"])));
                info.Add(new JProperty("loginPlatformCode", code));
                info.Add(new JProperty("userPlatformCode", code));
            }
            store.PutScan(flag, info);
            return Ok();
        }

        private JObject UserJson(JObject user, string platformCode)
        {
            var school = store.School((string)user["orgId"]);
            var classes = user["classes"].Values<string>().Select(store.Class).Where(c => c != null).Select(c => new JObject(
                new JProperty("classid", (string)c["classId"]),
                new JProperty("classname", (string)c["className"]),
                new JProperty("grade", (string)c["grade"]),
                new JProperty("classNum", c["students"].Count())));
            return new JObject(
                new JProperty("account", (string)user["account"]),
                new JProperty("personid", (string)user["personId"]),
                new JProperty("name", (string)user["name"]),
                new JProperty("usertype", (string)user["userType"]),
                new JProperty("orgaid", (string)user["orgId"]),
                new JProperty("organame", school == null ? "" : (string)school["name"]),
                new JProperty("areaCode", school == null ? "" : (string)school["areaCode"]),
                new JProperty("areaName", school == null ? "" : (string)school["areaName"]),
                new JProperty("platformCode", platformCode),
                new JProperty("nowTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
                new JProperty("semesterType", "1"),
                new JProperty("teachesubjectlist", new JArray(classes)),
                new JProperty("userlogolist", new JArray()));
        }

        /// <summary>GET aam/user/{personId}: the user's details (the login reads them after step 3).</summary>
        private JObject UserInfo(Request r)
        {
            var user = store.UserById(r.Rest);
            if (user == null) return Refuse("000004", "用户不存在");
            return Ok(new JProperty("userinfo", UserJson(user, store.PlatformOf(user))));
        }

        /// <summary>GET aam/usessionid/check/{session}: the heartbeat.</summary>
        private JObject SessionCheck(Request r)
        {
            return store.SessionUser(r.Rest) == null ? Refuse("000003", "会话已失效") : Ok();
        }

        private JObject OrgInfo(Request r)
        {
            var user = store.UserById(Field(r.Body, "personid"));
            if (user == null) return Refuse("000004", "用户不存在");
            var school = store.School((string)user["orgId"]);
            return Ok(new JProperty("userInfo", new JObject(
                new JProperty("areaCode", school == null ? "" : (string)school["areaCode"]),
                new JProperty("areaName", school == null ? "" : (string)school["areaName"]))));
        }

        /// <summary>The experience level: one level a 100 points.</summary>
        private JObject Experience(Request r)
        {
            var user = store.UserById(Field(r.Body, "userId"));
            if (user == null) return Refuse("000004", "用户不存在");
            int experience = (int)user["experience"];
            int level = experience / 100 + 1;
            return Ok(new JProperty("data", new JObject(
                new JProperty("experience", experience),
                new JProperty("level", level),
                new JProperty("name", "LV" + level),
                new JProperty("start", ((level - 1) * 100).ToString()),
                new JProperty("end", (level * 100).ToString()))));
        }

        private JObject Credit(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000004", "用户不存在");
            return Ok(new JProperty("data", new JObject(new JProperty("usercredit", (int)user["credit"]))));
        }

        #endregion

        #region licence

        /// <summary>
        /// CheckServicesAuthorization: this stand-in sells no licence, so every user is refused
        /// with 002001 (his school bought none); the platform parameters still come with it.
        /// </summary>
        private JObject Authorization(Request r)
        {
            var data = new JObject(
                new JProperty("check_msg", "1"),
                new JProperty("check_msg_time", "300"),
                new JProperty("activityTag", "0"),
                new JProperty("have1s1k", "0"),
                new JProperty("jftaskTag", "0"));
            return new JObject(new JProperty("result", "002001"), new JProperty("resultStr", "学校未购买授权"), new JProperty("data", data));
        }

        #endregion

        #region classes

        private JObject ClassStudents(Request r)
        {
            var c = store.Class(Field(r.Body, "classid"));
            if (c == null) return Refuse("000004", "班级不存在");
            return Ok(new JProperty("userinfo", new JArray(c["students"].Children<JObject>().Select(s => new JObject(
                new JProperty("userId", (string)s["userId"]),
                new JProperty("realName", (string)s["realName"]),
                new JProperty("classId", (string)c["classId"]),
                new JProperty("className", (string)c["className"]))))));
        }

        private JObject TeacherClasses(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000004", "用户不存在");
            return Ok(new JProperty("data", new JArray(user["classes"].Values<string>().Select(store.Class).Where(c => c != null).Select(c => new JObject(
                new JProperty("classId", (string)c["classId"]),
                new JProperty("className", (string)c["className"]))))));
        }

        /// <summary>
        /// The caller's messages ("messages" of his user), newest first: the unread (status 1) or
        /// the read ones (status 0), those whose theme or content holds key when sent; one page,
        /// in "data", with the count of all.
        /// </summary>
        private JObject Messages(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "用户不存在");
            int status = (int?)r.Body["status"] ?? 1, page = Math.Max(1, (int?)r.Body["currPage"] ?? 1), size = Math.Max(1, (int?)r.Body["pageSize"] ?? 10);
            string key = Field(r.Body, "key") ?? "";
            var found = (user["messages"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
                .Where(m => (int)m["status"] == status && (((string)m["theme"]).Contains(key) || ((string)m["content"]).Contains(key)))
                .OrderByDescending(m => (string)m["createTime"], StringComparer.Ordinal).ToList();
            return Ok(new JProperty("data", new JArray(found.Skip((page - 1) * size).Take(size).Select(m => m.DeepClone()))),
                new JProperty("count", found.Count), new JProperty("currPage", page), new JProperty("pageSize", size));
        }

        /// <summary>The activities of the platform platformCode names that have begun and not ended.</summary>
        private JObject Activities(Request r)
        {
            var platform = store.Platform(Field(r.Body, "platformCode"));
            if (platform == null) return Refuse("000004", "平台不存在");
            string now = Now();
            var current = (platform["activities"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
                .Where(a => string.CompareOrdinal((string)a["startTime"], now) <= 0 && string.CompareOrdinal(now, (string)a["endTime"]) <= 0)
                .Select(a => { var copy = (JObject)a.DeepClone(); copy["platformCode"] = platform["code"]; return copy; });
            return Ok(new JProperty("data", new JArray(current)));
        }

        /// <summary>
        /// The client's user sync: one user's info, or a list of them (the batch); the sync time
        /// (createTime) of each is kept with the user. Refused, keeping none, when one is no user
        /// of the platform.
        /// </summary>
        private JObject SyncUsers(Request r)
        {
            var sent = JToken.Parse(Encoding.UTF8.GetString(r.Raw));
            var entries = sent is JArray list ? list.Children<JObject>().ToList() : new List<JObject> { (JObject)sent };
            var users = entries.Select(e => store.UserById((string)e["userId"])).ToList();
            int unknown = users.IndexOf(null);
            if (unknown >= 0) return Refuse("000004", "用户不存在：" + (string)entries[unknown]["account"]);
            for (int i = 0; i < users.Count; i++)
            {
                lock (users[i]) users[i]["synTime"] = (string)entries[i]["createTime"];
            }
            return Ok(new JProperty("data", users.Count));
        }

        #endregion

        #region books

        private JObject BookJson(JObject book, string userId)
        {
            return new JObject(
                // A shelf entry's id is "<userId>-<folderId>"; a catalogue book's is its folder id.
                new JProperty("id", string.IsNullOrEmpty(userId) ? (string)book["folderId"] : userId + "-" + (string)book["folderId"]),
                new JProperty("folderId", (string)book["folderId"]),
                new JProperty("folderName", (string)book["folderName"]),
                new JProperty("periodId", (string)book["periodId"]),
                new JProperty("subjectId", (string)book["subjectId"]),
                new JProperty("subjectName", (string)book["subjectName"]),
                new JProperty("editionId", (string)book["editionId"]),
                new JProperty("editionName", (string)book["editionName"]),
                new JProperty("volumeId", (string)book["volumeId"]),
                new JProperty("volumeName", (string)book["volumeName"]));
        }

        /// <summary>The teacher's shelf.</summary>
        private JObject MyBooks(Request r)
        {
            var user = SessionUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            var books = store.Shelf(user).Select(store.Book).Where(b => b != null).Select(b => BookJson(b, (string)user["personId"]));
            return Ok(new JProperty("data", new JArray(books)));
        }

        /// <summary>The chapters of a textbook, as one page.</summary>
        private JObject Catalog(Request r)
        {
            if (SessionUser(r) == null) return Refuse("000003", "会话已失效");
            var book = store.Book(Field(r.Body, "parentId"));
            var chapters = book == null ? new JArray() : new JArray(book["chapters"].Children<JObject>().Select(c => (JObject)c.DeepClone()));
            return Ok(new JProperty("data", new JObject(
                new JProperty("list", chapters),
                new JProperty("pageInfo", new JObject(new JProperty("recordCount", chapters.Count), new JProperty("totalPage", 1))))));
        }

        /// <summary>Page pageNo (from 1) of a textbook's "pages" (JPEG, Base64); null when it has no such page.</summary>
        private byte[] PageImage(string folderId, string pageNo)
        {
            int n;
            var pages = int.TryParse(pageNo, out n) ? store.Book(folderId)?["pages"] as JArray : null;
            return pages == null || n < 1 || n > pages.Count ? null : Convert.FromBase64String((string)pages[n - 1]);
        }

        /// <summary>A page image of a textbook: bookpages/folderId/n/n.jpg is the n-th of its "pages".</summary>
        private JObject BookPage(Request r)
        {
            var parts = r.Rest.Split('/');
            r.Bytes = parts.Length == 3 && parts[2] == parts[1] + ".jpg" ? PageImage(parts[0], parts[1]) : null;
            if (r.Bytes == null)
            {
                r.Status = 404;
                return Refuse("000004", "页面不存在");
            }
            return null;
        }

        /// <summary>
        /// The catalogue of the network textbook BookId (its folder id): its chapters with the pages
        /// its "chapterPages" gives them, its name and where its page images are (suffixUrl, under
        /// BZHTDomain). A book without pages has an empty catalogue.
        /// </summary>
        private JObject NetworkCatalog(Request r)
        {
            var book = store.Book(Field(r.Body, "BookId"));
            var pages = book?["chapterPages"] as JObject ?? new JObject();
            var chapters = (book?["chapters"].Children<JObject>() ?? Enumerable.Empty<JObject>()).Where(c => pages[(string)c["chapterId"]] != null);
            return Ok(new JProperty("ebookName", (string)book?["folderName"]), new JProperty("suffixUrl", "bookpages/" + (string)book?["folderId"]),
                new JProperty("data", new JArray(chapters.Select(c => new JObject(
                    new JProperty("ChapterId", (string)c["chapterId"]), new JProperty("ParentId", (string)c["chapterPId"]),
                    new JProperty("Name", (string)c["chapterTitle"]), new JProperty("StartExecuteCode", (string)pages[(string)c["chapterId"]][0]),
                    new JProperty("EndExecuteCode", (string)pages[(string)c["chapterId"]][1]))))));
        }

        /// <summary>Where page PageNo of the network textbook BookId is: the address of its image and its size in bytes.</summary>
        private JObject PageInfo(Request r)
        {
            string folderId = Field(r.Body, "BookId"), pageNo = Field(r.Body, "PageNo");
            var image = PageImage(folderId, pageNo);
            if (image == null) return Refuse("000004", "页面不存在");
            return Ok(new JProperty("data", new JObject(new JProperty("PageImageUrl", BaseAddress + "bookpages/" + folderId + "/" + pageNo + "/" + pageNo + ".jpg"),
                new JProperty("ImageSize", image.Length.ToString()))));
        }

        /// <summary>Books of the catalogue matching the ids the body gives (periodId, subjectId, ...).</summary>
        private IEnumerable<JObject> Matching(JObject body)
        {
            return store.Books.Where(b => new[] { "periodId", "subjectId", "editionId", "volumeId" }
                .All(k => string.IsNullOrEmpty(Field(body, k)) || Field(body, k) == (string)b[k]));
        }

        /// <summary>The periods, subjects, editions or volumes of the matching books.</summary>
        private JObject Distinct(Request r, string kind)
        {
            if (SessionUser(r) == null) return Refuse("000003", "会话已失效");
            var list = Matching(r.Body).GroupBy(b => (string)b[kind + "Id"]).Select(g => new JObject(
                new JProperty(kind + "Id", g.Key),
                new JProperty(kind + "Name", (string)g.First()[kind + "Name"])));
            return Ok(new JProperty("data", new JArray(list)));
        }

        private JObject FindBooks(Request r)
        {
            if (SessionUser(r) == null) return Refuse("000003", "会话已失效");
            return Ok(new JProperty("data", new JArray(Matching(r.Body).Select(b => BookJson(b, "")))));
        }

        private JObject AddBook(Request r)
        {
            var user = SessionUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            var book = store.Book(Field(r.Body, "textbookId"));
            if (book == null) return Refuse("000004", "教材不存在");
            if (!store.AddToShelf(user, (string)book["folderId"])) return Refuse("000002", "教材已在书架上");
            return Ok(new JProperty("data", BookJson(book, (string)user["personId"])));
        }

        private JObject DeleteBook(Request r)
        {
            var user = SessionUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            string id = Field(r.Body, "id") ?? "";
            string prefix = (string)user["personId"] + "-";
            // The shelf id is "<userId>-<folderId>"; a bare folder id is taken too.
            string folderId = id.StartsWith(prefix, StringComparison.Ordinal) ? id.Substring(prefix.Length) : id;
            return store.RemoveFromShelf(user, folderId) ? Ok() : Refuse("000004", "书架上没有该教材");
        }

        #endregion

        #region partner login

        /// <summary>
        /// GET: the partner's sign-in page; POST (account, password, client_id, redirect_uri): on
        /// success back to redirect_uri with ?code=.
        /// </summary>
        private JObject Authorize(Request r)
        {
            string clientId = Field(r.Body, "client_id") ?? r.Query["client_id"];
            string redirect = Field(r.Body, "redirect_uri") ?? r.Query["redirect_uri"];
            if (store.Partner(clientId) == null || string.IsNullOrEmpty(redirect))
            {
                r.Status = 400;
                return new JObject(new JProperty("error", "invalid_client"));
            }
            string error = "";
            if (r.Body["account"] != null)
            {
                var user = store.UserByAccount(Field(r.Body, "account"));
                if (user != null && (string)user["password"] == Field(r.Body, "password"))
                {
                    r.Redirect = redirect + (redirect.Contains("?") ? "&" : "?") + "code=" + store.IssueCode(user, clientId);
                    return null;
                }
                error = "<p>用户名或密码错误</p>";
            }
            r.Html = "<html><body>" + error + "<form method=\"post\" action=\"/oauth/api/oauth2/authorize\">" +
                     "<input type=\"hidden\" name=\"client_id\" value=\"" + WebUtility.HtmlEncode(clientId) + "\"/>" +
                     "<input type=\"hidden\" name=\"redirect_uri\" value=\"" + WebUtility.HtmlEncode(redirect) + "\"/>" +
                     "<input name=\"account\"/><input type=\"password\" name=\"password\"/><input type=\"submit\" value=\"登录\"/>" +
                     "</form></body></html>";
            return null;
        }

        private JObject AccessToken(Request r)
        {
            var partner = store.Partner(Field(r.Body, "client_id"));
            string userId = null;
            string token = partner == null || (string)partner["appKey"] != Field(r.Body, "client_secret") ||
                           Field(r.Body, "grant_type") != "authorization_code"
                ? null : store.RedeemCode(Field(r.Body, "code"), (string)partner["appId"], out userId);
            if (token == null)
            {
                r.Status = 400;
                return new JObject(new JProperty("error", "invalid_grant"));
            }
            return new JObject(new JProperty("access_token", token), new JProperty("uid", userId), new JProperty("expires_in", 7200));
        }

        /// <summary>The caller of a partner call, by its token; 401 when the token is unknown (or not the uid's).</summary>
        private JObject TokenUser(Request r, string tokenField)
        {
            var user = store.TokenUser(Field(r.Body, tokenField));
            string uid = Field(r.Body, "uid");
            if (user == null || (uid != null && uid != (string)user["personId"]))
            {
                r.Status = 401;
                return null;
            }
            return user;
        }

        private JObject PartnerUser(Request r)
        {
            var user = TokenUser(r, "access_token");
            if (user == null) return new JObject(new JProperty("error", "invalid_token"));
            var school = store.School((string)user["orgId"]);
            bool teacher = (string)user["userType"] == "1";
            return new JObject(
                new JProperty("uid", (string)user["personId"]),
                new JProperty("login_name", (string)user["account"]),
                new JProperty("nick_name", (string)user["name"]),
                new JProperty("real_name", (string)user["name"]),
                new JProperty("email", ""),
                new JProperty("gender", 0),
                // The partner's types: 10002 teacher, 10001 student.
                new JProperty("user_type", teacher ? 10002 : 10001),
                new JProperty("user_type_name", teacher ? "教师" : "学生"),
                new JProperty("user_status", 1),
                new JProperty("unit_id", school == null ? 0 : (int)school["unitId"]),
                new JProperty("unit_name", school == null ? "" : (string)school["name"]),
                new JProperty("id_card", ""),
                new JProperty("modified_date", ""),
                new JProperty("space_url", BaseAddress + "workspace?app=ta&uid=" + (string)user["personId"]),
                new JProperty("student_no", ""),
                new JProperty("class_list", new JArray()));
        }

        private JObject PartnerClasses(Request r)
        {
            var user = TokenUser(r, "accessToken");
            if (user == null || Field(r.Body, "userid") != (string)user["personId"])
            {
                r.Status = 401;
                return new JObject(new JProperty("error", "invalid_token"));
            }
            return new JObject(new JProperty("classlist", new JArray(user["classes"].Values<string>().Select(store.Class).Where(c => c != null)
                .Select(c => new JObject(new JProperty("id", (string)c["classId"]), new JProperty("name", (string)c["className"]))))));
        }

        private JObject PartnerStudents(Request r)
        {
            var user = TokenUser(r, "accessToken");
            if (user == null) return new JObject(new JProperty("error", "invalid_token"));
            var c = store.Class(Field(r.Body, "classId"));
            var students = c == null ? new JArray() : new JArray(c["students"].Children<JObject>().Select(st => new JObject(
                new JProperty("userId", (string)st["userId"]), new JProperty("userTrueName", (string)st["realName"]))));
            return new JObject(new JProperty("classuser", students));
        }

        #endregion

        #region tools and update

        private JObject ToolList(Request r)
        {
            if (SessionUser(r) == null) return Refuse("000003", "会话已失效");
            return Ok(new JProperty("data", store.Tools.DeepClone()));
        }

        private JObject ToolDetail(Request r)
        {
            var tool = store.Tools.Children<JObject>().FirstOrDefault(t => (string)t["id"] == r.Query["id"]);
            return tool == null ? Refuse("000004", "工具不存在") : Ok(new JProperty("data", tool.DeepClone()));
        }

        /// <summary>The update check: the newest version above the one the client sends, if any.</summary>
        private JObject CheckNew(Request r)
        {
            Version current;
            if (!System.Version.TryParse(Field(r.Body, "versionCode") ?? "", out current))
            {
                return new JObject(new JProperty("result", "111111"), new JProperty("resultDesc", "版本号无效"));
            }
            var newest = store.Versions.Children<JObject>()
                .Where(v => System.Version.Parse((string)v["versionCode"]) > current)
                .OrderByDescending(v => System.Version.Parse((string)v["versionCode"])).FirstOrDefault();
            return new JObject(new JProperty("result", "000000"), new JProperty("resultDesc", "成功"),
                new JProperty("isNew", newest == null ? "0" : "1"), new JProperty("data", newest == null ? null : newest.DeepClone()));
        }

        #endregion
    }
}
