using System;
using Quanevel.Common.ManageMyResource;
using TeacherAssistant.CoursewareEditor.DAL;

namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Model
{
    /// <summary>
    /// Per user and login platform: whether a new book was downloaded and when the book store was
    /// last checked for updates (BOOKSHELFCONFIG table, read by the main window).
    /// </summary>
    [TableOrm("BOOKSHELFCONFIG")]
    public class BookShelfConfig
    {
        [FileOrm(ColumnType.VarChar, Lenght = 128)]
        public string UserId { get; set; }

        [FileOrm(ColumnType.VarChar, Lenght = 64)]
        public string LoginPlatformCode { get; set; }

        [FileOrm(ColumnType.Bool)]
        public bool IsNewBookDownload { get; set; }

        [FileOrm(ColumnType.DateTime)]
        public DateTime? LastUpdateBookStoreTime { get; set; }
    }
}
