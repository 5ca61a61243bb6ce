/*
 * Describes one saved resource row in the MyResource table: who owns it, which course and chapter
 * it belongs to, where its file sits on disk, and descriptive data such as title, type, counts and
 * URLs. MyResourceManager reads rows of this shape from raw SELECT results. When saving, it fills
 * in ResFullPath, FileType and CurrentUsedTime. It uses ResFullPath, IsAutoDownloaded and FileExt
 * to decide which files to delete. The string "0" in ResFullPath is treated there as "no file".
 * FileType holds the code that Convert derives from FileExt; for example, "pdf" gives "2". The
 * static constructor runs before any member is used, and MyResourceManager forces it to run early.
 */
using System;
using System.Data;




namespace Quanevel.Common.ManageMyResource
{
    /// <summary>
    /// The table name matches the literal MyResource in MyResourceManager's hand-written queries.
    /// Columns such as ClassfiitonId, IsAutoDownloaded and FileExt are spelled there exactly as
    /// these properties, so renaming the table or a property means updating those strings too.
    /// CourseId is marked as the non-nullable entity key. The manager looks rows up by CourseId
    /// together with UserId and takes only the first match.
    /// </summary>
    [TableOrm("MyResource")]
    public class MyResourceEx
    {
        /// <summary>
        /// The runtime runs this at most once per application domain, before the type is first
        /// used. MyResourceManager's static constructor triggers it through RunClassConstructor, so
        /// OrmSys.OrmSynchronize has been called for this type before any query on MyResource.
        /// </summary>
        static MyResourceEx()
        {
            try
            {
                OrmSys.OrmSynchronize<MyResourceEx>();
            }
            catch
            {
                // Any failure is replaced by a DataException that does not carry the original
                // exception. Because it is thrown from a static constructor, callers see it
                // wrapped in a TypeInitializationException. Every later use of MyResourceEx in the
                // same application domain throws again, since a failed type initializer is not
                // retried.
                throw new DataException("错误");
            }
        }

        //用户Id
        [FileOrm(ColumnType.VarChar, Lenght = 128)]
        public string UserId { get; set; }

        /// <summary>
        /// GetOfflineResource and GetOfflineResourceByFid compare this column with "=", after
        /// turning a null argument into an empty string. A row saved with a NULL PlatformCode is
        /// therefore never returned by either of them.
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 64)]
        public string PlatformCode { get; set; }

        /// <summary>
        /// 用户姓名
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 128)]
        public string UserName { get; set; }

        /// <summary>
        /// 章节id
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 128)]
        public string ChapterId { get; set; }

        /// <summary>
        /// 课件Id
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 128, IsEntityKey = true, IsNullable = false)]
        public string CourseId { get; set; }
        /// <summary>
        /// 资源Id
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 128)]
        public string ResId { get; set; }

        /// <summary>
        /// 资源保存路径
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 256)]
        public string ResFullPath { get; set; }

        /// <summary>
        /// 是否自动明下载
        /// </summary>
        [FileOrm(ColumnType.Bool)]
        public bool IsAutoDownloaded { get; set; }

        /// <summary>
        /// 资源名称带后缀
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 128)]
        public string Title { get; set; }

        /// <summary>
        /// 资源简介
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 128)]
        public string Intro { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 128)]
        public string FileSize { get; set; }

        /// <summary>
        /// 浏览量
        /// </summary>
        [FileOrm(ColumnType.Int)]
        public int ViewCount { get; set; }

        /// <summary>
        /// 收藏量
        /// </summary>
        [FileOrm(ColumnType.Int)]
        public int CollectedCount { get; set; }

        /// <summary>
        /// 下载量
        /// </summary>
        [FileOrm(ColumnType.Int)]
        public int DownCount { get; set; }

        /// <summary>
        /// 创建者
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 128)]
        public string CreatorId { get; set; }

        /// <summary>
        /// 创建者姓名
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 32)]
        public string CreatorName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [FileOrm(ColumnType.DateTime)]
        public DateTime? CreateTime { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        [FileOrm(ColumnType.DateTime)]
        public DateTime? ModifyTime { get; set; }


        /// <summary>
        ///最近使用时间
        /// </summary>
        [FileOrm(ColumnType.DateTime)]
        public DateTime? CurrentUsedTime { get; set; }

        /// <summary>
        /// 资源关联编号
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 128)]
        public string Fid { get; set; }

        /// <summary>
        /// 资源后缀
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 10)]
        public string FileExt { get; set; }

        /// <summary>
        /// 文件类型，【1】图片、【2】文档、【3】视频、【4】音频、【5】Flash、【6】HTML，【7】高清互动
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 10)]
        public string FileType { get; set; }
        /// <summary>
        /// 缩略图地址
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 128)]
        public string ThumbnailUrl { get; set; }

        /// <summary>
        /// 分类Id
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 10)]
        public string ClassfiitonId { get; set; }

        /// <summary>
        /// 评分
        /// </summary>
        [FileOrm(ColumnType.Integer)]
        public double Score { get; set; }

        /// <summary>
        /// 评论量
        /// </summary>
        [FileOrm(ColumnType.Int)]
        public int CommentCount { get; set; }

        /// <summary>
        /// 下载地址
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 128)]
        public string DownUrl { get; set; }

        /// <summary>
        /// 预览地址
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 128)]
        public string PreviewUrl { get; set; }

        /// <summary>
        /// 资源MD5
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 128)]
        public string Md5 { get; set; }

        /// <summary>
        /// 资源来源，【1】校本【2】云端素材
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 10)]
        public string Source { get; set; }

        /// <summary>
        /// 资源属性
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 10)]
        public string ShareType { get; set; }

        /// <summary>
        /// 资源共享状态，【0】表示未共享，【1】表示共享
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 10)]
        public string Share { get; set; }

        /// <summary>
        /// 共享空间地址
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 256)]
        public string ShShowSpaceUrlare { get; set; }
        #region 10个备用字段
        /// <summary>
        /// 备用字段1
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 256)]
        public string Option1 { get; set; }

        /// <summary>
        /// 备用字段2
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 256)]
        public string Option2 { get; set; }

        /// <summary>
        /// 备用字段3
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 256)]
        public string Option3 { get; set; }

        /// <summary>
        /// 备用字段4
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 256)]
        public string Option4 { get; set; }

        /// <summary>
        /// 备用字段5
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 256)]
        public string Option5 { get; set; }

        /// <summary>
        /// 备用字段6
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 256)]
        public string Option6 { get; set; }

        /// <summary>
        /// 备用字段7
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 256)]
        public string Option7 { get; set; }

        /// <summary>
        /// 备用字段8
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 256)]
        public string Option8 { get; set; }

        /// <summary>
        /// 备用字段9
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 256)]
        public string Option9 { get; set; }

        /// <summary>
        /// 备用字段10
        /// </summary>
        [FileOrm(ColumnType.VarChar, Lenght = 256)]
        public string Option10 { get; set; }

        #endregion

    }
}
