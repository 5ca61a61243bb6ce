/*
 * Keeps a teacher's textbook shelf, each book's chapter tree and the period, subject, edition and
 * volume lookup lists in step between a web service and .Dat files under the executable's folder,
 * through one shared instance. Online methods post JSON with the user's session fields through
 * HttpHelperEx and map replies into TeachingChapter rows. Save methods write through DatEx objects
 * held in fields, and the local loaders try a first-choice path before a fallback path. The Update
 * methods run fetch-then-save as background work through AsyncHelper, and most only do so when
 * App.IsOnline. MyBooks, TeacherChapterList, HasGetTextBookOnline and the DatEx fields are shared
 * by these paths, and two lock objects serialize chapter writes and chapter deletes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Newtonsoft.Json.Linq;
using System.Reflection;
 
using System.IO;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Models.AssociateBook;
using System.Collections.ObjectModel;

namespace TeacherAssistant.Services
{
    /// <summary>
    /// 同步教参本管理类
    /// </summary>
    public class AssociateBookManager
    {
        /// <summary>
        /// Created eagerly when the type loads, so Instance is never null unless a caller assigns
        /// null. Methods below read Instance rather than this, so they see a replacement set
        /// through the setter.
        /// </summary>
        static AssociateBookManager _instance = new AssociateBookManager();
        /// <summary>
        /// Held by SaveTeachingChapterInfo so that two threads cannot both rebuild and write
        /// SaveChaptersInstance at once, for example a background refresh and a foreground chapter
        /// load.
        /// </summary>
        protected object saveChapterInfosLock = new object();
        /// <summary>
        /// Held by DeleteTeachingChapterInfo only, so deletes are serialized with each other but
        /// not with saves.
        /// </summary>
        protected object deleteChapterInfosLock = new object();
        /// <summary>
        /// Set to true after the first non-empty online shelf fetch in UpdateLocalTextBooksInfo.
        /// While true, later calls skip the fetch. Nothing in this class resets it.
        /// </summary>
        public bool HasGetTextBookOnline = false;

        /// <summary>
        /// The setter only swaps the reference when a different object is given. Assigning the
        /// current instance again does nothing.
        /// </summary>
        public static AssociateBookManager Instance
        {
            get { return _instance; }
            set
            {
                if (value != _instance)
                {
                    _instance = value;
                }
            }
        }
        private TeachingChapter currentTextbook;
        public TeachingChapter CurrentTextbook
        {
            get { return currentTextbook; }
            set { currentTextbook = value; }
        }

        /// <summary>
        /// Starts as an empty list. GetMyTeachingBooks replaces it with the server's list, while
        /// GetTextBookInfoFromLocal clears and refills it in place. A caller holding the old
        /// reference sees the in-place refill but not the replacement.
        /// </summary>
        private List<Book> _myBooks = new List<Book>();
        public List<Book> MyBooks
        {
            get { return _myBooks; }
            set
            {
                if (value != _myBooks)
                {
                    _myBooks = value;
                }
            }
        }

        /// <summary>
        /// Null until a caller assigns it. GetBookChapers dereferences it after an online fetch,
        /// and SaveAllTextBookChapterInfo stops at once when it is null.
        /// </summary>
        private ObservableCollection<TeachingChapter> teacherChapterList;

        public ObservableCollection<TeachingChapter> TeacherChapterList
        {
            get { return teacherChapterList; }
            set { teacherChapterList = value; }
        }

        private ObservableCollection<TeachingChapter> loaclTeachingChapterList;

        private ObservableCollection<TeachingChapter> LoaclTeachingChapterList
        {
            get { return loaclTeachingChapterList; }
            set { loaclTeachingChapterList = value; }
        }

        /// <summary>
        /// 当前打开教本对应的章节信息
        /// </summary>
        private List<TeachingChapter> currentChapterInfos;
        public List<TeachingChapter> CurrentChapterInfos
        {
            get
            {
                return currentChapterInfos;
            }
            set
            {
                currentChapterInfos = value;
            }
        }

        /// <summary>
        /// 个人书架对应的数据访问对象
        /// </summary>
        private Quanevel.Common.Utility.DatEx saveBookInstance;
        /// <summary>
        /// Created lazily by SaveTextBookListInfo when null, and replaced on every local load. A
        /// save therefore may reuse an object built on the fallback path, which is why SaveDataInfo
        /// is always given the target path explicitly.
        /// </summary>
        public Quanevel.Common.Utility.DatEx SaveBookInstance
        {
            get { return saveBookInstance; }
            set { saveBookInstance = value; }
        }
        /// <summary>
        /// 教本章节对应的数据访问对象
        /// </summary>
        private Quanevel.Common.Utility.DatEx saveChaptersInstance;

        /// <summary>
        /// Rebuilt on each chapter load and save. The save sets it back to null when done, so it
        /// holds the object from the last load or nothing.
        /// </summary>
        public Quanevel.Common.Utility.DatEx SaveChaptersInstance
        {
            get { return saveChaptersInstance; }
            set { saveChaptersInstance = value; }
        }

        /// <summary>
        /// 学段对应的数据访问对象
        /// </summary>
        private Quanevel.Common.Utility.DatEx savePeridInstance;

        /// <summary>
        /// Built once, by whichever of SavePeridsInfo or GetPerid_Local runs first, and reused
        /// after that. The same pattern holds for the subject, edition and volume stores below.
        /// </summary>
        public Quanevel.Common.Utility.DatEx SavePeridInstance
        {
            get { return savePeridInstance; }
            set { savePeridInstance = value; }
        }


        /// <summary>
        /// 学科对应的数据访问对象
        /// </summary>
        private Quanevel.Common.Utility.DatEx saveSubjectInstance;

        public Quanevel.Common.Utility.DatEx SaveSubjectInstance
        {
            get { return saveSubjectInstance; }
            set { saveSubjectInstance = value; }
        }


        /// <summary>
        /// 版本对应的数据访问对象
        /// </summary>
        private Quanevel.Common.Utility.DatEx saveEidtionInstance;

        public Quanevel.Common.Utility.DatEx SaveEidtionInstance
        {
            get { return saveEidtionInstance; }
            set { saveEidtionInstance = value; }
        }

        /// <summary>
        /// 册别对应的数据访问对象
        /// </summary>
        private Quanevel.Common.Utility.DatEx saveVolumeInstance;

        public Quanevel.Common.Utility.DatEx SaveVolumeInstance
        {
            get { return saveVolumeInstance; }
            set { saveVolumeInstance = value; }
        }

        /// <summary>
        /// 应用程序的执行目录
        /// </summary>
        private string AppCurrentDomainPath
        {
            get
            {
                // Directory holding the executing assembly. All Users\ and TextBookBaseDatas\
                // paths in this class are relative to it, so data moves with the install folder.
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
        }



        #region 书架模块

        /// <summary>
        /// 获取用户关联的教材列表
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public List<TeachingChapter> GetMyTeachingBooks(User user)
        {
            // The shelf query identifies the user only by id, session id and the two platform
            // codes. No filter fields are sent.
            var jObject = new JObject(new JProperty("userId", user.UserId),
                                  new JProperty("userSessionId", user.USessionId),
                                  new JProperty("loginPlatformCode", user.LoginPlatformCode),
                                  new JProperty("platformCode", user.PlatformCode)
                                  );

            // Uses a 30-second timeout, while the other requests here use 10 seconds.
            JsonResultAgent ret = HttpHelperEx.HttpPost(AppConfig.QueryMyBooksUrl, jObject.ToString(), 30 * 1000, "application/json;charset=utf-8");
            // GetData gives the reply's payload as a Book list. The loop below assumes it is not
            // null.
            List<Book> list = ret.GetData<List<Book>>();

            // MyBooks is assigned before the loop edits the same Book objects. As a result,
            // MyBooks also ends up holding the trimmed folder names.
            MyBooks = list;

            List<TeachingChapter> chapterList = new List<TeachingChapter>();
            foreach (Book book in list)
            {
                // Drops the first two characters of the folder name, so a 6-character name keeps
                // its last 4. This assumes every name has at least two characters, otherwise
                // Substring throws and the whole fetch fails.
                int nameLenth = book.FolderName.Length;
                book.FolderName = book.FolderName.Substring(2, nameLenth - 2);

                // Builds a root textbook row. GradeId, ChapterId and ParentId are left empty to
                // mark it as a book node rather than a chapter, FolderId becomes TextbookId, and
                // the shelf record's own Id goes to BookId.
                var chapter = new TeachingChapter
                              {
                                  GradeId = string.Empty,
                                  PeriodId = book.PeriodId,
                                  SubjectId = book.SubjectId,
                                  ChapterId = string.Empty,
                                  ParentId = string.Empty,
                                  SubjectName = book.SubjectName,
                                  EditionId = book.EditionId,
                                  EditionName = book.EditionName,
                                  TextbookId = book.FolderId,
                                  TextbookName = book.FolderName,
                                  ObjectName = book.FolderName,
                                  VolumeId = book.VolumeId,
                                  VolumeName = book.VolumeName,
                                  IsExpanded = true,
                                  BookId = book.Id
                              };
                // Setting Id to FolderId makes the book node's Id equal its TextbookId.
                // GetBookChapersOnline relies on this when it hangs top-level chapters under
                // textbookChapter.Id.
                chapter.Id = book.FolderId;

                chapterList.Add(chapter);
            }
            return chapterList;
        }

        /// <summary>
        /// 将获取的教材列表结果数据保存本地
        /// </summary>
        /// <param name="textBookList"></param>
        public void SaveTextBookListInfo(ObservableCollection<TeachingChapter> textBookList)
        {
            try
            {
                // Per-user, per-platform directory Users\{UserId}\{LoginPlantFormCode}. It must
                // exist before the .Dat file inside it can be written.
                string currentUserPath = String.Format(@"Users\{0}\{1}", App.User.UserId, App.User.PlatformData.LoginPlantFormCode);
                string dirPath = Path.Combine(AppCurrentDomainPath, currentUserPath);

                string currentUserPath2 = String.Format(@"Users\{0}\{1}\TextBooksInfo.Dat", App.User.UserId, App.User.PlatformData.LoginPlantFormCode);
                string datPath = Path.Combine(AppCurrentDomainPath, currentUserPath2);

                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }

                // Reuses an existing store if there is one, even one built by
                // GetTextBookInfoFromLocal on the fallback path. The explicit datPath passed to
                // SaveDataInfo decides where the data is written.
                if (SaveBookInstance == null)
                {
                    SaveBookInstance = new Quanevel.Common.Utility.DatEx(datPath);
                }

                // The key is "{LoginPlantFormCode}_textbookInfo". GetTextBookInfoFromLocal looks
                // up exactly this key, so both sides must build it the same way.
                SaveBookInstance.SetData(App.User.PlatformData.LoginPlantFormCode + "_" + "textbookInfo", textBookList);
                SaveBookInstance.SaveDataInfo(datPath);
            }
            catch (Exception ex)
            {
                // Failures are only logged. The caller gets no signal that the list was not
                // stored.
                Log.Error("保存教材列表信息到本地发生异常！", ex);
            }
        }

        /// <summary>
        /// 获取本地保存的教材列表结果数据
        /// </summary>
        /// <returns></returns>
        public List<TeachingChapter> GetTextBookInfoFromLocal(User user)
        {
            // Returns an empty list when no file or key is found, and null only when an exception
            // occurs. Callers can use this to tell "nothing cached" from "read failed".
            List<TeachingChapter> list = new List<TeachingChapter>();
            try
            {
                // The fallback file sits directly under the user folder with no platform segment,
                // and its path is built from the user argument.
                string currentUserPath = String.Format(@"Users\{0}\TextBooksInfo.Dat", user.UserId);
                string datPath = Path.Combine(AppCurrentDomainPath, currentUserPath);

                // The first-choice file is the one SaveTextBookListInfo writes, built from
                // App.User rather than the argument.
                string currentUserPath2 = String.Format(@"Users\{0}\{1}\TextBooksInfo.Dat", App.User.UserId, App.User.PlatformData.LoginPlantFormCode);
                string datPath2 = Path.Combine(AppCurrentDomainPath, currentUserPath2);
                string filePath = string.Empty;
                if (File.Exists(datPath2))
                {
                    filePath = datPath2;
                }
                else if (File.Exists(datPath))
                {
                    filePath = datPath;
                }
                // When neither file exists, filePath stays empty, this block is skipped, and the
                // empty list is returned with MyBooks untouched.
                if (!string.IsNullOrWhiteSpace(filePath) && File.Exists(filePath))
                {
                    // A fresh store is built for the file just chosen. This replaces the shared
                    // field, which later saves will reuse.
                    SaveBookInstance = new Quanevel.Common.Utility.DatEx(filePath);
                    SaveBookInstance.LoadDataInfo(user.PlatformData.LoginPlantFormCode + "_" + "textbookInfo");

                    if (SaveBookInstance.IsExist(user.PlatformData.LoginPlantFormCode + "_" + "textbookInfo"))
                    {
                        ObservableCollection<TeachingChapter> result = SaveBookInstance.GetData(App.User.PlatformData.LoginPlantFormCode + "_" + "textbookInfo") as ObservableCollection<TeachingChapter>;

                        // A missing, wrongly typed or empty stored value leaves list empty. The
                        // as-cast yields null rather than throwing.
                        if (result != null && result.Count > 0)
                        {
                            list = result.ToList<TeachingChapter>();
                        }

                        // MyBooks is cleared whenever the key exists, even if the stored list
                        // turns out empty. In that case MyBooks ends up empty.
                        MyBooks.Clear();
                        //转换
                        foreach (var item in list)
                        {
                            // Reverses the mapping in GetMyTeachingBooks. TextbookName already
                            // holds the trimmed name, so FolderName here is the trimmed form, and
                            // the stored SectionName becomes PeriodName.
                            Book book = new Book();
                            book.EditionId = item.EditionId;
                            book.EditionName = item.EditionName;
                            book.GradeId = item.GradeId;
                            book.GradeName = item.GradeName;
                            book.Id = item.BookId;
                            book.FolderId = item.TextbookId;
                            book.FolderName = item.TextbookName;
                            book.PeriodId = item.PeriodId;
                            book.VolumeId = item.VolumeId;
                            book.VolumeName = item.VolumeName;
                            book.SubjectId = item.SubjectId;
                            book.SubjectName = item.SubjectName;
                            book.PeriodName = item.SectionName;
                            MyBooks.Add(book);
                        }


                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("获取本地教材列表信息发生异常！", ex);
                // Null marks a failed read. See the note at the start of the method.
                list = null;
            }
            return list;
        }

        /// <summary>
        /// 更新本地的教材列表信息
        /// </summary>
        public void UpdateLocalTextBooksInfo()
        {
            try
            {
                // Once an online fetch has succeeded during this run, later calls return without
                // any network traffic.
                if (!Instance.HasGetTextBookOnline)
                {
                    // The fetch and save run as background work, so this method returns before
                    // MyBooks or the .Dat file change.
                    AsyncHelper.DoAsync(() =>
                    {
                        try
                        {
                            List<TeachingChapter> obList = GetMyTeachingBooks(App.User);
                            if (obList != null && obList.Count > 0)
                            {
                                // The flag is raised only for a non-empty result. An empty shelf
                                // or a failed request means the next call tries again.
                                Instance.HasGetTextBookOnline = true;
                                SaveTextBookListInfo(new ObservableCollection<TeachingChapter>(obList));
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors inside the background work are logged here, because the outer
                            // catch only covers scheduling it.
                            Log.Error(ex);
                        }
                    }, null);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// 获取书本章节
        /// </summary>
        /// <param name="textbookChapter"></param>
        /// <returns></returns>
        public List<TeachingChapter> GetBookChapers(TeachingChapter textbookChapter)
        {
            try
            {
                // The local cache is tried first, keyed by TextbookId. A cached, non-empty chapter
                // list is returned without any network use, even when online.
                ObservableCollection<TeachingChapter> obList = GetLocalTeachingChapterInfo(textbookChapter.TextbookId);
                if (obList != null && obList.Count > 0)
                {
                    return obList.ToList<TeachingChapter>();
                }
                // Offline with no cached chapters gives null.
                if (App.IsOnline)
                {
                    // May return null (request failure) or an empty list (server sent nothing).
                    // Both are passed straight back to the caller.
                    List<TeachingChapter> list = GetBookChapersOnline(textbookChapter);

                    if (list != null && list.Count > 0)
                    {
                        // Only a non-empty result is cached, so an empty reply leaves the cache as
                        // it was and the next call asks the server again.
                        SaveTeachingChapterInfo(new ObservableCollection<TeachingChapter>(list), textbookChapter.TextbookId);
                        // Expects TeacherChapterList to be set. If it is null, the catch below
                        // logs the exception and the method returns null, although the chapters
                        // were already saved.
                        var book = Instance.TeacherChapterList.FirstOrDefault(r => r.TextbookId == textbookChapter.TextbookId);
                        if (book != null)
                        {
                            // IsHasUpdated marks the book as refreshed in this session.
                            // SaveAllTextBookChapterInfo then skips re-saving books carrying this
                            // mark.
                            book.IsHasUpdated = true;
                        }
                        textbookChapter.IsHasUpdated = true;
                    }

                    return list;
                }
                return null;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// 获取书本章节
        /// </summary>
        /// <param name="textbookChapter"></param>
        /// <returns></returns>
        public List<TeachingChapter> GetBookChapersOnline(TeachingChapter textbookChapter)
        {
            // A null textbook gives null without any request.
            if (textbookChapter != null)
            {
                // Reads the session from AppState.User, while most other requests here read
                // App.User. The textbook's TextbookId is sent as parentId, and parentType and
                // retType are sent as the literal "0".
                JObject jObject = new JObject(new JProperty("parentType", "0"),
                new JProperty("userSessionId", AppState.User.USessionId),
                new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.LoginPlatformCode),
                new JProperty("parentId", textbookChapter.TextbookId),
                 new JProperty("retType", "0"));
                try
                {

                    // Uses a 10-second timeout. Network and parse errors go to the catch below,
                    // which logs them and ends in a null return.
                    JsonResultAgent ret = HttpHelperEx.HttpPost(AppConfig.QueryCatalogUrl, jObject.ToString(), 10 * 1000, "application/json;charset=utf-8");
                    // The catalog reply is paged, and only the DataList of the returned page is
                    // mapped.
                    PageListAgent<Chapter> chapterList = ret.GetPageData<Chapter>();

                    List<TeachingChapter> list = new List<TeachingChapter>();

                    foreach (var item in chapterList.DataList)
                    {
                        // Each chapter keeps its own id and title, and copies period, grade,
                        // subject, textbook, volume and edition fields from the textbook row
                        // passed in. Every row can therefore be traced back to its book without a
                        // lookup.
                        TeachingChapter chapter = new TeachingChapter
                        {
                            Id = item.ChapterId,
                            PeriodId = textbookChapter.PeriodId,
                            GradeId = textbookChapter.GradeId,
                            SubjectId = textbookChapter.SubjectId,
                            ChapterId = item.ChapterId,
                            ChapterName = item.ChapterTitle,
                            ParentId = item.ChapterPId,
                            ObjectName = item.ChapterTitle,
                            SubjectName = textbookChapter.SubjectName,
                            GradeName = textbookChapter.GradeName,
                            TextbookId = textbookChapter.TextbookId,
                            TextbookName = textbookChapter.TextbookName,
                            VolumeId = textbookChapter.VolumeId,
                            VolumeName = textbookChapter.VolumeName,
                            EditionId = textbookChapter.EditionId,
                            EditionName = textbookChapter.EditionName,
                        };
                        // The server marks top-level chapters with parent "0". These are
                        // re-parented to the textbook row's Id so the tree hangs under the book
                        // node. For example, in book "T1" a chapter with ChapterPId "0" gets
                        // ParentId "T1", while a nested chapter keeps the id of its parent
                        // chapter.
                        if (item.ChapterPId == "0")
                            chapter.ParentId = textbookChapter.Id;

                        list.Add(chapter);
                    }
                    // An empty result is logged with the URL, the textbook id and the raw reply,
                    // but still returned as an empty list rather than null.
                    if (!(list.Count > 0))
                    {
                        Log.Error("获取章节目录内容为空！" + AppConfig.QueryCatalogUrl + textbookChapter.TextbookId + "结果" + ret);
                    }
                    return list;
                }
                catch (Exception ex)
                {
                    Log.Error("获取章节目录内容异常！" + AppConfig.QueryCatalogUrl + textbookChapter.TextbookId, ex);
                }
            }
            return null;
        }

        /// <summary>
        /// 获取本地的章节目录信息
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<TeachingChapter> GetLocalTeachingChapterInfo(string TeachingChapter_DatKey)
        {
            ObservableCollection<TeachingChapter> result = null;

            try
            {
                // Fallback file: a single chapter file directly under the user folder.
                string currentUserPath = String.Format(@"Users\{0}\TeachingChaptersInfo.Dat", App.User.UserId);
                string datPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), currentUserPath);

                // First-choice file: one directory per book,
                // Users\{UserId}\{LoginPlantFormCode}\BookChapters\{key}, as written by
                // SaveTeachingChapterInfo.
                string currentUserPath2 = String.Format(@"Users\{0}\{1}\BookChapters\{2}\TeachingChaptersInfo.Dat", App.User.UserId, App.User.PlatformData.LoginPlantFormCode, TeachingChapter_DatKey);
                string datPath2 = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), currentUserPath2);
                string filePath = string.Empty;
                if (File.Exists(datPath2))
                {
                    filePath = datPath2;
                }
                else if (File.Exists(datPath))
                {
                    filePath = datPath;
                }

                // The store is built even when no file was found. The File.Exists check below then
                // skips loading, and result stays null.
                SaveChaptersInstance = new Quanevel.Common.Utility.DatEx(filePath);
                if (File.Exists(filePath))
                {
                    // The key is "{LoginPlantFormCode}_{datKey}", matching the key
                    // SaveTeachingChapterInfo writes.
                    SaveChaptersInstance.LoadDataInfo(App.User.PlatformData.LoginPlantFormCode + "_" + TeachingChapter_DatKey);

                    if (SaveChaptersInstance.IsExist(App.User.PlatformData.LoginPlantFormCode + "_" + TeachingChapter_DatKey))
                    {
                        // If the stored value is not an IList of TeachingChapter, the as-cast
                        // yields null. The ObservableCollection constructor then throws
                        // ArgumentNullException, which the catch logs, leaving result null.
                        IList<TeachingChapter> teachingChapterList = SaveChaptersInstance.GetData(App.User.PlatformData.LoginPlantFormCode + "_" + TeachingChapter_DatKey) as IList<TeachingChapter>;
                        result = new ObservableCollection<TeachingChapter>(teachingChapterList);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }

            // Runs outside the try, so an exception from the UserManager lookup below reaches the
            // caller instead of being logged.
            if (result != null && result.Count > 0)
            {
                //兼容以往章节信息保存的periodId 为空bug
                foreach (var t in result)
                {
                    if (string.IsNullOrEmpty(t.PeriodId))
                    {
                        // The full root list is fetched again for each chapter with an empty
                        // PeriodId. The copied PeriodId is changed in memory only and is not
                        // written back to the file.
                        var allChapter = new ObservableCollection<TeachingChapter>(UserManager.Instance.GetAllRootTeachingChapter());

                        var rootTextbook = allChapter.FirstOrDefault(r => r.TextbookId == t.TextbookId);
                        // When no root textbook matches, PeriodId stays empty.
                        if (rootTextbook != null) t.PeriodId = rootTextbook.PeriodId;


                    }
                }

            }

            // Null means no file, no key, or a read error. An empty collection is possible only if
            // the stored list was empty.
            return result;
        }

        /// <summary>
        /// 将获取的教本目录数据保存本地
        /// </summary>
        /// <param name="teachingChapterList"></param>
        /// <param name="TeachingChapter_DatKey"></param>
        public void SaveTeachingChapterInfo(ObservableCollection<TeachingChapter> teachingChapterList, string TeachingChapter_DatKey)
        {
            // Serializes writers, because each one rebuilds and then clears the shared
            // SaveChaptersInstance field.
            lock (this.saveChapterInfosLock)
            {
                try
                {
                    //获取Dat文件路径
                    string currentUserPath = String.Format(@"Users\{0}\{1}\BookChapters\{2}\TeachingChaptersInfo.Dat", App.User.UserId, App.User.PlatformData.LoginPlantFormCode, TeachingChapter_DatKey);
                    var datPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), currentUserPath);

                    // Creates the per-book directory. Its path must match the one
                    // DeleteTeachingChapterInfo removes and the first-choice path
                    // GetLocalTeachingChapterInfo reads.
                    var filePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), String.Format(@"Users\{0}\{1}\BookChapters\{2}", App.User.UserId, App.User.PlatformData.LoginPlantFormCode, TeachingChapter_DatKey));
                    if (!Directory.Exists(filePath))
                    {
                        Directory.CreateDirectory(filePath);
                    }

                    // Each save starts from a new store, so only this one key is put into the
                    // per-book file rather than merging in older entries.
                    SaveChaptersInstance = new Quanevel.Common.Utility.DatEx(datPath);
                    SaveChaptersInstance.SetData(App.User.PlatformData.LoginPlantFormCode + "_" + TeachingChapter_DatKey, teachingChapterList);
                    SaveChaptersInstance.SaveDataInfo(datPath);
                    // Cleared so that no later reader reuses a store tied to another book's file.
                    SaveChaptersInstance = null;
                }
                catch (Exception ex)
                {
                    // Failures are logged only. Callers such as GetBookChapers still go on to mark
                    // the book as updated.
                    Log.Error("保存章节信息到本地发生异常！", ex);
                }
            }
        }

        /// <summary>
        /// 将获取的教本目录数据保存本地
        /// </summary>
        /// <param name="bookList"></param>
        public void SaveAllTextBookChapterInfo(ObservableCollection<TeachingChapter> bookList)
        {
            try
            {
                // A null or empty list does nothing.
                if (bookList != null && bookList.Count > 0)
                {
                    foreach (var book in bookList)
                    {
                        // If TeacherChapterList is null, the method returns at the first book and
                        // no book is processed.
                        if (Instance.TeacherChapterList != null)
                        {
                            try
                            {
                                // Chapters are fetched online for every book before deciding
                                // whether to save them, so books that are then skipped still cost
                                // a request.
                                var teachersbookList = GetBookChapersOnline(book);

                                var teacherBook = Instance.TeacherChapterList.FirstOrDefault(r => r.TextbookId == book.TextbookId);
                                if (teacherBook != null)
                                {
                                    // A book already on the list is only saved if it has not been
                                    // marked IsHasUpdated, which avoids overwriting chapters
                                    // GetBookChapers has just stored.
                                    if (teachersbookList != null && teachersbookList.Count > 0 && !teacherBook.IsHasUpdated)
                                    {
                                        SaveTeachingChapterInfo(new ObservableCollection<TeachingChapter>(teachersbookList), book.TextbookId);
                                    }
                                }
                                else
                                {
                                    // Books not on TeacherChapterList are saved whenever the fetch
                                    // returned something.
                                    if (teachersbookList != null && teachersbookList.Count > 0)
                                    {
                                        SaveTeachingChapterInfo(new ObservableCollection<TeachingChapter>(teachersbookList), book.TextbookId);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Errors for one book are logged and the loop moves on to the next
                                // book.
                                Log.Error(ex);
                            }
                        }
                        else
                        {
                            return;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("保存章节信息到本地发生异常！", ex);
            }
        }

        /// <summary>
        /// 删除章节目录
        /// </summary>
        /// <param name="TeachingChapter_DatKey"></param>
        public void DeleteTeachingChapterInfo(string TeachingChapter_DatKey)
        {
            // Held only against other deletes, not against SaveTeachingChapterInfo.
            lock (this.deleteChapterInfosLock)
            {
                try
                {
                    string currentPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    // Removes the whole per-book directory recursively. The fallback user-level
                    // chapter file is not touched, so GetLocalTeachingChapterInfo may still find
                    // data there for this key.
                    var filePath = Path.Combine(currentPath, String.Format(@"Users\{0}\{1}\BookChapters\{2}", App.User.UserId, App.User.PlatformData.LoginPlantFormCode, TeachingChapter_DatKey));
                    if (Directory.Exists(filePath))
                    {
                        Directory.Delete(filePath, true);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("保存章节信息到本地发生异常！", ex);
                }
            }
        }

        /// <summary>
        /// 更新本地的教本章节目录信息
        /// </summary>
        public void UpdateAllLocalChapterInfo(ObservableCollection<TeachingChapter> bookList)
        {
            try
            {
                // Offline calls do nothing. Online calls return at once while
                // SaveAllTextBookChapterInfo runs in the background.
                if (App.IsOnline)
                {
                    AsyncHelper.DoAsync(() =>
                    {
                        try
                        {
                            SaveAllTextBookChapterInfo(bookList);

                        }
                        catch (Exception ex)
                        {
                            Log.Error("更新当前教材本地章节目录失败！", ex);
                        }
                    }, null);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// 更新本地的教本章节目录信息
        /// </summary>
        public void UpdateLocalChapterInfo(TeachingChapter book)
        {
            try
            {
                if (App.IsOnline)
                {
                    // There is no try inside this work item. GetBookChapersOnline and
                    // SaveTeachingChapterInfo catch their own errors, and a null book makes the
                    // fetch return null so nothing is saved.
                    AsyncHelper.DoAsync(() =>
                    {
                        List<TeachingChapter> obList = GetBookChapersOnline(book);

                        if (obList != null && obList.Count > 0)
                        {
                            // Unlike GetBookChapers and SaveAllTextBookChapterInfo, this refresh
                            // ignores IsHasUpdated and overwrites the cached chapters whenever the
                            // server returns any.
                            SaveTeachingChapterInfo(new ObservableCollection<TeachingChapter>(obList), book.TextbookId);
                        }
                    }, null);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// 获取学段信息
        /// </summary>
        /// <returns></returns>
        public List<Period> GetPeriod()
        {
            try
            {
                // The lookup requests send the literal platformCode "888888" instead of the user's
                // own code. The same holds for the subject, edition, volume and textbook queries
                // below.
                var jObject = new JObject(new JProperty("userSessionId", App.User.USessionId),
                                   new JProperty("platformCode", "888888"),
                                   new JProperty("loginPlatformCode", App.User.LoginPlatformCode)
                                   );

                JsonResultAgent ret = HttpHelperEx.HttpPost(AppConfig.QueryPeriodsUrl, jObject.ToString(), 10 * 1000, "application/json;charset=utf-8");

                // Reads the "data" member of the raw reply directly. A missing member gives null,
                // the ToObject call then throws, and the catch turns that into an
                // ApplicationException.
                return ret.JObject.GetValue("data").ToObject<List<Period>>();

            }
            catch (Exception ex)
            {
                // Errors are logged and rethrown as an ApplicationException with a fixed message
                // and without the original exception attached, so callers must handle that
                // exception type.
                Log.Error(ex);
                throw new ApplicationException("获取学段数据失败！");
            }
        }

        /// <summary>
        /// 获取学科信息
        /// </summary>
        /// <param name="periodId"></param>
        /// <returns></returns>
        public List<Subject> GetSubject(string periodId)
        {
            try
            {
                // Subjects are filtered by period only.
                var jObject = new JObject(new JProperty("periodId", periodId),
                                   new JProperty("userSessionId", App.User.USessionId),
                                   new JProperty("platformCode", "888888"),
                                   new JProperty("loginPlatformCode", App.User.LoginPlatformCode)
                                   );

                JsonResultAgent ret = HttpHelperEx.HttpPost(AppConfig.QuerySubjectsUrl, jObject.ToString(), 10 * 1000, "application/json;charset=utf-8");

                return ret.JObject.GetValue("data").ToObject<List<Subject>>();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw new ApplicationException("获取学科数据失败！");
            }
        }

        /// <summary>
        /// 获取版本信息
        /// </summary>
        /// <param name="subjectId"></param>
        /// <param name="periodId"></param>
        /// <returns></returns>
        public List<Edition> GetEdition(string subjectId, string periodId)
        {
            try
            {
                // The parameter order is subject first, then period. UpdateLocalEditionInfo calls
                // it in that order.
                var jObject = new JObject(new JProperty("subjectId", subjectId),
                                   new JProperty("periodId", periodId),
                                   new JProperty("userSessionId", App.User.USessionId),
                                   new JProperty("platformCode", "888888"),
                                   new JProperty("loginPlatformCode", App.User.LoginPlatformCode)
                                   );

                JsonResultAgent ret = HttpHelperEx.HttpPost(AppConfig.QueryEditionsUrl, jObject.ToString(), 10 * 1000, "application/json;charset=utf-8");

                return ret.JObject.GetValue("data").ToObject<List<Edition>>();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw new ApplicationException("获取版本数据失败！");
            }
        }

        /// <summary>
        /// 获取册别信息
        /// </summary>
        /// <returns></returns>
        public List<Volume> GetVolume(string subjectId, string periodId, string editionId)
        {
            try
            {
                // Volumes are narrowed by subject, period and edition, which together form the key
                // used in UpdateLocalVolumeInfo.
                var jObject = new JObject(new JProperty("subjectId", subjectId),
                                     new JProperty("periodId", periodId),
                                     new JProperty("editionId", editionId),
                                     new JProperty("userSessionId", App.User.USessionId),
                                     new JProperty("platformCode", "888888"),
                                     new JProperty("loginPlatformCode", App.User.LoginPlatformCode)
                                     );

                JsonResultAgent ret = HttpHelperEx.HttpPost(AppConfig.QueryVolumesUrl, jObject.ToString(), 10 * 1000, "application/json;charset=utf-8");

                return ret.JObject.GetValue("data").ToObject<List<Volume>>();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw new ApplicationException("获取册别数据失败！");
            }
        }

        /// <summary>
        /// 获取教材信息
        /// </summary>
        /// <returns></returns>
        public IList<Book> GetTextBook(string subjectId, string periodId, string editionId, string volumeId)
        {
            try
            {
                // Finds textbooks for one subject, period, edition and volume. PostBookInfos uses
                // only the first match.
                var jObject = new JObject(new JProperty("subjectId", subjectId),
                                  new JProperty("periodId", periodId),
                                  new JProperty("editionId", editionId),
                                  new JProperty("volumeId", volumeId),
                                  new JProperty("userSessionId", App.User.USessionId),
                                  new JProperty("platformCode", "888888"),
                                  new JProperty("loginPlatformCode", App.User.LoginPlatformCode)
                                  );

                JsonResultAgent ret = HttpHelperEx.HttpPost(AppConfig.QueryBookUrl, jObject.ToString(), 10 * 1000, "application/json;charset=utf-8");
                
                // Unlike the other lookups, this one uses GetData rather than reading "data"
                // itself.
                return ret.GetData<IList<Book>>();

            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw new ApplicationException("获取教材数据失败！");
            }
        }

        public IList<Book> GetTextBook2()
        {
            try
            {
                // Sends no filter fields to the same textbook URL, only session and platform.
                var jObject = new JObject(new JProperty("userSessionId", App.User.USessionId),
                                  new JProperty("platformCode", "888888"),
                                  new JProperty("loginPlatformCode", App.User.LoginPlatformCode)
                                  );

                JsonResultAgent ret = HttpHelperEx.HttpPost(AppConfig.QueryBookUrl, jObject.ToString(), 10 * 1000, "application/json;charset=utf-8");
                
                return ret.GetData<IList<Book>>();

            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw new ApplicationException("获取教材数据失败！");
            }
        }
        #endregion


        #region 学段，版本，册别，学科基本数据获取

        /// <summary>
        /// 将获取的学段数据保存到本地
        /// </summary>
        /// <param name="pList"></param>
        public void SavePeridsInfo(ObservableCollection<Period> pList)
        {
            try
            {

                // Lookup data is stored once per install under TextBookBaseDatas, not per user.
                string currentUserPath = String.Format(@"TextBookBaseDatas\PeridInfo.Dat");
                string datPath = Path.Combine(AppCurrentDomainPath, currentUserPath);

                string filePath = Path.Combine(AppCurrentDomainPath, @"TextBookBaseDatas");
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }

                // Reuses an existing store, possibly one GetPerid_Local built on the fallback
                // path. The explicit datPath below still decides where the data is written.
                if (SavePeridInstance == null)
                {
                    SavePeridInstance = new Quanevel.Common.Utility.DatEx(datPath);
                }

                // All periods share the fixed key "perids", which is the key GetPerid_Local reads.
                SavePeridInstance.SetData("perids", pList);

                SavePeridInstance.SaveDataInfo(datPath);

            }
            catch (Exception ex)
            {
                Logger.Log.Error("保存学段列表信息到本地发生异常！", ex);
            }
        }

        /// <summary>
        /// 将获取的学科数据保存到本地
        /// </summary>
        /// <param name="sList"></param>
        /// <param name="DataKey"></param>
        public void SaveSubjectsInfo(ObservableCollection<Subject> sList, string DataKey)
        {
            try
            {

                string currentUserPath = String.Format(@"TextBookBaseDatas\SubjectsInfo.Dat");
                string datPath = Path.Combine(AppCurrentDomainPath, currentUserPath);

                string filePath = Path.Combine(AppCurrentDomainPath, @"TextBookBaseDatas");
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }

                if (SaveSubjectInstance == null)
                {
                    SaveSubjectInstance = new Quanevel.Common.Utility.DatEx(datPath);
                }

                // The caller chooses the key. UpdateLocalSubjectInfo passes the period id, so each
                // period's subjects are kept under their own key in the one SubjectsInfo.Dat.
                SaveSubjectInstance.SetData(DataKey, sList);

                SaveSubjectInstance.SaveDataInfo(datPath);

            }
            catch (Exception ex)
            {
                Logger.Log.Error("保存信息到本地发生异常！", ex);
            }
        }


        /// <summary>
        /// 将获取的版本数据保存到本地
        /// </summary>
        /// <param name="eList"></param>
        /// <param name="DataKey"></param>
        public void SaveEditionsInfo(ObservableCollection<Edition> eList, string DataKey)
        {
            try
            {

                string currentUserPath = String.Format(@"TextBookBaseDatas\EditionsInfo.Dat");
                string datPath = Path.Combine(AppCurrentDomainPath, currentUserPath);

                string filePath = Path.Combine(AppCurrentDomainPath, @"TextBookBaseDatas");
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }

                if (SaveEidtionInstance == null)
                {
                    SaveEidtionInstance = new Quanevel.Common.Utility.DatEx(datPath);
                }

                // Keyed "{periodId}_{subjectId}" by UpdateLocalEditionInfo, so all editions share
                // EditionsInfo.Dat.
                SaveEidtionInstance.SetData(DataKey, eList);

                SaveEidtionInstance.SaveDataInfo(datPath);


            }
            catch (Exception ex)
            {
                Log.Error("保存信息到本地发生异常！", ex);
            }
        }


        /// <summary>
        /// 将获取的册别数据保存到本地
        /// </summary>
        /// <param name="vList"></param>
        /// <param name="DataKey"></param>
        public void SaveVolumesInfo(ObservableCollection<Volume> vList, string DataKey)
        {
            try
            {

                string currentUserPath = String.Format(@"TextBookBaseDatas\VolumesInfo.Dat");
                string datPath = Path.Combine(AppCurrentDomainPath, currentUserPath);

                string filePath = Path.Combine(AppCurrentDomainPath, @"TextBookBaseDatas");
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }

                if (SaveVolumeInstance == null)
                {
                    SaveVolumeInstance = new Quanevel.Common.Utility.DatEx(datPath);
                }

                // Keyed "{periodId}_{subjectId}_{editionId}" by UpdateLocalVolumeInfo.
                SaveVolumeInstance.SetData(DataKey, vList);

                SaveVolumeInstance.SaveDataInfo(datPath);


            }
            catch (Exception ex)
            {
                Log.Error("保存信息到本地发生异常！", ex);
            }
        }


        /// <summary>
        /// 获取本地保存的学段信息
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<Period> GetPerid_Local()
        {
            ObservableCollection<Period> result = null;
            try
            {
                // Fallback path under BaseData. The first-choice path below is the
                // TextBookBaseDatas file that SavePeridsInfo writes.
                string currentUserPath = String.Format(@"BaseData\PeridInfo.Dat");
                string datPath = Path.Combine(AppCurrentDomainPath, currentUserPath);

                string currentUserPath2 = String.Format(@"TextBookBaseDatas\PeridInfo.Dat");
                string datPath2 = Path.Combine(AppCurrentDomainPath, currentUserPath2);
                string filePath = string.Empty;
                if (File.Exists(datPath2))
                {
                    filePath = datPath2;
                }
                else if (File.Exists(datPath))
                {
                    filePath = datPath;
                }
                else
                {
                    // Returns null at once when neither file exists.
                    return null;
                }
                // An existing store, from an earlier save or load, is reused as it is. filePath
                // only matters the first time the store is built.
                if (SavePeridInstance == null)
                {
                    SavePeridInstance = new Quanevel.Common.Utility.DatEx(filePath);
                }
                if (File.Exists(filePath))
                {
                    SavePeridInstance.LoadDataInfo("perids");

                    if (SavePeridInstance.IsExist("perids"))
                    {
                        // The as-cast gives null when the stored value is not an
                        // ObservableCollection of Period. This also applies to the subject,
                        // edition and volume loaders.
                        result = SavePeridInstance.GetData("perids") as ObservableCollection<Period>;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("保存信息到本地发生异常！", ex);
                result = null;
            }
            return result;
        }


        /// <summary>
        /// 获取本地保存的学科信息
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<Subject> GetSubject_Local(string dataKey)
        {
            // Same lookup order as GetPerid_Local. dataKey must match the key given to
            // SaveSubjectsInfo, normally the period id.
            ObservableCollection<Subject> result = null;
            try
            {
                string currentUserPath = String.Format(@"BaseData\SubjectsInfo.Dat");
                string datPath = Path.Combine(AppCurrentDomainPath, currentUserPath);

                string currentUserPath2 = String.Format(@"TextBookBaseDatas\SubjectsInfo.Dat");
                string datPath2 = Path.Combine(AppCurrentDomainPath, currentUserPath2);
                string filePath = string.Empty;
                if (File.Exists(datPath2))
                {
                    filePath = datPath2;
                }
                else if (File.Exists(datPath))
                {
                    filePath = datPath;
                }
                else
                {
                    return null;
                }
                if (SaveSubjectInstance == null)
                {
                    SaveSubjectInstance = new Quanevel.Common.Utility.DatEx(filePath);
                }
                if (File.Exists(filePath))
                {
                    SaveSubjectInstance.LoadDataInfo(dataKey);

                    if (SaveSubjectInstance.IsExist(dataKey))
                    {
                        result = SaveSubjectInstance.GetData(dataKey) as ObservableCollection<Subject>;
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error("保存信息到本地发生异常！", ex);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// 获取本地保存的版本信息
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<Edition> GetEdition_Local(string dataKey)
        {
            // dataKey has the form "{periodId}_{subjectId}" to match UpdateLocalEditionInfo.
            ObservableCollection<Edition> result = null;
            try
            {
                string currentUserPath = String.Format(@"BaseData\EditionsInfo.Dat");
                string datPath = Path.Combine(AppCurrentDomainPath, currentUserPath);

                string currentUserPath2 = String.Format(@"TextBookBaseDatas\EditionsInfo.Dat");
                string datPath2 = Path.Combine(AppCurrentDomainPath, currentUserPath2);
                string filePath = string.Empty;
                if (File.Exists(datPath2))
                {
                    filePath = datPath2;
                }
                else if (File.Exists(datPath))
                {
                    filePath = datPath;
                }
                else
                {
                    return null;
                }
                if (SaveEidtionInstance == null)
                {
                    SaveEidtionInstance = new Quanevel.Common.Utility.DatEx(filePath);
                }
                if (File.Exists(filePath))
                {
                    SaveEidtionInstance.LoadDataInfo(dataKey);

                    if (SaveEidtionInstance.IsExist(dataKey))
                    {
                        result = SaveEidtionInstance.GetData(dataKey) as ObservableCollection<Edition>;
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error("保存信息到本地发生异常！", ex);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// 获取本地保存的册别信息
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<Volume> GetVolume_Local(string dataKey)
        {
            // dataKey has the form "{periodId}_{subjectId}_{editionId}" to match
            // UpdateLocalVolumeInfo.
            ObservableCollection<Volume> result = null;
            try
            {
                string currentUserPath = String.Format(@"BaseData\VolumesInfo.Dat");
                string datPath = Path.Combine(AppCurrentDomainPath, currentUserPath);

                string currentUserPath2 = String.Format(@"TextBookBaseDatas\VolumesInfo.Dat");
                string datPath2 = Path.Combine(AppCurrentDomainPath, currentUserPath2);
                string filePath = string.Empty;
                if (File.Exists(datPath2))
                {
                    filePath = datPath2;
                }
                else if (File.Exists(datPath))
                {
                    filePath = datPath;
                }
                else
                {
                    return null;
                }
                if (SaveVolumeInstance == null)
                {
                    SaveVolumeInstance = new Quanevel.Common.Utility.DatEx(filePath);
                }
                if (File.Exists(filePath))
                {
                    SaveVolumeInstance.LoadDataInfo(dataKey);

                    if (SaveVolumeInstance.IsExist(dataKey))
                    {
                        result = SaveVolumeInstance.GetData(dataKey) as ObservableCollection<Volume>;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("保存信息到本地发生异常！", ex);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// 更新本地的学段信息
        /// </summary>
        public void UpdateLocalPeridInfo()
        {
            // Offline calls do nothing. Online calls return at once and the fetch runs in the
            // background.
            if (App.IsOnline)
                AsyncHelper.DoAsync(() =>
                {
                    try
                    {
                        List<Period> result = GetPeriod();

                        // Only a non-empty list replaces what is stored. The ApplicationException
                        // GetPeriod throws on failure is caught and logged below.
                        if (result != null && result.Count > 0)
                            SavePeridsInfo(new ObservableCollection<Period>(result));
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex);
                    }
                }, null);
        }

        /// <summary>
        /// 更新本地的学科信息
        /// </summary>
        public void UpdateLocalSubjectInfo(string dataKey)
        {
            if (App.IsOnline)
                AsyncHelper.DoAsync(() =>
                {
                    try
                    {
                        // dataKey is used both as the period id for the request and as the storage
                        // key.
                        List<Subject> result = GetSubject(dataKey);

                        // There is no empty check here, so an empty reply overwrites the stored
                        // subjects. A null reply makes the collection constructor throw, which is
                        // logged.
                        SaveSubjectsInfo(new ObservableCollection<Subject>(result), dataKey);

                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex);
                    }
                }, null);
        }

        /// <summary>
        /// 更新本地的版本信息
        /// </summary>
        public void UpdateLocalEditionInfo(string peridId, string subjectId)
        {
            if (App.IsOnline)
                AsyncHelper.DoAsync(() =>
                {
                    try
                    {
                        List<Edition> result = GetEdition(subjectId, peridId);

                        if (result != null && result.Count > 0)
                        {
                            // For example, period "P" and subject "S" give the key "P_S", the key
                            // GetEdition_Local must be called with.
                            string DataKey = peridId + "_" + subjectId;
                            SaveEditionsInfo(new ObservableCollection<Edition>(result), DataKey);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex);
                    }
                }, null);
        }

        /// <summary>
        /// 更新本地的册别信息
        /// </summary>
        public void UpdateLocalVolumeInfo(string peridId, string subjectId, string edtionId)
        {
            if (App.IsOnline)
                AsyncHelper.DoAsync(() =>
                {
                    try
                    {
                        List<Volume> result = GetVolume(subjectId, peridId, edtionId);

                        if (result != null && result.Count > 0)
                        {
                            // For example, "P", "S" and edition "E" give "P_S_E".
                            string DataKey = peridId + "_" + subjectId + "_" + edtionId;
                            SaveVolumesInfo(new ObservableCollection<Volume>(result), DataKey);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex);
                    }
                }, null);
        }

        #endregion

        #region 添加和删除教材

        public Book PostBookInfos(ObservableCollection<TeachingChapter> AssociateBookList,string userId, Period p, Subject s, Edition ed, Volume v)
        {
            try
            {
                // Looks the textbook up on the server by the four selected ids. Only textbook[0]
                // is used after this.
                var textbook = GetTextBook(s.SubjectId, p.PeriodId, ed.EditionId, v.VolumeId);

                if (textbook != null && textbook.Count > 0)
                {
                    // Finds an existing shelf row with the same folder id in the caller's list.
                    TeachingChapter book = AssociateBookList.FirstOrDefault(r => r.TextbookId == textbook[0].FolderId);

                    // Trimmed the same way as in GetMyTeachingBooks, because shelf rows store the
                    // name without its first two characters.
                    string folderName = textbook[0].FolderName.Substring(2, textbook[0].FolderName.Length - 2);
                    // Continues when the book is not on the shelf, or when a row with the same id
                    // carries a different name. Otherwise AddBookExistException is thrown.
                    if (book == null || book.TextbookName != folderName) //允许添加不同教材
                    {
                        #region 向服务器发送添加教材请求
                        // The add request carries the untrimmed FolderName and reads the login
                        // platform code from PlatformData.
                        var jObject = new JObject(new JProperty("userId", userId),
                                   new JProperty("userName", App.User.RealName),
                                                   new JProperty("userSessionId", App.User.USessionId),
                                                   new JProperty("platformCode", App.User.PlatformCode),
                                                   new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                                                   new JProperty("textbookName", textbook[0].FolderName),
                                                   new JProperty("textbookId", textbook[0].FolderId),
                                                   new JProperty("periodId", p.PeriodId),
                                                   new JProperty("periodName", p.PeriodName),
                                                   new JProperty("subjectId", s.SubjectId),
                                                   new JProperty("subjectName", s.SubjectName),
                                                   new JProperty("volumeId", v.VolumeId),
                                                   new JProperty("volumeName", v.VolumeName),
                                                   new JProperty("editionId", ed.EditionId),
                                                   new JProperty("editionName", ed.EditionName)
                                                   );

                        JsonResultAgent ret = HttpHelperEx.HttpPost(AppConfig.AddBookUrl, jObject.ToString(), 10 * 1000, "application/json;charset=utf-8");

                        // An empty Book is kept only until a successful reply replaces it. Every
                        // failure path throws instead of returning it.
                        Book b = new Book();

                        if (ret.IsSucceed)
                        {
                            b = ret.GetData<Book>();
                        }
                        else
                        {
                            string result = ret.JObject.Value<string>("result");

                            // For result code "000002", the client takes the other branch: it
                            // updates the local cache, notifies the UI, and signals the caller
                            // with AddBookExistException. Any other failure code becomes a plain
                            // ApplicationException.
                            if (result == "000002")
                            {
                                // Trims the name in place, so the cache update and the published
                                // event both see the shelf-style name.
                                textbook[0].FolderName = textbook[0].FolderName.Substring(2, textbook[0].FolderName.Length - 2);

                                UserManager.Instance.UpdateTeachingChapterCache(textbook[0], true);

                                // BeginInvoke queues the event publication on the UI dispatcher
                                // and does not wait. The event is raised after this method has
                                // already thrown.
                                Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                                {
                                    App.GetEvent<AssociateBookAddEvent>().Publish(textbook[0]);
                                }));

                                // The "DataNeedUpdate" message lets the caller tell this case
                                // apart from the "already exists" exception thrown further down.
                                throw new AddBookExistException(textbook[0], "DataNeedUpdate");
                            }
                            else
                            { throw new ApplicationException("添加教材失败！"); }
                        }

                        return b;
                        #endregion
                    }
                    else
                    { throw new AddBookExistException(textbook[0], "该教材已经存在！"); }
                }
                else
                { throw new ApplicationException("该教材不存在！"); }
            }
            catch (Exception ex)
            {
                // Every exception, including those thrown above, reaches the caller. None is
                // logged here.
                throw ex;
            }
        }

        /// <summary>
        /// 删除书架中的教材
        /// </summary>
        /// <param name="textBookId"></param>
        public bool DeleteAssociateBook(string textBookId)
        {
            // The id is sent under the name "id". There is no try here, so network errors reach
            // the caller.
            var jObject = new JObject(new JProperty("userSessionId", App.User.USessionId),
                                   new JProperty("platformCode", App.User.PlatformCode),
                                   new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                                   new JProperty("id", textBookId)
                                   );

            JsonResultAgent ret = HttpHelperEx.HttpPost(AppConfig.DeleteBookUrl, jObject.ToString(), 10 * 1000, "application/json;charset=utf-8");

            // Only the server result is returned. The book's local chapter cache is left for
            // DeleteTeachingChapterInfo to remove.
            return ret.IsSucceed;
        }
        #endregion
    }
}
