/*
 * Turns XML answers from a network proxy into model objects and passes them to subscribers. The
 * constructor creates a NetProxy and points its CallBackResult at CallBackResult. That method
 * switches on the CallbackResultEnum passed as the type, calls the matching parser, and raises
 * ResultModel with the parsed object, the same enum value and a status text. Status parsers read a
 * code from a head, root or result element and return a message through an out string; list
 * parsers walk body elements and build one model per child element. Every parser except the
 * client-info one catches exceptions, logs them and returns null or false, so subscribers must
 * handle a null result. For courseware and media previews the callback also asks the proxy to
 * record a view for the first item parsed.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using TeacherAssistant.CoursewareEditor.Model.SubjectTools;

#endregion

namespace TeacherAssistant.CoursewareEditor.DAL
{
    /// <summary>
    ///   已经作废此类，请使用ModelFactory
    /// </summary>
    [Obsolete("已经作废此类，请使用ModelFactory", true)]
    public class XmlToModel
    {
        /// <summary>
        /// 数据处理返回的结果
        /// </summary>
        /// <param name="obj"> 返回的结果 </param>
        /// <param name="resultenum"> 枚举值 </param>
        /// <param name="resultCode"> 返回错误代码 </param>
        public delegate void ResultModelDelegate(object obj, CallbackResultEnum resultenum, string resultCode);

        /// <summary>
        /// Each instance creates and owns its proxy, so every answer to a request sent through this
        /// instance's netProxy is parsed here before it reaches ResultModel subscribers.
        /// </summary>
        public XmlToModel()
        {
            netProxy = new CommonUtils.NetProxy();
            // The method group binds CallBackResult on this instance. The second argument the
            // proxy passes must be a boxed CallbackResultEnum, because CallBackResult unboxes it
            // to pick a parser.
            netProxy.CallBackResult = CallBackResult;
        }

        /// <summary>
        /// 返回的结果数据解析回调事件
        /// </summary>
        public event ResultModelDelegate ResultModel;

        /// <summary>
        /// 学科工具实体类
        /// </summary>
        public ChineseSubjectTool _subjectTool;
        /// <summary>
        /// 网络代理类
        /// </summary>
        public CommonUtils.NetProxy netProxy;

        /// <summary>
        /// 网络返回数据处理后的回调
        /// </summary>
        /// <param name="result"> 返回的数据 </param>
        /// <param name="type"> 类型 </param>
        private void CallBackResult(object result, object type)
        {
            // list1 stays null when a parser fails or for the resource-key case. resultCode stays
            // empty unless one of the status parsers sets it. Both go to ResultModel as they are.
            object list1 = null;
            var resultCode="";
            // The cast unboxes type: a null type throws NullReferenceException and a boxed value
            // of another kind throws InvalidCastException. Neither is caught in this method.
            switch ((CallbackResultEnum) type)
            {
                // Grade and version answers come back as List<GradeInfo> and List<VersionInfo>, or
                // as null if parsing threw.
                case CallbackResultEnum.年级:
                    list1 = GetGradeInfo(result);
                    break;
                case CallbackResultEnum.版本:
                    list1 = GetVersionInfo(result);
                    break;
                // Demo and shared courseware lists are paged: each item copies the count, current
                // page and page size of the body it came from.
                case CallbackResultEnum.示例课件:
                    list1 = GetDemoCoursewareInfo(result);
                    break;
                case CallbackResultEnum.分享课件:
                    list1 = GetShareCoursewareInfo(result);
                    break;

                // Login is one of the five cases that fill resultCode. The others are update,
                // publish, delete and the client counter.
                case CallbackResultEnum.用户登录:
                    list1 = GetUserLoginInfo(result,out resultCode);
                    break;
                case CallbackResultEnum.学科工具:
                    list1 = GetSubjectToolsInfo(result);
                    break;
                // Demo and shared previews use the same parser. They differ only in the last
                // argument of the count call: "1" for demo and "2" for shared.
                case CallbackResultEnum.示例课件预览:
                    list1 = GetPreviewDemoOrShareCourse(result);
                    // Only the first parsed preview is counted. A failed parse or an empty list
                    // sends no count.
                    if (list1 != null && ((List<PreviewCoursewareModel>) list1).Count > 0)
                        netProxy.AddDownloadCollectInfo(CallbackResultEnum.统计校本管理预览课件数量, ((List<PreviewCoursewareModel>) list1).FirstOrDefault().CoursewareId, CoursewareEditorApp.ShowUser.UserAccount, "1", "1");
                    break;
                case CallbackResultEnum.分享课件预览:
                    list1 = GetPreviewDemoOrShareCourse(result);
                    if (list1 != null && ((List<PreviewCoursewareModel>)list1).Count > 0)
                        netProxy.AddDownloadCollectInfo(CallbackResultEnum.统计校本管理预览课件数量, ((List<PreviewCoursewareModel>)list1).FirstOrDefault().CoursewareId, CoursewareEditorApp.ShowUser.UserAccount, "1", "2");
                    break;
                // The subject-tool preview sends no view count, unlike the courseware and media
                // previews.
                case CallbackResultEnum.学科工具预览:
                    list1 = GetPreviewSubjectToolMedia(result);
                    break;
                case CallbackResultEnum.媒体资源:
                    list1 = GetMediaResourcesInfo(result);
                    break;
                // The personal space list comes from GetMyCoursewareInfo, which returns an empty
                // list, not null, when a body has no attributes or no children.
                case CallbackResultEnum.个人空间:
                    list1 = GetMyCoursewareInfo(result);
                    break;
                // Update, publish, delete and the client counter each return a bool that is boxed
                // into list1, with the status text in resultCode.
                case CallbackResultEnum.更新课件信息:
                    list1 = UpdateMyCoursewareInfo(result,out resultCode);
                    break;
                case CallbackResultEnum.发布课件:
                    list1 = PublishMyCoursewareInfo(result, out resultCode);
                    break;
                case CallbackResultEnum.删除课件:
                    list1 = DeleteMyCoursewareInfo(result,out resultCode);
                    break;
                case CallbackResultEnum.更新客户端计数:
                    list1 = DownloadClientCounts(result, out resultCode);
                    break;
                // Client info is parsed without a catch, so malformed XML throws out of this
                // callback instead of producing a null list1.
                case CallbackResultEnum.客户端信息:
                    list1 = GetClientInfo(result);
                    break;
                case CallbackResultEnum.课件模板:
                    list1 = GetCoursewareTemplateInfo(result);
                    break;
                case CallbackResultEnum.媒体资源预览:
                    list1 = GetPreMediaResourcesInfo(result);
                    // The media preview count uses "4" as its kind argument. As with the other
                    // previews, a null or empty list1 sends no count.
                    if (list1 != null && ((List<PreviewMediaResourcesModel>)list1).Count > 0)
                        netProxy.AddDownloadCollectInfo(CallbackResultEnum.统计校本管理预览课件数量, ((List<PreviewMediaResourcesModel>)list1).FirstOrDefault().Course_ware_id, CoursewareEditorApp.ShowUser.UserAccount, "1", "4");
                    break;
                // The resource key answer is not parsed, so list1 stays null and subscribers
                // receive null for this kind.
                case CallbackResultEnum.课件资源KEY返回:
                    break;
                // Any other kind passes the raw result through unchanged, so subscribers get
                // whatever object the proxy delivered.
                default:
                    list1 = result;
                    break;
            }

            // When nobody has subscribed, the event is not raised, but the parsing and the count
            // calls above have already run.
            if (ResultModel != null)
            {
                // The enum value is passed on, so a subscriber can cast list1 to the type its case
                // produces, for example List<GradeInfo> for 年级 or bool for 删除课件.
                ResultModel(list1, (CallbackResultEnum) type, resultCode);
            }
        }
        /// <summary>
        /// 下载客户端计数
        /// </summary>
        /// <param name="result"></param>
        /// <param name="resultcode"></param>
        /// <returns></returns>
        private bool DownloadClientCounts(object result, out string resultcode)
        {
            // Reads the code child of a root element and maps it to a message. The method returns
            // true whenever parsing succeeds, whatever the code, and false only when an exception
            // was caught.
            try
            {
               bool returnResult=true;
                // result becomes text through ToString, so it must be the XML string itself. A
                // null result throws NullReferenceException, which the catch below handles.
                string value = result.ToString();
                XDocument doc = XDocument.Parse(value);
                // XDocument.Descendants includes the top-level element, so a document whose root
                // element is named root matches as well as a nested one.
                IEnumerable<XElement> bodys = doc.Descendants(XName.Get("root"));



                // If there is no root element or no code child, FirstOrDefault or Element yields
                // null and .Value throws. The catch then returns false with an empty message.
                string code=bodys.FirstOrDefault().Element(XName.Get("code")).Value;

                // Example: <root><code>000001</code></root> gives "更新失败" and still returns true.
                // An unknown code such as 000009 gives an empty message and also returns true.
                switch (code)
                {
                    case "000000":
                        resultcode = "更新成功";
                        break;
                    case "000001":
                        resultcode = "更新失败";
                        break;
                    default:
                        resultcode = "";
                        break;
                }
                return returnResult;
            }
            catch (Exception e1)
            {
                // Any exception ends here. resultcode is assigned before returning because an out
                // parameter must be set on every path.
                Log.Error(e1);
                resultcode = "";
                return false;
            }
        }
        /// <summary>
        /// 获取课件模板列表
        /// </summary>
        /// <param name="result">接口服务端返回</param>
        /// <returns></returns>
        private List<DemoCoursewareModel> GetCoursewareTemplateInfo(object result)
        {
            // Builds one DemoCoursewareModel per courseware element under each body element. The
            // paging numbers come from the body's attributes and are copied into each item, and
            // items from all bodies are merged into one list.
            try
            {
                var res = new List<DemoCoursewareModel>();
                string value = result.ToString();
                // XDocument.Parse throws XmlException on malformed text, and the catch turns that
                // into a null return.
                XDocument doc = XDocument.Parse(value);
                IEnumerable<XElement> bodys = doc.Descendants(XName.Get("body"));

                foreach (XElement element in bodys)
                {
                    // A missing count, currentpage or pagesize attribute becomes an empty string.
                    // int.Parse then throws FormatException, so the whole call returns null rather
                    // than a partial list.
                    int count = int.Parse(GetXElementValue(element.Attribute("count")));
                    int currengpage = int.Parse(GetXElementValue(element.Attribute("currentpage")));
                    int pagesize = int.Parse(GetXElementValue(element.Attribute("pagesize")));

                    // Descendants searches every depth below the body, so courseware elements
                    // inside wrapper elements are found too.
                    IEnumerable<XElement> coursewares = element.Descendants(XName.Get("courseware"));

                    foreach (XElement couresseware in coursewares)
                    {
                        // GradeVersionChapter joins the grade, version and chapter ids with '|'.
                        // For ids 3, 7 and 42 it is "3|7|42". A missing id leaves an empty slot,
                        // as in "3||42".
                        var demo = new DemoCoursewareModel
                        {
                            Count = count,
                            Currentpage = currengpage,
                            PageSize = pagesize,
                            AuthorName = GetXElementValue(couresseware.Element("course_ware_author")),
                            CoursewareDescribe = GetXElementValue(couresseware.Element("course_ware_describe")),
                            CoursewareId = GetXElementValue(couresseware.Element("course_ware_id")),
                            CoursewareName = GetXElementValue(couresseware.Element("course_ware_name")),
                            DownloadNumber = GetXElementValue(couresseware.Element("download_number")),
                            FileSize = Utils.GetFormatSize(GetXElementValue(couresseware.Element("file_size"))),
                            SrcSource = GetXElementValue(couresseware.Element("src_source")),
                            UpdateDate = Utils.GetFormatDate(GetXElementValue(couresseware.Element("update_time"))),
                            ViewNumber = GetXElementValue(couresseware.Element("view_number")),
                            SrcFilePath = GetXElementValue(couresseware.Element("src_file_path")),

                            GradeVersionChapter =
                                string.Format("{0}|{1}|{2}",
                                              GetXElementValue(couresseware.Element("rjs_grade_id")),
                                              GetXElementValue(couresseware.Element("rjs_version_id")),
                                              GetXElementValue(couresseware.Element("rjs_chapter_id")))
                        };

                        // Only the first child element under any first_page_url is used; the break
                        // stops after one. FirstPageUrl keeps the model's default if there is no
                        // such element.
                        foreach (
                            XElement item in couresseware.Descendants(XName.Get("first_page_url")).Elements())
                        {
                            demo.FirstPageUrl = item.Value;
                            break;
                        }
                        res.Add(demo);
                    }
                }
                // An answer with no body element returns an empty list, not null. A null return
                // always means an exception was caught.
                return res;

            }
            catch (Exception e)
            {
                Log.Error(e);
                return null;
            }
        }

        /// <summary>
        /// Reads the version and update text from product elements and builds the file entries from
        /// item elements below them. There is no try here, so any parse or lookup failure reaches
        /// CallBackResult.
        /// </summary>
        private ClientInfoModel GetClientInfo(object result)
        {
            // The model is created first, so the early return below still hands back the version
            // and update text already read.
            var res = new ClientInfoModel();
           
            string value = result.ToString();
            XDocument doc = XDocument.Parse(value);
            IEnumerable<XElement> products = doc.Descendants(XName.Get("product"));
            // Elements collects the version children of every product, and First takes the
            // earliest in document order. First throws InvalidOperationException if no product has
            // one.
            res.Version = products.Elements(XName.Get("version")).First().Value;
            res.Updatecontent = products.Elements(XName.Get("updatecontent")).First().Value;
           // item elements are searched at any depth below the product elements.
           IEnumerable<XElement> items=products.Descendants(XName.Get("item"));
            var fs=new List<FileModels>();
            foreach(XElement item in items)
            {

                // At the first item without attributes the method returns at once, before FileList
                // is assigned, so the files read up to that point are not stored.
                if(!item.HasAttributes) return res;
              FileModels f=new FileModels();
              // Attribute names are case-sensitive: the extension is read from "Exname" while the
              // others are lower case. A missing attribute gives an empty string.
              f.DownPath = GetXElementValue(item.Attribute("downpath"));
                f.ExName = GetXElementValue(item.Attribute("Exname"));
                f.Name = GetXElementValue(item.Attribute("name"));
                f.Size = GetXElementValue(item.Attribute("size"));
             
                fs.Add(f);
               
            }
         // FileList is set only after every item has attributes. With no items at all it becomes
         // an empty list.
         res.FileList = fs;

            return res;
        }


        /// <summary>
        /// 删除课件
        /// </summary>
        /// <param name="result">接口服务端返回</param>
        /// <param name="resultcode"></param>
        /// <returns></returns>
        public bool DeleteMyCoursewareInfo(object result,out string resultcode)
        {
            // Reads the code attribute of the first head element. A code other than the two known
            // ones leaves an empty message, and the method returns true on every path that does
            // not throw.
            try
            {
                bool returnResult=true;
                string value = result.ToString();
                XDocument doc = XDocument.Parse(value);
                IEnumerable<XElement> bodys = doc.Descendants(XName.Get("head"));

               
                  
                   // A missing head element or code attribute makes .Value throw. The catch turns
                   // that into false with an empty message.
                   string code= bodys.FirstOrDefault().Attribute(XName.Get("code")).Value;
                   resultcode = "";
                   // Example: code="000001" gives "不存在该id的课件信息" but still returns true, so callers
                   // must read the message to tell success from a missing id.
                   switch (code)
                    {
                        case "000000":
                            resultcode = "删除成功";
                            break;
                        case "000001":
                            resultcode = "不存在该id的课件信息";
                            break;
                    }
                return returnResult;
            }
            catch (Exception e)
            {
                Log.Error(e);
                resultcode = "";
                return false;
            }
        }

        /// <summary>
        /// 更新课件信息--分享课件
        /// </summary>
        /// <param name="result">接口服务端返回</param>
        /// <param name="resultcode"></param>
        /// <returns></returns>
        public bool PublishMyCoursewareInfo(object result, out string resultcode)
        {
            // Parses the publish answer from the code attribute of the first head element and
            // returns true whenever no exception occurs.
            try
            {
                bool returnResult=true;
                string value = result.ToString();
                XDocument doc = XDocument.Parse(value);
                IEnumerable<XElement> bodys = doc.Descendants(XName.Get("head"));
                 
               
                string code = bodys.FirstOrDefault().Attribute(XName.Get("code")).Value;
               

                // Unlike delete and update, every code except 000000 maps to "分享失败", so resultcode
                // is empty only after a caught exception.
                switch (code)
                {
                    case "000000":
                        resultcode = "分享成功";
                        break;
                    default:
                        resultcode = "分享失败";
                        break;
                }
                return returnResult;
            }
            catch (Exception e)
            {
                Log.Error(e);
                resultcode = "";
                return false;
            }
        }

        /// <summary>
        /// 更新课件信息--至校本
        /// </summary>
        /// <param name="result">接口服务端返回信息</param>
        /// <param name="resultcode"></param>
        /// <returns></returns>
        public bool UpdateMyCoursewareInfo(object result,out string resultcode)
        {
            // Of the status parsers, this is the only one that turns a known failure code into
            // false. Unknown codes keep true with an empty message.
            try
            {
                bool returnResult=true;
                string value = result.ToString();
                XDocument doc = XDocument.Parse(value);
                IEnumerable<XElement> bodys = doc.Descendants(XName.Get("head"));

                
                   
                   string code= bodys.FirstOrDefault().Attribute(XName.Get("code")).Value;
                   resultcode = "";
                switch (code)
                    {
                        case "000000":
                            resultcode = "移至成功";
                            break;
                        case "000001":
                            resultcode = "不存在该id的课件信息";
                            // Example: code="000001" returns false with "不存在该id的课件信息", and
                            // code="000000" returns true with "移至成功".
                            returnResult = false;
                            break;
                    }
                return returnResult;
            }
            catch (Exception e)
            {
                Log.Error(e);
                resultcode = "";
                return false;
            }
        }

        /// <summary>
        /// 获取我的课件列表
        /// </summary>
        /// <param name="result">接口服务端返回信息</param>
        /// <returns></returns>
        public List<DemoCoursewareModel> GetMyCoursewareInfo(object result)
        {
            // Builds paged DemoCoursewareModel items in the same shape as the template list, but
            // without FirstPageUrl. The result comes from a single body rather than from all of
            // them.
            try
            {
                // list starts null, so an answer with no body element returns null, the same value
                // a caught exception returns.
                List<DemoCoursewareModel> list = null;
                string value = result.ToString();
                XDocument doc = XDocument.Parse(value);
                IEnumerable<XElement> bodys = doc.Descendants(XName.Get("body"));

                foreach (XElement body in bodys)
                {
                    // A body without attributes or children counts as an empty page: the method
                    // returns a new empty list at once and ignores any later body.
                    if (!body.HasAttributes || !body.HasElements)
                    {
                        list=new List<DemoCoursewareModel>();
                        return list;
                    }
                    // The paging attributes are required on a non-empty body. A missing or
                    // non-numeric value throws in int.Parse and the method returns null.
                    var count = int.Parse(GetXElementValue(body.Attribute("count")));
                    var currengpage = int.Parse(GetXElementValue(body.Attribute("currentpage")));
                    var pagesize = int.Parse(GetXElementValue(body.Attribute("pagesize")));
                    IEnumerable<XElement> coursewares = body.Descendants(XName.Get("courseware"));
                    // The query is lazy. GetXElementValue and the Utils calls run only when ToList
                    // enumerates it, which is still inside the try, so their exceptions are
                    // caught.
                    var demos = (from couresseware in coursewares
                                 select new DemoCoursewareModel
                                 {
                                     Count = count,
                                     Currentpage = currengpage,
                                     PageSize = pagesize,
                                     AuthorName = GetXElementValue(couresseware.Element("course_ware_author")),
                                     CoursewareDescribe = GetXElementValue(couresseware.Element("course_ware_describe")),
                                     CoursewareId = GetXElementValue(couresseware.Element("course_ware_id")),
                                     CoursewareName = GetXElementValue(couresseware.Element("course_ware_name")),
                                     DownloadNumber = GetXElementValue(couresseware.Element("download_number")),
                                     FileSize = Utils.GetFormatSize(GetXElementValue(couresseware.Element("file_size"))),
                                     SrcSource = GetXElementValue(couresseware.Element("src_source")),
                                     UpdateDate = Utils.GetFormatDate(GetXElementValue(couresseware.Element("update_time"))),
                                     ViewNumber = GetXElementValue(couresseware.Element("view_number")),
                                     SrcFilePath = GetXElementValue(couresseware.Element("src_file_path")),
                                     GradeVersionChapter=
                                         string.Format("{0}|{1}|{2}",
                                         GetXElementValue(couresseware.Element("rjs_grade_id")),
                                         GetXElementValue(couresseware.Element("rjs_version_id")),
                                         GetXElementValue(couresseware.Element("rjs_chapter_id")))
                                 });

                     // The list is replaced, not extended, so with two body elements only the
                     // second body's items are returned.
                     list = demos.ToList();
                }
                return list;
            }
            catch (Exception e)
            {
                Log.Error(e);
                return null;
            }
        }

        /// <summary>
        /// 获取年级列表
        /// </summary>
        /// <param name="result"> 接口服务端返回 </param>
        /// <returns> </returns>
        public List<GradeInfo> GetGradeInfo(object result)
        {
            // Maps every descendant element of each gradelist to a GradeInfo, using its gradeid,
            // studysection and gradename attributes.
            try
            {
                List<GradeInfo> list = null;
                string value = result.ToString();
                XDocument doc = XDocument.Parse(value);
                IEnumerable<XElement> bodys = doc.Descendants(XName.Get("gradelist"));
                // Descendants takes all depths, so every element below gradelist becomes an entry,
                // with empty fields for missing attributes. With no gradelist the result is an
                // empty list.
                IEnumerable<GradeInfo> gradeInfo = from q in bodys.Descendants()
                                                   select new GradeInfo
                                                   {
                                                       GradeId = GetXElementValue(q.Attribute("gradeid")),
                                                       GradeStage = GetXElementValue(q.Attribute("studysection")),
                                                       GradeName = GetXElementValue(q.Attribute("gradename"))
                                                   };
                // ToList runs the deferred query inside the try, so a failure while building the
                // entries is caught and returns null.
                list = gradeInfo.ToList();
                return list;
            }
            catch (Exception e)
            {
                Log.Error(e);
                return null;
            }
        }

        /// <summary>
        /// 获取版本列表
        /// </summary>
        /// <param name="result"> 接口服务端返回 </param>
        /// <returns> </returns>
        public List<VersionInfo> GetVersionInfo(object result)
        {
            try
            {
                List<VersionInfo> list = null;
                string value = result.ToString();
                XDocument doc = XDocument.Parse(value);
                IEnumerable<XElement> bodys = doc.Descendants(XName.Get("versionlist"));

                // Works like the grade parser: every element below any versionlist becomes a
                // VersionInfo, and a missing versionid or versionname gives an empty string.
                IEnumerable<VersionInfo> locations = from q in bodys.Descendants()
                                                     select new VersionInfo
                                                     {
                                                         VersionId = GetXElementValue(q.Attribute("versionid")),
                                                         VersionName = GetXElementValue(q.Attribute("versionname"))
                                                     };
                list = locations.ToList();
                return list;
            }
            catch (Exception e)
            {
                Log.Error(e);
                return null;
            }
        }

        /// <summary>
        /// 获取示例课件数据
        /// </summary>
        /// <param name="result"> 接口服务端返回 </param>
        /// <returns> </returns>
        public List<DemoCoursewareModel> GetDemoCoursewareInfo(object result)
        {
            // Parses the demo courseware page the same way as the template list. Items from every
            // body are merged, and FirstPageUrl comes from the first child of first_page_url.
            try
            {
                List<DemoCoursewareModel> list = new List<DemoCoursewareModel>();
                string value = result.ToString();
                XDocument doc = XDocument.Parse(value);
                IEnumerable<XElement> bodys = doc.Descendants(XName.Get("body"));

                foreach (XElement body in bodys)
                {
                    // Each body must carry numeric count, currentpage and pagesize attributes.
                    // Otherwise int.Parse throws and the method returns null instead of the items
                    // found so far.
                    int count = int.Parse(GetXElementValue(body.Attribute("count")));
                    int currengpage = int.Parse(GetXElementValue(body.Attribute("currentpage")));
                    int pagesize = int.Parse(GetXElementValue(body.Attribute("pagesize")));

                    IEnumerable<XElement> coursewares = body.Descendants(XName.Get("courseware"));

                    foreach (XElement couresseware in coursewares)
                    {
                        var demo = new DemoCoursewareModel
                        {
                            Count = count,
                            Currentpage = currengpage,
                            PageSize = pagesize,
                            AuthorName = GetXElementValue(couresseware.Element("course_ware_author")),
                            CoursewareDescribe = GetXElementValue(couresseware.Element("course_ware_describe")),
                            CoursewareId = GetXElementValue(couresseware.Element("course_ware_id")),
                            CoursewareName = GetXElementValue(couresseware.Element("course_ware_name")),
                            DownloadNumber = GetXElementValue(couresseware.Element("download_number")),
                            FileSize = Utils.GetFormatSize(GetXElementValue(couresseware.Element("file_size"))),
                            SrcSource = GetXElementValue(couresseware.Element("src_source")),
                            UpdateDate = Utils.GetFormatDate(GetXElementValue(couresseware.Element("update_time"))),
                            ViewNumber = GetXElementValue(couresseware.Element("view_number")),
                            SrcFilePath = GetXElementValue(couresseware.Element("src_file_path")),

                            GradeVersionChapter =
                                string.Format("{0}|{1}|{2}",
                                              GetXElementValue(couresseware.Element("rjs_grade_id")),
                                              GetXElementValue(couresseware.Element("rjs_version_id")),
                                              GetXElementValue(couresseware.Element("rjs_chapter_id")))
                        };

                        // The break keeps the first URL, so later children of first_page_url are
                        // ignored.
                        foreach (
                            XElement item in couresseware.Descendants(XName.Get("first_page_url")).Elements())
                        {
                            demo.FirstPageUrl = item.Value;
                            break;
                        }
                        // Items are appended in document order, so the list keeps the server's
                        // order across all bodies.
                        list.Add(demo);
                    }
                }
                return list;
            }
            catch (Exception e)
            {
                Log.Error(e);
                return null;
            }
        }

        /// <summary>
        /// 获取分享课件数据
        /// </summary>
        /// <param name="result"> 接口服务端返回 </param>
        /// <returns> </returns>
        public List<ShareCoursewareModel> GetShareCoursewareInfo(object result)
        {
            // Works like the demo parser but produces ShareCoursewareModel items. Each body's
            // paging attributes go only into its own items, so items from different bodies can
            // carry different page numbers.
            try
            {
                List<ShareCoursewareModel> list = new List<ShareCoursewareModel>();
                string value = result.ToString();
                XDocument doc = XDocument.Parse(value);
                IEnumerable<XElement> bodys = doc.Descendants(XName.Get("body"));
                foreach (XElement body in bodys)
                {
                    int count = int.Parse(GetXElementValue(body.Attribute("count")));
                    int currengpage = int.Parse(GetXElementValue(body.Attribute("currentpage")));
                    int pagesize = int.Parse(GetXElementValue(body.Attribute("pagesize")));

                    IEnumerable<XElement> coursewares = body.Descendants(XName.Get("courseware"));

                    foreach (XElement item in coursewares)
                    {
                        // FileSize and UpdateDate go through the Utils formatters. Any exception
                        // they throw ends in the catch and makes the whole result null.
                        var demo = new ShareCoursewareModel
                        {
                            Count = count,
                            Currentpage = currengpage,
                            PageSize = pagesize,
                            AuthorName = GetXElementValue(item.Element("course_ware_author")),
                            CoursewareDescribe = GetXElementValue(item.Element("course_ware_describe")),
                            CoursewareId = GetXElementValue(item.Element("course_ware_id")),
                            CoursewareName = GetXElementValue(item.Element("course_ware_name")),
                            DownloadNumber = GetXElementValue(item.Element("download_number")),
                            FileSize = Utils.GetFormatSize(GetXElementValue(item.Element("file_size"))),
                            SrcSource = GetXElementValue(item.Element("src_source")),
                            UpdateDate = Utils.GetFormatDate(GetXElementValue(item.Element("update_time"))),
                            ViewNumber = GetXElementValue(item.Element("view_number")),
                            SrcFilePath= GetXElementValue(item.Element("src_file_path")),
                            GradeVersionChapter=string.Format("{0}|{1}|{2}",
                            GetXElementValue(item.Element("rjs_grade_id")),
                            GetXElementValue(item.Element("rjs_version_id")),
                            GetXElementValue(item.Element("rjs_chapter_id")))
                        };
    
                        // Only the first child of first_page_url is used, as in the demo parser.
                        foreach (
                            XElement item2 in item.Descendants(XName.Get("first_page_url")).Elements())
                        {
                            demo.FirstPageUrl = item2.Value;
                            break;
                        }
                        list.Add(demo);
                    }
                }
                return list;
            }
            catch (Exception e)
            {
                Log.Error(e);
                return null;
            }
        }

        /// <summary>
        /// 获取用户登录结果
        /// </summary>
        /// <param name="result"> 接口服务端返回 </param>
        /// <param name="resultcode"> 返回结果代码 </param>
        /// <returns> </returns>
        public List<UserLoginModel> GetUserLoginInfo(object result,out string resultcode)
        {

            // Maps the code of the first result element to a login message, then builds one
            // UserLoginModel for each userlogolist child of each ueserinfo element.
            try
            {
                List<UserLoginModel> list = null;
                string value = result.ToString();
                XDocument doc = XDocument.Parse(value);
                IEnumerable<XElement> bodys = doc.Descendants(XName.Get("result"));

               
              // The result element must exist and have a code attribute. Otherwise .Value throws,
              // and the method returns null with an empty message.
              string code=bodys.FirstOrDefault().Attribute(XName.Get("code")).Value;
               
                 
                 // Example: code="000005" gives "用户账号或密码错误". The user info below is parsed the
                 // same way whatever the code is.
                 switch (code)
                {
                    case "000000":
                        resultcode = "用户登录成功";
                        break;
                    case "000001":
                        resultcode = "用户不存在";
                        break;
                    case "000002":
                        resultcode = "用户未授权";
                        break;
                    case "000003":
                        resultcode = "用户被冻结";
                        break;
                    case "000004":
                        resultcode = "有效期已过";
                        break;
                    case "000005":
                        resultcode = "用户账号或密码错误";
                        break;
                    default:
                        resultcode = "";
                        break;
                }
                 // Each ueserinfo element supplies personid and name, which are copied into every
                 // logo model built from its userlogolist children.
                 IEnumerable<XElement> items = doc.Descendants(XName.Get("ueserinfo"));
                // Every LogoUrl is this prefix followed directly by the logourl attribute, with no
                // separator added. A missing logourl leaves just the prefix.
                string address = "www.portal.example";
                foreach (var item in items)
                {

                    string Personid = GetXElementValue(item.Attribute("personid"));
                    string Name =GetXElementValue(item.Attribute("name"));
                    IEnumerable<XElement> items2=item.Elements(XName.Get("userlogolist"));
                    IEnumerable<UserLoginModel> locations=null;

                        // Select is lazy. Personid and Name are declared inside the loop, so each
                        // pass captures its own values, and ToList below runs the query within
                        // that pass.
                        locations=items2.Select(q =>new UserLoginModel
                                                    {
                                                        LogoType = GetXElementValue(q.Attribute("logotype")),
                                                        LogoUrl = address + GetXElementValue(q.Attribute("logourl")),
                                                        Personid = Personid,
                                                        Username = Name
                                                    });
                   
                    // list is replaced on each pass, so with several ueserinfo elements only the
                    // last one's logos are returned. With none, the method returns null even after
                    // a successful login code.
                    if (locations != null)
                        list = locations.ToList();

                }



                return list;
            }
            catch (Exception e)
            {
                Log.Error(e);
                resultcode = "";
                return null;
            }
        }

        /// <summary>
        /// 获取学科模板列表
        /// </summary>
        /// <param name="result"> 接口服务端返回 </param>
        /// <returns> </returns>
        public List<SubjectToolsModel> GetSubjectToolsInfo(object result)
        {
            // Builds paged SubjectToolsModel items from subjecttool elements. As in the personal
            // list, each body's items replace the previous ones, and an answer with no body
            // returns null.
            try
            {
                List<SubjectToolsModel> list = null;
                string value = result.ToString();
                XDocument doc = XDocument.Parse(value);
                IEnumerable<XElement> bodys = doc.Descendants(XName.Get("body"));

                foreach (XElement body in bodys)
                {
                    int count = int.Parse(GetXElementValue(body.Attribute("count")));
                    int currengpage = int.Parse(GetXElementValue(body.Attribute("currentpage")));
                    int pagesize = int.Parse(GetXElementValue(body.Attribute("pagesize")));

                    IEnumerable<XElement> subjecttools = body.Descendants(XName.Get("subjecttool"));
                    IEnumerable<SubjectToolsModel> locations = from q in subjecttools
                                                               select new SubjectToolsModel
                                                               {
                                                                   // Here FirstPageUrl is the whole text of
                                                                   // first_page_url, which includes the text of all its
                                                                   // children, while the courseware parsers take only
                                                                   // the first child.
                                                                   Count = count,
                                                                   CurrentPage = currengpage,
                                                                   PageSize = pagesize,
                                                                   CoursewareAuthor =
                                                                       GetXElementValue(
                                                                           q.Element("course_ware_author")),
                                                                   CoursewareId =
                                                                       GetXElementValue(q.Element("course_ware_id")),
                                                                   CoursewareName =
                                                                       GetXElementValue(q.Element("course_ware_name")),
                                                                   FirstPageUrl =
                                                                       GetXElementValue(q.Element("first_page_url")),
                                                                   SrcSource =
                                                                       GetXElementValue(q.Element("src_source")),
                                                                   FileSavePath =
                                                                       GetXElementValue(q.Element("file_save_path")),
                                                                       Birth_die_day=GetXElementValue(q.Element("birth_die_day"))
                                                               };
                    // ToList runs the query inside the try, so a bad element makes the whole call
                    // return null rather than a shorter list.
                    list = locations.ToList();
                }
                return list;
            }
            catch (Exception e)
            {
                Log.Error(e);
                return null;
            }
        }

        /// <summary>
        /// 获取示例预览数据
        /// </summary>
        /// <param name="result"> 接口服务端返回 </param>
        /// <returns> </returns>
        public List<PreviewCoursewareModel> GetPreviewDemoOrShareCourse(object result)
        {
            // Builds one PreviewCoursewareModel for each courseware under each body and merges all
            // bodies. These items carry no paging numbers.
            try
            {
                List<PreviewCoursewareModel> list = new List<PreviewCoursewareModel>();
                string value = result.ToString();
                XDocument doc = XDocument.Parse(value);
                IEnumerable<XElement> bodys = doc.Descendants(XName.Get("body"));
              

                foreach (XElement body in bodys)
                {
                    // count must parse as an integer. A missing or non-numeric value throws here
                    // and the method returns null.
                    int.Parse(GetXElementValue(body.Attribute("count")));

                    IEnumerable<XElement> coursewares = body.Descendants(XName.Get("courseware"));

                    foreach (XElement couresseware in coursewares)
                    {
                        PreviewCoursewareModel demo = new PreviewCoursewareModel();

                        demo.AuthorName = GetXElementValue(couresseware.Element("course_ware_author"));
                        demo.DownloadNumber = GetXElementValue(couresseware.Element("download_number"));
                        demo.CopyrightOwner = GetXElementValue(couresseware.Element("copyright_owner"));
                        demo.Size = Utils.GetFormatSize(GetXElementValue(couresseware.Element("file_size")));
                        // UpdateDate keeps the raw update_time text, while the list parsers pass
                        // it through Utils.GetFormatDate.
                        demo.UpdateDate = GetXElementValue(couresseware.Element("update_time"));
                        demo.SchoolstAge = GetXElementValue(couresseware.Element("study_section"));
                        demo.Chapter = GetXElementValue(couresseware.Element("rjs_chapter_id"));
                        demo.CompletechapterName = GetXElementValue(couresseware.Element("completechaptername"));
                        demo.CoursewareDescribe = GetXElementValue(couresseware.Element("course_ware_describe"));
                        demo.File_save_path = GetXElementValue(couresseware.Element("file_save_path"));
                        demo.CoursewareName = GetXElementValue(couresseware.Element("course_ware_name"));
                        demo.SrcSource = GetXElementValue(couresseware.Element("src_source"));
                        demo.CoursewareId = GetXElementValue(couresseware.Element("course_ware_id"));
                        demo.ViewNumber = GetXElementValue(couresseware.Element("view_number"));

                        // Only the first preview_images element is read. Without it, ImageUrl
                        // stays empty.
                        var items = couresseware.Descendants(XName.Get("preview_images")).Take(1).Elements();

                        // ImageUrl is added to directly. If the model left it null, the
                        // NullReferenceException would end in the catch and the method would
                        // return null.
                        foreach (XElement item in items)
                        {
                            string url = item.Value;
                            demo.ImageUrl.Add(url);
                        }
                        // With several preview_teach_file elements, each pass overwrites
                        // File_format and File_path, so the last one wins. With none, both keep
                        // their defaults.
                        IEnumerable<XElement> Teach_files = couresseware.Descendants(XName.Get("preview_teach_file"));

                        foreach (XElement item in Teach_files)
                        {
                            demo.File_format = GetXElementValue(item.Element("file_format"));
                            demo.File_path = GetXElementValue(item.Element("file_path"));
                        }

                        // One model is added for each courseware, even when it has no preview
                        // images or teaching file.
                        list.Add(demo);

                    }

                }

                return list;
            }
            catch (Exception e)
            {
                Log.Error(e);
                return null;
            }
        }

        /// <summary>
        /// 获取学科工具数据
        /// </summary>
        /// <param name="result"> 接口服务端返回 </param>
        /// <returns> </returns>
        public List<PreviewSubjectToolMediaModel> GetPreviewSubjectToolMedia(object result)
        {
            // Builds one PreviewSubjectToolMediaModel for each subjecttool under each body. Unlike
            // the courseware preview, it gathers image URLs from every preview_images element, not
            // only the first.
            try
            {
                List<PreviewSubjectToolMediaModel> list = new List<PreviewSubjectToolMediaModel>();
                string value = result.ToString();
                XDocument doc = XDocument.Parse(value);
                IEnumerable<XElement> bodys = doc.Descendants(XName.Get("body"));

                foreach (XElement body in bodys)
                {
                    // As in the courseware preview, count must parse as an integer, or the method
                    // returns null.
                    int.Parse(GetXElementValue(body.Attribute("count")));

                    IEnumerable<XElement> subjecttools = body.Descendants(XName.Get("subjecttool"));

                    foreach (XElement tool in subjecttools)
                    {
                        var demo = new PreviewSubjectToolMediaModel
                        {
                            Copyright_owner = GetXElementValue(tool.Element("copyright_owner")),
                            File_size = Utils.GetFormatSize(GetXElementValue(tool.Element("file_size"))),
                            Course_ware_describe = GetXElementValue(tool.Element("course_ware_describe")),
                            Course_ware_name = GetXElementValue(tool.Element("course_ware_name")),
                            File_flmoat = GetXElementValue(tool.Element("file_flmoat")),
                            File_save_path = GetXElementValue(tool.Element("file_save_path")),
                            Src_source = GetXElementValue(tool.Element("src_source")),
                            Resource_type = GetXElementValue(tool.Element("resource_type")),
                            Update_time = GetXElementValue(tool.Element("update_time"))
                        };

                        // The nested loops add the text of each child of each preview_images
                        // element in document order. Two blocks with 2 and 3 images give ImageUrl
                        // 5 entries.
                        IEnumerable<XElement> previewimages = tool.Descendants(XName.Get("preview_images"));

                        foreach (XElement item in previewimages)
                        {
                            IEnumerable<XElement> items2 = item.Elements();
                            foreach (XElement item2 in items2)
                            {
                                string url = item2.Value;
                                demo.ImageUrl.Add(url);
                            }
                        }
                        list.Add(demo);
                    }
                }
                return list;
            }
            catch (Exception e)
            {
                Log.Error(e);
                return null;
            }
        }

        /// <summary>
        /// 获取媒体资源数据
        /// </summary>
        /// <param name="result"> 接口服务端返回 </param>
        /// <returns> </returns>
        public List<MediaResourcesModel> GetMediaResourcesInfo(object result)
        {
            // Builds paged MediaResourcesModel items from sourcematerial elements. Each body
            // replaces the previous result, and an answer with no body returns null.
            try
            {
                List<MediaResourcesModel> list = null;
                string value = result.ToString();
                XDocument doc = XDocument.Parse(value);
                IEnumerable<XElement> bodys = doc.Descendants(XName.Get("body"));

                foreach (XElement body in bodys)
                {
                    int count = int.Parse(GetXElementValue(body.Attribute("count")));
                    int currengpage = int.Parse(GetXElementValue(body.Attribute("currentpage")));
                    int pagesize = int.Parse(GetXElementValue(body.Attribute("pagesize")));

                    // The string converts implicitly to XName, so this is the same lookup as
                    // XName.Get("sourcematerial").
                    IEnumerable<XElement> sourcematerials = body.Descendants("sourcematerial");
                    IEnumerable<MediaResourcesModel> locations = from q in sourcematerials
                                                                 select new MediaResourcesModel
                                                                 {
                                                                     Count = count,
                                                                     CurrentPage = currengpage,
                                                                     PageSize = pagesize,
                                                                     Course_ware_describe =
                                                                         GetXElementValue(
                                                                             q.Element("course_ware_describe")),
                                                                     Course_ware_author =
                                                                         GetXElementValue(q.Element("course_ware_author")),
                                                                     Course_ware_id =
                                                                         GetXElementValue(q.Element("course_ware_id")),
                                                                     Course_ware_name =
                                                                         GetXElementValue(q.Element("course_ware_name")),
                                                                     File_flmoat =
                                                                         GetXElementValue(q.Element("file_flmoat")),
                                                                     File_name = GetXElementValue(q.Element("file_name")),
                                                                     File_size =
                                                                         Utils.GetFormatSize(GetXElementValue(q.Element("file_size"))),
                                                                     Update_time =
                                                                         GetXElementValue(q.Element("update_time")),
                                                                     File_save_path =
                                                                         GetXElementValue(q.Element("file_save_path"))
                                                                 };
                    // Only the last body's items survive this assignment. A failure while building
                    // them is caught and returns null.
                    list = locations.ToList();
                }

                return list;
            }
            catch (Exception e)
            {
                Log.Error(e);
                return null;
            }
        }

        /// <summary>
        /// 媒体资源预览接口数据
        /// </summary>
        /// <param name="result"> </param>
        /// <returns> </returns>
        public List<PreviewMediaResourcesModel> GetPreMediaResourcesInfo(object result)
        {
            // Builds one PreviewMediaResourcesModel for each sourcematerial and attaches preview
            // files by format. swf collects every file_path into LstImg, doc and ppt keep one
            // File_Path, and other formats get no file.
            try
            {
                List<PreviewMediaResourcesModel> list = new List<PreviewMediaResourcesModel>();
                string value = result.ToString();
                XDocument doc = XDocument.Parse(value);
                IEnumerable<XElement> bodys = doc.Descendants(XName.Get("body"));

                foreach (XElement body in bodys)
                {
                    IEnumerable<XElement> Materials = body.Descendants(XName.Get("sourcematerial"));

                    foreach (XElement oneOnj in Materials)
                    {
                        var demo = new PreviewMediaResourcesModel();

                        demo.Course_ware_describe = GetXElementValue(oneOnj.Element("course_ware_describe"));
                        demo.Course_ware_author = GetXElementValue(oneOnj.Element("course_ware_author"));
                        demo.Course_ware_id = GetXElementValue(oneOnj.Element("course_ware_id"));
                        demo.Course_ware_name = GetXElementValue(oneOnj.Element("course_ware_name"));
                        demo.File_flmoat = GetXElementValue(oneOnj.Element("file_flmoat"));
                        demo.File_name = GetXElementValue(oneOnj.Element("file_name"));
                        demo.File_size = Utils.GetFormatSize(GetXElementValue(oneOnj.Element("file_size")));
                        demo.Update_time = GetXElementValue(oneOnj.Element("update_time"));
                        demo.File_save_path = GetXElementValue(oneOnj.Element("file_save_path"));
                        demo.Resource_type = GetXElementValue(oneOnj.Element("resource_type"));
                        demo.Resource_type_son = GetXElementValue(oneOnj.Element("resource_type_son"));

                        //这里处理文件连接
                        if (demo.File_flmoat.ToLower() =="swf")
                        {
                           
                            // The format check lowercases File_flmoat, so "SWF" and "swf" both
                            // match. A missing file_flmoat is an empty string and matches no
                            // branch.
                            IEnumerable<XElement> Teach_files = oneOnj.Descendants(XName.Get("preview_teach_file"));

                            foreach (XElement item in Teach_files)
                            {
                               var path=GetXElementValue(item.Element("file_path"));
                                // Each preview_teach_file adds one path in document order. A
                                // missing file_path adds an empty string, so the count of LstImg
                                // always equals the count of preview_teach_file elements.
                                demo.LstImg.Add(path);
                            }
                        }

                        // doc and ppt keep only one path: each preview_teach_file overwrites
                        // File_Path, so the last one is kept.
                        if (demo.File_flmoat.ToLower() == "doc" || demo.File_flmoat.ToLower() == "ppt")
                        {

                            IEnumerable<XElement> Teach_files = oneOnj.Descendants(XName.Get("preview_teach_file"));

                            foreach (XElement item in Teach_files)
                            {
                                demo.File_Path = GetXElementValue(item.Element("file_path"));
                            }
                        }
                        list.Add(demo);
                    }
                }
                // Materials from all bodies are merged. The caller reads the first item's id, so
                // an answer with no material sends no count there.
                return list;
            }
            catch (Exception e)
            {
                Log.Error(e);
                return null;
            }
        }

        /// <summary>
        /// Turns a missing element into an empty string, so parsers can read optional fields
        /// without null checks. Callers cannot tell a missing element from an empty one.
        /// </summary>
        private string GetXElementValue(XElement xe)
        {
            if (xe == null)
            {
                return "";
            }
            // XElement.Value joins the text of all descendant nodes, so an element with child
            // elements gives their text run together.
            return xe.Value;
        }

        /// <summary>
        /// Works like the element overload. The int.Parse callers get "" for a missing attribute,
        /// so they fail with FormatException rather than ArgumentNullException.
        /// </summary>
        private string GetXElementValue(XAttribute xe)
        {
            if (xe == null)
            {
                return "";
            }
            return xe.Value;
        }
    }
}
