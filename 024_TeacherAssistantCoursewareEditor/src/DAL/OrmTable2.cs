/*
 * Table schema that replaces an older table. If the new table already existed, only missing
 * columns are added. If it was just created, the old table's missing columns are added first, then
 * the rows of the shared columns are copied across, and finally all rows are deleted from the old
 * table, which itself remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL
{
    /// <summary>
    /// 表对象
    /// </summary>
    public class OrmTable2 : OrmTable
    {
        /// <summary>
        /// Schema of the source table; it must be set for the copy branch to run.
        /// </summary>
        private OrmTable _oldTable = null;
        //构造函数
        public OrmTable2(string tablename, OrmTable oldTable)
            : base(tablename)
        {
            _oldTable = oldTable;
        }

        /// <summary>
        /// 表更新涉及到表转换操作..
        /// </summary>
        public override void OrmSynchronize()
        {
            if (AddIfExists())
                AlterColumn();
            else
            {
                // The copy runs before the delete so rows are read from the old table while they
                // still exist.
                this.CopyTable();
                this.DeleteOldTable();
            }
        }
        /// <summary>
        /// 转换表
        /// </summary>
        private int CopyTable()
        {
            // Adding the old table's missing columns first ensures that every column named in the
            // SELECT exists.
            _oldTable.AlterColumn();
            OrmSynchronize orm=new OrmSynchronize();
            // Example: old columns Id (auto), Name and Age with new columns Id and Name give
            // "INSERT INTO new (Name)  SELECT Name FROM old".
            return orm.ExecuteNonQuery(string.Format("INSERT INTO {0} ({1})  SELECT {1} FROM {2}", this.Name, GetOldVal(), _oldTable.Name));
        }

        private string GetOldVal()
        {
            if (_oldTable.Columns.Count > 0)
            {
                List<string> newColumsNames = this.Columns.Select(w => w.Name).ToList();
                string val = string.Empty;

                foreach (var c in _oldTable.Columns)
                {
                    // Auto-increment columns are skipped so the new table assigns its own values,
                    // and old columns the new schema lacks are dropped.
                    if (!c.IsAutoAdd && newColumsNames.Contains(c.Name))
                    {
                        val = AddVale(val, c.Name, ",");
                    }
                }

                return val;
            }
            return string.Empty;
        }

        private int DeleteOldTable()
        {
            OrmSynchronize orm = new OrmSynchronize();
            // DELETE removes only the rows; the old table and its columns stay.
            return orm.ExecuteNonQuery(string.Format("DELETE FROM  {0}", _oldTable.Name));
        }
    }
}
