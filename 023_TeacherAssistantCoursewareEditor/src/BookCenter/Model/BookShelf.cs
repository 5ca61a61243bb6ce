using System;
using Quanevel.Common.ManageMyResource;
using TeacherAssistant.CoursewareEditor.DAL;

namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Model
{
    /// <summary>
    /// A book on the user's shelf (BOOKINFO table).
    /// </summary>
    [TableOrm("BOOKINFO")]
    public class BookShelf
    {
        [FileOrm(ColumnType.VarChar, Lenght = 64, IsEntityKey = true, IsNullable = false)]
        public string EbookId { get; set; }

        [FileOrm(ColumnType.NvarChar, Lenght = 256)]
        public string EbookName { get; set; }

        [FileOrm(ColumnType.VarChar, Lenght = 128)]
        public string CreatorUserId { get; set; }

        [FileOrm(ColumnType.VarChar, Lenght = 64)]
        public string LoginPlatformCode { get; set; }

        [FileOrm(ColumnType.DateTime)]
        public DateTime? ViewDate { get; set; }
    }
}
