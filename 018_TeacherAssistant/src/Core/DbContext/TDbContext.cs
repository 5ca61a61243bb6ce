using System;
using System.Data.SQLite;
using System.IO;
using Quanevel.Common.Utility.PetaPoco;

namespace TeacherAssistant.Core.DbContext
{
    /// <summary>
    /// The local SQLite store (Users\TeacherAssistant.db beside the program) of the downloaded and
    /// uploading coursewares, resources and classrooms. Each use opens its own connection; the
    /// tables are made when missing.
    /// </summary>
    public class TDbContext : IDisposable
    {
        private static readonly string[] Tables =
        {
            "create table if not exists LocalCourseware (Id TEXT, UserId TEXT, TextbookId TEXT, ChapterId TEXT, FilePath TEXT, ThumbnailPath TEXT, Md5 TEXT, UploadTime TEXT, IsUploading TEXT, LoginPlantFormCode TEXT)",
            "create table if not exists LocalRes (Id TEXT, UserId TEXT, TextbookId TEXT, ChapterId TEXT, FilePath TEXT, Md5 TEXT, UploadTime TEXT, IsUploading TEXT, ResType TEXT, ResFormat TEXT, IsJiBeiRes TEXT, LoginPlantFormCode TEXT)",
            "create table if not exists LocalClassroom (Id TEXT, Md5 TEXT, FilePath TEXT, UserId TEXT, ChapterId TEXT, TextbookId TEXT, UploadTime TEXT, IsUploading TEXT, LoginPlantFormCode TEXT)",
            "create table if not exists LocalHomeWork (Id TEXT, UserId TEXT, Md5 TEXT, UploadTime TEXT, LoginPlantFormCode TEXT, FilePath TEXT, FileExt TEXT)"
        };

        public static string DbPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Users", "TeacherAssistant.db");

        public SQLiteConnection connection { get; private set; }

        public Database Database { get; private set; }

        public TDbContext()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(DbPath));
            connection = new SQLiteConnection("Data Source=" + DbPath);
            Database = new Database(connection);
            foreach (var sql in Tables)
                Database.Execute(sql);
        }

        public void Dispose()
        {
            connection.Dispose();
        }
    }
}
