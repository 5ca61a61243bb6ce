/*
 * Uploads a local courseware file to the server in resumable chunks. CoursewareUploadFileInfo
 * carries the server-side file id, size, MD5, the confirmed upload offset and session fields
 * between requests. Upload first gets an id through CreateUploadFileInfo. When an id already
 * exists, it instead asks the server for the stored offset through UpdateUploadFileInfo.
 * HttpResumeUpload then loops, calling HttpResumeUpload2 to post the next chunk of at most 64 KB
 * from that offset as multipart form data, and moves FilePos to the offset the server returns. The
 * task ends Done when FilePos reaches fileSize and Error when a step fails; it stops early when
 * State becomes Pause.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows;
using System.Windows.Threading;
using Quanevel.Common.Network;
using Quanevel.Common.NetTask;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Logger;

namespace TeacherAssistant.Core
{
    /// <summary>
    /// Request and response model used by every call here. FilePos is the byte offset the server
    /// has confirmed, and together with fId it lets an interrupted upload resume.
    /// </summary>
    public class CoursewareUploadFileInfo
    {
        private string _fId;
        private long _fileSize;
        private string _md5;
        private string _fileNameLocal;
        private long _FilePos;
        private string _rId;
        private string _Id;
        private string _fileName;
        private string _tempFileName;
        private string _isSync;
        private string _perresId;
        private string _creatorId;
        private string _platformCode;
        private string _userSessionId;
        private string _loginPlatformCode;
        private string _CourseType;

        /// <summary>
        /// Json.NET reads and writes this property under the key fileid.
        /// </summary>
        [JsonProperty("fileid")]
        public string fId
        {
            get { return _fId; }
            set { _fId = value; }
        }

        public long fileSize
        {
            get { return _fileSize; }
            set { _fileSize = value; }
        }
        public string md5
        {
            get { return _md5; }
            set { _md5 = value; }
        }

        public string fileNameLocal
        {
            get { return _fileNameLocal; }
            set { _fileNameLocal = value; }
        }

        /// <summary>
        /// Json.NET uses the key filePos, which is the name under which each chunk response's new
        /// offset is read in HttpResumeUpload.
        /// </summary>
        [JsonProperty("filePos")]
        public long FilePos
        {
            get { return _FilePos; }
            set { _FilePos = value; }
        }

        public string rId
        {
            get { return _rId; }
            set { _rId = value; }
        }

        public string Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public string fileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        public string tempFileName
        {
            get { return _tempFileName; }
            set { _tempFileName = value; }
        }

        public string isSync
        {
            get { return _isSync; }
            set { _isSync = value; }
        }

        public string perresId
        {
            get { return _perresId; }
            set { _perresId = value; }
        }

        public string creatorId
        {
            get { return _creatorId; }
            set { _creatorId = value; }
        }

        public string platformCode
        {
            get { return _platformCode; }
            set { _platformCode = value; }
        }
        public string userSessionId
        {
            get { return _userSessionId; }
            set { _userSessionId = value; }
        }
        public string loginPlatformCode
        {
            get { return _loginPlatformCode; }
            set { _loginPlatformCode = value; }
        }

        public string CourseType
        {
            get { return _CourseType; }
            set { _CourseType = value; }
        }
    }



    /// <summary>
    /// 文件上传上传器
    /// </summary>
    public class CoursewareUploader : Uploader
    {
        /// <summary>
        /// Per-upload state that each step reads and rewrites. CreateUploadFileInfo sets fId and
        /// md5, UpdateUploadFileInfo and every chunk response set FilePos, and chunk responses may
        /// replace tempFileName.
        /// </summary>
        public CoursewareUploadFileInfo CoursewareFileInfo;

        /// <summary>
        /// Endpoint that issues a new file id. It is virtual, like the two below, so a derived
        /// uploader can use other endpoints without changing the upload flow.
        /// </summary>
        protected virtual string CreateFidUrl
        {
            get { return AppConfig.preparationCreateFidNew; }


        }
        protected virtual string FileResumeUrl
        {
            get { return AppConfig.preparationFileResumeNew; }
        }
        /// <summary>
        /// Endpoint that UpdateUploadFileInfo queries for the server's unfinished uploads, from
        /// which the stored offset for fId is read.
        /// </summary>
        protected virtual string UncompletedFilesUrl
        {
            get { return AppConfig.queryFileLogger; }
        }

        /// <summary>
        /// 初始化课件文件上传类实例
        /// </summary>
        /// <param name="uploaderItem">上传项目</param>
        /// <param name="item">课件文件</param>
        public CoursewareUploader(UploaderInfo uploaderItem, CoursewareUploadFileInfo item)
            : base(uploaderItem)
        {
            CoursewareFileInfo = item;
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        protected override void Upload()
        {
            try
            {
                State = TaskState.Running;
                InnerInfo.Prepare();
                // The offline check compares the exact runtime type, so only an instance of
                // ClassroomUploader itself pauses here, not this class or a type derived from
                // ClassroomUploader. The task waits 3 s before reporting Pause.
                if (!App.IsOnline && this.GetType() == typeof(ClassroomUploader))
                {
                    Thread.Sleep(3000);
                    State = TaskState.Pause;
                    return;
                }

                if (File.Exists(FileName))
                {
                    RaiseChanged();
                    // An empty fId means there is no server record yet, so one is created;
                    // otherwise the server's offset is fetched so sending resumes where it
                    // stopped. If the server no longer knows the id, UpdateUploadFileInfo clears
                    // fId and throws, so this run ends in Error and the next run creates a fresh
                    // id.
                    if (String.IsNullOrEmpty(CoursewareFileInfo.fId))
                    {
                        CreateUploadFileInfo();
                    }
                    else
                    {
                        UpdateUploadFileInfo();
                    }

                    RaiseChanged();

                    #region 上传文件
                    if (!HttpResumeUpload())
                    {
                        State = TaskState.Error;
                    }
                    else
                    {
                        // HttpResumeUpload can report success while State is Pause, when a pause
                        // coincides with the final chunk; in that case the task keeps Pause and is
                        // not stored as finished.
                        if (State == TaskState.Pause) return;
                        State = TaskState.Done;
                        Progress = 100;
                        FinishDateTime = DateTime.Now;
                        InnerInfo.IsFinished = true;
                        // The save is posted to the WPF UI thread and runs asynchronously, so
                        // Completed and OnCompleted below may run before the task is stored.
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            NetTaskStore.SaveSingleUpload(UserId, Id, InnerInfo);
                        }));
                        InnerInfo.Completed();
                        OnCompleted();
                    }
                    #endregion
                }
                else
                {
                    Logger.Log.Warn("上传失败!文件不存在!" + FileName);
                    State = TaskState.Error;
                }
            }
            catch (ThreadAbortException) { } //强制暂停，忽略，什么也不做
            catch (Exception ex)
            {
                Logger.Log.Warn("上传失败!", ex);
                State = TaskState.Error;
            }
        }

        /// <summary>
        /// 使用文件的md5、云端课件DIR、文件大小创建/更新上传文件信息
        /// </summary>
        private void CreateUploadFileInfo()
        {
            // Retry counter. Failures while iCount is 0 through 4 wait 2 s and retry, so the
            // request is tried at most six times before the last exception goes up to Upload.
            int iCount = 0;
            while (true)
            {
                try
                {
                    CoursewareAddOrEditTaskInfo addOrEditInfo = InnerInfo as CoursewareAddOrEditTaskInfo;
                    // For ppt courseware the stored PPTMD5 is sent instead of hashing the file; other
                    // uploads (the classroom uploaders' task infos) hash the file.
                    if (addOrEditInfo != null && addOrEditInfo.coursetype.Contains("ppt"))
                    {
                        CoursewareFileInfo.md5 = addOrEditInfo.PPTMD5;
                    }
                    else
                    {
                        CoursewareFileInfo.md5 = SerializableHelper.GetMD5HashFromFile(InnerInfo.FileName);
                    }
                    // fileSize comes from the task info and is the target that HttpResumeUpload's
                    // loop runs toward until FilePos equals it.
                    CoursewareFileInfo.fileSize = InnerInfo.FileSize;
                    CoursewareFileInfo.fileNameLocal = Path.GetFileName(InnerInfo.FileName);

                    JObject jo = new JObject();
                    jo.Add("creatorId", CoursewareFileInfo.creatorId);
                    jo.Add("fileSize", InnerInfo.FileSize);
                    jo.Add("md5", CoursewareFileInfo.md5);
                    jo.Add("filePathLocal", InnerInfo.FileName);
                    jo.Add("platformCode", CoursewareFileInfo.platformCode);
                    jo.Add("userSessionId", CoursewareFileInfo.userSessionId);
                    jo.Add("loginPlatformCode", CoursewareFileInfo.loginPlatformCode);
                    // Posts the file's identity with a 5000 timeout argument. On success the
                    // server's fileid becomes fId; otherwise the server's resultStr text goes into
                    // the exception and the attempt counts as a failure.
                    JsonResultAgent result = HttpHelperEx.HttpPost(CreateFidUrl, jo.ToString(), 5000);
                    CoursewareUploadFileInfo fileInfo = new CoursewareUploadFileInfo();
                    fileInfo = result.GetData<CoursewareUploadFileInfo>();
                    if (result.IsSucceed)
                        CoursewareFileInfo.fId = fileInfo.fId;
                    else
                        throw new ApplicationException("获取数据失败!" + result.JObject.Value<string>("resultStr"));
                }
                catch (Exception ex)
                {
                    if (iCount++ < 5)
                    {
                        Logger.Log.Warn("创建上传文件失败，重试！", ex);
                        Thread.Sleep(2000);
                        continue;
                    }
                    else
                    {
                        throw ex;
                    }
                }
                // Reached only after a successful attempt, because continue skips it on retries.
                break;
            }
        }

        /// <summary>
        /// 获取已上传未完成的文件
        /// </summary>
        public void UpdateUploadFileInfo()
        {
            // When the confirmed offset already equals the size there is nothing left to resume,
            // so no query is sent.
            if (CoursewareFileInfo.FilePos == CoursewareFileInfo.fileSize) return;

            int iCount = 0;
            while (true)
            {
                try
                {
                    JObject jo = new JObject();
                    jo.Add("creatorId", CoursewareFileInfo.creatorId);
                    jo.Add("fileId", CoursewareFileInfo.fId);
                    jo.Add("platformCode", CoursewareFileInfo.platformCode);
                    jo.Add("loginPlatformCode", CoursewareFileInfo.loginPlatformCode);
                    jo.Add("userSessionId", CoursewareFileInfo.userSessionId);
                    JsonResultAgent result = HttpHelperEx.HttpPost(UncompletedFilesUrl, jo.ToString(), 5000);
                    PageListAgent<CoursewareUploadFileInfo> uncompletedFiles = result.GetPageData<CoursewareUploadFileInfo>();
                    if (result.IsSucceed)
                    {
                        // Picks the server record with this fId out of the returned page.
                        CoursewareUploadFileInfo fileInfo = uncompletedFiles.DataList.FirstOrDefault(r => r.fId == CoursewareFileInfo.fId);
                        // For an unknown id, fId and FilePos are cleared and iCount is set to 6.
                        // The check in the catch then fails at once, so the exception goes
                        // straight to Upload without retries.
                        if (fileInfo == null)
                        {
                            CoursewareFileInfo.fId = "";
                            CoursewareFileInfo.FilePos = 0;
                            iCount = 6;
                            throw new ApplicationException("未找到匹配的数据");
                        }
                        // This offset becomes the resume point from which HttpResumeUpload starts
                        // sending.
                        CoursewareFileInfo.FilePos = fileInfo.FilePos;
                    }
                    else
                    {
                        throw new ApplicationException("获取数据失败!" + result.JObject.Value<string>("resultStr"));
                    }
                }
                catch (Exception ex)
                {
                    // The same six-attempt rule as CreateUploadFileInfo applies, except in the
                    // not-found case above, which bypasses it.
                    if (iCount++ < 5)
                    {
                        Logger.Log.Warn("检查文件失败，重试！", ex);
                        Thread.Sleep(2000);
                        continue;
                    }
                    else
                    {
                        throw ex;
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Sends the file chunk by chunk until the server-confirmed offset equals fileSize or State
        /// becomes Pause, and returns true only when the whole file is confirmed. For a
        /// 200,000-byte file starting at 0, if the server confirms each chunk in full, four
        /// requests move FilePos to 65,536, 131,072, 196,608 and 200,000.
        /// </summary>
        public override bool HttpResumeUpload()
        {
            var url = FileResumeUrl;
            var file = FileName;

            // iCount is never reset after a successful chunk, so six failures over the whole
            // upload end it with an exception, not only six in a row.
            int iCount = 0;
            while (CoursewareFileInfo.FilePos != CoursewareFileInfo.fileSize && State != TaskState.Pause)
            {
                try
                {
                    State = TaskState.Running;

                    // These fields go with every chunk. The optional ones below are added only
                    // when non-empty.
                    var queryParams = new System.Collections.Specialized.NameValueCollection()
                    {
                        { "fId", CoursewareFileInfo.fId },
                        { "creatorId", CoursewareFileInfo.creatorId },
                        { "fileSize", CoursewareFileInfo.fileSize.ToString() },
                        { "md5", CoursewareFileInfo.md5 },
                        { "fileNameLocal", CoursewareFileInfo.fileNameLocal },
                        { "filePos", CoursewareFileInfo.FilePos.ToString() },
                    };
                    if (!string.IsNullOrEmpty(CoursewareFileInfo.rId))
                    {
                        queryParams.Add("rId", CoursewareFileInfo.rId);
                    }
                    if (!string.IsNullOrEmpty(CoursewareFileInfo.perresId))
                    {
                        queryParams.Add("perresId", CoursewareFileInfo.perresId);
                    }
                    if (!string.IsNullOrEmpty(CoursewareFileInfo.isSync))
                    {
                        queryParams.Add("isSync", CoursewareFileInfo.isSync);
                    }
                    if (!string.IsNullOrEmpty(CoursewareFileInfo.fileName))
                    {
                        queryParams.Add("fileName", CoursewareFileInfo.fileName);
                    }
                    // Once a response supplies tempFileName, it is sent back with every later
                    // chunk.
                    if (!string.IsNullOrEmpty(CoursewareFileInfo.tempFileName))
                    {
                        queryParams.Add("tempFileName", CoursewareFileInfo.tempFileName);
                    }
                    if (!string.IsNullOrEmpty(CoursewareFileInfo.platformCode))
                    {
                        queryParams.Add("platformCode", CoursewareFileInfo.platformCode);
                    }
                    if (!string.IsNullOrEmpty(CoursewareFileInfo.userSessionId))
                    {
                        queryParams.Add("userSessionId", CoursewareFileInfo.userSessionId);
                    }
                    string resultStr = HttpResumeUpload2(url, file, "part", "application/octet-stream", queryParams);
                    string retJsonTempate = string.Empty;
                    CoursewareUploadFileInfo data = new CoursewareUploadFileInfo();
                    // Only data is used, and its FilePos becomes the new confirmed offset. A
                    // response without data counts as a failed attempt.
                    var obj = JsonConvert.DeserializeAnonymousType(resultStr, new { retJsonTempate, data });
                    if (obj.data == null)
                        throw new ApplicationException("服务器返回错误!返回值:" + resultStr);
                    // A later response that lacks tempFileName keeps the value already stored.
                    if (!string.IsNullOrEmpty(obj.data.tempFileName))
                    {
                        CoursewareFileInfo.tempFileName = obj.data.tempFileName;
                    }
                    Logger.Log.Debug("上传中.." + Progress);
                    CoursewareFileInfo.FilePos = obj.data.FilePos;
                }
                catch (ThreadAbortException) { }//强制暂停，忽略，什么也不做
                catch (Exception ex)
                {
                    // A failed chunk leaves FilePos unchanged, so after 2 s the next pass resends
                    // from the same offset.
                    if (iCount++ < 5)
                    {
                        Logger.Log.Warn("上传文件中途失败，重试！", ex);
                        Thread.Sleep(2000);
                    }
                    else
                    {
                        throw ex;
                    }
                }
            }
            // A pause is noticed between chunks; the base class's mainThread is then aborted.
            if (State == TaskState.Pause)
            {
                Logger.Log.Debug("强制暂停");
                mainThread.Abort();
            }

            // Equality with fileSize is the only success signal; apart from that, the loop ends
            // only through Pause.
            if (CoursewareFileInfo.FilePos == CoursewareFileInfo.fileSize)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Posts one chunk as a hand-built multipart/form-data request and returns the response
        /// body as a string. The body holds one text part per nvc key, then a file part named
        /// paramName holding up to 65,536 bytes read from FilePos. timeOunt is applied in
        /// milliseconds only when positive; otherwise HttpWebRequest's default timeout stays.
        /// </summary>
        public string HttpResumeUpload2(string url, string file, string paramName, string contentType, NameValueCollection nvc, int timeOunt = 0)
        {
            string retResult = string.Empty;
            // The boundary is built from the current tick count in hex, so each request gets its
            // own value.
            string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
            // Each boundary starts with CRLF, which also ends the previous part's value, so the
            // form items need no trailing line break.
            byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
            byte[] endBoundaryBytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

            HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(url);
            wr.ContentType = "multipart/form-data; boundary=" + boundary;
            wr.Method = "POST";
            wr.KeepAlive = true;
            wr.Credentials = System.Net.CredentialCache.DefaultCredentials;
            if (timeOunt > 0)
            {
                wr.Timeout = timeOunt;
            }
            FileStream fs = null;
            try
            {
                fs = new FileStream(file, FileMode.Open, FileAccess.Read);

                List<byte[]> streams = new List<byte[]>();
                string formdataTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
                foreach (string key in nvc.Keys)
                {
                    streams.Add(boundarybytes);
                    string formitem = string.Format(formdataTemplate, key, nvc[key]);
                    byte[] formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem);
                    streams.Add(formitembytes);
                }
                streams.Add(boundarybytes);
                string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";
                // The filename sent is the full local path passed in file, not just the file's
                // name.
                string header = string.Format(headerTemplate, paramName, file, contentType);
                byte[] headerbytes = System.Text.Encoding.UTF8.GetBytes(header);
                streams.Add(headerbytes);

                int buffSize = 65536;
                byte[] buffer = new byte[buffSize];
                int length = 0;

                // Reading starts at the server-confirmed offset. A single Read may return fewer
                // than 65,536 bytes; near the end it returns only the remainder, for example 3,392
                // bytes at offset 196,608 of a 200,000-byte file.
                fs.Seek(CoursewareFileInfo.FilePos, SeekOrigin.Begin);
                length = fs.Read(buffer, 0, buffer.Length);

                // ContentLength must equal exactly the bytes written below: the buffered headers,
                // length bytes of data and the closing boundary. HttpWebRequest fails the request
                // if the count written differs.
                long contentLength = streams.Sum(r => r.Length) + length + endBoundaryBytes.Length;
                wr.ContentLength = contentLength;

                using (Stream rs = wr.GetRequestStream())
                {
                    foreach (byte[] item in streams)
                    {
                        rs.Write(item, 0, item.Length);
                    }
                    try
                    {
                        rs.Write(buffer, 0, length);
                        // Progress counts the chunk as sent before the server confirms it. At
                        // offset 131,072 with 65,536 bytes of a 200,000-byte file, it becomes
                        // 98.3.
                        Progress = Math.Round((CoursewareFileInfo.FilePos + length) * 100.0 / fs.Length, 2);
                    }
                    catch (Exception)
                    {
                        fs.Close();
                    }
                    fs.Close();
                    // The closing boundary, which ends in two dashes, marks the end of the
                    // multipart body.
                    rs.Write(endBoundaryBytes, 0, endBoundaryBytes.Length);
                    rs.Close();
                }
                WebResponse wresp = null;
                // The whole response body is returned for HttpResumeUpload to parse, and the
                // finally block below still runs after this return.
                using (wresp = wr.GetResponse())
                {
                    Stream responseStream = wresp.GetResponseStream();
                    StreamReader reader = new StreamReader(responseStream);
                    retResult = reader.ReadToEnd();
                    return retResult;
                }
            }
            finally
            {
                //如果抛异常会关系不掉连接，所以重写了try，自行释放资源connection
                if (fs != null) fs.Close();
                wr.Abort();
                wr = null;
            }

        }

    }
}
