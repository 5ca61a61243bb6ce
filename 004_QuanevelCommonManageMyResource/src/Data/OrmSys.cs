using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;

namespace Quanevel.Common.ManageMyResource
{
    /// <summary>
    /// 按TableOrm/FileOrm特性把实体映射到本地表
    /// </summary>
    public class OrmSys
    {
        private static string TableName<T>()
        {
            return typeof(T).GetCustomAttribute<TableOrmAttribute>().Name;
        }

        private static List<KeyValuePair<PropertyInfo, FileOrmAttribute>> Columns<T>()
        {
            return typeof(T).GetProperties()
                .Select(p => new KeyValuePair<PropertyInfo, FileOrmAttribute>(p, p.GetCustomAttribute<FileOrmAttribute>()))
                .Where(x => x.Value != null).ToList();
        }

        private static PropertyInfo Key<T>()
        {
            var key = Columns<T>().FirstOrDefault(x => x.Value.IsEntityKey).Key;
            if (key == null)
            {
                throw new InvalidOperationException(TableName<T>() + "没有主键");
            }
            return key;
        }

        private static string TypeInfo(FileOrmAttribute f)
        {
            switch (f.ColumnType)
            {
                case ColumnType.VarChar: return string.Format("VARCHAR({0})", f.Lenght);
                case ColumnType.NvarChar: return string.Format("NVARCHAR({0})", f.Lenght);
                case ColumnType.Char: return string.Format("CHAR({0})", f.Lenght);
                case ColumnType.Bool: return "BOOL";
                case ColumnType.DateTime: return "DATETIME";
                case ColumnType.Int: return "INT";
                case ColumnType.Int64: return "INT64";
                default: return "INTEGER";
            }
        }

        private static string ColumnSql(KeyValuePair<PropertyInfo, FileOrmAttribute> c)
        {
            return string.Format("[{0}] {1}{2}{3}", c.Key.Name, TypeInfo(c.Value), c.Value.IsNullable ? "" : " NOT NULL", c.Value.IsEntityKey ? " PRIMARY KEY" : "");
        }

        /// <summary>
        /// 建表,或补上表中缺少的列
        /// </summary>
        public static void OrmSynchronize<T>()
        {
            string table = TableName<T>();
            var cols = Columns<T>();
            var existing = SqlLiteHelper.ExecuteDataTable(string.Format("PRAGMA table_info([{0}])", table))
                .Rows.Cast<DataRow>().Select(r => r["name"].ToString()).ToList();
            if (existing.Count == 0)
            {
                SqlLiteHelper.ExecuteNonQuery(string.Format("CREATE TABLE IF NOT EXISTS [{0}] ({1})", table, string.Join(", ", cols.Select(ColumnSql))));
                return;
            }
            foreach (var c in cols.Where(x => !existing.Contains(x.Key.Name, StringComparer.OrdinalIgnoreCase)))
            {
                SqlLiteHelper.ExecuteNonQuery(string.Format("ALTER TABLE [{0}] ADD COLUMN [{1}] {2}", table, c.Key.Name, TypeInfo(c.Value)));
            }
        }

        /// <summary>
        /// 查询结果转为实体
        /// </summary>
        public static List<T> Serialize<T>(DataTable table) where T : new()
        {
            var list = new List<T>();
            var cols = Columns<T>().Where(x => table.Columns.Contains(x.Key.Name)).ToList();
            foreach (DataRow row in table.Rows)
            {
                var item = new T();
                foreach (var c in cols)
                {
                    object value = row[c.Key.Name];
                    if (value == DBNull.Value)
                    {
                        continue;
                    }
                    Type type = Nullable.GetUnderlyingType(c.Key.PropertyType) ?? c.Key.PropertyType;
                    c.Key.SetValue(item, Convert.ChangeType(value, type));
                }
                list.Add(item);
            }
            return list;
        }

        private static SQLiteParameter Parameter(string name, object value)
        {
            return new SQLiteParameter(name, value ?? DBNull.Value);
        }

        public static int Add<T>(T item)
        {
            var cols = Columns<T>();
            string sql = string.Format("INSERT INTO [{0}] ({1}) VALUES ({2})", TableName<T>(),
                string.Join(", ", cols.Select(c => "[" + c.Key.Name + "]")), string.Join(", ", cols.Select((c, i) => "@p" + i)));
            return SqlLiteHelper.ExecuteNonQuery(sql, cols.Select((c, i) => Parameter("@p" + i, c.Key.GetValue(item))).ToArray());
        }

        public static int Update<T>(T item)
        {
            var key = Key<T>();
            var cols = Columns<T>().Where(c => c.Key != key).ToList();
            string sql = string.Format("UPDATE [{0}] SET {1} WHERE [{2}] = @key", TableName<T>(),
                string.Join(", ", cols.Select((c, i) => "[" + c.Key.Name + "] = @p" + i)), key.Name);
            var parameters = cols.Select((c, i) => Parameter("@p" + i, c.Key.GetValue(item))).ToList();
            parameters.Add(Parameter("@key", key.GetValue(item)));
            return SqlLiteHelper.ExecuteNonQuery(sql, parameters.ToArray());
        }

        public static int Delete<T>(T item)
        {
            var key = Key<T>();
            return SqlLiteHelper.ExecuteNonQuery(string.Format("DELETE FROM [{0}] WHERE [{1}] = @key", TableName<T>(), key.Name),
                Parameter("@key", key.GetValue(item)));
        }
    }
}
