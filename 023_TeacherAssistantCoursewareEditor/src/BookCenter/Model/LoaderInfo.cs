using System;
using System.Data;
using Quanevel.Common.ManageMyResource;
using TeacherAssistant.CoursewareEditor.DAL;

namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Model
{
    /// <summary>
    /// One row of the DOWNLOAD table: the saved state of a book download (see SimpleDownloader).
    /// </summary>
    [TableOrm("DOWNLOAD")]
    public class LoaderInfo
    {
        /// <summary>
        /// The first use of the type creates the table or adds its missing columns.
        /// </summary>
        static LoaderInfo()
        {
            try
            {
                OrmSys.OrmSynchronize<LoaderInfo>();
            }
            catch (Exception ex)
            {
                throw new DataException("下载记录表同步失败", ex);
            }
        }

        [FileOrm(ColumnType.VarChar, Lenght = 64, IsEntityKey = true, IsNullable = false)]
        public string Guid { get; set; }

        [FileOrm(ColumnType.VarChar, Lenght = 64)]
        public string Glid { get; set; }

        [FileOrm(ColumnType.VarChar, Lenght = 1024)]
        public string Url { get; set; }

        [FileOrm(ColumnType.VarChar, Lenght = 1024)]
        public string Path { get; set; }

        [FileOrm(ColumnType.DateTime)]
        public DateTime MapTime { get; set; }

        [FileOrm(ColumnType.Int)]
        public int Segment { get; set; }

        [FileOrm(ColumnType.Bool)]
        public bool Auto { get; set; }

        [FileOrm(ColumnType.VarChar, Lenght = 1024)]
        public string Ppt { get; set; }

        [FileOrm(ColumnType.VarChar, Lenght = 128)]
        public string UserId { get; set; }

        [FileOrm(ColumnType.VarChar, Lenght = 64)]
        public string LoginPlatformCode { get; set; }

        /// <summary>Accept-Ranges of the server</summary>
        [FileOrm(ColumnType.Bool)]
        public bool? Ar { get; set; }

        /// <summary>Mime type</summary>
        [FileOrm(ColumnType.VarChar, Lenght = 128)]
        public string Mt { get; set; }

        /// <summary>File size</summary>
        [FileOrm(ColumnType.Int64)]
        public long? Fs { get; set; }

        /// <summary>Last modified, then the finish time</summary>
        [FileOrm(ColumnType.DateTime)]
        public DateTime? Lm { get; set; }

        [FileOrm(ColumnType.NvarChar, Lenght = 256)]
        public string BookName { get; set; }

        public int Add()
        {
            return OrmSys.Add(this);
        }

        public int Update()
        {
            return OrmSys.Update(this);
        }

        public int Delete()
        {
            return OrmSys.Delete(this);
        }
    }
}
