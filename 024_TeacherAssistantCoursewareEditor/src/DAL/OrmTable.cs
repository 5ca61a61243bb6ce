/*
 * Describes a table schema, made of a name and its columns, and brings the database in line with
 * it. OrmSynchronize creates the table from the column list when it is absent. When the table
 * exists, it adds each declared column the table lacks, one ALTER TABLE per column. Every step
 * opens its own OrmSynchronize instance to run its query. AddColumn returns the table itself so
 * calls can be chained.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;


namespace TeacherAssistant.CoursewareEditor.DAL
{
    public class OrmTable
    {
        /// <summary>
        /// 表名
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 全部列
        /// </summary>
        public List<Column> Columns { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tablename"></param>
        public OrmTable(string tablename)
        {
            this.Name = tablename;
            this.Columns = new List<Column>();
        }

        /// <summary>
        /// 添加列
        /// </summary>
        /// <param name="column"></param>
        public OrmTable AddColumn(Column column)
        {
            // The order in which columns are added is the order they appear in the CREATE TABLE
            // statement.
            Columns.Add(column);

            return this;
        }

        /// <summary>
        /// 表同步
        /// </summary>
        public virtual void OrmSynchronize()
        {
            // Columns are altered only for a table that already existed, since a table created
            // just now already has every column.
            if (AddIfExists())
                AlterColumn();
        }

        /// <summary>
        /// 如果不存在,进行创建
        /// </summary>
        protected bool AddIfExists()
        {
            OrmSynchronize orm = new OrmSynchronize();
            // The return value reports whether the table existed before this call, not whether it
            // exists now.
            bool isExistTable = orm.ExistsTable(Name);
            if (!isExistTable)
                orm.ExecuteNonQuery(AddSql());

            return isExistTable;
        }

        /// <summary>
        /// 补充表中缺少的列
        /// </summary>
        public void AlterColumn()
        {
            OrmSynchronize orm = new OrmSynchronize();
            DataColumnCollection cols = orm.GetDataColumn(Name);
            // When GetDataColumn returns null, no columns are added.
            if (cols != null)
            {
                var tableCols = from x in Columns
                                where !cols.Contains(x.Name)
                                select x;
                // Each missing column gets its own ALTER statement; columns that exist in the
                // table but are not declared here are left alone.
                tableCols.ToList().ForEach(x =>
                {
                    orm.ExecuteNonQuery(ColumnHelper.Alter(x, Name));
                });
            }
        }

        /// <summary>
        /// 建表语句
        /// </summary>
        /// <returns></returns>
        protected string AddSql()
        {
            if (Columns.Count > 0)
            {
                string val = string.Empty;
                foreach (Column col in Columns)
                {
                    string vs = ColumnHelper.TableColum(col);
                    // PRIMARY KEY and AUTOINCREMENT are appended after the column is joined and
                    // before the next comma, so they stay attached to the right column. Example:
                    // Id Integer (key, auto) and Name VarChar(20) give "[Id] INTEGER  PRIMARY KEY
                    // AUTOINCREMENT,[Name] VarChar(20) ".
                    val = AddVale(val, string.Format("{0}", vs), ",");
                    if (col.IsEntityKey)
                        val += " PRIMARY KEY";
                    if (col.IsAutoAdd)
                        val += " AUTOINCREMENT";
                }

                return string.Format("CREATE TABLE IF NOT EXISTS {0} ( {1} )", Name, val);
            }
            else
                throw new ArgumentNullException(string.Format("{0}中没有添加字段", Name));
        }

        /// <summary>
        /// Joins two values with flag, leaving flag out while val1 is empty; for example, ("", "a",
        /// ",") gives "a" and ("a", "b", ",") gives "a,b".
        /// </summary>
        protected string AddVale(string val1, string val2, string flag)
        {
            if (!string.IsNullOrEmpty(val1))
            {
                return val1 + flag + val2;
            }
            else
                return val2;
        }


    }
}
