using System;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace Quanevel.Common.ManageMyResource
{
    /// <summary>
    /// 本地数据库(DB/Course.db)访问
    /// </summary>
    public class SqlLiteHelper
    {
        private static string GetConnectionString()
        {
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DB", "Course.db");
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            return new SQLiteConnectionStringBuilder { DataSource = filePath }.ToString();
        }

        public static DataTable ExecuteDataTable(string sql, params SQLiteParameter[] parameters)
        {
            using (var con = new SQLiteConnection(GetConnectionString()))
            using (var cmd = new SQLiteCommand(sql, con))
            {
                cmd.Parameters.AddRange(parameters);
                var table = new DataTable();
                new SQLiteDataAdapter(cmd).Fill(table);
                return table;
            }
        }

        public static int ExecuteNonQuery(string sql, params SQLiteParameter[] parameters)
        {
            using (var con = new SQLiteConnection(GetConnectionString()))
            using (var cmd = new SQLiteCommand(sql, con))
            {
                cmd.Parameters.AddRange(parameters);
                con.Open();
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
