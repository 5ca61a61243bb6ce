/*
 * Collects user-behaviour and resource events on the client and uploads them to the server in
 * batches as JSON over HTTP. MessageQueueManage and ResMessageQueueManage each keep a static queue
 * that MessageQueue fills. A background thread started by StartQueue wakes on an AutoResetEvent
 * and sends fixed-size batches once enough messages are queued and the network is online;
 * SendAllMsg drains everything at once, and ExitThread stops the loop. SendToServer writes each
 * batch into a JSONHelp, whose ToString builds the body by hand, and SendMessageClass posts it to
 * a base URL plus a path read through AppSettings.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Quanevel.Common.Business;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Logger;

namespace Quanevel.Common.ManageUserBehavior
{ 
    /// <summary>
    /// 行为消息对象
    /// </summary>
   public class MessageModel
    {
        /// <summary>
        /// 运行客户端时间
        /// </summary>
        public string OperatorTime { get; set; }
        /// <summary>
        /// 事件ID
        /// </summary>
        public string EventId { get; set; }
        /// <summary>
        /// 操作系统
        /// </summary>
        public string Operatorsystem { get; set; }
        /// <summary>
        /// CPU型号
        /// </summary>
        public string CPUType { get; set; }
        /// <summary>
        /// CPU主频(MHZ)
        /// </summary>
        public string CPUSize { get; set; }
        /// <summary>
        /// 内存大小(M)
        /// </summary>
        public string ROMSize { get; set; }
        /// <summary>
        /// 硬盘空间(总共/剩余)
        /// </summary>
        public string HDSize { get; set; }
        /// <summary>
        /// 学段ID
        /// </summary>
        public string Period_id { get; set; }
        /// <summary>
        /// 学科ID
        /// </summary>
        public string Subject_id { get; set; }
        /// <summary>
        /// 版本ID
        /// </summary>
        public string Edition_id { get; set; }
        /// <summary>
        /// 册ID
        /// </summary>
        public string Volume_id { get; set; }
        /// <summary>
        /// 教科书ID
        /// </summary>
        public string Textbook_id { get; set; }
        /// <summary>
        /// 章节ID
        /// </summary>
        public string Chapter_id { get; set; }

    }

    /// <summary>
    /// 资源行为消息对象
    /// </summary>
    public class ResMessageModel
    {
        /// <summary>
        /// 运行客户端时间
        /// </summary>
        public string OperatorTime { get; set; }
        /// <summary>
        /// 事件ID
        /// </summary>
        public string EventId { get; set; }
        /// <summary>
        /// 操作系统
        /// </summary>
        public string Operatorsystem { get; set; }
        /// <summary>
        /// CPU型号
        /// </summary>
        public string CPUType { get; set; }
        /// <summary>
        /// CPU主频(MHZ)
        /// </summary>
        public string CPUSize { get; set; }
        /// <summary>
        /// 内存大小(M)
        /// </summary>
        public string ROMSize { get; set; }
        /// <summary>
        /// 硬盘空间(总共/剩余)
        /// </summary>
        public string HDSize { get; set; }
        /// <summary>
        /// 学段ID
        /// </summary>
        public string Period_id { get; set; }
        /// <summary>
        /// 学科ID
        /// </summary>
        public string Subject_id { get; set; }
        /// <summary>
        /// 版本ID
        /// </summary>
        public string Edition_id { get; set; }
        /// <summary>
        /// 册ID
        /// </summary>
        public string Volume_id { get; set; }
        /// <summary>
        /// 教科书ID
        /// </summary>
        public string Textbook_id { get; set; }
        /// <summary>
        /// 章节ID
        /// </summary>
        public string Chapter_id { get; set; }
        /// <summary>
        /// 学段名称
        /// </summary>
        public string Period_Name { get; set; }
        /// <summary>
        /// 学科名称
        /// </summary>
        public string Subject_Name { get; set; }
        /// <summary>
        /// 教科书名称
        /// </summary>
        public string Textbook_Name { get; set; }
        /// <summary>
        /// 章节名称
        /// </summary>
        public string Chapter_Name { get; set; }

        /// <summary>
        /// 资源ID
        /// </summary>
        public string Res_Id { get; set; }
        /// <summary>
        /// 资源名称
        /// </summary>
        public string Res_Name { get; set; }
        /// <summary>
        /// 资源类型
        /// </summary>
        public int ResType { get; set; }
        /// <summary>
        /// 操作类型
        /// </summary>
        public int OpType { get; set; }
        /// <summary>
        /// 功能类型
        /// </summary>
        public int FunType { get; set; }

        /// <summary>
        /// 资源上传者ID
        /// </summary>
        public string ResUserId { get; set; }
        /// <summary>
        /// 资源上传者名
        /// </summary>
        public string ResUserName { get; set; }

    }

    /// <summary>
    /// 队列管理类
    /// </summary>
    public class MessageQueueManage
    {
        /// <summary>
        /// 行为消息队列
        /// 学段/学科/教科书/章节
        /// </summary>
        private static readonly AutoResetEvent ArMsgEvent = new AutoResetEvent(false);
        /// <summary>
        /// Pending messages shared by every MessageQueue caller, the worker thread and SendAllMsg;
        /// each locks on this object before enqueuing or dequeuing. The AutoResetEvent above is set
        /// after each enqueue, so a waiting worker re-checks the count without waiting out its
        /// timeout.
        /// </summary>
        private static readonly Queue<MessageModel> Queue=new  Queue<MessageModel>();
        /// <summary>
        /// Stop flag set by ExitThread and checked by the worker at the top of each pass and in its
        /// catch block. StartQueue does not clear it, so a thread started after ExitThread leaves
        /// its loop at once.
        /// </summary>
        private static bool _Exit;

        /// <summary>
        /// 存放登录id ,GUID
        /// </summary>
        public static IDictionary<int, string> UserIdAndGuidValues { get; set; }
        /// <summary>
        /// 有效事件活动
        /// </summary>
        public static List<string> EffectiveActivityList { get; set; }
        /// <summary>
        /// 登录时间
        /// </summary>
        public static DateTime LoginTime { get; set; }
        /// <summary>
        /// 学段ID
        /// </summary>
        public static string Period_Id { get; set; }
        /// <summary>
        /// 学科ID
        /// </summary>
        public static string Subject_Id { get; set; }
        /// <summary>
        /// 版本ID
        /// </summary>
        public static string Edition_Id { get; set; }
        /// <summary>
        /// 册ID
        /// </summary>
        public static string Volume_Id { get; set; }
        /// <summary>
        /// 教科书ID
        /// </summary>
        public static string Textbook_Id { get; set; }
        /// <summary>
        /// 章节ID
        /// </summary>
        public static string Chapter_Id { get; set; }

        /// <summary>
        /// 学段名称
        /// </summary>
        public static string Period_Name { get; set; }
        /// <summary>
        /// 学科名称
        /// </summary>
        public static string Subject_Name { get; set; }
        /// <summary>
        /// 教科书名称
        /// </summary>
        public static string Textbook_Name { get; set; }
        /// <summary>
        /// 章节名称
        /// </summary>
        public static string Chapter_Name { get; set; }

        /// <summary>
        /// ResMessageQueueManage.SendToServer writes this as the login_platform_code header field
        /// of resource uploads.
        /// </summary>
        public static string Login_Platform_Code { get; set; }


        /// <summary>
        /// 打开线程
        /// </summary>
        public static void StartQueue(int maxcount)
        {
            // SendToServer in both queue classes reads keys 1 to 5 of this map (user id, guid,
            // version code, platform id, account). A null map, or one whose count is not 5, is
            // replaced by five empty strings, and those empty values are what gets uploaded until
            // the caller sets the keys.
            if (UserIdAndGuidValues == null || UserIdAndGuidValues.Count != 5)
            {
                UserIdAndGuidValues = new Dictionary<int, string>() { { 1, "" }, { 2, "" }, { 3, "" }, { 4, "" }, { 5, "" } };
            }
            // Nothing here checks for a running worker, so each call to StartQueue starts another
            // thread on the same queue.
            SendMsg(maxcount);
        }      

        /// <summary>
        /// 初始化有效行为方法
        /// </summary>
        /// <param name="loginPlatformCode"></param>
        /// <param name="userPlatformCode"></param>
        public static void IntiEffectiveActivity(string loginPlatformCode, string userPlatformCode)
        {
            try
            {
                // Request body is {"userPlatformCode":...,"loginPlatformCode":...}, built with
                // JObject so the values are serialised as JSON strings.
                JObject recvPara = new JObject(new JProperty("userPlatformCode", userPlatformCode), new JProperty("loginPlatformCode", loginPlatformCode));
                // Synchronous POST with a 10000 ms timeout to the behaviour base URL plus the path
                // under the QueryEffectiveActivity setting; the caller's thread blocks until it
                // returns.
                var response = HttpHelperEx.HttpPost(SmartCampusAPIHelper.AppUrlUserbehavior + AppSettings.Current["QueryEffectiveActivity"],
                    recvPara.ToString(), 10000, "application/json;charset=utf-8");
                // On a failed response the previous EffectiveActivityList, possibly null, is kept,
                // and events keep going through the queue as before.
                if (response.IsSucceed)
                {
                    // Expects a response shaped like {"data":{"list":[...]}}; if data or list is
                    // missing the resulting exception is caught below and the old list stays in
                    // place.
                    var enumerable = (response.JObject.GetValue("data").SelectToken("list").ToList());
                    // The list is replaced rather than appended to, so after repeated calls only
                    // the latest server set is used.
                    EffectiveActivityList = new List<string>();
                    foreach (JToken jToken in enumerable)
                    {
                        if (jToken != null)
                        {
                            // Entries are compared later with List.Contains against event ids,
                            // which is an exact, case-sensitive string match.
                            EffectiveActivityList.Add(jToken.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// 添加用户活动信息的基本信息
        /// </summary>
        /// <param name="eventid">事件ID</param>
        public static void MessageQueue(string eventid)
        {
            try
            {
                // Snapshot taken now: local time to whole seconds, and the six context IDs copied
                // from the static properties, so changing those properties later does not alter
                // messages already queued.
                var msgmodel = new MessageModel
                {
                    EventId = eventid,
                    OperatorTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),                    
                    Period_id = Period_Id,
                    Subject_id = Subject_Id,
                    Edition_id = Edition_Id,
                    Volume_id = Volume_Id,
                    Textbook_id = Textbook_Id,
                    Chapter_id = Chapter_Id
                };
                //有效行为事件直接发送到服务端
                if (EffectiveActivityList != null && EffectiveActivityList.Contains(eventid))
                {
                    // Events on the effective list skip the queue and are posted at once, as a
                    // batch of one, on the caller's thread. While the list is null, before
                    // IntiEffectiveActivity succeeds, every event is queued instead.
                    SendToServer(new List<MessageModel>() { msgmodel });
                    return;
                }

                // Enqueue under the lock shared with the worker and SendAllMsg, then signal so a
                // worker in its 20 s wait re-checks the count right away.
                lock (Queue)
                { Queue.Enqueue(msgmodel); }
                ArMsgEvent.Set();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
        /// <summary>
        /// 添加用户活动信息的基本信息
        /// </summary>
        /// <param name="eventid">事件ID</param>
        public static void MessageQueue(string eventid, string versionid, string userid = "", string userguid = "")
        {
            try
            {
                // Builds the same snapshot and follows the same direct-send or queue routing as
                // the one-argument overload.
                var msgmodel = new MessageModel
                {
                    EventId = eventid,
                    OperatorTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),                    
                    Period_id = Period_Id,
                    Subject_id = Subject_Id,
                    Edition_id = Edition_Id,
                    Volume_id = Volume_Id,
                    Textbook_id = Textbook_Id,
                    Chapter_id = Chapter_Id
                };
                //有效行为事件直接发送到服务端
                if (EffectiveActivityList != null && EffectiveActivityList.Contains(eventid))
                {
                    SendToServer(new List<MessageModel>() { msgmodel });
                    return;
                }

                lock (Queue)
                { Queue.Enqueue(msgmodel); }
                ArMsgEvent.Set();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
        /// <summary>
        /// 添加用户活动信息的基本信息
        /// </summary>
        /// <param name="model">行为消息</param>
        public static void MessageQueue(MessageModel model)
        {
            // The caller's model is used as given, with no timestamp or context added. It must
            // carry a non-null OperatorTime, because SendToServer calls ToString on it and a null
            // there sends the whole batch into its catch block, where it is only logged.
            try
            {
                //有效行为事件直接发送到服务端
                if (EffectiveActivityList != null && EffectiveActivityList.Contains(model.EventId))
                {
                    SendToServer(new List<MessageModel>() { model });
                    return;
                }

                lock (Queue)
                { Queue.Enqueue(model); }
                ArMsgEvent.Set();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
        /// <summary>
        /// 发送全部数据
        /// </summary>
        public static void SendAllMsg()
        {
            // Takes the count first and dequeues exactly that many inside one lock, then sends
            // them as one batch on the caller's thread without checking the network. With an empty
            // queue the list stays empty and SendToServer returns without posting.
            var listmsg = new List<MessageModel>();
            lock (Queue)
            {
                int length = Queue.Count;
                for (int i = 0; i < length; i++)
                {
                    listmsg.Add(Queue.Dequeue());
                }
            }
            SendToServer(listmsg);
        }

        /// <summary>
        /// 退出线程
        /// </summary>
        public static void ExitThread()
        {
            // Setting the flag alone could leave the worker blocked for up to 20 s in WaitOne; the
            // Set wakes it so the loop condition is seen at once. A worker in its 1 s sleep after
            // a send finishes that pass first.
            _Exit = true;
            ArMsgEvent.Set();
        }

        /// <summary>
        /// 打开线程
        /// </summary>
        private static void SendMsg(int maxcount)
        {
            // Zero means the default batch size of 5. With maxcount 5 and 7 queued, one pass sends
            // 5, sleeps 1 s, then finds 2 and waits; those 2 stay queued until more arrive or
            // SendAllMsg runs.
            maxcount = maxcount == 0 ? 5 : maxcount;
            // Background thread, so it does not keep the process alive; messages still queued at
            // shutdown are not sent unless SendAllMsg runs first.
            var ts = new Thread(() =>
            {
                while (!_Exit)
                {
                    try
                    {
                        // Both conditions must hold. Fewer than maxcount messages, or being
                        // offline, leaves the queue untouched and falls to the wait branch, which
                        // re-checks at the latest after 20 s.
                        if (Queue.Count >= maxcount && NetworkConnectivityHelper.IsOnline)
                        {
                            var listmsg = new List<MessageModel>();
                            lock (Queue)
                            {
                                // Exactly maxcount messages are taken per batch, even when many
                                // more are waiting; the rest go out in later passes.
                                for (int i = 0; i < maxcount; i++)
                                {
                                    listmsg.Add(Queue.Dequeue());
                                }
                            }

                            // The messages are already off the queue here. SendToServer catches
                            // and logs its own errors, so a failed post does not return them to
                            // the queue.
                            SendToServer(listmsg);
                            // Pause after each batch, so a large backlog is sent no faster than
                            // one batch per second.
                            Thread.Sleep(1000);
                        }
                        else
                        {
                            // Returns early when MessageQueue or ExitThread sets the event,
                            // otherwise after 20 s. The timeout lets the loop notice the network
                            // coming back online without a new message arriving.
                            ArMsgEvent.WaitOne(20000);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception raised after ExitThread ends the thread instead of being
                        // logged.
                        if (_Exit)
                        {
                            break;
                        }
                        Log.Error(ex);
                        // After a logged error the loop waits up to 10 s, or until the next
                        // signal, before trying again.
                        ArMsgEvent.WaitOne(10000);
                    }
                }
            }) { IsBackground = true };

            ts.Start();
        }      

        /// <summary>
        /// Turns one batch into a single request body with one record per model. Each record always
        /// has event_id and operating_time, followed by only the non-empty optional fields, so a
        /// model with just an event id yields a record with those two keys.
        /// </summary>
        private static void SendToServer(IEnumerable<MessageModel> listmsg)
        {
            try
            {
                if (listmsg != null && listmsg.Any())
                {
                    // Identity header from keys 1 to 5 of UserIdAndGuidValues. Because client
                    // stays unset, JSONHelp.ToString writes the
                    // user_id/guid/version_code/platform_id/account header form. A missing key or
                    // null map throws, and the batch is only logged.
                    var jsonHelp = new JSONHelp
                    {
                        user_id = UserIdAndGuidValues[1],
                        guid = UserIdAndGuidValues[2],
                        version_code = UserIdAndGuidValues[3],
                        platform_id = UserIdAndGuidValues[4],
                        account = UserIdAndGuidValues[5]
                    };

                    foreach (MessageModel model in listmsg)
                    {
                        jsonHelp.addItem("event_id", model.EventId);
                        // Written as stored, which for messages built by MessageQueue is the
                        // yyyy-MM-dd HH:mm:ss text taken when the event was queued.
                        jsonHelp.addItem("operating_time", model.OperatorTime.ToString());
                        // Null and "" both omit the key, rather than sending an empty value.
                        if (!string.IsNullOrEmpty(model.Operatorsystem))
                        {
                            jsonHelp.addItem("operating_system", model.Operatorsystem);
                        }
                        if (!string.IsNullOrEmpty(model.CPUType))
                        {
                            jsonHelp.addItem("cpu_model", model.CPUType);
                        }
                        if (!string.IsNullOrEmpty(model.CPUSize))
                        {
                            jsonHelp.addItem("cpu_size", model.CPUSize);
                        }
                        if (!string.IsNullOrEmpty(model.ROMSize))
                        {
                            jsonHelp.addItem("memory_size", model.ROMSize);
                        }
                        if (!string.IsNullOrEmpty(model.HDSize))
                        {
                            jsonHelp.addItem("drive_size", model.HDSize);
                        }
                        if (!string.IsNullOrEmpty(model.Chapter_id))
                        {
                            jsonHelp.addItem("chapter_id", model.Chapter_id);
                        }


                        if (!string.IsNullOrEmpty(model.Edition_id))
                        {
                            jsonHelp.addItem("edition_id", model.Edition_id);
                        }
                        if (!string.IsNullOrEmpty(model.Period_id))
                        {
                            jsonHelp.addItem("period_id", model.Period_id);
                        }
                        if (!string.IsNullOrEmpty(model.Volume_id))
                        {
                            jsonHelp.addItem("volume_id", model.Volume_id);
                        }
                        if (!string.IsNullOrEmpty(model.Subject_id))
                        {
                            jsonHelp.addItem("subject_id", model.Subject_id);
                        }



                        if (!string.IsNullOrEmpty(model.Textbook_id))
                        {
                            jsonHelp.addItem("textbook_id", model.Textbook_id);
                        }
                        //在线时长
                        if (model.EventId == "DL-PC666")
                        {
                            // Seconds since LoginTime, rounded to a whole number: with LoginTime
                            // 10:00:00 and a send at 10:05:30.6 the value is "331". It is measured
                            // at send time, not at the event's OperatorTime, so an event that
                            // waited in the queue reports the longer span.
                            jsonHelp.addItem("time_long", Math.Round((DateTime.Now - LoginTime).TotalSeconds, 0).ToString());
                        }
                        // Ends the record; JSONHelp.ToString writes a record's closing brace only
                        // when it meets this marker.
                        jsonHelp.addItemOk();
                    }
                    // Posts synchronously on whichever thread called SendToServer: the worker,
                    // SendAllMsg's caller, or a MessageQueue caller for an effective event.
                    SendMessageClass.GetModel(jsonHelp.ToString());
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
    }    
    /// <summary>
    /// 
    /// 系统用法:
    /// 1 调用StartQueue 打开线程
    /// 2 在需要统计数据的地方编写 MessageQueueManage.MessageQueue(增加数据)
    /// </summary>
    public class JSONHelp
    {
        /// <summary>
        /// Header fields that ToString writes ahead of the list; which of them appear depends on
        /// whether client is empty.
        /// </summary>
        public string user_id;
        public string guid;
        public string version_code;
        public string platform_id;
        public string account;
        public string user_name;
        public string client;
        public string login_platform_code;

        /// <summary>
        /// Status state exposed through the getset properties and reset by ResetJSONHelp; ToString
        /// does not write it.
        /// </summary>
        private bool success;
        private string error;
        private int totalCount;
        /// <summary>
        /// Flat list of pre-formatted "name":"value" strings, with a "&lt;br&gt;" marker after each
        /// record that ToString turns into a record boundary.
        /// </summary>
        private ArrayList arrData;

        /// <summary>
        /// 返回JSON对像
        /// </summary>
        public JSONHelp()  //设置初始值
        {
            // A new instance has no records, success false, and header fields that stay null until
            // assigned.
            error = string.Empty;
            totalCount = 0;
            success = false;
            arrData = new ArrayList();
        }

        /// <summary>
        /// 重置JSON对象
        /// </summary>
        public void ResetJSONHelp()  //设置初始值
        {
            error = string.Empty;
            totalCount = 0;
            success = false;
            // Clears the records and status but keeps the header fields, so one instance can build
            // another batch for the same identity.
            arrData.Clear();
        }
        /// <summary>
        /// 一笔记录添加完成
        /// </summary>
        public void addItemOk()
        {
            // addItem always adds quotes and a colon, so no entry it creates can equal this
            // marker.
            arrData.Add("<br>");
        }

        /// <summary>
        /// 添加JSON数组数据
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public void addItem(string name, string value)
        {
            // Name and value are placed between double quotes as given; a null value concatenates
            // as an empty string, giving "name":"".
            arrData.Add("\"" + name + "\":\"" + value + "\"");
        }

        /// <summary>
        /// 重写ToString方法
        /// </summary>
        /// <returns></returns>
        public override string ToString()//将JSON转换成字符串格式
        {
            StringBuilder sbJson = new StringBuilder();    //新建一个字符串
            sbJson.Append("{");    //向字符串中加入"{"
            // A non-empty client selects the resource header, which names the platform field
            // platform_code and has no guid or account. Otherwise the behaviour header with guid,
            // platform_id and account is written.
            if (!string.IsNullOrEmpty(client))
            {
                sbJson.Append("\"user_id\":\"" + user_id + "\",");
                sbJson.Append("\"version_code\":\"" + version_code + "\",");
                sbJson.Append("\"platform_code\":\"" + platform_id + "\",");
                sbJson.Append("\"login_platform_code\":\"" + login_platform_code + "\",");
                sbJson.Append("\"client\":\"" + client + "\",");
                sbJson.Append("\"user_name\":\"" + user_name + "\",");
            }
            else
            {
                sbJson.Append("\"user_id\":\"" + user_id + "\",");
                sbJson.Append("\"guid\":\"" + guid + "\",");
                sbJson.Append("\"version_code\":\"" + version_code + "\",");
                sbJson.Append("\"platform_id\":\"" + platform_id + "\",");
                sbJson.Append("\"account\":\"" + account + "\",");
            }
            sbJson.Append("\"list\":[");    //在字符串中加入"list"  
            int i = 0;

            // The first record's brace is always opened here; with no entries the result is
            // "list":[{}], an array holding one empty object.
            sbJson.Append("{");
            if (arrData.Count <= 0)
            {
                sbJson.Append("}]");
            }
            else
            {
                // With entries "a":"1", <br>, "b":"2", <br>: the loop writes {"a":"1",, the first
                // marker strips the comma and adds },{, then "b":"2", is written, and the second
                // marker adds }, after stripping. The steps after the loop then give
                // "list":[{"a":"1"},{"b":"2"}]}.
                foreach (string ss in arrData)
                {
                    i = i + 1;
                    if (ss != "<br>")
                    {
                        sbJson.Append(ss + ",");
                    }
                    else
                    {
                        // Replace limited to the last character removes a comma only when it ends
                        // the builder. It drops the trailing comma of the record's last item and
                        // changes nothing for a record with no items, which becomes {}.
                        sbJson = sbJson.Replace(",", "", sbJson.Length - 1, 1);
                        sbJson.Append("},");

                        // i counts the entries read so far; a new "{" is opened only when more
                        // entries follow, so the final marker leaves no unmatched brace.
                        if (i < arrData.Count)
                        {
                            sbJson.Append("{");
                        }
                    }
                }
                // Drops the comma after the last record. If entries were added after the last
                // addItemOk, this removes their trailing comma instead and their record gets no
                // closing brace, so every record must end with addItemOk.
                sbJson = sbJson.Replace(",", "", sbJson.Length - 1, 1);
                sbJson.Append("]");//加入"]"
            }
            sbJson.Append("}");    //加入"}"
            return sbJson.ToString();    //返回字符串
        }

        #region getset

        /// <summary>
        /// Accessors for the status fields; ToString reads none of them.
        /// </summary>
        public string errorS
        {
            get { return error; }
            set { error = value; }
        }

        public bool successS
        {
            get { return success; }
            set { success = value; }
        }

        public int totalCountS
        {
            get { return totalCount; }
            set { totalCount = value; }
        }
        #endregion
    }

    /// <summary>
    /// 资源行为队列管理类
    /// </summary>
    public class ResMessageQueueManage
    {
        /// <summary>
        /// 行为消息队列
        /// 学段/学科/教科书/章节
        /// </summary>
        private static readonly AutoResetEvent ArMsgEvent = new AutoResetEvent(false);
        /// <summary>
        /// A queue and event separate from MessageQueueManage, with the same locking rule. Resource
        /// messages have no effective-activity shortcut, so they always wait here for the worker or
        /// SendAllMsg.
        /// </summary>
        private static readonly Queue<ResMessageModel> Queue = new Queue<ResMessageModel>();
        /// <summary>
        /// Independent stop flag; MessageQueueManage.ExitThread does not stop this worker.
        /// </summary>
        private static bool _Exit;

        /// <summary>
        /// 打开线程
        /// </summary>
        public static void StartQueue(int maxcount)
        {

            // Unlike MessageQueueManage.StartQueue, this does not prepare UserIdAndGuidValues.
            // SendToServer reads that map from MessageQueueManage, so while it is null every batch
            // fails and is only logged.
            SendMsg(maxcount);
        }

       

        /// <summary>
        /// 添加资源行为信息
        /// </summary>
        public static void MessageQueue(string resId, string resName, int resType, int opType, int funType, string resUserName)
        {
            try
            {
                // Context IDs and names are copied from MessageQueueManage's static properties at
                // call time, so a message keeps the context that was current when it was queued.
                var msgmodel = new ResMessageModel
                {
                    OperatorTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    
                    Period_id = MessageQueueManage.Period_Id,
                    Subject_id = MessageQueueManage.Subject_Id,
                    Edition_id = MessageQueueManage.Edition_Id,
                    Volume_id = MessageQueueManage.Volume_Id,
                    Textbook_id = MessageQueueManage.Textbook_Id,
                    Chapter_id = MessageQueueManage.Chapter_Id,
                    Period_Name = MessageQueueManage.Period_Name,
                    Subject_Name = MessageQueueManage.Subject_Name,
                    Textbook_Name = MessageQueueManage.Textbook_Name,
                    Chapter_Name = MessageQueueManage.Chapter_Name,
                    Res_Name = resName,
                    Res_Id = resId,
                    ResType = resType,
                    OpType = opType,
                    FunType = funType,
                    ResUserName=resUserName

                };
                // Enqueue under the queue's own lock, then wake the worker, as in
                // MessageQueueManage.
                lock (Queue)
                { Queue.Enqueue(msgmodel); }
                ArMsgEvent.Set();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        
        /// <summary>
        /// 发送全部数据
        /// </summary>
        public static void SendAllMsg()
        {
            // Drains the resource queue in one locked pass and sends everything as one batch on
            // the caller's thread, regardless of network state.
            var listmsg = new List<ResMessageModel>();
            lock (Queue)
            {
                int length = Queue.Count;
                for (int i = 0; i < length; i++)
                {
                    listmsg.Add(Queue.Dequeue());
                }
            }
            SendToServer(listmsg);
        }

        /// <summary>
        /// 退出线程
        /// </summary>
        public static void ExitThread()
        {
            _Exit = true;
            ArMsgEvent.Set();
        }

        /// <summary>
        /// 打开线程
        /// </summary>
        private static void SendMsg(int maxcount)
        {
            // Same batching rules as MessageQueueManage.SendMsg: 0 means 5, batches of exactly
            // maxcount, a 1 s pause after each send, a 20 s wait otherwise and 10 s after an
            // error.
            maxcount = maxcount == 0 ? 5 : maxcount;
            var ts = new Thread(() =>
            {
                while (!_Exit)
                {
                    try
                    {
                        if (Queue.Count >= maxcount && NetworkConnectivityHelper.IsOnline)
                        {
                            var listmsg = new List<ResMessageModel>();
                            lock (Queue)
                            {
                                for (int i = 0; i < maxcount; i++)
                                {
                                    listmsg.Add(Queue.Dequeue());
                                }
                            }
                            SendToServer(listmsg);
                            Thread.Sleep(1000);
                        }
                        else
                        {
                            ArMsgEvent.WaitOne(20000);
                        }
                    }
                    catch (Exception ex)
                    {
                        if (_Exit)
                        {
                            break;
                        }
                        Log.Error(ex);
                        ArMsgEvent.WaitOne(10000);
                    }
                }
            }) { IsBackground = true };

            ts.Start();
        }

        /// <summary>
        /// Builds one body per batch in the resource form and posts it to the resource upload path.
        /// </summary>
        private static void SendToServer(IEnumerable<ResMessageModel> listmsg)
        {
            try
            {
                if (listmsg != null && listmsg.Any())
                {
                    // client = "1" makes JSONHelp.ToString write the resource header
                    // (platform_code, login_platform_code, client, user_name) instead of guid and
                    // account; user_name takes key 5 of the shared map.
                    var jsonHelp = new JSONHelp
                    {
                        user_id = MessageQueueManage.UserIdAndGuidValues[1],
                        version_code = MessageQueueManage.UserIdAndGuidValues[3],
                        platform_id = MessageQueueManage.UserIdAndGuidValues[4],
                        client = "1",
                        user_name = MessageQueueManage.UserIdAndGuidValues[5],
                       login_platform_code = MessageQueueManage.Login_Platform_Code
                    };
                    foreach (ResMessageModel model in listmsg)
                    {
                        // Context IDs, names and resource id/name are written only when non-empty,
                        // so null and "" both omit the key.
                        if (!string.IsNullOrEmpty(model.Period_id))
                        {
                            jsonHelp.addItem("period_id", model.Period_id);
                        }
                        if (!string.IsNullOrEmpty(model.Period_Name))
                        {
                            jsonHelp.addItem("period_name", model.Period_Name);
                        }
                        if (!string.IsNullOrEmpty(model.Subject_id))
                        {
                            jsonHelp.addItem("subject_id", model.Subject_id);
                        }
                        if (!string.IsNullOrEmpty(model.Subject_Name))
                        {
                            jsonHelp.addItem("subject_name", model.Subject_Name);
                        }
                        if (!string.IsNullOrEmpty(model.Textbook_id))
                        {
                            jsonHelp.addItem("textbook_id", model.Textbook_id);
                        }
                        if (!string.IsNullOrEmpty(model.Textbook_Name))
                        {
                            jsonHelp.addItem("textbook_name", model.Textbook_Name);
                        }

                        if (!string.IsNullOrEmpty(model.Chapter_id))
                        {
                            jsonHelp.addItem("chapter_id", model.Chapter_id);
                        }

                        if (!string.IsNullOrEmpty(model.Chapter_Name))
                        {
                            jsonHelp.addItem("chapter_name", model.Chapter_Name);
                        }

                        if (!string.IsNullOrEmpty(model.Res_Id))
                        {
                            jsonHelp.addItem("fid", model.Res_Id);
                        }
                        if (!string.IsNullOrEmpty(model.Res_Name))
                        {
                            jsonHelp.addItem("res_name", model.Res_Name);
                        }
                        // The remaining keys are written for every record. user_name repeats key
                        // 5, the three type codes are sent as decimal strings (OpType 2 becomes
                        // "2"), and a null ResUserName becomes "res_user_name":"".
                        jsonHelp.addItem("user_name", MessageQueueManage.UserIdAndGuidValues[5]);
                        jsonHelp.addItem("res_type", model.ResType.ToString());
                        jsonHelp.addItem("op_type", model.OpType.ToString());
                        jsonHelp.addItem("res_user_name", model.ResUserName);
                        jsonHelp.addItem("fun_type", model.FunType.ToString());

                        jsonHelp.addItemOk();
                    }

                    // Posted synchronously on the thread that called SendToServer.
                    SendMessageClass.GetModelRes(jsonHelp.ToString());
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
    }

    /// <summary>
    /// 行为数据上传服务端
    /// </summary>
    public class SendMessageClass
    {
        /// <summary>
        /// Posts the body to the behaviour upload URL. The response is not inspected, and any
        /// exception is logged and swallowed, so callers cannot tell whether the upload succeeded.
        /// </summary>
        public static void GetModel(string para, int timeout = HttpHelperEx.DefaultTimeout)
        {
            try
            {
                HttpHelperEx.HttpPost(GetUrl(), para, timeout, "application/json;charset=utf-8");
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        private static string GetUrl()
        {
            // Base address from SmartCampusAPIHelper plus the path under the UploadUserBehavior
            // setting. A missing setting yields null, which concatenates as empty, so the post
            // then goes to the base address alone.
            return SmartCampusAPIHelper.AppUrlUserbehavior + AppSettings.Current["UploadUserBehavior"];
        }

        public static void GetModelRes(string para, int timeout = HttpHelperEx.DefaultTimeout)
        {
            try
            {
                // Same post as GetModel, with the URL built here from the UploadResBehavior
                // setting.
                JsonResultAgent retdata = HttpHelperEx.HttpPost(SmartCampusAPIHelper.AppUrlUserbehavior + AppSettings.Current["UploadResBehavior"], para, timeout, "application/json;charset=utf-8");
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
    }

    /// <summary>
    /// App配置辅助类
    /// </summary>
    public class AppSettings
    {
        /// <summary>
        /// 当前配置
        /// </summary>
        private static readonly string APPDir = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        /// <summary>
        /// Cached instance, created on the first read of Current or replaced by SetConfiguration.
        /// </summary>
        private static AppSettings current;
        /// <summary>
        /// Opened through ConfigurationManager.OpenExeConfiguration, which reads the .config file
        /// belonging to the given executable path.
        /// </summary>
        System.Configuration.Configuration configuration;

        /// <summary>
        /// 获取当前配置
        /// </summary>
        private AppSettings(string assemblyPath) { configuration = ConfigurationManager.OpenExeConfiguration(assemblyPath); }
        /// <summary>
        /// Replaces the cached configuration with one opened for the given path; every later read
        /// through Current uses it.
        /// </summary>
        public static void SetConfiguration(string path)
        {
            current = new AppSettings(path);
        }
        /// <summary>
        /// 获取当前配置
        /// </summary>
        public static AppSettings Current
        {
            get
            {
                if (current == null)
                {
                    // Default location: the folder of this assembly, opening the config of
                    // TeacherAssistant.exe when that file exists there, otherwise the config of
                    // TeacherAssistant.dll.
                    current = new AppSettings(Path.Combine(APPDir, File.Exists(Path.Combine(APPDir, "TeacherAssistant.exe")) ? "TeacherAssistant.exe" : "TeacherAssistant.dll"));
                }
                return current;
            }
        }


        /// <summary>
        /// 获取设置项
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string this[string key]
        {
            get
            {
                var element = configuration.AppSettings.Settings[key];
                // A key that is not present returns null rather than throwing, which is what the
                // URL concatenations in this file receive.
                return element != null ? element.Value : null;
            }
        }
    }
}
