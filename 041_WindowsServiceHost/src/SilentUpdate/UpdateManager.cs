/*
 * Asks an update server whether a newer version exists and caches the answer. GetNewVersion posts
 * the current version code, tag and soft type as JSON and reads the reply into CheckNewJson. When
 * the server reports a newer version, it writes the raw reply to
 * silentUpdate\VersionJson\{versionCode}.text under the application base folder. GetVersionByJson
 * later rereads that file without calling the server, and DeleteVersionJson clears the folder.
 * Failures are logged and come back as null rather than as exceptions.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using ICSharpCode.SharpZipLib.Zip;
using Quanevel.Common.VersionInfo;
using WindowsServiceHost.SilentUpdate;

namespace WindowsServiceHost.SilentUpdate
{
    /// <summary>
    /// DataMember takes its names from the properties, so these lower-case names must match the
    /// JSON keys exactly.
    /// </summary>
    [DataContract]
    public class UpdateFile
    {
        [DataMember]
        public string pkId { get; set; }
        [DataMember]
        public string softId { get; set; }
        [DataMember]
        public string downloadUrl { get; set; }
        [DataMember]
        public string fileName { get; set; }
        [DataMember]
        public string filePath { get; set; }
        [DataMember]
        public string fileSize { get; set; }
        [DataMember]
        public string fileMd5 { get; set; }
        [DataMember]
        public string updateType { get; set; }
        [DataMember]
        public string createTime { get; set; }
        [DataMember]
        public string absoluteUrl { get; set; }
    }

    [DataContract]
    public class CheckNewJson
    {
        [DataMember]
        public string result { get; set; }
        [DataMember]
        public string resultDesc { get; set; }
        [DataMember]
        public string isNew { get; set; }
        [DataMember]
        public NewVersionJson data { get; set; }
    }

    [DataContract]
    public class NewVersionJson
    {
        [DataMember]
        public string id { get; set; }
        [DataMember]
        public string softName { get; set; }
        [DataMember]
        public string versionCode { get; set; }
        [DataMember]
        public string updateContent { get; set; }
        [DataMember]
        public string forceUpdate { get; set; }
        [DataMember]
        public string userUpdate { get; set; }
        [DataMember]
        public string fileUrl { get; set; }
        [DataMember]
        public string allUserUpgrade { get; set; }
        [DataMember]
        public string upgradePackage { get; set; }
        [DataMember]
        public string fileSize { get; set; }
    }

    public class UpdateManager
    {
        /// <summary>
        /// Returns the new version's details only when result is "000000" and isNew is "1". No new
        /// version, another result code, an unparsable reply or a network failure all give null;
        /// the last three are logged through the catch below.
        /// </summary>
        public static NewVersionJson GetNewVersion(string versionCode, string tag, string serverUrl)
        {
            try
            {
                // VersionManager is initialised on demand because its SoftType goes into the
                // request body.
                if (VersionManager.CurrentVersion == null)
                {
                    VersionManager.InitVersion();
                }

                // Values are inserted into the JSON text as given; versionCode "1.2" and tag "a"
                // yield {"versionCode":"1.2","tag":"a","softType":...}.
                string postJsonStr = "{\"versionCode\":\"" + versionCode + "\",\"tag\":\"" + tag + "\",\"softType\":\"" + VersionManager.CurrentVersion.SoftType + "\"}";
                string result = HttpPost(serverUrl, postJsonStr, 5000);
                var data = DeSerialize<CheckNewJson>(result);

                if (data != null)
                {
                    if (data.result == "000000")
                    {
                        if (data.isNew == "1")
                        {
                            // The whole reply is cached, not just data, so GetVersionByJson can
                            // parse it with the same CheckNewJson contract.
                            WriteVersionJson(result, versionCode);
                            return data.data;
                        }

                        else
                        {
                            Log1.Info("没有新版本可以升级。" + serverUrl + postJsonStr);
                            return null;
                        }

                    }
                    else
                    {
                        throw new ApplicationException("接口返回错误:" + result);
                    }
                }
                else
                {
                    throw new ApplicationException("接口返回错误:" + result);
                }
            }
            catch (Exception ex)
            {
                Log1.Error(ex, "调取接口异常。");
                return null;
            }

        }

        /// <summary>
        /// Rebuilds the cached answer for versionCode without a network call. A missing file gives
        /// null, and a cache that does not parse also ends as null through the catch.
        /// </summary>
        public static NewVersionJson GetVersionByJson(string versionCode)
        {
            try
            {
                string readJson = ReadVersionJson(versionCode);
                if (!string.IsNullOrWhiteSpace(readJson))
                {
                    var data = DeSerialize<CheckNewJson>(readJson);
                    return data.data;
                }
                else
                {
                    Log1.Error("没有本地缓存增量升级信息。");
                    return null;
                }
            }
            catch (Exception ex)
            {
                Log1.Error(ex, "获取本地缓存增量升级信息失败。");
                return null;
            }



        }
        /// <summary>
        /// Sends postStr as UTF-8 JSON and returns the response body as text. Content-Length counts
        /// UTF-8 bytes rather than characters, so "é" counts as 2. A timeout of 0 or less keeps the
        /// request's default timeout. Errors are passed on to the caller.
        /// </summary>
        private static string HttpPost(string url, string postStr, int timeout = 0)
        {
            try
            {
                string retString = string.Empty;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                SmartCampusAPIHelper.SetHeaders(request, "POST");
                request.ContentType = "application/json;charset=utf-8";
                request.KeepAlive = false;
                request.ContentLength = Encoding.UTF8.GetByteCount(postStr);
                if (timeout > 0)
                {
                    request.Timeout = timeout;
                }
                using (Stream stream = request.GetRequestStream())
                {
                    byte[] buffer = Encoding.UTF8.GetBytes(postStr);
                    stream.Write(buffer, 0, buffer.Length);
                    stream.Close();
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (Stream resStream = response.GetResponseStream())
                    {
                        using (StreamReader sr = new StreamReader(resStream, Encoding.GetEncoding("UTF-8")))
                        {
                            retString = sr.ReadToEnd();
                            sr.Close();
                        }
                        resStream.Close();
                    }
                    response.Close();
                }

                return retString;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns default(T), which is null for these classes, when the text is not valid JSON for
        /// T. The instance is created only to obtain T's runtime type.
        /// </summary>
        private static T DeSerialize<T>(string strJson)
        {
            try
            {
                T t = Activator.CreateInstance<T>();

                using (var _MemoryStream = new MemoryStream(Encoding.UTF8.GetBytes(strJson)))
                {
                    return (T)new DataContractJsonSerializer(t.GetType()).ReadObject(_MemoryStream);
                }
            }
            catch (Exception)
            {
                return default(T);
            }

        }


        /// <summary>
        /// Overwrites any earlier file for the same version code. Failures are only logged, so
        /// GetNewVersion still returns its result.
        /// </summary>
        private static void WriteVersionJson(string json, string versionCode)
        {
            try
            {
                string execDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "silentUpdate", "VersionJson");
                string jsonFile = Path.Combine(execDir, string.Format("{0}.text", versionCode));
                if (!Directory.Exists(Path.GetDirectoryName(jsonFile)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(jsonFile));
                }
                using (StreamWriter sw = new StreamWriter(jsonFile, false))
                {
                    sw.WriteLine(json);
                }
            }
            catch (Exception ex)
            {
                Log1.Error("写入版本信息Json异常", ex);
            }
        }

        /// <summary>
        /// Returns null when the folder or the file is missing, or when reading fails.
        /// </summary>
        private static string ReadVersionJson(string versionCode)
        {
            try
            {
                string execDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "silentUpdate", "VersionJson");
                string jsonFile = Path.Combine(execDir, string.Format("{0}.text", versionCode));
                if (!Directory.Exists(execDir))
                {
                    return null;
                }
                if (File.Exists(jsonFile))
                {
                    return File.ReadAllText(jsonFile);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Log1.Error("读取版本信息Json异常", ex);
                return null;
            }
        }

        /// <summary>
        /// Removes the whole cache folder, including the file of every version.
        /// </summary>
        public static void DeleteVersionJson()
        {
            try
            {
                string execDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "silentUpdate", "VersionJson");
                if (Directory.Exists(execDir))
                {
                    Directory.Delete(execDir, true);
                }

            }
            catch (Exception ex)
            {
                Log1.Error("删除版本信息Json异常", ex);
            }

        }
    }

}
