/*
 * Fetches pages of the logged-in user's messages over HTTP and sends per-message operations to a
 * separate endpoint. GetMessageInfo builds a JSON request from AppState.User and posts it. It
 * turns the reply into a MessageListModel and gives each item its absolute position, the total
 * count and links to its neighbours on the page. GetMessageByIndex reuses it with a page size of
 * one, so the page number picks a single message. Caught exceptions are logged and come back as
 * false, null or an instance with Succ false.
 */
using System;
using System.Windows;
using Quanevel.Common.Network;
using TeacherAssistant.Core;
using Quanevel.Common.Utility.Logger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TeacherAssistant.Models;

namespace TeacherAssistant.Services
{
    public class MessageManager
    {
        /// <summary>
        /// Default page size used by GetMessageInfo when the caller passes none.
        /// </summary>
        private const int PageSize = 8;
        /// <summary>
        /// Set only inside GetMessageInfo from the reply body, so it stays false when there is no
        /// user or the request fails before that point.
        /// </summary>
        private bool succ;

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Succ{ get { return succ; } }

        private MessageListModel messageList;
        /// <summary>
        /// 获取当前查询的消息列表
        /// </summary>
        public MessageListModel MessageList { get { return messageList; } set { messageList = value; } }

        /// <summary>
        /// Posts the operation type and message id for the current user and returns the HTTP
        /// result's IsSucceed flag; any exception is logged and yields false.
        /// </summary>
        public static bool SetMessageInfoInfo(int type, string id)
        {
            var request = new JObject(
                new JProperty("userId", AppState.User.UserId),
                new JProperty("loginPlatformCode", AppState.User.LoginPlatformCode),
                new JProperty("userPlatformCode", AppState.User.PlatformCode),
                new JProperty("optType", type),
                new JProperty("id", id));
            try
            {
                var result = HttpHelperEx.HttpPost(AppConfig.MessageOperate, request.ToString(), 10000, "application/json;charset=utf-8");
                return result.IsSucceed;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// 获取指定索引指定状态的消息，如果没有就返回空。
        /// </summary>
        /// <param name="index">指定的索引</param>
        /// <param name="unread">true为未读消息列表，false为已读消息列表</param>
        /// <returns>指定状态和位置的消息</returns>
        public static MessageInfoModel GetMessageByIndex(int index, bool unread)
        {
            try
            {
                // With a page size of one, page number and position coincide: index 5 requests
                // page 5, whose only item is the fifth message.
                var model = GetMessageInfo(index, unread, "", 1);
                // A reply without a list throws here and is caught below, also giving null.
                if (!model.Succ || model.MessageList.list.Count == 0)
                    return null;
                return model.MessageList.list[0];
            }
            catch { return null; }
        }

        /// <summary>
        /// 获取消息
        /// </summary>
        public static MessageManager GetMessageInfo(int page,bool unread, string key = "", int pageSize = PageSize)
        {
            var model = new MessageManager();
            // Without a logged-in user no request is made and MessageList stays null.
            if (AppState.User == null)
                return model;
            var request = new JObject(
                new JProperty("userId", AppState.User.UserId),
                new JProperty("usessionid", AppState.User.USessionId),
                new JProperty("loginPlatformCode", AppState.User.LoginPlatformCode),
                new JProperty("userPlatformCode", AppState.User.PlatformCode),
                new JProperty("orgId", AppState.User.OrgId),
                new JProperty("areaCode", AppState.User.AreaCode),
                new JProperty("currPage", page),
                new JProperty("pageSize", pageSize),
                new JProperty("status", unread ? 1 : 0));
            // The key filter is sent only when non-empty.
            if (!string.IsNullOrEmpty(key))
                request.Add(new JProperty("key", key));
            try
            {
                var result = HttpHelperEx.HttpPost(AppConfig.MessageQueryList, request.ToString(), 10000, "application/json;charset=utf-8");
                if (result.IsSucceed)
                {
                    var messageList = result.JObject.ToObject<MessageListModel>();
                    // Succ follows the body's own success flag, so an HTTP success with a failed
                    // body still reads as unsuccessful.
                    model.succ = messageList.IsSucceed;
                    model.MessageList = messageList;
                    // Zero-based offset of this page's first item: PageSize 8 and CurrPage 3 give
                    // 16, so the items get Index 17 to 24.
                    int index = messageList.PageSize * (messageList.CurrPage - 1);
                    for(int i = 0; i < messageList.list.Count; i ++)
                    {
                        var item = messageList.list[i];
                        item.PageCount = messageList.Count;
                        item.Index = index + i + 1;

                        // Neighbour links stay within this page, so the first item has no PreModel
                        // and the last no NextModel.
                        if (i > 0) item.PreModel = messageList.list[i - 1];
                        if (i < messageList.list.Count - 1) item.NextModel = messageList.list[i + 1];
                    }
                }
            }
            catch(Exception ex)
            {
                Log.Error(ex.Message);
            }
            return model;
        }
    }
}
