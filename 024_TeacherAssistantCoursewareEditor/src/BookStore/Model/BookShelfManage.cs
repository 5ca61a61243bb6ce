/*
 * Keeps the local bookshelf: a database table of downloaded courseware per user, plus the
 * courseware and cover files under a CourseCategories folder beside the application. On first use
 * of the type, a static constructor builds the single instance and updates the BookShelf table's
 * columns, rebuilding the table with an auto-numbered RowIdPK key if it has none. Records are
 * added or refreshed from online book info and read back as shelf items only while their
 * courseware file exists on disk; listing removes rows whose file is gone. A per-user Temp folder
 * holds a backup of a book's cover and courseware: SaveTemplet moves files there, ResetTemplet
 * moves them back and CompliteTemplet deletes them.
 */
using System.Windows.Media.Imaging;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.IO;
using System.Net;
using TeacherAssistant.CoursewareEditor.DAL;
using System.Collections.ObjectModel;
using System.Data.Objects;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.ViewModel;

namespace TeacherAssistant.CoursewareEditor.BookStore.Model
{
    /// <summary>
    /// Singleton over the BookShelf table and the CourseCategories folder. Each public method opens
    /// its own CourseEntities context and disposes it before returning, so no entity state is kept
    /// between calls.
    /// </summary>
    internal class BookShelfManage
    {
        /// <summary>
        /// Schema upkeep for the BookShelf table, run once from the static constructor. It first
        /// syncs the declared columns onto the existing table, then adds a primary key by copying
        /// into a new table, because the key column is added only to the new table and never to the
        /// old one.
        /// </summary>
        class BookShelfOrm : OrmSynchronize
        {

            #region 表名

            const string TableName = "BookShelf";
            #endregion

            /// <summary>
            /// 列名
            /// </summary>
            List<Column> ColumsList
            {
                get;
                set;
            }

            /// <summary>
            /// Built lazily on first read and then reused, so AddNewTable, AddData and
            /// UpdateTableName all refer to the same temporary table. The date and time parts are
            /// not zero-padded, so month 1 day 12 and month 11 day 2 both give the digits 112; only
            /// the full string has to differ from the live table's name.
            /// </summary>
            string NewTableName
            {
                get
                {
                    if (string.IsNullOrEmpty(_newtb))
                    {
                        DateTime d = DateTime.Now;
                        // The += acts as a plain assignment here, because the guard above only
                        // lets this run while _newtb is empty.
                        _newtb += string.Format("{0}_new_{1}{2}{3}{4}{5}{6}{7}", TableName, d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second, d.Millisecond);
                    }
                    return _newtb;
                }
            }

            string _newtb = string.Empty;

            /// <summary>
            /// Declares every data column. Only CourseWareId, GradeId, VersionId, Subjectid,
            /// CourseWarePath and CourseWareFileType are marked not nullable. IsNewCheck gets a
            /// database default of 1, while AddBook always writes false.
            /// </summary>
            public BookShelfOrm()
            {
                ColumsList = new List<Column>() { 
                    new Column("CourseWareId", ColumnType.VarChar, 68){IsNullable = false},
                    new Column("GradeId", ColumnType.Int){IsNullable = false},                    
                    new Column("VersionId", ColumnType.Int){IsNullable = false},                    
                    new Column("Subjectid", ColumnType.VarChar, 12){IsNullable = false},
                    new Column("CourseWarePath", ColumnType.VarChar, 124){IsNullable = false},
                    new Column("CourseWareFileType", ColumnType.VarChar, 24){IsNullable = false},
                    new Column("CourseWareName", ColumnType.VarChar, 124),
                    new Column("VersionName", ColumnType.VarChar, 64),                    
                    new Column("GradeName", ColumnType.VarChar, 64),
                    new Column("FileSize", ColumnType.Int64),
                    new Column("UpdateTime", ColumnType.DateTime),
                    new Column("ImagePath", ColumnType.VarChar, 126),                    
                    new Column("UserId", ColumnType.VarChar,30),
                    new Column("IsNewCheck", ColumnType.Bool){DefaultString = "DEFAULT 1"},
                
                };

            }

            /// <summary>
            /// 是否有指定列
            /// </summary>
            /// <param name="columnName"></param>
            /// <returns></returns>
            bool HasColumnKey(string columnName)
            {
                // WHERE 1 = 2 matches no rows, so the statement only checks that the column name
                // resolves. A missing column makes the command throw, which is read as false.
                string cmd = string.Format("SELECT {0} FROM {1} WHERE 1 = 2", columnName, TableName);
                try
                {
                    // Any failure, not only an unknown column, ends up in the catch and returns
                    // false, which Orm then treats as a missing key.
                    ExecuteNonQuery(cmd);
                    return true;

                }
                catch
                {
                    return false;
                }
            }


            /// <summary>
            /// Every exception is swallowed, so a failed sync or rebuild leaves the table as it was
            /// at the point of failure, and type initialisation still completes.
            /// </summary>
            public void Orm()
            {
                try
                {
                    // Syncs ColumsList onto the existing table first, so the old table has every
                    // column that AddData's INSERT ... SELECT names.
                    var tb = new OrmTable(TableName);
                    ColumsList.ForEach(x => tb.AddColumn(x));
                    tb.OrmSynchronize();
                    // The key column is never added to ColumsList, so AddData leaves it out of the
                    // copied column list and the new table numbers the copied rows itself.
                    Column KeyColumn = new Column("RowIdPK", ColumnType.Integer) { IsAutoAdd = true, IsEntityKey = true };
                    if (!HasColumnKey(KeyColumn.Name))
                    {
                        // The order matters: the new table must exist before rows are copied into
                        // it, and the copy must finish before UpdateTableName drops the old table.
                        AddNewTable(KeyColumn);
                        AddData();
                        UpdateTableName();
                    }
                }
                catch { }

            }

            /// <summary>
            /// 追加新表
            /// </summary>
            /// <param name="col"></param>
            void AddNewTable(Column col)
            {
                // The new table gets the key column first and then the same data columns as the
                // live table.
                var newtb = new OrmTable(NewTableName);
                newtb.AddColumn(col);
                ColumsList.ForEach(x => newtb.AddColumn(x));
                newtb.OrmSynchronize();

            }

            void AddData()
            {

                // Builds a bracketed, comma-separated list such as [CourseWareId],[GradeId],… from
                // the data columns. The same list is used for both the INSERT and the SELECT, so
                // values line up column by column.
                var s = string.Join(",", ColumsList.Where(x => x.IsAutoAdd == false).Select(x => string.Format("[{0}]", x.Name)));
                var addDataCmd = string.Format("Insert Into {0} ({1}) select {1} from {2}", NewTableName, s, TableName);
                ExecuteNonQuery(addDataCmd);

            }

            /// <summary>
            /// 更新表的新名称
            /// </summary>
            void UpdateTableName()
            {
                // Dropping first frees the name BookShelf for the rename below. If the rename then
                // fails, no table of that name remains until Orm runs again.
                var dropCmd = string.Format("Drop Table {0}", TableName);
                ExecuteNonQuery(dropCmd);
                var xCmd = string.Format("Alter Table {0} Rename To {1}", NewTableName, TableName);
                ExecuteNonQuery(xCmd);
            }
        }
        /// <summary>
        /// Runs once, the first time the class is used. The instance is assigned before the schema
        /// work, and any error from Orm is already swallowed inside it, so Instance is set even
        /// when the rebuild fails.
        /// </summary>
        static BookShelfManage()
        {
            instance = new BookShelfManage();

            BookShelfOrm o = new BookShelfOrm();
            o.Orm();
        }
        readonly static BookShelfManage instance;

        /// <summary>
        /// 保存目录
        /// </summary>
        readonly string Path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CourseCategories");
        private BookShelfManage() { }

        public static BookShelfManage Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 获取本地封面图片
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        BitmapImage GetBitMapSource(string path)
        {
            // A missing cover gives a null Image instead of an exception.
            if (!File.Exists(path))
            {
                return null;
            }

            // The file is read fully into memory, and OnLoad makes EndInit decode the picture at
            // once. The image therefore stays usable after the stream is disposed, and the file on
            // disk is not held open.
            using (MemoryStream ms = new MemoryStream(File.ReadAllBytes(path)))
            {
                BitmapImage src = new BitmapImage();
                src.BeginInit();
                src.StreamSource = ms;
                src.CacheOption = BitmapCacheOption.OnLoad;
                src.EndInit();
                return src;
            }
        }

        /// <summary>
        /// 保存封面
        /// </summary>
        /// <param name="url"></param>
        void SaveImage(string url, string imageName)
        {
            // Downloads the cover only when no file of that name is already in the
            // CourseCategories folder. Download errors are not caught here and reach AddBook's
            // caller.
            if (!File.Exists(System.IO.Path.Combine(Path, imageName)))
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(new Uri(url), System.IO.Path.Combine(Path, imageName));
                }
            }

        }


        /// <summary>
        /// 添加书架中的课件
        /// </summary>
        /// <param name="bookInfo"></param>
        public void AddBook(BookInfoOnLine bookInfo)
        {
            // The cover name is the courseware id plus the URL's extension, for example id abc
            // with a URL ending in .png gives abc.png. Only this bare name is stored in ImagePath,
            // and readers combine it with Path.
            string imagePath = bookInfo.CourseWareId + System.IO.Path.GetExtension(bookInfo.FirstPageUrl);
            // This check looks at the bare name relative to the process's current directory.
            // SaveImage repeats the check against the CourseCategories folder before it downloads.
            if (!File.Exists(imagePath))
            {
                SaveImage(bookInfo.FirstPageUrl, imagePath);
            }
            // Works as an insert-or-update for the pair (CourseWareId, current user). Rows stored
            // with an empty UserId are not matched here.
            using (var bookdb = new CourseEntities())
            {
                var result = from x in bookdb.BookShelves
                             where x.CourseWareId == bookInfo.CourseWareId
                             &&
                             x.UserId == CoursewareEditorApp.ShowUser.UserID
                             select x;

                // When several rows match, every one of them is overwritten with the same values.
                if (result.Count() > 0)
                {
                    foreach (var book in result)
                    {
                        book.CourseWareName = bookInfo.CourseWareName;
                        book.CourseWareId = bookInfo.CourseWareId;
                        // Only the file name of the save path is stored, so the courseware is
                        // always looked up in the CourseCategories folder root or in the user's
                        // Temp folder.
                        book.CourseWarePath = System.IO.Path.GetFileName(bookInfo.Operate.SavePath);
                        book.CourseWareFileType = bookInfo.FileExtension;
                        book.GradeName = bookInfo.GradeName;
                        book.GradeId = bookInfo.GradeId;
                        book.VersionName = bookInfo.VersionName;
                        book.VersionId = bookInfo.VersionId;
                        book.Subjectid = bookInfo.Subjectid;
                        book.FileSize = bookInfo.FileSize;
                        book.ImagePath = imagePath;
                        book.UpdateTime = bookInfo.UpDateTime;
                        book.UserId = CoursewareEditorApp.ShowUser.UserID;
                        // Stored as false, so the readers below turn this into a Visible
                        // IsNewCheckVis.
                        book.IsNewCheck = false;
                    }
                }
                else
                {
                    BookShelf book = new BookShelf()
                    {
                        CourseWareId = bookInfo.CourseWareId,
                        CourseWareName = bookInfo.CourseWareName,
                        CourseWarePath = System.IO.Path.GetFileName(bookInfo.Operate.SavePath),
                        CourseWareFileType = bookInfo.FileExtension,
                        GradeId = bookInfo.GradeId,
                        GradeName = bookInfo.GradeName,
                        VersionId = bookInfo.VersionId,
                        VersionName = bookInfo.VersionName,
                        Subjectid = bookInfo.Subjectid,
                        FileSize = bookInfo.FileSize,
                        ImagePath = imagePath,
                        UpdateTime = bookInfo.UpDateTime,
                        UserId = CoursewareEditorApp.ShowUser.UserID,
                        IsNewCheck = false
                    };
                    bookdb.BookShelves.AddObject(book);

                }

                // A failed save is logged and not rethrown, so the caller cannot tell whether the
                // row was written. The cover file may already have been downloaded.
                try
                {
                    bookdb.SaveChanges();
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
            }
        }

        /// <summary>
        /// 删除书架中的课件
        /// </summary>
        /// <param name="coursewareid"></param>
        public void DeleteBook(string coursewareid)
        {
            using (var bookdb = new CourseEntities())
            {
                // Unlike AddBook, this also matches rows with no user, so shared entries can be
                // removed by any signed-in user.
                var delbooks = from x in bookdb.BookShelves
                               where x.CourseWareId == coursewareid
                               &&
                               (x.UserId == CoursewareEditorApp.ShowUser.UserID
                               || string.IsNullOrEmpty(x.UserId))
                               select x;
                // The break means only the first matching row and its cover are removed. The row
                // is saved as deleted before its cover file is removed, and the courseware file
                // itself is left in place.
                foreach (var book in delbooks)
                {
                    string imagePath = System.IO.Path.Combine(Path, book.ImagePath);
                    bookdb.BookShelves.DeleteObject(book);
                    bookdb.SaveChanges();
                    if (File.Exists(imagePath))
                    {
                        File.Delete(imagePath);
                    }
                    break;
                }
            }
            // Runs whether or not any row was found.
            BookTipInfo.Instance.CheckNewLoaded();
        }


        /// <summary>
        /// 保存课件的模板
        /// </summary>
        /// <param name="coursewareid"></param>
        public void SaveTemplet(string coursewareid)
        {
            // Matches only rows owned by the current user. Without such a row, no files are moved.
            using (var bookdb = new CourseEntities())
            {
                var book = (from x in bookdb.BookShelves
                            where x.CourseWareId == coursewareid
                            &&
                               x.UserId == CoursewareEditorApp.ShowUser.UserID
                            select x).FirstOrDefault();
                if (book != null)
                {
                    // The backup folder is CourseCategories\<user name>\Temp, so each user name
                    // has its own backups.
                    var tempPath = System.IO.Path.Combine(Path, CoursewareEditorApp.ShowUser.UserName, "Temp");
                    if (!Directory.Exists(tempPath))
                    {
                        Directory.CreateDirectory(tempPath);
                    }
                    var oldFirstPagePath = System.IO.Path.Combine(Path, book.ImagePath);
                    if (System.IO.File.Exists(oldFirstPagePath))
                    {
                        var newFirstPagePath = System.IO.Path.Combine(tempPath, book.ImagePath);
                        if (System.IO.File.Exists(newFirstPagePath))
                        {
                            System.IO.File.Delete(newFirstPagePath);
                        }
                        // An older backup is deleted first because File.Move does not overwrite.
                        // The original is moved away, not copied, so until ResetTemplet runs it
                        // exists only in Temp.
                        System.IO.File.Move(oldFirstPagePath, newFirstPagePath);
                    }

                    var oldcourseware = System.IO.Path.Combine(Path, book.CourseWarePath);
                    if (System.IO.File.Exists(oldcourseware))
                    {
                        var newcourseware = System.IO.Path.Combine(tempPath, book.CourseWarePath);
                        if (System.IO.File.Exists(newcourseware))
                        {
                            System.IO.File.Delete(newcourseware);
                        }
                        System.IO.File.Move(oldcourseware, newcourseware);
                    }
                }
            }
        }

        /// <summary>
        /// 从备份的模板中重置原来的模板
        /// </summary>
        /// <param name="coursewareid"></param>
        public bool ResetTemplet(string coursewareid)
        {
            // Returns false only when a courseware backup was found and moved back. It returns
            // true when there is no row for the current user or no courseware backup, even if the
            // cover was restored.
            using (var bookdb = new CourseEntities())
            {
                var book = (from x in bookdb.BookShelves
                            where x.CourseWareId == coursewareid
                             &&
                               x.UserId == CoursewareEditorApp.ShowUser.UserID
                            select x).FirstOrDefault();
                if (book != null)
                {

                    var tempPath = System.IO.Path.Combine(Path, CoursewareEditorApp.ShowUser.UserName, "Temp");
                    if (!Directory.Exists(tempPath))
                    {
                        Directory.CreateDirectory(tempPath);
                    }
                    var oldFirstPagePath = System.IO.Path.Combine(tempPath, book.ImagePath);
                    if (System.IO.File.Exists(oldFirstPagePath))
                    {
                        var newFirstPagePath = System.IO.Path.Combine(Path, book.ImagePath);
                        if (System.IO.File.Exists(newFirstPagePath))
                        {
                            System.IO.File.Delete(newFirstPagePath);
                        }
                        System.IO.File.Move(oldFirstPagePath, newFirstPagePath);
                    }

                    var oldcourseware = System.IO.Path.Combine(tempPath, book.CourseWarePath);
                    if (System.IO.File.Exists(oldcourseware))
                    {
                        var newcourseware = System.IO.Path.Combine(Path, book.CourseWarePath);
                        if (System.IO.File.Exists(newcourseware))
                        {
                            System.IO.File.Delete(newcourseware);
                        }
                        System.IO.File.Move(oldcourseware, newcourseware);
                        // Returning from inside the using block still disposes the context.
                        return false;


                    }
                }
            }
            // Reached when nothing of the courseware was restored.
            return true;
        }

        /// <summary>
        /// 制作完成，删除临时的文件包
        /// </summary>
        /// <param name="coursewareid"></param>
        public void CompliteTemplet(string coursewareid)
        {
            // Deletes the backups made by SaveTemplet and leaves the working copies in the
            // CourseCategories folder untouched.
            using (var bookdb = new CourseEntities())
            {
                var book = (from x in bookdb.BookShelves
                            where x.CourseWareId == coursewareid
                            &&
                               x.UserId == CoursewareEditorApp.ShowUser.UserID
                            select x).FirstOrDefault();
                if (book != null)
                {
                    // The Temp folder is not created here. When it is missing, File.Exists returns
                    // false and nothing is deleted.
                    var tempPath = System.IO.Path.Combine(Path, CoursewareEditorApp.ShowUser.UserName, "Temp");
                    var oldFirstPagePath = System.IO.Path.Combine(tempPath, book.ImagePath);
                    if (System.IO.File.Exists(oldFirstPagePath))
                    {
                        System.IO.File.Delete(oldFirstPagePath);
                    }

                    var oldcourseware = System.IO.Path.Combine(tempPath, book.CourseWarePath);
                    if (System.IO.File.Exists(oldcourseware))
                    {
                        System.IO.File.Delete(oldcourseware);
                    }


                }
            }
        }

        /// <summary>
        /// 从数据库中获取书架中的信息
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<BookInfoOnShelf> GetBookInfoOnShelves()
        {
            // Builds the shelf list and removes stale entries as a side effect.
            ObservableCollection<BookInfoOnShelf> result = new ObservableCollection<BookInfoOnShelf>();
            using (var bookdb = new CourseEntities())
            {
                // Index counts only the books kept: rows A kept, B stale, C kept give A index 0
                // and C index 1.
                int id = 0;
                var books = from x in bookdb.BookShelves
                            where string.IsNullOrEmpty(x.UserId) || x.UserId == CoursewareEditorApp.ShowUser.UserID
                            select x;
                string tempPath = System.IO.Path.Combine(Path, CoursewareEditorApp.ShowUser.UserName, "Temp");

                foreach (var book in books)
                {

                    var savePath = System.IO.Path.Combine(Path, book.CourseWarePath);
                    var saveTempPath = System.IO.Path.Combine(tempPath, book.CourseWarePath);
                    var imgPath = System.IO.Path.Combine(Path, book.ImagePath);
                    // A book is kept if its courseware is in the folder root or in the user's Temp
                    // backup. Path is always set to the root location, even when only the backup
                    // exists.
                    if (File.Exists(savePath) || File.Exists(saveTempPath))
                    {
                        // A null UpdateTime becomes DateTime.MinValue. IsNewCheck true gives
                        // Collapsed, while false or null gives Visible. The stored name loses its
                        // extension, so Lesson1.ppt shows as Lesson1.
                        result.Add(new BookInfoOnShelf()
                        {
                            CourseWareId = book.CourseWareId,
                            CourseWareName = System.IO.Path.GetFileNameWithoutExtension(book.CourseWareName),
                            GrateId = book.GradeId,
                            VersionId = book.VersionId,
                            Subjectid = book.Subjectid,
                            UpdateTime = book.UpdateTime ?? DateTime.MinValue,
                            IsNewCheckVis = book.IsNewCheck != null && (bool)book.IsNewCheck ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible,
                            Image = GetBitMapSource(imgPath),
                            Index = id++,
                            Path = savePath
                        });
                    }

                    else
                    {
                        // The stale-row cleanup filters by id only, with no user check, so it can
                        // remove another user's row with the same courseware id.
                        var delcourse = from x in bookdb.BookShelves
                                        where x.CourseWareId == book.CourseWareId
                                        select x;
                        foreach (var delitem in delcourse)
                        {
                            bookdb.BookShelves.DeleteObject(delitem);
                            bookdb.SaveChanges();
                            try
                            {
                                if (File.Exists(savePath))
                                {
                                    File.Delete(savePath);
                                }
                                if (File.Exists(imgPath))
                                {
                                    File.Delete(imgPath);
                                }
                                // Both branches break, so each stale entry removes only the first
                                // row found for that id, together with its files. File errors are
                                // logged and the row stays deleted.
                                break;
                            }
                            catch (Exception ex)
                            {
                                Log.Error(ex);
                                break;
                            }
                        }


                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Returns the first row for the current user or with no user whose courseware file is in
        /// the folder root. The Temp backup is not considered, Index stays at its default, and null
        /// is returned when nothing qualifies.
        /// </summary>
        public BookInfoOnShelf GetBookInfoOnShelf(string coursewareid)
        {
            using (var bookdb = new CourseEntities())
            {

                var result = from x in bookdb.BookShelves
                             where x.CourseWareId == coursewareid
                             &&
                             (string.IsNullOrEmpty(x.UserId) || x.UserId == CoursewareEditorApp.ShowUser.UserID)
                             select x;
                foreach (var book in result)
                {
                    var savePath = System.IO.Path.Combine(Path, book.CourseWarePath);
                    if (File.Exists(savePath))
                    {
                        return new BookInfoOnShelf()
                        {
                            CourseWareId = book.CourseWareId,
                            CourseWareName = System.IO.Path.GetFileNameWithoutExtension(book.CourseWareName),
                            GrateId = book.GradeId,
                            VersionId = book.VersionId,
                            Subjectid = book.Subjectid,
                            UpdateTime = book.UpdateTime ?? DateTime.MinValue,
                            IsNewCheckVis = book.IsNewCheck != null && (bool)book.IsNewCheck ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible,
                            Image = GetBitMapSource(System.IO.Path.Combine(Path, book.ImagePath)),
                            Path = savePath
                        };
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same lookup as the id overload, but it matches on subject, grade and version, so it
        /// returns whichever qualifying row the query yields first.
        /// </summary>
        public BookInfoOnShelf GetBookInfoOnShelf(int gradeid, int versionid, string subjectid)
        {
            using (var bookdb = new CourseEntities())
            {

                var result = from x in bookdb.BookShelves
                             where x.Subjectid == subjectid
                             && x.GradeId == gradeid
                             && x.VersionId == versionid
                             &&
                             (string.IsNullOrEmpty(x.UserId) || x.UserId == CoursewareEditorApp.ShowUser.UserID)
                             select x;
                foreach (var book in result)
                {
                    var savePath = System.IO.Path.Combine(Path, book.CourseWarePath);
                    if (File.Exists(savePath))
                    {
                        return new BookInfoOnShelf()
                        {
                            CourseWareId = book.CourseWareId,
                            CourseWareName = System.IO.Path.GetFileNameWithoutExtension(book.CourseWareName),
                            GrateId = book.GradeId,
                            VersionId = book.VersionId,
                            Subjectid = book.Subjectid,
                            UpdateTime = book.UpdateTime ?? DateTime.MinValue,
                            IsNewCheckVis = book.IsNewCheck != null && (bool)book.IsNewCheck ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible,
                            Image = GetBitMapSource(System.IO.Path.Combine(Path, book.ImagePath)),
                            Path = savePath
                        };
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Normal means no local copy was found. Update means the local copy's UpdateTime is
        /// older than the given time. Loaded means it is the same or newer. A null UpdateTime
        /// compares as false and so gives Loaded.
        /// </summary>
        public OnLineOperateEnum GetOnLineOperateEnum(string coursewareid, DateTime updatetime)
        {
            OnLineOperateEnum result = OnLineOperateEnum.Normal;
            using (var bookdb = new CourseEntities())
            {
                var books = from x in bookdb.BookShelves
                            where x.CourseWareId == coursewareid
                             &&
                             (string.IsNullOrEmpty(x.UserId) || x.UserId == CoursewareEditorApp.ShowUser.UserID)
                            select x;
                // Only a row whose file is in the folder root counts, and the first such row
                // decides the result. A file present only in Temp leaves the result Normal.
                foreach (var book in books)
                {
                    string savaPath = System.IO.Path.Combine(Path, book.CourseWarePath);
                    if (File.Exists(savaPath))
                    {
                        result = book.UpdateTime < updatetime ? OnLineOperateEnum.Update : OnLineOperateEnum.Loaded;
                        break;
                    }
                }
            }
            return result;
        }

        internal bool CheckpowerAndShow(ProductEnum productEnum, BookInfoOnShelf bookInfo)
        {
            try
            {
                // The enum's numeric value is passed as an invariant-culture string, for example 3
                // becomes "3", so the digits do not depend on regional settings.
                var type = ((int)productEnum).ToString(System.Globalization.CultureInfo.InvariantCulture);
                string mssg = "";
                var rst = CommMethod.CheckPower(CoursewareEditorApp.ShowUser, type, CoursewareEditorApp.SystemTime, bookInfo.GrateId.ToString(), bookInfo.VersionId.ToString(), ref mssg);

                // The result of CheckPower is inverted. The message it fills in through mssg is
                // not used afterwards.
                return !rst;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                // On any exception, including a null bookInfo, the error is logged and false is
                // returned.
                return false;
            }
        }

    }
}
