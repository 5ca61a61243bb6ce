using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;

namespace Quanevel.Common.Utility.PetaPoco
{
    /// <summary>
    /// Maps plain classes to rows over an open connection. SQL names its arguments @0, @1, ... in
    /// the order they are passed. A class maps to the table of its [TableName] (else its name) and to
    /// its [Column] properties when it is [ExplicitColumns] (else to all its read/write properties);
    /// the key column is Id.
    /// </summary>
    public class Database
    {
        private const string PrimaryKey = "Id";
        private readonly DbConnection _connection;

        public Database(DbConnection connection)
        {
            _connection = connection;
            if (_connection.State != ConnectionState.Open)
                _connection.Open();
        }

        public IEnumerable<T> Query<T>(string sql, params object[] args) where T : new()
        {
            var columns = Columns(typeof(T));
            using (var cmd = CreateCommand(sql, args))
            using (var reader = cmd.ExecuteReader())
            {
                var list = new List<T>();
                while (reader.Read())
                {
                    var poco = new T();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        var prop = columns.FirstOrDefault(p => string.Equals(ColumnName(p), reader.GetName(i), StringComparison.OrdinalIgnoreCase));
                        if (prop == null || reader.IsDBNull(i))
                            continue;
                        var type = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                        var value = reader.GetValue(i);
                        prop.SetValue(poco, type.IsEnum ? Enum.ToObject(type, Convert.ToInt64(value)) : Convert.ChangeType(value, type));
                    }
                    list.Add(poco);
                }
                return list;
            }
        }

        public T FirstOrDefault<T>(string sql, params object[] args) where T : new()
        {
            return Query<T>(sql, args).FirstOrDefault();
        }

        public int Execute(string sql, params object[] args)
        {
            using (var cmd = CreateCommand(sql, args))
                return cmd.ExecuteNonQuery();
        }

        public object Insert(object poco)
        {
            var columns = Columns(poco.GetType());
            var sql = string.Format("insert into {0} ({1}) values ({2})", TableName(poco.GetType()),
                string.Join(",", columns.Select(ColumnName)), string.Join(",", columns.Select((p, i) => "@" + i)));
            return Execute(sql, columns.Select(p => p.GetValue(poco)).ToArray());
        }

        public int Update(object poco)
        {
            var columns = Columns(poco.GetType()).Where(p => !IsKey(p)).ToList();
            var key = Columns(poco.GetType()).First(IsKey);
            var sql = string.Format("update {0} set {1} where {2}=@{3}", TableName(poco.GetType()),
                string.Join(",", columns.Select((p, i) => ColumnName(p) + "=@" + i)), ColumnName(key), columns.Count);
            return Execute(sql, columns.Select(p => p.GetValue(poco)).Concat(new[] { key.GetValue(poco) }).ToArray());
        }

        public int Delete(object poco)
        {
            var key = Columns(poco.GetType()).First(IsKey);
            return Delete(TableName(poco.GetType()), ColumnName(key), poco, null);
        }

        /// <summary>
        /// Deletes the rows whose primaryKeyName column holds primaryKeyValue, or, when that is null,
        /// the value of that column on poco.
        /// </summary>
        public int Delete(string tableName, string primaryKeyName, object poco, object primaryKeyValue)
        {
            if (primaryKeyValue == null && poco != null)
                primaryKeyValue = Columns(poco.GetType()).First(p => string.Equals(ColumnName(p), primaryKeyName, StringComparison.OrdinalIgnoreCase)).GetValue(poco);
            return Execute(string.Format("delete from {0} where {1}=@0", tableName, primaryKeyName), primaryKeyValue);
        }

        /// <summary>
        /// A list argument (any IEnumerable but a string or bytes) stands for its items, as in
        /// "Id in(@1)": @1 becomes @1_0,@1_1,...; an empty list matches nothing (NULL).
        /// </summary>
        private DbCommand CreateCommand(string sql, object[] args)
        {
            var cmd = _connection.CreateCommand();
            for (int i = 0; i < args.Length; i++)
            {
                var list = args[i] as System.Collections.IEnumerable;
                if (list != null && !(args[i] is string) && !(args[i] is byte[]))
                {
                    var names = new List<string>();
                    foreach (var item in list)
                    {
                        var name = "@" + i + "_" + names.Count;
                        names.Add(name);
                        AddParameter(cmd, name, item);
                    }
                    sql = System.Text.RegularExpressions.Regex.Replace(sql, "@" + i + "(?![0-9_])", names.Count == 0 ? "NULL" : string.Join(",", names));
                }
                else
                {
                    AddParameter(cmd, "@" + i, args[i]);
                }
            }
            cmd.CommandText = sql;
            return cmd;
        }

        private static void AddParameter(DbCommand cmd, string name, object value)
        {
            var p = cmd.CreateParameter();
            p.ParameterName = name;
            p.Value = value ?? DBNull.Value;
            cmd.Parameters.Add(p);
        }

        private static string TableName(Type type)
        {
            var attr = type.GetCustomAttribute<TableNameAttribute>();
            return attr != null ? attr.Value : type.Name;
        }

        private static List<PropertyInfo> Columns(Type type)
        {
            bool explicitColumns = type.GetCustomAttribute<ExplicitColumnsAttribute>() != null;
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                .Where(p => explicitColumns ? p.GetCustomAttribute<ColumnAttribute>() != null : IsSimple(p.PropertyType))
                .ToList();
        }

        private static string ColumnName(PropertyInfo p)
        {
            var attr = p.GetCustomAttribute<ColumnAttribute>();
            return attr != null && !string.IsNullOrEmpty(attr.Name) ? attr.Name : p.Name;
        }

        private static bool IsKey(PropertyInfo p)
        {
            return string.Equals(ColumnName(p), PrimaryKey, StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
        }
    }
}
