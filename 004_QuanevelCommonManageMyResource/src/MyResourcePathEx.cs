/*
 * Defines the MyResourcePath record, which holds one resource folder per user, keyed by UserId.
 * GetResPath reads the first row and inserts a default folder when none is set, and UpdateResPath
 * overwrites it.
 */
using System;
using System.Data;



namespace Quanevel.Common.ManageMyResource
{
    [TableOrm("MyResourcePath")]
    public class MyResourcePathEx
    {
        static MyResourcePathEx()
        {
            try
            {
                OrmSys.OrmSynchronize<MyResourcePathEx>();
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
        /// 资源路径
        /// </summary>
        [FileOrm(ColumnType.Char, Lenght = 256)]
        public string ResPath { get; set; }



        /// <summary>
        /// 用户名
        /// </summary>
        [FileOrm(ColumnType.Char, Lenght = 50)]
        public string UserName { get; set; }


    }
}
