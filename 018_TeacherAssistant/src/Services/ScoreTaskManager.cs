/*
 * Posts JSON requests to platform endpoints for the signed-in user's task list, credit total, task
 * rewards and daily check-in, and turns each reply into typed results. One shared instance also
 * holds two flags that other code reads and sets: whether to show the marking button and whether
 * the score must be fetched again. Every request is built from App.User fields and sent through
 * HttpHelperEx.HttpPost with a 3000 timeout. The first three methods wrap their fields in an outer
 * "params" object and rethrow failures after logging them, while CheckIn sends the bare object and
 * returns an empty string instead of throwing.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using TeacherAssistant.Core;
using TeacherAssistant.Modules.Login;
using Quanevel.Common.Authorization;
using Quanevel.Common.Events;
using Quanevel.Common.Network;
using Quanevel.Common.Utility.Logger;

namespace TeacherAssistant.Services
{
    public class ScoreTaskManager
    {
        public static ScoreTaskManager Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// Built once, when the class is first used, and Instance returns this same object on every
        /// read, so the two flags below are shared by all callers.
        /// </summary>
        private static readonly ScoreTaskManager _Instance = new ScoreTaskManager();

        /// <summary>
        /// 用于标识是否显示阅卷按钮
        /// </summary>
        private bool isShowMarkButton = false;
        public bool IsShowMarkButton
        {
            get { return isShowMarkButton; }
            set { isShowMarkButton = value; }
        }

        private bool isNeedToGetScore = false;
        public bool IsNeedToGetScore
        {
            get { return isNeedToGetScore; }
            set { isNeedToGetScore = value; }
        }

        /// <summary>
        /// Read from appSettings on each access under the key spelled exactly as shown; the value
        /// is null when that key is absent from the config file.
        /// </summary>
        public string MarkTaskId
        {
            get
            {
                return ConfigurationManager.AppSettings["MrakTaskId"];
            }
        }

        /// <summary>
        /// 获取任务列表
        /// </summary>
        /// <returns></returns>
        public List<MyTaskInfo> GetTaskList()
        {
            try
            {
                JObject obj = new JObject(new object[]
                                    { 
                                        new JProperty("userid",App.User.UserId),
                                        new JProperty("group_type","教学助手"),
                                         new JProperty("usertype",App.User.UserType)
                                    }
                                );
                // The body nests the fields under one key, giving {"params": {"userid": ...,
                // "group_type": ..., "usertype": ...}}.
                string json = "{\"params\": " + obj.ToString() + "}";
                JsonResultAgent result = HttpHelperEx.HttpPost(UserManager.Instance.PlatformUrlInfo.TaskListUrl, json, 3000, "application/json;charset=utf-8");
                if (result.IsSucceed)
                {
                    // The "data" array is mapped onto MyTaskInfo items; a reply without "data"
                    // throws here, and the catch below logs that exception and throws it again.
                    return result.JObject.GetValue("data").ToObject<List<MyTaskInfo>>();
                }
                else
                {
                    // On failure, the reply's "result" value and the agent's ResultMsg become a
                    // LoginException, which the catch below logs and then rethrows to the caller.
                    string resultMsg = result.JObject.Value<string>("result");
                    throw new LoginException(resultMsg, result.ResultMsg);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// 获取当前总积分
        /// </summary>
        /// <returns></returns>
        public string GetScore()
        {
            try
            {
                JObject obj = new JObject(new object[]
                                        { 
                                             new JProperty("userid",App.User.UserId),
                                                new JProperty("usertype",App.User.UserType)
                                        }
                                );

                string json = "{\"params\": " + obj.ToString() + "}";

                JsonResultAgent result = HttpHelperEx.HttpPost(UserManager.Instance.PlatformUrlInfo.TaskTotalscore, json, 3000, "application/json;charset=utf-8");

                if (result.IsSucceed)
                {
                    // Expects "data" to be an object holding "usercredit", and returns that credit
                    // as its JSON text rather than as a number.
                    return ((JObject)result.JObject.GetValue("data")).GetValue("usercredit").ToString();
                }
                else
                {
                    string resultMsg = result.JObject.Value<string>("result");
                    throw new LoginException(resultMsg, result.ResultMsg);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw ex;
            }
        }

        public Reward GetReward(string taskId)
        {
            try
            {
                JObject obj = new JObject(new object[]
                                        { 
                                             new JProperty("userid",App.User.UserId)
                                            ,new JProperty("orgid",App.User.OrgId)
                                            ,new JProperty("username",App.User.RealName)
                                            ,new JProperty("taskid",taskId)
                                             ,new JProperty("usertype",App.User.UserType)
                                        }
                                );
                string json = "{\"params\": " + obj.ToString() + "}";
                JsonResultAgent result = HttpHelperEx.HttpPost(UserManager.Instance.PlatformUrlInfo.ReceiveTaskRewardUrl, json, 3000, "application/json;charset=utf-8");
                // IsSucceed is not checked here, so the whole reply object is mapped onto Reward
                // whatever the outcome of the request.
                return result.JObject.ToObject<Reward>();
            }

            catch (Exception ex)
            {
                Log.Error(ex);
                throw ex;
            }
        }


        public string CheckIn()
        {
            // Stays empty when the request fails or throws, so an empty return means no check-in
            // data came back.
            string result = string.Empty;
            try
            {
                JObject obj = new JObject(new object[]
                                        { 
                                             new JProperty("userId",App.User.UserId)
                                            ,new JProperty("platformCode",App.User.PlatformCode)
                                            ,new JProperty("userSessionId",App.User.USessionId)
                                            ,new JProperty("myDate",DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss").Trim())
                                             ,new JProperty("loginPlatformCode",App.User.PlatformData.LoginPlantFormCode)
                                        }
                                );

                // Sent as is, without the "params" wrapper, to AppConfig.CheckIn rather than to a
                // PlatformUrlInfo address.
                JsonResultAgent checkInResult = HttpHelperEx.HttpPost(AppConfig.CheckIn, obj.ToString(), 3000, "application/json;charset=utf-8");
                if (checkInResult.IsSucceed)
                {
                    // If "data" is missing, calling ToString on the null value throws; the catch
                    // only logs it, so the method still returns an empty string.
                    result = checkInResult.JObject.Value<string>("data").ToString();
                }
                else
                {
                    Log.Error(checkInResult.ResultDesc);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
            return result;
        }
    }
}

/// <summary>
/// Event with an object payload and no members of its own; publishers and subscribers find each
/// other through this type alone.
/// </summary>
public class UpdateTotalScoreEvent : CompositePresentationEvent<object>
{
}

/// <summary>
/// Shows the 精品课程 page of the resources in place of 精品资源 (true) or the other way round.
/// </summary>
public class SetClassicCourseVisibleEvent : CompositePresentationEvent<bool>
{
}
