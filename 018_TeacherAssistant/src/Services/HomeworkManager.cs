/*
 * Holds the homework requests a teacher's client makes, plus a small local cache of homework
 * records. Most methods build a JSON body that includes the logged-in user's session fields
 * (loginPlatformCode, userSessionId, platformCode). They post it with HttpHelperEx.HttpPost and
 * map the reply's data into model objects, while the two upload methods send form fields and a
 * file through HttpHelper.HttpUploadFile. Success is judged in three ways, depending on the
 * method: a result code of "000000", the agent's IsSucceed flag, or a data value of "1". Only some
 * methods catch exceptions and return null; the others let them reach the caller. The last five
 * methods read and write a LocalHomeWork table through a short-lived TDbContext, clearing the
 * SQLite pool after each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TeacherAssistant.Controls.ResourceControl;
using TeacherAssistant.Core;
using TeacherAssistant.Core.DbContext;
using TeacherAssistant.Models;
using TeacherAssistant.Models.Homework;
using TeacherAssistant.Modules.Homework;
using TeacherAssistant.Modules.Homework.WorkComplexModule;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;

namespace TeacherAssistant.Services
{
    /// <summary>
    /// 作业管理类
    /// </summary>
    public sealed class HomeworkManager
    {
        /// <summary>
        /// The single shared instance is created when the type is first initialized. Every request
        /// below reads AppState.User and AppState.User.PlatformData, so both must be set (after login) before
        /// any call, or a NullReferenceException follows.
        /// </summary>
        private static readonly HomeworkManager _Instance = new HomeworkManager();

        /// <summary>
        /// Callers reach the service through this property; the class holds no other instance
        /// state, so every method works only from its arguments and AppState.User.
        /// </summary>
        public static HomeworkManager Instance { get { return _Instance; } }

        /// <summary>
        /// 获取多个时间点 有作业的
        /// </summary>
        /// <returns></returns>
        public IList<string> GetHomeworkHWTime()
        {
            // Any exception, from building the body, posting or reading the data, is swallowed
            // here and turned into null, so callers must treat null as "unknown" rather than "no
            // dates".
            try
            {
                // Takes no arguments: the user id and the three session fields all come from
                // AppState.User.
                JObject Param = new JObject(
                    new JProperty("userId", AppState.User.UserId),
                    new JProperty("loginPlatformCode",AppState.User.PlatformData.LoginPlantFormCode),
                    new JProperty("userSessionId",AppState.User.USessionId),
                    new JProperty("platformCode",AppState.User.PlatformCode));

                // The JSON body is sent as its indented text form from JObject.ToString(), and the
                // reply is wrapped in an agent whose data is read next.
                var jsonResultAgent = Quanevel.Common.Network.HttpHelperEx.HttpPost(AppConfig.HomeworkHWTime, Param.ToString());
                // The reply's data is read as a plain list of strings, one per time point with
                // homework.
                return jsonResultAgent.GetData<IList<string>>();
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// 获取全部作业列表
        /// </summary>
        /// <returns></returns>
        public IList<HomeworkEntity> GetAllHomeworkList(string userId, string searchTime)
        {
            // Has no try/catch, so network or parsing errors reach the caller. Only page 1 with
            // pageSize "200", ordered by createtime, is requested, so at most one page of up to
            // 200 entries comes back. Paging numbers and userType are sent as strings, not JSON
            // numbers.
            JObject Param = new JObject(
                    new JProperty("userId", userId),
                    new JProperty("searchTime", searchTime),
                     new JProperty("orderColum", "createtime"),
                    new JProperty("userType", "1"),
                    new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                    new JProperty("userSessionId", AppState.User.USessionId),
                    new JProperty("platformCode", AppState.User.PlatformCode),
                    new JProperty("pageInfo",
                        new JObject(
                            new JProperty("currPage", "1"),
                            new JProperty("pageSize", "200")
                        )
                    )
                );

            // Uses a different URL from GetHomeworkListByType; the reply wraps the list in an
            // object rather than returning it bare.
            var jsonResultAgent = Quanevel.Common.Network.HttpHelperEx.HttpPost(AppConfig.HomeWorkListPageNoCmsUrl, Param.ToString());
            // The list is taken from the HomeWorkes property of the Homeworks object read from the
            // reply's data.
            return jsonResultAgent.GetData<Models.Homework.Homeworks>().HomeWorkes;
        }

        /// <summary>
        /// 获取指定作业列表
        /// </summary>
        /// <returns></returns>
        public IList<HomeworkEntity> GetHomeworkListByType(string userId, string searchTime, string hwType)
        {
            // Unlike GetAllHomeworkList, this sends an hwType filter and no paging, ordering or
            // userType fields. It also has no try/catch, so failures throw.
            JObject Param = new JObject(
                    new JProperty("userId", userId),
                    new JProperty("searchTime", searchTime),
                    new JProperty("hwType", hwType),
                    new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                    new JProperty("userSessionId", AppState.User.USessionId),
                    new JProperty("platformCode", AppState.User.PlatformCode)
                );

            var jsonResultAgent = Quanevel.Common.Network.HttpHelperEx.HttpPost(AppConfig.HomeworkListUrl, Param.ToString());
            // Here the reply's data is read directly as the list of homework entities, with no
            // wrapper object.
            return jsonResultAgent.GetData<IList<HomeworkEntity>>();
        }

        /// <summary>
        /// 删除作业
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="hwId"></param>
        /// <param name="cid"></param>
        public bool DeleteHomework(string userId, string hwId, string cid)
        {
            // The homework is identified by hwId together with cid; userId is the caller's
            // argument, not taken from AppState.
            JObject Param = new JObject(
                    new JProperty("userId", userId),
                    new JProperty("hwId", hwId),
                     new JProperty("cid", cid),
                    new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                    new JProperty("userSessionId", AppState.User.USessionId),
                    new JProperty("platformCode", AppState.User.PlatformCode)
                );

            var jsonResultAgent = Quanevel.Common.Network.HttpHelperEx.HttpPost(AppConfig.HomeworkDeleteUrl, Param.ToString());
            // Success means the result code is exactly "000000"; any other code, including a
            // missing one, gives false.
            return jsonResultAgent.Result == "000000";
        }

        /// <summary>
        /// 新建作业
        /// </summary>
        /// <param name="hwType">作业类型</param>
        /// <param name="planFinishTime">理论完成时间</param>
        /// <param name="hwContent">文字作业内容</param>
        /// <param name="fidList">文件资源</param>
        /// <param name="classList">学生班级</param>
        /// <param name="resourceList">教学资源</param>
        public bool AddHomework(string hwType, string planFinishTime,
            string hwContent, List<LearnResModel> fidList,
            List<TeacherAssistant.Models.Class> classList, List<string> resourceList, bool isPublic = true)
        {
            // The user id and userName (RealName) come from the session, not from arguments.
            // isPublic is sent as "Y" or "N", so the default true sends "Y". The class, file and
            // teaching-resource arrays are appended below only when their list is non-null and
            // non-empty. In every other case the key is left out of the body entirely rather than
            // sent as an empty array.
            JObject Param = new JObject(
                new JProperty("userId", AppState.User.UserId),
                new JProperty("hwType", hwType),
                new JProperty("planFinishTime", planFinishTime),
                new JProperty("hwContent", hwContent),
                new JProperty("isPublic", isPublic?"Y":"N"),
                new JProperty("userName",AppState.User.RealName),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", AppState.User.USessionId),
                new JProperty("platformCode", AppState.User.PlatformCode));

            //班级
            if (classList != null && classList.Count > 0)
            {
                // Each class becomes {classId, className, studentList}, and the classes keep the
                // order of classList.
                JArray Classes = new JArray();
                foreach (Class c in classList)
                {
                    JObject Class = new JObject();
                    Class.Add(new JProperty("classId", c.ClassId));
                    Class.Add(new JProperty("className", c.ClassName));

                    JArray students = new JArray();
                    // Every Student in the class's StudentList is sent with its UserId as
                    // studentId and its RealName as studentName.
                    foreach (Student s in c.StudentList)
                    {
                        JObject student = new JObject(
                            new JProperty("studentId", s.UserId),
                            new JProperty("studentName", s.RealName));

                        students.Add(student);
                    }

                    // The student array is added after the id and name, so each class object
                    // carries three keys.
                    Class.Add("studentList", students);

                    Classes.Add(Class);
                }
                // Key "classes" is added only inside this branch, so homework with no classes is
                // posted without it.
                Param.Add("classes", Classes);
            }

            //文件资源
            if (fidList != null && fidList.Count > 0)
            {
                // Each uploaded file becomes an object with six fields. The original name is sent
                // as resourceOldName from ResName, alongside extension, size, fid, md5 and
                // fileType.
                JArray fidArray = new JArray();
                foreach (var item in fidList)
                {
                    JObject fileResource = new JObject();
                    fileResource.Add(new JProperty("resourceOldName", item.ResName));
                    fileResource.Add(new JProperty("resourceExt", item.ResExt));
                    fileResource.Add(new JProperty("resourceSize", item.ResSize));
                    fileResource.Add(new JProperty("fid", item.Fid));
                    fileResource.Add(new JProperty("md5", item.Md5));
                    fileResource.Add(new JProperty("fileType", item.FileType));
                    fidArray.Add(fileResource);
                }
                // Key "fileResource" holds the array of file objects in the same order as fidList.
                Param.Add("fileResource", fidArray);
            }

            //教学资源
            if (resourceList != null && resourceList.Count > 0)
            {
                // Each resource id string is wrapped in its own object rather than sent bare. For
                // example, ["a","b"] is sent as [{"resourceId":"a"},{"resourceId":"b"}].
                JArray resourceArray = new JArray();
                foreach (var item in resourceList)
                {
                    JObject _resource = new JObject();
                    _resource.Add(new JProperty("resourceId", item));
                    resourceArray.Add(_resource);
                }
                // Key "resourceIds" is present only when at least one resource id was given.
                Param.Add("resourceIds", resourceArray);
            }

            // Unlike the other creating calls, this one has no try/catch, so a failed post throws
            // to the caller.
            var jsonResultAgent = Quanevel.Common.Network.HttpHelperEx.HttpPost(AppConfig.HomeworkAddUrl, Param.ToString());
            // Returns true only for result code "000000"; the new homework's id, if any, is not
            // returned.
            return jsonResultAgent.Result == "000000";
        }

        /// <summary>
        /// 作业上传附件
        /// </summary>
        /// <param name="fileUrl"></param>
        /// <param name="progressAction"></param>
        /// <returns></returns>
        public string UploadFile(string fileUrl, string fileOldName, Action<int> progressAction)
        {
            // Uploads the file at fileUrl as a form post and returns the first resource id the
            // server reports. The result is null for an empty reply, a failed result, an empty id
            // list or any exception.
            try
            {
                //参数
                var parameters = new System.Collections.Specialized.NameValueCollection();
                // These form fields are sent as text alongside the file; fileOldName is the
                // display name, separate from the local path in fileUrl.
                parameters.Add("userId", AppState.User.UserId);
                parameters.Add("userName", AppState.User.RealName);
                parameters.Add("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode);
                parameters.Add("userSessionId", AppState.User.USessionId);
                parameters.Add("fileOldName", fileOldName);
                parameters.Add("platformCode", AppState.User.PlatformCode);

                // The progressAction callback is handed straight to the upload helper, which
                // decides when and with what values it is called.
                string reply = Quanevel.Common.Utility.HttpHelper.HttpUploadFile(AppConfig.HomeworkUploadUrl, fileUrl, parameters, progressAction);

                // A null or empty reply string is treated as failure without trying to parse it.
                if (!string.IsNullOrEmpty(reply))
                {
                    // The raw reply is parsed here because the upload helper returns text, not an
                    // agent. JObject.Parse throws on malformed JSON, and the catch below turns
                    // that into null.
                    var replyJson = JObject.Parse(reply);
                    // The agent is built from the parsed reply so the same IsSucceed and GetData
                    // logic used for posted requests can be applied.
                    var replyAgent = new Quanevel.Common.Network.JsonResultAgent(replyJson, "", "");
                    if (replyAgent.IsSucceed)
                    {
                        var resourceIdItems = replyAgent.GetData<IList<ResourceIdItem>>();
                        // Only the first resource id is used. A reply with two items returns the
                        // first item's ResourceId and ignores the second.
                        if (resourceIdItems == null || resourceIdItems.Count < 1) return null;
                        return resourceIdItems[0].ResourceId;
                    }
                    else return null;
                }
                else return null;
            }
            catch (Exception)
            {
                // Exceptions from the upload, parsing or session access all end here as null.
                return null;
            }
        }

        /// <summary>
        /// 作业上传附件
        /// </summary>
        /// <param name="fileUrl"></param>
        /// <param name="progressAction"></param>
        /// <returns></returns>
        public string UploadFileByCMS(string fileUrl, string fileOldName, Action<int> progressAction)
        {
            // Same steps and return rules as UploadFile; the only difference is the target URL,
            // HomeworkUploadByCMSUrl.
            try
            {
                //参数
                var parameters = new System.Collections.Specialized.NameValueCollection();
                parameters.Add("userId", AppState.User.UserId);
                parameters.Add("userName", AppState.User.RealName);
                parameters.Add("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode);
                parameters.Add("userSessionId", AppState.User.USessionId);
                parameters.Add("fileOldName", fileOldName);
                parameters.Add("platformCode", AppState.User.PlatformCode);

                // The file goes to the CMS upload URL; the reply is then handled exactly as in
                // UploadFile.
                string reply = Quanevel.Common.Utility.HttpHelper.HttpUploadFile(AppConfig.HomeworkUploadByCMSUrl, fileUrl, parameters, progressAction);

                if (!string.IsNullOrEmpty(reply))
                {
                    var replyJson = JObject.Parse(reply);
                    var replyAgent = new Quanevel.Common.Network.JsonResultAgent(replyJson, "", "");
                    if (replyAgent.IsSucceed)
                    {
                        var resourceIdItems = replyAgent.GetData<IList<ResourceIdItem>>();
                        // As in UploadFile, a reply with no resource items yields null, and
                        // otherwise only the first item's id is returned.
                        if (resourceIdItems == null || resourceIdItems.Count < 1) return null;
                        return resourceIdItems[0].ResourceId;
                    }
                    else return null;
                }
                else return null;
            }
            catch (Exception)
            {
                // Any failure along the way, including malformed JSON, returns null rather than
                // throwing.
                return null;
            }
        }

        /// <summary>
        /// 获取评语列表
        /// </summary>
        /// <returns></returns>
        public List<CustomReviewsModel> GetNotesList()
        {
            // Returns an empty list when the server sends no comments and null only when an
            // exception occurs, so the two outcomes can be told apart.
            try
            {
                // Only the user id and session fields are sent; the comment list is per user.
                JObject Param = new JObject(
                         new JProperty("userId", AppState.User.UserId),
                         new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                         new JProperty("userSessionId", AppState.User.USessionId),
                         new JProperty("platformCode", AppState.User.PlatformCode)
                     );

                var jsonResultAgent = Quanevel.Common.Network.HttpHelperEx.HttpPost(AppConfig.HomeworkNotesListUrl, Param.ToString());
                var ReviewsItemList = jsonResultAgent.GetData<IList<ReviewsItem>>();
                var ReviewsItemCustomList = new List<CustomReviewsModel>();
                if (ReviewsItemList != null && ReviewsItemList.Count > 0)
                {
                    CustomReviewsModel item;
                    // Walks the reply backwards, so the result is in reverse server order. For
                    // example, items [A, B, C] become [C, B, A].
                    for (int i = ReviewsItemList.Count - 1; i >= 0; i--)
                    {
                        // Every comment is marked as the Nomal kind. IsTempleTxt is true only when
                        // the server's Type is exactly "0". Any other value, including null, gives
                        // false.
                        item = new CustomReviewsModel()
                       {
                           CustomReviewsType = CustomReviewsType.Nomal,
                           IsTempleTxt = ReviewsItemList[i].Type == "0",
                           ReviewsId = ReviewsItemList[i].Id,
                           ReviewsShowTxt = ReviewsItemList[i].NoteText,
                           ReviewsType = ReviewsItemList[i].NoteType
                       };

                        ReviewsItemCustomList.Add(item);
                    }
                }

                // The list built above is returned even when empty.
                return ReviewsItemCustomList;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 获取作业详情(查看学生答案)
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="hwId"></param>
        /// <param name="cid"></param>
        /// <returns></returns>
        public IList<HMLookItem> GetHomeworkDetail20(string userId, string hwId, string cid, string hwType)
        {
            try
            {
                // Asks for page 1 with pageSize "10000", so all students are expected to arrive in
                // one page; nothing past the first page is ever fetched.
                JObject Param = new JObject(
                                    new JProperty("userId", userId),
                                    new JProperty("hwId", hwId),
                                     new JProperty("cid", cid),
                                    new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                                    new JProperty("userSessionId", AppState.User.USessionId),
                                    new JProperty("platformCode", AppState.User.PlatformCode),
                                    new JProperty("pageInfo",
                                        new JObject(
                                            new JProperty("currPage", "1"),
                                            new JProperty("pageSize", "10000")
                                        )
                                    )
                                );

                var jsonResultAgent = Quanevel.Common.Network.HttpHelperEx.HttpPost(AppConfig.HomeworkDetailUrl, Param.ToString());
                // The students are read from the Students property of the DetailData object in the
                // reply's data.
                var StudentsItems = jsonResultAgent.GetData<DetailData>().Students;

                // Flattens each student into a single HMLookItem that merges all of that student's
                // answers, unlike GetHomeworkDetail, which keeps answers separate.
                var tempStudentsItems = new List<HMLookItem>();

                if (StudentsItems != null && StudentsItems.Count > 0)
                {
                    //循环student
                    HMLookItem lookItem;

                    for (int i = 0; i < StudentsItems.Count; i++)
                    {
                        // Students whose Answers list is null are left out of the result entirely,
                        // not added with empty answer data.
                        if (StudentsItems[i].Answers != null)
                        {
                            // hwType comes from the caller, not from the server reply, and is
                            // stamped on every item.
                            lookItem = new HMLookItem()
                            {
                                Cid = StudentsItems[i].Cid,
                                IsCommit = StudentsItems[i].IsCommit,
                                SName = StudentsItems[i].SName,

                                Sid = StudentsItems[i].Sid,
                                HwId = StudentsItems[i].HwId,
                                HwType = hwType
                            };

                            // These collect ids across all of the student's answers, so their
                            // order follows answer order, then evaluation order within each
                            // answer.
                            var tempAIDList = new List<string>();
                            var tempEIDList = new List<string>();

                            var tempResourceList = new List<ResourceItem>();

                            string evaluationTxt = string.Empty;
                            string textTxt = string.Empty;

                            //循环 学生 answer
                            for (int j = 0; j < StudentsItems[i].Answers.Count; j++)
                            {
                                tempAIDList.Add(StudentsItems[i].Answers[j].Aid);

                                // Each description is followed by one space. For example,
                                // descriptions "a" and "b" give "a b " with a trailing space, and
                                // a null description adds just the space.
                                textTxt += StudentsItems[i].Answers[j].Descriptions + " ";

                                // A null EvaluationList or ResourceList on an answer is treated
                                // as empty.
                                for (int k = 0; StudentsItems[i].Answers[j].EvaluationList != null && k < StudentsItems[i].Answers[j].EvaluationList.Count; k++)
                                {
                                    tempEIDList.Add(StudentsItems[i].Answers[j].EvaluationList[k].Eid);

                                    // Evaluation texts are joined the same way across all answers,
                                    // so two evaluations "good" and "ok" give "good ok ".
                                    evaluationTxt += StudentsItems[i].Answers[j].EvaluationList[k].EvaluationContent + " ";
                                }

                                for (int k = 0; StudentsItems[i].Answers[j].ResourceList != null && k < StudentsItems[i].Answers[j].ResourceList.Count; k++)
                                {
                                    // Resources from every answer are gathered into one flat list,
                                    // losing which answer each came from.
                                    tempResourceList.Add(StudentsItems[i].Answers[j].ResourceList[k]);
                                }
                            }
                            lookItem.AnswerTxt = textTxt;

                            // The score is taken from the student record, not from any individual
                            // answer.
                            lookItem.Score = StudentsItems[i].Score;
                            lookItem.EIDList = tempEIDList;
                            lookItem.EvaluationTxt = evaluationTxt;
                            lookItem.AnswerIDList = tempAIDList;

                            lookItem.ResourceList = tempResourceList;

                            // A student whose Answers list is non-null but empty keeps the
                            // default answer time.
                            if (StudentsItems[i].Answers.Count > 0)
                                lookItem.AnswerTime = StudentsItems[i].Answers[0].AnswerTime;

                            // Added even when the student has no answers, as long as Answers was
                            // non-null.
                            tempStudentsItems.Add(lookItem);
                        }
                    }
                }

                return tempStudentsItems;
            }
            catch (Exception)
            {
                // Any exception, including a failed post or a missing data object, returns null
                // instead of a partial list.
                return null;
            }
        }

        /// <summary>
        /// 获取作业详情(查看学生答案)
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="hwId"></param>
        /// <param name="cid"></param>
        /// <returns></returns>
        public IList<LookItem> GetHomeworkDetail(string userId, string hwId, string cid, string hwType)
        {
            try
            {
                // Same request and endpoint as GetHomeworkDetail20, including the single page of
                // up to 10000 students; only the shaping of the reply differs.
                JObject Param = new JObject(
                                    new JProperty("userId", userId),
                                    new JProperty("hwId", hwId),
                                     new JProperty("cid", cid),
                                    new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                                    new JProperty("userSessionId", AppState.User.USessionId),
                                    new JProperty("platformCode", AppState.User.PlatformCode),
                                    new JProperty("pageInfo",
                                        new JObject(
                                            new JProperty("currPage", "1"),
                                            new JProperty("pageSize", "10000")
                                        )
                                    )
                                );

                var jsonResultAgent = Quanevel.Common.Network.HttpHelperEx.HttpPost(AppConfig.HomeworkDetailUrl, Param.ToString());
                // As in the other detail readers, the student list is taken from the Students
                // property of the reply's DetailData.
                var StudentsItems = jsonResultAgent.GetData<DetailData>().Students;

                // Builds one LookItem per student, each holding a list of per-answer items.
                var StudentsItems2 = new List<LookItem>();

                if (StudentsItems != null && StudentsItems.Count > 0)
                {
                    //循环student
                    LookItem lookItem;
                    AnswerLookItem answerItem;

                    for (int i = 0; i < StudentsItems.Count; i++)
                    {
                        // Students with a null Answers list are skipped, as in
                        // GetHomeworkDetail20.
                        if (StudentsItems[i].Answers != null)
                        {
                            lookItem = new LookItem()
                            {
                                Cid = StudentsItems[i].Cid,
                                IsCommit = StudentsItems[i].IsCommit,
                                SName = StudentsItems[i].SName,

                                Sid = StudentsItems[i].Sid,
                                HwId = StudentsItems[i].HwId,
                            };

                            var tempAnswerList = new List<AnswerLookItem>();

                            //循环 学生 answer
                            for (int j = 0; j < StudentsItems[i].Answers.Count; j++)
                            {
                                // Each answer item repeats the owning student's fields so it can
                                // be handled on its own. hwType comes from the caller, and
                                // IsPraised is true only when the server value is exactly "1".
                                answerItem = new AnswerLookItem()
                                {
                                    Cid = StudentsItems[i].Cid,
                                    IsCommit = StudentsItems[i].IsCommit,
                                    SName = StudentsItems[i].SName,

                                    Sid = StudentsItems[i].Sid,
                                    HwId = StudentsItems[i].HwId,
                                    HwType = hwType,

                                    Aid = StudentsItems[i].Answers[j].Aid,
                                    AnswerTime = StudentsItems[i].Answers[j].AnswerTime,
                                    IsPraised = StudentsItems[i].Answers[j].IsPraised == "1",
                                    PraisedNum = StudentsItems[i].Answers[j].PraisedNum,
                                    Descriptions = StudentsItems[i].Answers[j].Descriptions,
                                };

                                // Only the first evaluation of an answer is kept; any later ones
                                // are ignored.
                                if (StudentsItems[i].Answers[j].EvaluationList != null && StudentsItems[i].Answers[j].EvaluationList.Count > 0)
                                {
                                    answerItem.EvaluationItem = StudentsItems[i].Answers[j].EvaluationList[0];
                                }

                                // The answer's resource list is attached only when it has items;
                                // otherwise the item keeps its default ResourceList.
                                if (StudentsItems[i].Answers[j].ResourceList != null && StudentsItems[i].Answers[j].ResourceList.Count > 0)
                                {
                                    answerItem.ResourceList = StudentsItems[i].Answers[j].ResourceList;
                                }

                                tempAnswerList.Add(answerItem);
                            }

                            // ToList gives the LookItem its own list instance rather than the
                            // working list built above.
                            lookItem.AnswerList = tempAnswerList.ToList();
                            // An empty answer list leaves the default answer time.
                            if (tempAnswerList.Count > 0)
                                lookItem.AnswerTime = tempAnswerList[0].AnswerTime;
                            // The student is added even with zero answers, provided Answers was
                            // non-null.
                            StudentsItems2.Add(lookItem);
                        }
                    }
                }

                return StudentsItems2;
            }
            catch (Exception)
            {
                // Exceptions anywhere in the request or mapping make the whole call return null.
                return null;
            }
        }

        /// <summary>
        /// 获取作业详情(查看学生答案)
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="hwId"></param>
        /// <param name="cid"></param>
        /// <returns></returns>
        public IList<LookItem> GetHomeworkDetail2(string userId, string hwId, string cid)
        {
            try
            {
                // Same request as GetHomeworkDetail but with no hwType argument; the body sent to
                // the server is identical.
                JObject Param = new JObject(
                                    new JProperty("userId", userId),
                                    new JProperty("hwId", hwId),
                                     new JProperty("cid", cid),
                                    new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                                    new JProperty("userSessionId", AppState.User.USessionId),
                                    new JProperty("platformCode", AppState.User.PlatformCode),
                                    new JProperty("pageInfo",
                                        new JObject(
                                            new JProperty("currPage", "1"),
                                            new JProperty("pageSize", "10000")
                                        )
                                    )
                                );

                var jsonResultAgent = Quanevel.Common.Network.HttpHelperEx.HttpPost(AppConfig.HomeworkDetailUrl, Param.ToString());
                // The students are read from the same DetailData reply shape as the two methods
                // above.
                var StudentsItems = jsonResultAgent.GetData<DetailData>().Students;

                var StudentsItems2 = new List<LookItem>();

                if (StudentsItems != null && StudentsItems.Count > 0)
                {
                    //循环student
                    LookItem tempT;
                    AnswerLookItem tempTT;

                    for (int i = 0; i < StudentsItems.Count; i++)
                    {
                        if (StudentsItems[i].Answers != null)
                        {
                            // Unlike GetHomeworkDetail, the LookItem gets no AnswerTime here. Its
                            // answer items also get no HwType and no PraisedNum.
                            tempT = new LookItem()
                            {
                                Cid = StudentsItems[i].Cid,
                                IsCommit = StudentsItems[i].IsCommit,
                                SName = StudentsItems[i].SName,

                                Sid = StudentsItems[i].Sid,
                                HwId = StudentsItems[i].HwId,
                            };

                            // The answer list is created on the LookItem up front and filled in
                            // place, so even a student with zero answers has an empty, non-null
                            // list.
                            tempT.AnswerList = new List<AnswerLookItem>();

                            //循环 学生 answer
                            for (int j = 0; j < StudentsItems[i].Answers.Count; j++)
                            {
                                tempTT = new AnswerLookItem()
                                {
                                    Cid = StudentsItems[i].Cid,
                                    IsCommit = StudentsItems[i].IsCommit,
                                    SName = StudentsItems[i].SName,

                                    Sid = StudentsItems[i].Sid,
                                    HwId = StudentsItems[i].HwId,

                                    Aid = StudentsItems[i].Answers[j].Aid,
                                    AnswerTime = StudentsItems[i].Answers[j].AnswerTime,
                                    IsPraised = StudentsItems[i].Answers[j].IsPraised == "1",
                                    Descriptions = StudentsItems[i].Answers[j].Descriptions,
                                };

                                // As above, only the first evaluation is kept, and resources are
                                // attached only when present.
                                if (StudentsItems[i].Answers[j].EvaluationList != null && StudentsItems[i].Answers[j].EvaluationList.Count > 0)
                                {
                                    tempTT.EvaluationItem = StudentsItems[i].Answers[j].EvaluationList[0];
                                }

                                if (StudentsItems[i].Answers[j].ResourceList != null && StudentsItems[i].Answers[j].ResourceList.Count > 0)
                                {
                                    tempTT.ResourceList = StudentsItems[i].Answers[j].ResourceList;
                                }

                                tempT.AnswerList.Add(tempTT);
                            }
                            // Students with a null Answers list never reach this add, so they are
                            // missing from the result.
                            StudentsItems2.Add(tempT);
                        }
                    }
                }

                return StudentsItems2;
            }
            catch (Exception)
            {
                // A failed request or mapping error returns null, not an empty list.
                return null;
            }
        }

        /// <summary>
        /// 写评语
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public EvaluationItem SetEvaluation(EvaluationItem item, string hwId, string answerOwnerId, string hwType)
        {
            // userType is fixed to "1", and the evaluation fields are nested under "evaluation".
            // No try/catch is used, so failures throw rather than returning null.
            JObject Param = new JObject(
                            new JProperty("userType", "1"),
                            new JProperty("hwId", hwId),
                             new JProperty("answerOwnerId", answerOwnerId),
                             new JProperty("hwType", hwType),
                            new JProperty("userSessionId", AppState.User.USessionId),
                            new JProperty("platformCode", AppState.User.PlatformCode),
                            new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                            new JProperty("evaluation",
                                new JObject(
                                    new JProperty("aid", item.Aid),
                                    new JProperty("ownerId", item.OwnerId),
                                    new JProperty("ownerName", item.OwnerName),
                                     new JProperty("evaluationContent", item.EvaluationContent)
                                )
                            )
                        );

            var jsonResultAgent = Quanevel.Common.Network.HttpHelperEx.HttpPost(AppConfig.HomeworkAddEvaluationUrl, Param.ToString());
            // Success here is judged by the agent's IsSucceed, not by comparing the result code.
            if (jsonResultAgent.IsSucceed)
            {
                // The new evaluation id is read from the reply's data as a string. It is then
                // written onto the same item the caller passed in, so the caller's object is
                // changed as well as returned.
                var eid = jsonResultAgent.GetData<string>();
                item.Eid = eid;
                return item;
            }
            else return null;
        }

        /// <summary>
        /// 删除评语
        /// </summary>
        /// <param name="eid"></param>
        /// <returns></returns>
        public bool DeleteEvaluation(string eid)
        {
            // Only the evaluation id and session fields are sent; the owner is not included.
            JObject Param = new JObject(
                            new JProperty("eid", eid),
                            new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                            new JProperty("userSessionId", AppState.User.USessionId),
                            new JProperty("platformCode", AppState.User.PlatformCode)
                        );

            var jsonResultAgent = Quanevel.Common.Network.HttpHelperEx.HttpPost(AppConfig.HomeworkDeleteEvaluationUrl, Param.ToString());
            // Success means the reply's data is the string "1"; any other value or missing data
            // gives false.
            return jsonResultAgent.GetData<string>() == "1";
        }

        /// <summary>
        /// 获取学生作业完成情况
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="hwId"></param>
        /// <param name="cid"></param>
        /// <returns></returns>
        public WorkStudentList GetStudentComplete(string userId, string hwId, string cid)
        {
            // No try/catch; the completion data is read straight from the reply, and failures
            // throw to the caller.
            JObject Param = new JObject(
                         new JProperty("userId", userId),
                         new JProperty("hwId", hwId),
                          new JProperty("cid", cid),
                         new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                         new JProperty("userSessionId", AppState.User.USessionId),
                         new JProperty("platformCode", AppState.User.PlatformCode)
                     );

            var jsonResultAgent = Quanevel.Common.Network.HttpHelperEx.HttpPost(AppConfig.HomeworkStudentCompleteUrl, Param.ToString());
            // The reply's data is read as one WorkStudentList object rather than a list.
            return jsonResultAgent.GetData<WorkStudentList>();
        }

        /// <summary>
        /// 点赞
        /// </summary>
        /// <param name="aid"></param>
        /// <param name="hwId"></param>
        /// <returns></returns>
        public bool PraisedHw(string aid, string hwId)
        {
            // The owner name sent here is AppState.User.UserName, while other requests send
            // AppState.User.RealName.
            JObject Param = new JObject(
                            new JProperty("aid", aid),
                            new JProperty("ownerId", AppState.User.UserId),
                             new JProperty("ownerName", AppState.User.UserName),
                              new JProperty("hwId", hwId),
                            new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                            new JProperty("userSessionId", AppState.User.USessionId),
                            new JProperty("platformCode", AppState.User.PlatformCode)
                        );

            // Posts the praise for one answer, aid, within homework hwId.
            var jsonResultAgent = Quanevel.Common.Network.HttpHelperEx.HttpPost(AppConfig.HomeworkPraisedUrl, Param.ToString());
            // Returns true only when the reply's data equals "1", the same rule as
            // DeleteEvaluation.
            return jsonResultAgent.GetData<string>() == "1";
        }

        /// <summary>
        /// 删除点赞
        /// </summary>
        /// <param name="aid"></param>
        /// <param name="hwId"></param>
        /// <returns></returns>
        public bool DeletePraisedHw(string aid, string hwId)
        {
            // Removing praise identifies the user with "userId", while adding it uses "ownerId"
            // and "ownerName".
            JObject Param = new JObject(
                            new JProperty("aid", aid),
                            new JProperty("userId", AppState.User.UserId),
                            new JProperty("hwId", hwId),
                            new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                            new JProperty("userSessionId", AppState.User.USessionId),
                            new JProperty("platformCode", AppState.User.PlatformCode)
                        );

            var jsonResultAgent = Quanevel.Common.Network.HttpHelperEx.HttpPost(AppConfig.HomeworkDeletePraisedUrl, Param.ToString());
            // Success again depends on the data value being "1", not on the result code.
            return jsonResultAgent.GetData<string>() == "1";
        }

        /// <summary>
        /// 给学生答案赋分
        /// </summary>
        /// <param name="aid"></param>
        /// <param name="score"></param>
        /// <returns></returns>
        public bool UpdateHwScore(string aid, string score)
        {
            // The score is sent as the caller's string, unchanged and unchecked; no user id is
            // included.
            JObject Param = new JObject(
                        new JProperty("aid", aid),
                        new JProperty("score", score),
                        new JProperty("userSessionId", AppState.User.USessionId),
                        new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                        new JProperty("platformCode", AppState.User.PlatformCode)
                    );

            var jsonResultAgent = Quanevel.Common.Network.HttpHelperEx.HttpPost(AppConfig.HomeworkHwScoreUrl, Param.ToString());
            // Returns true only for result code "000000".
            return jsonResultAgent.Result == "000000";
        }

        /// <summary>
        /// 删除评语
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool DeleteNotes(string id)
        {
            // Deletes the stored comment with this id for the current user; the user id comes from
            // the session.
            JObject Param = new JObject(
                        new JProperty("id", id),
                        new JProperty("userId", AppState.User.UserId),
                        new JProperty("userSessionId", AppState.User.USessionId),
                        new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                        new JProperty("platformCode", AppState.User.PlatformCode)
                    );

            // Success follows the "000000" result-code rule, unlike DeleteEvaluation's data check.
            var jsonResultAgent = Quanevel.Common.Network.HttpHelperEx.HttpPost(AppConfig.HomeworkDeleteNotesUrl, Param.ToString());
            return jsonResultAgent.Result == "000000";
        }

        /// <summary>
        /// 删除学生提交的答案
        /// </summary>
        /// <param name="aid"></param>
        /// <param name="ownerId"></param>
        /// <returns></returns>
        public bool DeleteAnswer(string aid, string ownerId, string hwId)
        {
            // The answer's owner is passed explicitly as ownerId, and the deleting teacher is
            // known only from the session fields.
            JObject Param = new JObject(
                            new JProperty("aid", aid),
                            new JProperty("ownerId", ownerId),
                            new JProperty("hwId", hwId),
                            new JProperty("userSessionId", AppState.User.USessionId),
                            new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                            new JProperty("platformCode", AppState.User.PlatformCode)
                        );

            var jsonResultAgent = Quanevel.Common.Network.HttpHelperEx.HttpPost(AppConfig.HomeworkDeleteAnswerUrl, Param.ToString());
            // Returns true only for result code "000000".
            return jsonResultAgent.Result == "000000";
        }

        /// <summary>
        /// 添加评语
        /// </summary>
        /// <param name="type"></param>
        /// <param name="orderBy"></param>
        /// <param name="noteType"></param>
        /// <param name="noteText"></param>
        /// <returns></returns>
        public string InsertNotes(string type, string orderBy, string noteType, string noteText)
        {
            // All four comment fields are passed through as strings, including orderBy.
            JObject Param = new JObject(
                                new JProperty("type", type),
                                new JProperty("orderBy", orderBy),
                                new JProperty("noteType", noteType),
                                new JProperty("noteText", noteText),
                                new JProperty("userId", AppState.User.UserId),
                                new JProperty("userSessionId", AppState.User.USessionId),
                                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                                new JProperty("platformCode", AppState.User.PlatformCode)
                            );

            var jsonResultAgent = Quanevel.Common.Network.HttpHelperEx.HttpPost(AppConfig.HomeworkInsertNotesUrl, Param.ToString());
            // The id is read only after a "000000" result; any other code returns null.
            if (jsonResultAgent.Result == "000000")
            {
                // The reply is read through dynamic access on the agent's raw JObject rather than
                // through GetData.
                dynamic data = jsonResultAgent.JObject;

                // The reply's data.id value is converted to string as the return value.
                return data.data.id;
            }
            else return null;
        }

        /// <summary>
        /// Returns one cached row matching all three keys, or null when none match; a new
        /// TDbContext is opened and disposed for each call.
        /// </summary>
        public LocalHomeWork GetLocalHomeWorkList(string userId, string id, string loginPlantFormCode)
        {
            // Values are bound to the @0, @1 and @2 placeholders in argument order, not pasted
            // into the SQL text.
            string sql = "select * from LocalHomeWork where UserId = @0 and Id =@1 and LoginPlantFormCode =@2";
            using (var context = new TDbContext())
            {
                // ToList gathers every matching row, even though only one is returned below.
                var res = context.Database.Query<LocalHomeWork>(sql, userId, id, loginPlantFormCode).ToList();
                // ClearPool drops the pooled SQLite connections for this connection, so the
                // database file is not held open between calls. Each method below does the same
                // before its context is disposed.
                System.Data.SQLite.SQLiteConnection.ClearPool(context.connection);
                // If several rows match, the last one in query order is returned. For example,
                // rows [X, Y] give Y, while ExistLocalHomeWork only checks that at least one
                // exists.
                if (res != null && res.Count > 0) return res.Last();
                return null;
            }
        }

        /// <summary>
        /// 检查本地是否存在
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="id"></param>
        /// <param name="loginPlantFormCode"></param>
        /// <returns></returns>
        public bool ExistLocalHomeWork(string userId, string id, string loginPlantFormCode)
        {
            string sql = "select * from LocalHomeWork where UserId = @0 and Id =@1 and LoginPlantFormCode =@2 ";
            using (var context = new TDbContext())
            {
                // FirstOrDefault gives null when no row matches, which becomes false below.
                var res = context.Database.FirstOrDefault<LocalHomeWork>(sql, userId, id, loginPlantFormCode);
                System.Data.SQLite.SQLiteConnection.ClearPool(context.connection);
                return res != null;
            }
        }

        /// <summary>
        /// 添加本地缓存作业
        /// </summary>
        /// <param name="res"></param>
        public void AddLocalHomeWork(LocalHomeWork res)
        {
            using (var context = new TDbContext())
            {
                // Inserts the whole object as a new row, whether or not a row with the same keys
                // already exists; ExistLocalHomeWork can be used first to check.
                context.Database.Insert(res);
                System.Data.SQLite.SQLiteConnection.ClearPool(context.connection);
            }
        }

        /// <summary>
        /// 更新本地缓存作业
        /// </summary>
        /// <param name="res"></param>
        public void UpdateLocalHomeWork(LocalHomeWork res)
        {
            using (var context = new TDbContext())
            {
                // Updates the row the object maps to; the context is disposed right after.
                context.Database.Update(res);
                System.Data.SQLite.SQLiteConnection.ClearPool(context.connection);
            }
        }

        /// <summary>
        /// 删除本地缓存作业
        /// </summary>
        /// <param name="res"></param>
        public void DeleteLocalHomeWork(LocalHomeWork res)
        {
            using (var context = new TDbContext())
            {
                // Deletes the row the object maps to; the pool is cleared before disposal, as in
                // the other local methods.
                context.Database.Delete(res);
                System.Data.SQLite.SQLiteConnection.ClearPool(context.connection);
            }
        }
    }
}
