/*
 * Fetches the tool catalogue and single-tool details from the HTTP service and keeps two XML
 * snapshots under ToolCenterViewModel.ToolPath: LocalTools.xml for the server list and
 * DownloadedTools.xml for downloaded tools. Service URLs and the client version are read from
 * appSettings once, at type initialization, by joining HTDomain with each path setting. Callers
 * can use the shared Instance, though the constructor is public and each new object gets its own
 * empty ExeCallbackManger. The XML readers and writers log errors and swallow them, so callers see
 * an empty list or false rather than an exception.
 */
#region

using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Newtonsoft.Json.Linq;
using Quanevel.Common.Data.Interface;
using Quanevel.Common.Network;
using Quanevel.Common.ToolCenter.Models;
using Quanevel.Common.ToolCenter.ViewModel;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Logger;

#endregion

namespace Quanevel.Common.ToolCenter.Services
{
    public class ToolManager
    {
        #region 公开字段

        /// <summary>
        /// A missing setting joins as empty text, so the URL is just the other part.
        /// </summary>
        public static readonly string QueryToolListUrl = ConfigurationManager.AppSettings["HTDomain"] +
                                                         ConfigurationManager.AppSettings["QueryToolListUrl"];

        public static readonly string QueryToolDetailUrl = ConfigurationManager.AppSettings["HTDomain"] +
                                                           ConfigurationManager.AppSettings["QueryToolDetailUrl"];

        /// <summary>
        /// Sent as versionCode in list requests.
        /// </summary>
        public static readonly string Version = ConfigurationManager.AppSettings["Version"];
        /// <summary>
        /// Created during type initialization, together with the URL fields above.
        /// </summary>
        private static readonly ToolManager _Instance = new ToolManager();

        #endregion
        #region 私有字段
        private static readonly string DownloadedToolXMLName = "DownloadedTools.xml";
        private static readonly string LocalToolXMLName = "LocalTools.xml";
        #endregion
        #region 公开方法

        public static ToolManager Instance
        {
            get { return _Instance; }
        }
        public Dictionary<string, System.Action<object>> ExeCallbackManger { get; set; }
        #endregion
        #region 构造函数
        public ToolManager()
        {
            ExeCallbackManger=new Dictionary<string, System.Action<object>>();
        }
        #endregion

        /// <summary>
        /// 取工具列表
        /// </summary>
        /// <returns></returns>
        public List<ToolInfo> GetServerToolList(IUser user)
        {
            // The body carries the user's identity and asks only for page 1 with a page size of
            // 100.
            var jsonRequest = new JObject(
                new JProperty("versionCode", Version),
                new JProperty("userId", user.UserId),
                new JProperty("userSessionId", user.USessionId),
                new JProperty("loginPlatformCode", user.LoginPlatformCode),
                new JProperty("platformCode", user.PlatformCode),
                new JProperty("pageInfo", new JObject(
                    new JProperty("currPage", 1),
                    new JProperty("pageSize", 100)
                    )
                    ));
            // POST with a 10,000 ms timeout.
            var agent = HttpHelperEx.HttpPost(QueryToolListUrl, jsonRequest.ToString(), 10000, "application/json;charset=utf-8");
            return agent.GetData<List<ToolInfo>>();// 从data中解析
        }
        /// <summary>
        /// 取工具详情
        /// </summary>
        /// <param name="toolID"></param>
        /// <returns></returns>
        public ToolInfo GetServerToolInfo(string toolID)
        {
            var jsonRequest = new JObject(new JProperty("id", toolID));
            // The id travels in the query string of a GET with a 10-second timeout.
            var url = string.Format("{0}?id={1}", QueryToolDetailUrl, toolID);
            var agent = HttpHelperEx.HttpGet(url, 10000, "");
            return agent.GetData<ToolInfo>();
        }
        #region 本地化
        public bool SaveServerToolsToLocal(List<ToolInfo> list)
        {
            return SaveToolListToXML(list, LocalToolXMLName);
        }
        /// <summary>
        /// 获取已经下载的工具
        /// </summary>
        /// <returns></returns>
        public List<ToolInfo> GetDownloadedToolList()
        {
            return GetToolListFromXML(DownloadedToolXMLName);

        }
        /// <summary>
        /// 局部刷新已下载工具
        /// </summary>
        /// <param name="list"></param>
        public bool SaveDownloadTools(List<ToolInfo> list)
        {
            return SaveToolListToXML(list, DownloadedToolXMLName);
        }
        public List<ToolInfo> GetLocalToolList()
        {
            return GetToolListFromXML(LocalToolXMLName);
        }

        public List<ToolInfo> GetToolListFromXML(string xmlFileName)
        {
            var returnList = new List<ToolInfo>();
            try
            {
                var filePath = Path.Combine(ToolCenterViewModel.ToolPath, xmlFileName);
                // A missing file is not an error; the empty list is returned.
                if (File.Exists(filePath))
                {
                    var filestring = File.ReadAllText(filePath);
                    returnList = XmlHelper.DeSerialize<List<ToolInfo>>(filestring);
                }
            }
            catch (System.Exception ex)
            {
                // Deserialization is the last step in the try block, so after any failure the
                // returned list is still the empty one.
                Log.Error("取本地工具信息失败", ex);
            }
            return returnList;
        }

        public bool SaveToolListToXML(List<ToolInfo> list, string xmlFileName)
        {
            try
            {
                // A null list writes nothing and still reports success, leaving any existing file
                // untouched.
                if (list==null)
                {
                    return true;
                }
                // The tool folder may not exist yet on the first save.
                if (!Directory.Exists(ToolCenterViewModel.ToolPath))
                {
                    Directory.CreateDirectory(ToolCenterViewModel.ToolPath);
                }
                var filePath = Path.Combine(ToolCenterViewModel.ToolPath, xmlFileName);
                var filestring = XmlHelper.Serialize(list);
                // The whole file is replaced by the new list.
                File.WriteAllText(filePath, filestring);
                return true;
            }
            catch (System.Exception ex)
            {
                Log.Error("保存工具信息失败", ex);
                // Failures are logged and reported only as false.
                return false;
            }
        }
        #endregion
    }
}
