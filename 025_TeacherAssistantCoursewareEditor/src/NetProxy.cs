/*
 * Builds query strings for a course-material web service and sends each one as a blocking HTTP
 * POST, handing the raw response text to the CallBackResult delegate together with the caller's
 * key. Each public method gathers its non-blank arguments into name=value pairs joined by &. Some
 * return false early when a required argument is blank, and many record an operation code in
 * iflag. The pairs then go to one of three CreateHttpwebRequest overloads, which decide whether
 * they travel in the URL or the body and whether to add the user, version, section and subject
 * values read from the WPF Application at construction. Exceptions inside those overloads are
 * logged and swallowed, so a failed request produces no callback and no error for the caller.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Xml.Serialization;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    /// <summary>
    /// The second argument false makes uses of this class a compiler warning rather than an error,
    /// so existing callers still build.
    /// </summary>
    [Obsolete("已经作废此类，请使用HttpHelper类", false)]

    public class NetProxy
    {
        /// <summary>
        /// Read once when the type is first initialised. Every instance URL field below copies it
        /// in its own initializer, so each instance keeps the host:port that was current when it
        /// was constructed.
        /// </summary>
        private static string IPAddress = IPConfig.IPAndPort;
        private static readonly string LoginServiceUrl = "";
        private const string UserInfo = "http://api.eduyun.cn/eduuser/userinfobyaccount";
        
        /// <summary>
        /// Placed between name=value pairs. Each builder appends it only when hasParameter shows
        /// that an earlier pair has already been written, so a query never starts with it.
        /// </summary>
        private const string strSymble = "&";

        #region URL地址配置信息
        /// <summary>
        /// Every endpoint is plain http on the configured host under /netbk/. These strings are
        /// instance fields built at construction, and all public methods pick their target from
        /// them.
        /// </summary>
        string UserLoginUrl = "http://" + IPAddress + "/netbk/userLogin";//用户登录

        //添加新资源服务接口地址
        string DemoCourseware = "http://" + IPAddress + "/netbk/queryDemoCourseware";//查询演示课件

        string ShareCourseware = "http://" + IPAddress + "/netbk/querySharedCourseware";//案例资源

        string SubjectMediaResources = "http://" + IPAddress + "/netbk/querySubjectToolInfo";//学科工具库

        string PreviewCourse = "http://" + IPAddress + "/netbk/viewDemoCourseware";//预览演示课件

        string PreviewSubjectToolMedia = "http://" + IPAddress + "/netbk/viewSubjectToolInfo";//预览学科工具库的媒体资源

        string ReleaseCourseware = "http://" + IPAddress + "/netbk/releaseCourseware";//发布课件

        string AddDownloadCollect = "http://" + IPAddress + "/netbk/addViewDownloadCollect";//增加下载收藏

        string EBookUrl = "http://" + IPAddress + "/netbk/queryEbook";//获取我的电子书包

        string GradeUrl = "http://" + IPAddress + "/netbk/gradeInfoList";//获取年级列表

        string VersionInfo = "http://" + IPAddress + "/netbk/versionInfoList";//获取版本列表

        string ChapterInfoUrl = "http://" + IPAddress + "/netbk/querychapterinfo";//编辑区获取目录

        string MediaResources = "http://" + IPAddress + "/netbk/querySourcematerial";//课件预览区获取素材资源

        string PreviewMediaResources = "http://" + IPAddress + "/netbk/viewSourcematerialInfo";//预览课件的素材

        string MyCourseware = "http://" + IPAddress + "/netbk/mycoursewarelist";//获取我的课件

        string MyCoursewareChangeMenu = "http://" + IPAddress + "/netbk/updatemycourseware";//修改课件章节

        /// <summary>
        /// Points at the same path as ReleaseCourseware. PublishMyCoursewareInfo posts here.
        /// </summary>
        string MyCoursewarePublish = "http://" + IPAddress + "/netbk/releaseCourseware";//发布课件

        string MyCoursewareDelete = "http://" + IPAddress + "/netbk/deletemycourseware";//删除课件

        string ClientInfo = "http://" + IPAddress + "/netbk/clientInfo";

        string CoursewareTemplate = "http://" + IPAddress + "/netbk/queryCoursewareTemplate";

        string DownloadClientCount = "http://" + IPAddress + "/netbk/addClientDownloadLog";

        #endregion

        /// <summary>
        /// Captured at construction, so an instance has to be created while a WPF Application
        /// exists. Its members are reached only through dynamic binding, which means a missing
        /// member fails at run time rather than at compile time.
        /// </summary>
        object app = Application.Current;
        /// <summary>
        /// These four values fill the personid, versioncode, studysection and subjectid pairs that
        /// the request overloads add. They stay empty when the bool constructor is used.
        /// </summary>
        string persionID = "";
        string versioncode = "";
        string section = "";
        string subjectId = "";
        /// <summary>
        /// The operation code set by the query methods: 0 login, 1 demo courseware or template, 2
        /// shared courseware, 3 subject tools, 4 to 13 for the later queries in this class. Some
        /// methods set it before sending and some after the request and callback have finished. In
        /// the second case, a callback that reads it still sees the previous code.
        /// </summary>
        public int iflag = -1; //当前的操作类型
        /// <summary>
        /// Leaves the identity fields at their empty defaults and reads nothing from the
        /// application object. Identity pairs are then sent with empty values, for example
        /// "personid=&amp;versioncode=".
        /// </summary>
        public NetProxy(bool Isplay)
        {
        }

        string strPara = "";
        public NetProxy()
        {
            // Each value is resolved through dynamic binding on the running Application. If a
            // member is absent, the binder throws and the constructor fails.
            persionID = ((dynamic)this.app).NetCallShowUser.UserID;
            versioncode = ((dynamic)this.app).VersionCode;
            section = ((dynamic)this.app).NetSection;
            subjectId = ((dynamic)this.app).SubjectId;
        }


        public static string CallService(string url)
        {
            return "";
        }

        /// <summary>
        /// The result argument is the whole response body as a string. The state argument is the
        /// key object the caller passed to the query method, which lets one handler tell apart the
        /// requests that share it.
        /// </summary>
        public delegate void CallbackResult(object result, object state);
        /// <summary>
        /// Must be set before any query is issued, because it is invoked synchronously inside the
        /// request call. If it is null, the response is read and discarded. An exception thrown by
        /// the handler is caught and logged by the request code and is not passed back to the
        /// caller.
        /// </summary>
        public CallbackResult CallBackResult;

        /// <summary> 
        /// 下载客户端统计；DownloadClientCount
        /// </summary> 
        public void DownloadClientCounts(object key, string versioncode, string personid = "")
        {
            // Both pairs are optional. For versioncode "abc" and personid "p7" the result is
            // "versioncode=abc&personid=p7"; with only personid it is "personid=p7", because no
            // separator is written before the first pair.
            StringBuilder strb = new StringBuilder();
            bool hasParameter = false;
            if (!String.IsNullOrWhiteSpace(versioncode))
            {
                hasParameter = true;
                strb.Append("versioncode=");
                strb.Append(versioncode);
            }
            if (!String.IsNullOrWhiteSpace(personid))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("personid=");
                strb.Append(personid);
            }
            // Goes through the bare overload, so no identity or section pairs are added. If both
            // arguments are blank, the URL ends with a lone "?".
            CreateHttpwebRequest(DownloadClientCount + "?" + strb.ToString(), key);
        }

        /// <summary>
        /// 获取是否有客户端更新
        /// </summary>
        /// <param name="key"></param>
        public void GetskClientInfo(object key)
        {
            // Sends the fixed URL with no parameters at all, through the overload that adds
            // nothing.
            CreateHttpwebRequest(skClientInfo, key);
        }

        /// <summary>
        /// Declared after the method that uses it. Instance field initializers all run before the
        /// constructor body, so it is already set whenever a method runs.
        /// </summary>
        string skClientInfo = "http://" + IPAddress + "/netbk/skClientInfo";
        public void GetClientInfo(object key, string subjectid, string personid, string studysection)
        {
            // Appends subjectid, personid and studysection in that order, each only when
            // non-blank. The identity flag is false, so only the section pair is added in front.
            StringBuilder strb = new StringBuilder();
            bool hasParameter = false;
            if (!String.IsNullOrWhiteSpace(subjectid))
            {
                hasParameter = true;
                strb.Append("subjectid=");
                strb.Append(subjectid);
            }
            if (!String.IsNullOrWhiteSpace(personid))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("personid=");
                strb.Append(personid);
            }
            if (!String.IsNullOrWhiteSpace(studysection))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("studysection=");
                strb.Append(studysection);
            }
            // When at least one pair exists, the URL becomes "?studysection=<section>&" followed
            // by the pairs. When none exists, the two-flag overload sends the bare URL without any
            // query.
            if (strb.Length > 0)
            {
                CreateHttpwebRequest(ClientInfo, strb.ToString(), key, false);
            }
            else
            {
                CreateHttpwebRequest(ClientInfo, key, false);
            }
        }

        /// <summary> 
        /// 用户登录
        /// </summary> 
        public bool UserLogin(object key, string account, string password, string areacode, string versioncode)
        {
            // Account, password and versioncode are required, and a blank one returns false before
            // anything is sent. Areacode is optional. Values are appended exactly as given, so
            // callers must pass text that can sit directly in a form body.
            StringBuilder strb = new StringBuilder();
            bool hasParameter = false;
            if (!String.IsNullOrWhiteSpace(account))
            {
                hasParameter = true;
                strb.Append("account=");
                strb.Append(account);
            }
            else
            {
                // Returning here also means no request goes out and iflag stays unchanged.
                return false;
            }
            if (!String.IsNullOrWhiteSpace(password))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("password=");
                strb.Append(password);
            }
            else
            {
                return false;
            }
            // The only optional login field: when it is blank it is left out and the next pair
            // follows the password directly.
            if (!String.IsNullOrWhiteSpace(areacode))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("areacode=");
                strb.Append(areacode);
            }
            if (!String.IsNullOrWhiteSpace(versioncode))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("versioncode=");
                strb.Append(versioncode);
            }
            else
            {
                return false;
            }
            // Always true at this point, because the account pair was written first. iflag is set
            // to 0 before sending, so the callback sees the login code. A true return means the
            // request was sent, not that login succeeded; the outcome arrives through
            // CallBackResult.
            if (strb.Length > 0)
            {
                iflag = 0;
                // The last argument routes the pairs into the POST body. For account "a", password
                // "p", versioncode "v" and section "s", the body is
                // "studysection=s&account=a&password=p&versioncode=v".
                CreateHttpwebRequest(UserLoginUrl, strb.ToString(), key, false, true);
                return true;
            }
            return false;
        }

        /// <summary> 
        /// 查询演示课件
        /// </summary> 
        public void GetDemoCoursewareInfo(object key, string sorttype = "", string sortbytype = "", string gradeid = "", string versionid = "", string chapterid = "", int currentpage = -1, int pagesize = -1)
        {
            // Every filter is optional. String filters are skipped when blank, and the two paging
            // integers are skipped when they equal the -1 default.
            StringBuilder strb = new StringBuilder();
            bool hasParameter = false;
            if (!String.IsNullOrWhiteSpace(sorttype))
            {
                hasParameter = true;
                strb.Append("sorttype=");
                strb.Append(sorttype);
            }
            if (!String.IsNullOrWhiteSpace(sortbytype))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("sortbytype=");
                strb.Append(sortbytype);
            }
            if (!String.IsNullOrWhiteSpace(gradeid))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("gradeid=");
                strb.Append(gradeid);
            }
            if (!String.IsNullOrWhiteSpace(versionid))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("versionid=");
                strb.Append(versionid);
            }
            if (!String.IsNullOrWhiteSpace(chapterid))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("chapterid=");
                strb.Append(chapterid);
            }
            // Any value other than -1 is sent, including 0 or negative numbers; only -1 itself
            // means "omit".
            if (currentpage != -1)
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("currentpage=");
                strb.Append(currentpage);
            }
            if (pagesize != -1)
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("pagesize=");
                strb.Append(pagesize);
            }

            // Both branches add personid, versioncode, subjectid and studysection. With filters,
            // the pairs follow after an extra "&"; without them, only the identity pairs are sent.
            if (strb.Length > 0)
            {
                CreateHttpwebRequest(DemoCourseware, strb.ToString(), key, true);
            }
            else
            {
                CreateHttpwebRequest(DemoCourseware, key, true);
            }
            // Assigned after the blocking request and its callback have finished.
            iflag = 1;
        }

        /// <summary> 
        /// 穿透模板
        /// </summary> 
        public void GetCoursewareTemplateInfo(object key, string querytype, string sorttype = "", string sortbytype = "", string gradeid = "", string versionid = "", string chapterid = "", int currentpage = -1, int pagesize = -1)
        {
            // Same shape as the demo query, with querytype written first when it is non-blank. For
            // querytype "2" and pagesize 20 the pairs are "querytype=2&pagesize=20".
            StringBuilder strb = new StringBuilder();
            bool hasParameter = false;

            if (!String.IsNullOrWhiteSpace(querytype))
            {
                hasParameter = true;
                strb.Append("querytype=");
                strb.Append(querytype);
            }
            if (!String.IsNullOrWhiteSpace(sorttype))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("sorttype=");
                strb.Append(sorttype);
            }
            if (!String.IsNullOrWhiteSpace(sortbytype))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("sortbytype=");
                strb.Append(sortbytype);
            }
            if (!String.IsNullOrWhiteSpace(gradeid))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("gradeid=");
                strb.Append(gradeid);
            }
            if (!String.IsNullOrWhiteSpace(versionid))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("versionid=");
                strb.Append(versionid);
            }
            if (!String.IsNullOrWhiteSpace(chapterid))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("chapterid=");
                strb.Append(chapterid);
            }

            if (currentpage != -1)
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("currentpage=");
                strb.Append(currentpage);
            }
            if (pagesize != -1)
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("pagesize=");
                strb.Append(pagesize);
            }
            if (strb.Length > 0)
            {
                CreateHttpwebRequest(CoursewareTemplate, strb.ToString(), key, true);
            }
            else
            {
                CreateHttpwebRequest(CoursewareTemplate, key, true);
            }
            // Shares code 1 with the demo query, so iflag alone cannot tell these two apart. It is
            // also set only after the callback has run.
            iflag = 1;
        }

        /// <summary> 
        /// 查询分享资源
        /// </summary> 
        public void GetShareCoursewareInfo(object key, string sorttype = "", string sortbytype = "", string gradeid = "", string versionid = "", string chapterid = "", int currentpage = -1, int pagesize = -1)
        {
            // Same filters, order and -1 paging rule as the demo query, sent to the
            // shared-courseware endpoint.
            StringBuilder strb = new StringBuilder();
            bool hasParameter = false;
            if (!String.IsNullOrWhiteSpace(sorttype))
            {
                hasParameter = true;
                strb.Append("sorttype=");
                strb.Append(sorttype);
            }
            if (!String.IsNullOrWhiteSpace(sortbytype))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("sortbytype=");
                strb.Append(sortbytype);
            }
            if (!String.IsNullOrWhiteSpace(gradeid))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("gradeid=");
                strb.Append(gradeid);
            }
            if (!String.IsNullOrWhiteSpace(versionid))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("versionid=");
                strb.Append(versionid);
            }
            if (!String.IsNullOrWhiteSpace(chapterid))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("chapterid=");
                strb.Append(chapterid);
            }
            if (currentpage != -1)
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("currentpage=");
                strb.Append(currentpage);
            }
            if (pagesize != -1)
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("pagesize=");
                strb.Append(pagesize);
            }

            if (strb.Length > 0)
            {
                CreateHttpwebRequest(ShareCourseware, strb.ToString(), key, true);
            }
            else
            {
                CreateHttpwebRequest(ShareCourseware, key, true);
            }
            // Set after the request has completed, like the other list queries.
            iflag = 2;
        }

        /// <summary> 
        /// 查询学科工具库
        /// </summary> 
        public void GetSubjectToolInfo(object key, string gradeid = "", string versionid = "", string subjectid = "", string keywords = "", string type = "", int currentpage = -1, int pagesize = -1)
        {
            // Pairs are written in the order gradeid, versionid, type, keywords, currentpage,
            // pagesize. Keywords are appended as given, so any spaces or symbols reach the URL
            // unchanged.
            StringBuilder strb = new StringBuilder();
            bool hasParameter = false;
            if (!String.IsNullOrWhiteSpace(gradeid))
            {
                hasParameter = true;
                strb.Append("gradeid=");
                strb.Append(gradeid);
            }
            if (!String.IsNullOrWhiteSpace(versionid))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("versionid=");
                strb.Append(versionid);
            }

            if (!String.IsNullOrWhiteSpace(type))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("type=");
                strb.Append(type);
            }
            if (!String.IsNullOrWhiteSpace(keywords))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("keywords=");
                strb.Append(keywords);
            }
            if (currentpage != -1)
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("currentpage=");
                strb.Append(currentpage);
            }
            if (pagesize != -1)
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("pagesize=");
                strb.Append(pagesize);
            }

            if (strb.Length > 0)
            {
                CreateHttpwebRequest(SubjectMediaResources, strb.ToString(), key, true);
            }
            else
            {
                CreateHttpwebRequest(SubjectMediaResources, key, true);
            }
            // Set after the response and callback have already been handled.
            iflag = 3;
        }

        /// <summary> 
        /// 获取预览演示课件信息
        /// </summary> 
        public bool GetPreviewDemoCoursewareInfo(object key, string coursewareid)
        {
            // A blank id returns false and nothing is sent. Otherwise the single pair
            // "coursewareid=<id>" goes out with the identity pairs.
            if (!String.IsNullOrWhiteSpace(coursewareid))
            {
                StringBuilder strb = new StringBuilder();
                bool hasParameter = false;

                if (!String.IsNullOrWhiteSpace(coursewareid))
                {
                    hasParameter = true;
                    strb.Append("coursewareid=");
                    strb.Append(coursewareid);
                }

                // Set before sending, unlike the list queries, so the callback sees code 4.
                iflag = 4;
                CreateHttpwebRequest(PreviewCourse, strb.ToString(), key, true);
                return true;
            }
            return false;
        }

        /// <summary> 
        /// 获取预览学科工具库媒体资源配置信息
        /// </summary> 
        public bool GetPreviewSubjectToolInfo(object key, string coursewareid)
        {
            // Same rule as the demo preview, but against the subject-tool preview endpoint with
            // code 5.
            if (!String.IsNullOrWhiteSpace(coursewareid))
            {
                StringBuilder strb = new StringBuilder();
                bool hasParameter = false;

                if (!String.IsNullOrWhiteSpace(coursewareid))
                {
                    hasParameter = true;
                    strb.Append("coursewareid=");
                    strb.Append(coursewareid);
                }

                iflag = 5;
                CreateHttpwebRequest(PreviewSubjectToolMedia, strb.ToString(), key, true);
                return true;
            }
            return false;
        }

        /// <summary> 
        /// 添加下载收藏信息
        /// </summary> 
        public bool AddDownloadCollectInfo(object key, string coursewareid, string adduserid, string addtype, string coursewaretype)
        {
            // All four fields are required. The method returns false at the first blank one, so
            // any later fields are never checked and nothing is sent.
            StringBuilder strb = new StringBuilder();
            bool hasParameter = false;

            if (!String.IsNullOrWhiteSpace(coursewareid))
            {
                hasParameter = true;
                strb.Append("coursewareid=");
                strb.Append(coursewareid);
            }
            else
            {
                return false;
            }

            if (!String.IsNullOrWhiteSpace(adduserid))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;

                strb.Append("adduserid=");
                strb.Append(adduserid);
            }
            else
            {
                return false;
            }
            if (!String.IsNullOrWhiteSpace(addtype))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("addtype=");
                strb.Append(addtype);
            }
            else
            {
                return false;
            }

            if (!String.IsNullOrWhiteSpace(coursewaretype))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("coursewaretype=");
                strb.Append(coursewaretype);
            }
            else
            {
                return false;
            }

            // Reaching this point means all four pairs were written. The code is set to 6 before
            // the request, and true only reports that the request was sent.
            if (strb.Length > 0)
            {
                iflag = 6;
                CreateHttpwebRequest(AddDownloadCollect, strb.ToString(), key, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取电子书包(网络加载用)
        /// </summary>
        /// <param name="callbackEnum">状态值</param>
        /// <param name="gradeid">年级Id</param>
        /// <param name="subjectid">学科id</param>
        /// <param name="currentpage">请求数据的页数(-1全部)</param>
        /// <param name="pagesize">各页数据量</param>
        public void GetMyEbookInfo(object callbackEnum, int gradeid = -1, int versionid = -1, string subjectid = null, int currentpage = -1, int pagesize = -1)
        {
            // Only strictly positive values are sent, so both the -1 default and 0 are omitted.
            // Each pair is written with a leading "&", for example gradeid 3 and pagesize 20 give
            // "&gradeid=3&pagesize=20".
            StringBuilder strb = new StringBuilder();
            if (gradeid > 0)
            {
                strb.AppendFormat("&gradeid={0}", gradeid);
            }
            if (versionid > 0)
            {
                strb.AppendFormat("&versionid={0}", versionid);
            }
            if (currentpage > 0)
            {
                strb.AppendFormat("&currentpage={0}", currentpage);
            }
            if (pagesize > 0)
            {
                strb.AppendFormat("&pagesize={0}", pagesize);
            }
            // Identity pairs are added. This overload sets no iflag code.
            this.CreateHttpwebRequest(this.EBookUrl, strb.ToString(), callbackEnum, true);
        }

        /// <summary> 
        /// 获取我的电子书包信息
        /// </summary> 
        public bool GetMyEbookInfo(object key, string userid, string gradeid, string subjectid, int currentpage = -1, int pagesize = -1)
        {
            // userid and gradeid are required and return false when blank. Paging uses the -1
            // rule. For userid "u1", gradeid "3" and currentpage 1 the pairs are
            // "userid=u1&gradeid=3&currentpage=1".
            StringBuilder strb = new StringBuilder();
            bool hasParameter = false;
            if (!String.IsNullOrWhiteSpace(userid))
            {
                hasParameter = true;
                strb.Append("userid=");
                strb.Append(userid);
            }
            else
            {
                return false;
            }
            if (!String.IsNullOrWhiteSpace(gradeid))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("gradeid=");
                strb.Append(gradeid);
            }
            else
            {
                return false;
            }
            if (currentpage != -1)
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("currentpage=");
                strb.Append(currentpage);
            }
            if (pagesize != -1)
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("pagesize=");
                strb.Append(pagesize);
            }

            if (strb.Length > 0)
            {
                // Set before the request, so the callback sees code 7.
                iflag = 7;
                CreateHttpwebRequest(EBookUrl, strb.ToString(), key, true);
                return true;
            }
            return false;
        }

        /// <summary> 
        /// 获取我的电子书包信息 网络读取使用
        /// </summary> 
        public bool GetEduEbookInfo(object key, string gradeid, string subjectid, int currentpage = -1, int pagesize = -1)
        {
            // Needs only gradeid, which is written first, so strb is never empty past the check.
            // The result goes to the same endpoint as the user e-book query.
            StringBuilder strb = new StringBuilder();
            bool hasParameter = false;
            if (!String.IsNullOrWhiteSpace(gradeid))
            {
                hasParameter = true;
                strb.Append("gradeid=");
                strb.Append(gradeid);
            }
            else
            {
                return false;
            }

            if (currentpage != -1)
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("currentpage=");
                strb.Append(currentpage);
            }
            if (pagesize != -1)
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("pagesize=");
                strb.Append(pagesize);
            }

            if (strb.Length > 0)
            {
                // Code 8 separates this call from the user-specific e-book query, which uses the
                // same URL with code 7.
                iflag = 8;
                CreateHttpwebRequest(EBookUrl, strb.ToString(), key, true);
                return true;
            }
            return false;
        }

        /// <summary> 
        /// 获取年级列表
        /// </summary> 
        public void GetGradeListInfo(object key)
        {
            // Sends only the identity and section pairs. The code is set before the request.
            iflag = 9;
            CreateHttpwebRequest(GradeUrl, key, true);
        }

        /// <summary> 
        /// 获取版本列表
        /// </summary> 
        public bool GetVersionListInfo(object key, string gradeid, string subjectid)
        {
            // gradeid is the only pair written, and a blank one returns false. A non-blank one
            // always yields "gradeid=<id>", so the request is sent with code 10.
            StringBuilder strb = new StringBuilder();
            if (!String.IsNullOrWhiteSpace(gradeid))
            {
                strb.Append("gradeid=");
                strb.Append(gradeid);
            }
            else
            {
                return false;
            }
            if (strb.Length > 0)
            {
                iflag = 10;
                CreateHttpwebRequest(VersionInfo, strb.ToString(), key, true);
                return true;
            }
            return false;
        }

        /// <summary> 
        /// 获取章节列表
        /// </summary> 
        public bool GetChapterInfo(object key, string gradeid, string subjectid, string versiontype)
        {
            // gradeid and versiontype are both required, and a blank one stops the method with
            // false. For gradeid "3" and versiontype "7" the pairs are "gradeid=3&versiontype=7".
            StringBuilder strb = new StringBuilder();
            bool hasParameter = false;
            if (!String.IsNullOrWhiteSpace(gradeid))
            {
                hasParameter = true;
                strb.Append("gradeid=");
                strb.Append(gradeid);
            }
            else
            {
                return false;
            }

            if (!String.IsNullOrWhiteSpace(versiontype))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("versiontype=");
                strb.Append(versiontype);
            }
            else
            {
                return false;
            }
            if (strb.Length > 0)
            {
                // Set before sending, so the callback sees code 11.
                iflag = 11;
                CreateHttpwebRequest(ChapterInfoUrl, strb.ToString(), key, true);
                return true;
            }
            return false;
        }

        /// <summary> 
        /// 获取媒体资源
        /// </summary> 
        public void GetMediaResourceInfo(object key, string sorttype = "", string sortbytype = "", string gradeid = "", string versionid = "", string chapterid = "", string currentpage = "", string pagesize = "")
        {
            // Paging is passed as strings here, so blank or whitespace means "omit" instead of -1.
            // A value such as "0" is sent as it is.
            StringBuilder strb = new StringBuilder();
            bool hasParameter = false;
            if (!String.IsNullOrWhiteSpace(sorttype))
            {
                hasParameter = true;
                strb.Append("sorttype=");
                strb.Append(sorttype);
            }
            if (!String.IsNullOrWhiteSpace(sortbytype))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("sortbytype=");
                strb.Append(sortbytype);
            }
            if (!String.IsNullOrWhiteSpace(gradeid))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("gradeid=");
                strb.Append(gradeid);
            }
            if (!String.IsNullOrWhiteSpace(versionid))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("versionid=");
                strb.Append(versionid);
            }
            if (!String.IsNullOrWhiteSpace(chapterid))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("chapterid=");
                strb.Append(chapterid);
            }

            if (!String.IsNullOrWhiteSpace(currentpage))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("currentpage=");
                strb.Append(currentpage);
            }
            if (!String.IsNullOrWhiteSpace(pagesize))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("pagesize=");
                strb.Append(pagesize);
            }
            if (strb.Length > 0)
            {
                CreateHttpwebRequest(MediaResources, strb.ToString(), key, true);
            }
            else
            {
                CreateHttpwebRequest(MediaResources, key, true);
            }
            // Set after the blocking request, like the other list queries.
            iflag = 12;
        }

        /// <summary> 
        /// 获取预览媒体资源
        /// </summary> 
        public bool GetPreviewMediaResourceInfo(object key, string coursewareid)
        {
            // A blank coursewareid returns false. Otherwise the single pair is sent with the
            // identity pairs and code 13, which is set first.
            StringBuilder strb = new StringBuilder();
            bool hasParameter = false;
            if (!String.IsNullOrWhiteSpace(coursewareid))
            {
                hasParameter = true;
                strb.Append("coursewareid=");
                strb.Append(coursewareid);
            }
            else
            {
                return false;
            }

            if (strb.Length > 0)
            {
                iflag = 13;
                CreateHttpwebRequest(PreviewMediaResources, strb.ToString(), key, true);
                return true;
            }
            return false;
        }

        /// <summary> 
        /// 获取我的课件
        /// </summary> 
        public void GetMyCoursewareInfo(object key, string personid = "", string versioncode = "", string gradeid = "", string versionid = "", string chapterid = "", string subjectid = "")
        {
            // Filters by gradeid, versionid and chapterid when they are non-blank. The identity
            // pairs come from the values captured at construction, not from this method's
            // personid, versioncode or subjectid arguments.
            StringBuilder strb = new StringBuilder();
            bool hasParameter = false;
            if (!String.IsNullOrWhiteSpace(gradeid))
            {
                hasParameter = true;
                strb.Append("gradeid=");
                strb.Append(gradeid);
            }
            if (!String.IsNullOrWhiteSpace(versionid))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("versionid=");
                strb.Append(versionid);
            }
            if (!String.IsNullOrWhiteSpace(chapterid))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("chapterid=");
                strb.Append(chapterid);
            }
            // Appended after the filters, so every request fixes the page size at 10000. For
            // gradeid "3" the pairs are "gradeid=3&pagesize=10000".
            strb.Append("&pagesize=10000");
            if (strb.Length > 0)
            {
                CreateHttpwebRequest(MyCourseware, strb.ToString(), key, true);
            }
            else
            {
                CreateHttpwebRequest(MyCourseware, key, true);
            }
        }

        /// <summary> 
        /// 修改我的课件章节
        /// </summary> 
        public void UpdateMyCoursewareInfo(object key, string coursewareid, string personid, string versioncode,
            string chapterid)
        {
            // Sends only coursewareid and chapterid. The identity pairs come from the instance
            // fields captured at construction, not from the personid and versioncode arguments.
            StringBuilder strb = new StringBuilder();
            bool hasParameter = false;

            if (!String.IsNullOrWhiteSpace(coursewareid))
            {
                hasParameter = true;
                strb.Append("coursewareid=");
                strb.Append(coursewareid);
            }
            if (!String.IsNullOrWhiteSpace(chapterid))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("chapterid=");
                strb.Append(chapterid);
            }
            if (strb.Length > 0)
            {
                CreateHttpwebRequest(MyCoursewareChangeMenu, strb.ToString(), key, true);
            }
            else
            {
                CreateHttpwebRequest(MyCoursewareChangeMenu, key, true);
            }
        }

        /// <summary> 
        /// 发布我的课件
        /// </summary> 
        public void PublishMyCoursewareInfo(object key, string coursewareid, string publishtime, string personid, string publishname,
            string publishprice, string versioncode)
        {
            // The personid argument is sent under the name publishuserid and publishname under
            // publishusername. The order is publishuserid, coursewareid, publishtime,
            // publishusername, publishprice, each included only when non-blank.
            StringBuilder strb = new StringBuilder();
            bool hasParameter = false;
            if (!String.IsNullOrWhiteSpace(personid))
            {
                hasParameter = true;
                strb.Append("publishuserid=");
                strb.Append(personid);
            }
            if (!String.IsNullOrWhiteSpace(coursewareid))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("coursewareid=");
                strb.Append(coursewareid);
            }
            if (!String.IsNullOrWhiteSpace(publishtime))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("publishtime=");
                strb.Append(publishtime);
            }
            if (!String.IsNullOrWhiteSpace(publishname))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("publishusername=");
                strb.Append(publishname);
            }
            if (!String.IsNullOrWhiteSpace(publishprice))
            {
                if (hasParameter)
                {
                    strb.Append(strSymble);
                }
                hasParameter = true;
                strb.Append("publishprice=");
                strb.Append(publishprice);
            }

            // Posts to the release endpoint with identity pairs added. No iflag code is set for
            // publishing.
            if (strb.Length > 0)
            {
                CreateHttpwebRequest(MyCoursewarePublish, strb.ToString(), key, true);
            }
            else
            {
                CreateHttpwebRequest(MyCoursewarePublish, key, true);
            }
        }

        /// <summary> 
        /// 删除我的课件
        /// </summary> 
        public void DeleteMyCoursewareInfo(object key, string coursewareid, string personid, string versioncode)
        {
            // Only coursewareid is sent. With a blank id, the request still goes out with just the
            // identity pairs.
            StringBuilder strb = new StringBuilder();
            bool hasParameter = false;
            if (!String.IsNullOrWhiteSpace(coursewareid))
            {
                hasParameter = true;
                strb.Append("coursewareid=");
                strb.Append(coursewareid);
            }

            if (strb.Length > 0)
            {
                CreateHttpwebRequest(MyCoursewareDelete, strb.ToString(), key, true);
            }
            else
            {
                CreateHttpwebRequest(MyCoursewareDelete, key, true);
            }
        }

        private void AddPersionIdAndVersion()
        {

        }


        /// <summary>
        /// Used when a method has no pairs of its own. The flag decides whether the four identity
        /// and section pairs are added to the URL. The call blocks until the whole response has
        /// been read and the callback has returned.
        /// </summary>
        private void CreateHttpwebRequest(string url, object key, bool IsAddIDandVersion)
        {
            try
            {
                if (IsAddIDandVersion)
                {
                    // This overload writes the pairs in the order personid, versioncode,
                    // studysection, subjectid. The overload with parameters uses a different
                    // order; only the names matter to a query string, not the order.
                    url += "?personid=" + persionID + "&versioncode=" + versioncode + "&studysection=" + section + "&subjectid=" + subjectId;
                }
                CommonHttpWebRequest chr = new CommonHttpWebRequest();
                // Create parses the URL here, so a malformed URL throws at this point and is
                // handled by the outer catch.
                chr.request = (HttpWebRequest)HttpWebRequest.Create(url);
                chr.request.Method = "Post";
                chr.resultkey = key;
                // Asks for the connection to be closed after this response instead of being
                // reused.
                chr.request.KeepAlive = false;
                // Blocks until the server answers. A non-success HTTP status makes GetResponse
                // throw a WebException, which skips the callback and lands in the outer catch.
                WebResponse wr = chr.request.GetResponse();
                try
                {
                    using (Stream responseReader = wr.GetResponseStream())
                    {
                        using (StreamReader tr = new StreamReader(responseReader))
                        {
                            string strResult = tr.ReadToEnd();

                            // A null check guards the call, so a proxy with no handler still
                            // completes the request and discards the text.
                            if (null != CallBackResult)
                            {
                                CallBackResult(strResult, chr.resultkey);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Catches exceptions from reading the stream and from the callback itself, so
                    // a throwing handler is logged here and does not reach the caller.
                    Log.Error("ResponseCallBack Error[{0}].", ex);
                }
                finally
                {
                    // Runs whether or not reading succeeded, so the response is always released. A
                    // full garbage collection is then forced after every request.
                    wr.Close();
                    wr = null;
                    System.GC.Collect();
                }
            }
            catch (Exception ex)
            {
                // Catches request creation and GetResponse failures. The caller gets no return
                // value or callback telling it the request failed.
                Log.Error("CreateHttpwebRequest Error1[{0}].", ex);
            }
        }

        /// <summary>
        /// Takes the pairs already built by a query method. IsAddIDandVersion is tested first, so
        /// when it is true the pairs go in the URL even if IsParaInBody is also true.
        /// </summary>
        private void CreateHttpwebRequest(string url, string para, object key, bool IsAddIDandVersion, bool IsParaInBody = false)
        {
            try
            {
                if (IsAddIDandVersion)
                {
                    // Identity pairs come first in the URL, then "&" and the caller's pairs. For
                    // example: "?personid=p&versioncode=v&subjectid=s1&studysection=s&gradeid=3".
                    url += "?personid=" + persionID + "&versioncode=" + versioncode + "&subjectid=" + subjectId + "&studysection=" + section;
                    url += "&" + para;
                }
                else if (IsParaInBody)
                {
                    // 登录的密码放在请求体里，不进URL（代理与服务器日志会记下URL）
                    para = "studysection=" + section + "&" + para;
                }
                else
                {
                    // The default path puts only the section pair ahead of the caller's pairs in
                    // the URL. GetClientInfo takes this route.
                    url += "?studysection=" + section + "&" + para;
                }
                CommonHttpWebRequest chr = new CommonHttpWebRequest();
                chr.request = (HttpWebRequest)HttpWebRequest.Create(url);
                chr.request.Method = "Post";
                chr.resultkey = key;
                chr.request.KeepAlive = false;
                // Only the login path writes a body. ContentType must be set before
                // GetRequestStream is opened, and the stream is closed by its using block before
                // GetResponse sends the request.
                if (IsParaInBody)
                {
                    // The body is the section pair plus the caller's pairs, encoded as UTF-8
                    // bytes; Write sends exactly body.Length bytes.
                    byte[] body = Encoding.UTF8.GetBytes(para);
                    chr.request.ContentType = "application/x-www-form-urlencoded";
                    using (Stream requestStream = chr.request.GetRequestStream())
                    {
                        requestStream.Write(body, 0, body.Length);
                    }
                }
                // From here on, the same read, callback, log and cleanup sequence runs as in the
                // other overloads.
                WebResponse wr = chr.request.GetResponse();
                try
                {
                    using (Stream responseReader = wr.GetResponseStream())
                    {
                        using (StreamReader tr = new StreamReader(responseReader))
                        {
                            string strResult = tr.ReadToEnd();

                            if (null != CallBackResult)
                            {
                                CallBackResult(strResult, chr.resultkey);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("ResponseCallBack Error[{0}].", ex);
                }
                finally
                {
                    wr.Close();
                    wr = null;
                    System.GC.Collect();
                }
            }
            catch (Exception ex)
            {
                // Reached if body writing, URL creation or GetResponse fails. The error is logged
                // and the callback is not invoked.
                Log.Error("CreateHttpwebRequest,para Error[{0}].", ex);
            }
        }

        /// <summary>
        /// Sends the URL exactly as given. Any query the caller built stays intact, and no identity
        /// or section pairs are added.
        /// </summary>
        private void CreateHttpwebRequest(string url, object key)
        {
            try
            {
                CommonHttpWebRequest chr = new CommonHttpWebRequest();
                chr.request = (HttpWebRequest)HttpWebRequest.Create(url);
                chr.request.Method = "Post";
                chr.resultkey = key;
                chr.request.KeepAlive = false;

                // Blocks until the server responds. Error statuses throw and are handled by the
                // outer catch below.
                WebResponse wr = chr.request.GetResponse();
                try
                {
                    using (Stream responseReader = wr.GetResponseStream())
                    {
                        using (StreamReader tr = new StreamReader(responseReader))
                        {
                            string strResult = tr.ReadToEnd(); 
                            if (null != CallBackResult)
                            {
                                CallBackResult(strResult, chr.resultkey);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("ResponseCallBack Error[{0}].", ex);
                }
                finally
                {
                    wr.Close();
                    wr = null;
                    System.GC.Collect();
                }
            }
            catch (Exception ex)
            {
                // Uses the same log text as the overload with parameters, so the log message alone
                // does not show which overload failed.
                Log.Error("CreateHttpwebRequest,para Error[{0}].", ex);
            }
        }
    }
}
