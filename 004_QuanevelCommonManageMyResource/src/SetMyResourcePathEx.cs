/*
 * Defines the SetMyResourcePath record, which holds two resource folders per user. GetMyResPath
 * returns LpwjResPath for FileExt "mp4" and JxzsResPath otherwise, and falls back to the
 * executable's Users folder when either is empty. IsClearAll is stored as text, and
 * BuildMyResourcePath sets it to "0".
 */
using System;
using System.Data;



namespace Quanevel.Common.ManageMyResource
{
    [TableOrm("SetMyResourcePath")]
    public class SetMyResourcePathEx
    {
        static SetMyResourcePathEx()
        {
            try
            {
                OrmSys.OrmSynchronize<SetMyResourcePathEx>();
            }
            catch
            {
                throw new DataException("错误");
            }
        }

        /// <summary>
        /// 用户Id
        /// </summary>
        [FileOrm(ColumnType.Char, Lenght = 128, IsEntityKey = true)]
        public string UserId { get; set; }

        /// <summary>
        /// 教学助手资源路径
        /// </summary>
        [FileOrm(ColumnType.Char, Lenght = 256)]
        public string JxzsResPath { get; set; }

        /// <summary>
        /// 乐评网精资源路径
        /// </summary>
        [FileOrm(ColumnType.Char, Lenght = 256)]
        public string LpwjResPath { get; set; }

        /// <summary>
        /// 资源库是否一键清除
        /// </summary>
        [FileOrm(ColumnType.Char, Lenght = 128)]
        public string IsClearAll { get; set; }
    }
}
