/*
 * Caches the help-center link, the find-password link and the platform (section) list in
 * LinkAddress.xml under an <Address> root in the application folder. Readers return only what the
 * file already holds. When the file is missing or a needed element is absent, they return an empty
 * result and start a server refresh through ModelFactory. Each refresh callback runs on a
 * background thread and writes its results back into the file, so the values show up on a later
 * call. RefreshLocalInformation starts both refreshes.
 */
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.DAL.NetModel;
using TeacherAssistant.CoursewareEditor.Model.ShowUserInfo;

namespace TeacherAssistant.CoursewareEditor.ViewModel
{
    /// <summary>
    /// 获取和设置本地数据（登录页面链接地址,学段）
    /// </summary>
    public class GetAndSetLocalInformation
    {
        /// <summary>
        /// The file path is fixed relative to the application's base directory.
        /// </summary>
        private static string ADDRESS = AppDomain.CurrentDomain.BaseDirectory + "LinkAddress.xml";
        private const string FileTitle = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>";

        /// <summary>
        /// 获取文件内容
        /// </summary>
        /// <returns></returns>
        private static string GetFileContent()
        {
            // Skeleton with the XML declaration and an empty <Address> root, used only when the
            // file is first created.
            var sb = new StringBuilder();
            sb.AppendLine(FileTitle);
            sb.AppendLine("<Address>");
            sb.AppendLine("</Address>");
            return sb.ToString();
        }
        /// <summary>
        /// 创建文件
        /// </summary>
        /// <returns></returns>
        private static bool CreateFileIfNotExits()
        {
            //如果文件不存，则自动创建
            if (!System.IO.File.Exists(ADDRESS))
            {
                // Appending to a missing file creates it. Returning false means the file has just
                // been created and is empty, while true means it already existed.
                System.IO.File.AppendAllText(ADDRESS, GetFileContent(), Encoding.UTF8);
                return false;
            }
            return true;
        }
        #region 链接
        /// <summary>
        /// 返回帮助中心链接地址
        /// </summary>
        public static string GetHelpCenter()
        {
            return GetAddress("HelpCenter");
        }
        /// <summary>
        /// 获取找回密码链接地址
        /// </summary>
        /// <returns></returns>
        public static string GetFindPassword()
        {
            return GetAddress("FindPassword");
        }

        /// <summary>
        /// Returns "" in three cases: when the file had to be created (both refreshes start), when
        /// it fails to load (nothing starts), and when the element is absent (only the link refresh
        /// starts). On a first run the result is "", and the value becomes readable once the
        /// background write finishes.
        /// </summary>
        private static string GetAddress(string str)
        {
            var address = "";
            if (CreateFileIfNotExits())
            {
                XDocument doc;
                try
                {
                    doc = XDocument.Load(ADDRESS);
                }
                catch (Exception ex)
                {
                    return address;
                }
                if (doc.Root.Element(str) != null)
                {
                    address = doc.Root.Element(str).Value;
                }
                else
                {
                    RefreshLinkAddress();
                }
            }
            else
            {
                RefreshLocalInformation();
            }
            return address;
        }



        private static void SetHelpCenter(string address)
        {
            SetAddress("HelpCenter", address);
        }
        private static void SetFindPassword(string address)
        {
            SetAddress("FindPassword", address);
        }

        /// <summary>
        /// Adds the element if it is missing, overwrites its value and saves. Any exception is
        /// swallowed, so a failed write leaves the file unchanged.
        /// </summary>
        private static void SetAddress(string str, string address)
        {
            try
            {
                CreateFileIfNotExits();
                var doc = XDocument.Load(ADDRESS);
                var helpElement = doc.Root.Element(str);
                if (helpElement == null)
                {
                    helpElement = new XElement(XName.Get(str));
                    doc.Root.Add(helpElement);
                }
                helpElement.Value = address;
                doc.Save(ADDRESS);
            }
            catch (Exception ex)
            {
            }
        }
        #endregion 链接
        #region 获取学段


        /// <summary>
        /// 获取学段
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<Platform> GetPlatformList()
        {
            // Unlike GetAddress, this Load is not inside a try, so a malformed file throws to the
            // caller. Each Platform element must carry both the PlatformId and PlatformName
            // attributes.
            var perfectCacheList = new ObservableCollection<Platform>();
            if (CreateFileIfNotExits())
            {
                var doc = XDocument.Load(ADDRESS);
                if (doc.Root.Element("PlatformList") != null)
                {
                    var elements = doc.Root.Element("PlatformList").Descendants(XName.Get("Platform"));
                    foreach (var element in elements)
                    {
                        var id = element.Attribute(XName.Get("PlatformId")).Value;
                        var name = element.Attribute(XName.Get("PlatformName")).Value;
                        perfectCacheList.Add(new Platform() { PlatformID = id, PlatformName = name });
                    }
                }
                else
                {
                    RefreshPlatformList();
                }
            }
            else
            {
                RefreshLocalInformation();
            }
            return perfectCacheList;
        }
        /// <summary>
        /// 刷新学段信息
        /// </summary>
        private static void RefreshPlatformList()
        {
            // The work is moved onto a new background thread so the callback returns at once. When
            // the first response has no platforms, the model is filled again from a direct
            // download. Example: a NameSpace of " /x/y " becomes "x/y", which gives
            // "{ProtocolIPEndPoint}/x/y". Download errors are swallowed.
            ModelFactory<GetPublishingList>.GetModelx(null, (m, e) =>
            {
                var thread = new Thread(() =>
                {
                    if (m.UserPlatformes.Count == 0)   //内网获取不到时从免费版获取
                    {
                        try
                        {
                            var specifiedUrl = m.NameSpace.Trim().TrimStart('/');
                            var url = string.Format("{0}/{1}", IPConfig.ProtocolIPEndPoint, specifiedUrl);
                            var webClient = new WebClient();
                            webClient.Credentials = CredentialCache.DefaultCredentials;

                            var webRetDatas = webClient.DownloadData(url);
                            var webRetData = Encoding.UTF8.GetString(webRetDatas);
                            m.Init(webRetData);
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    // The cache is written only when platforms arrived, so an empty response
                    // leaves the stored list intact.
                    if (m.UserPlatformes.Count > 0)
                    {
                        SetPlatformList(m.UserPlatformes);
                    }

                })
                {
                    // As a background thread it won't keep the process alive at exit.
                    IsBackground = true
                };
                thread.Start();
            }, true, false, 10000, "post", true);
        }

        private static void SetPlatformList(ObservableCollection<Platform> platforms)
        {
            try
            {
                CreateFileIfNotExits();
                var doc = XDocument.Load(ADDRESS);
                var platformElement = doc.Root.Element("PlatformList");
                if (doc.Root.Element("PlatformList") == null)
                {
                    platformElement = new XElement(XName.Get("PlatformList"));
                    doc.Root.Add(platformElement);
                }
                // The whole stored list is replaced, not merged with the new one.
                platformElement.RemoveNodes();
                foreach (var platform in platforms)
                {
                    var temp = new XElement(XName.Get("Platform"));
                    temp.SetAttributeValue(XName.Get("PlatformId"), platform.PlatformID);
                    temp.SetAttributeValue(XName.Get("PlatformName"), platform.PlatformName);
                    platformElement.Add(temp);
                }
                doc.Save(ADDRESS);
            }
            catch (Exception ex)
            {
            }
        }
        #endregion 获取学段
        private static void RefreshLinkAddress()
        {
            ModelFactory<HelpCenterAddress>.GetModelx(null, (m, w) =>
            {
                var thread = new Thread(() =>
                {
                    var result = m.Result;//请求
                    var serviceAddress = m.ServiceAddress;//帮助中心
                    var findpassword = m.FindPasswordAddress; //找回密码
                    // The links are stored only when the result code is "000000" and the
                    // callback's second argument is null.
                    if (result == "000000" && w == null)
                    {
                        SetHelpCenter(serviceAddress);
                        SetFindPassword(findpassword);
                    }
                })
                {
                    IsBackground = true
                };
                thread.Start();
            }, true, false, 0, "post", true);
        }
        /// <summary>
        /// 刷新本地信息
        /// </summary>
        public static void RefreshLocalInformation()
        {
            // Both refreshes run asynchronously, so this returns before the file is updated.
            RefreshPlatformList();
            RefreshLinkAddress();
        }
    }
}
