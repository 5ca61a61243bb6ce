/*
 * Defines the UserClassManagementMove record, which holds one flag per user, platform and school.
 * BuildUserClassManagementMove inserts it with IsMoved "0" when the triple is absent,
 * GetUserClassManagementMove reads it, and UpdateIsMoved sets the flag on every matching row.
 */
using System;
using System.Data;


namespace Quanevel.Common.ManageMyResource
{
    [TableOrm("UserClassManagementMove")]
    public class UserClassManagementMoveEx
    {
        static UserClassManagementMoveEx()
        {
            try
            {
                OrmSys.OrmSynchronize<UserClassManagementMoveEx>();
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
        /// 平台编码
        /// </summary>
        [FileOrm(ColumnType.Char, Lenght = 256)]
        public string PlatformCode { get; set; }

        /// <summary>
        /// 学校Id
        /// </summary>
        [FileOrm(ColumnType.Char, Lenght = 256)]
        public string SchoolId { get; set; }

        /// <summary>
        /// 是否操作过管理班级
        /// </summary>
        [FileOrm(ColumnType.Char, Lenght = 128)]
        public string IsMoved { get; set; }
    }
}
