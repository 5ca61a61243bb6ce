/*
 * Runs raw SQL against the SQLite file DB/Course.db through one connection that all methods share.
 * ExecuteNonQuery opens and closes it per call. ExecuteDataReader leaves it open on success, so
 * the caller must call CloseConnection after reading. ExistsTable and GetDataColumn probe a table
 * with a query that returns no rows.
 */
using System;
using System.Data.SQLite;
using System.Data;
using System.IO;

namespace TeacherAssistant.CoursewareEditor.DAL
{
    internal class OrmSynchronize
    {
        SQLiteConnection _sqlcon = null;

        public OrmSynchronize()
        {
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DB", "Course.db");

            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = filePath;

            _sqlcon = new SQLiteConnection();
            _sqlcon.ConnectionString = builder.ToString();
        }

        public int ExecuteNonQuery(string sql)
        {
            try
            {
                _sqlcon.Open();

                SQLiteCommand cmd = new SQLiteCommand();
                cmd.CommandText = sql;
                cmd.Connection = _sqlcon;

                return cmd.ExecuteNonQuery();
            }
            finally
            {
                // The finally block closes the connection even when the command throws, and the
                // exception still reaches the caller.
                if (_sqlcon.State == System.Data.ConnectionState.Open)
                {
                    _sqlcon.Close();
                }
            }
        }

        public SQLiteDataReader ExecuteDataReader(string sql)
        {
            try
            {
                _sqlcon.Open();

                SQLiteCommand cmd = new SQLiteCommand();
                cmd.CommandText = sql;
                cmd.Connection = _sqlcon;

                // The connection stays open here because the returned reader needs it.
                return cmd.ExecuteReader();
            }
            catch (Exception)
            {
                // Any failure closes the connection and yields null instead of throwing, so
                // callers must check for null.
                CloseConnection();
                return null;
            }
        }

        public void CloseConnection()
        {
            if (_sqlcon.State == System.Data.ConnectionState.Open)
            {
                _sqlcon.Close();
            }
        }

        // 獲取表的列名集
        public System.Data.DataColumnCollection GetDataColumn(string tableName)
        {
            // "1 = 2" matches no row, so only the table's schema comes back.
            string sql = string.Format("SELECT * FROM {0} WHERE 1 = 2", QuoteIdentifier(tableName));

            SQLiteCommand cmd = new SQLiteCommand();
            cmd.CommandText = sql;
            cmd.Connection = _sqlcon;

            SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd);

            DataSet dataSet = new DataSet();
            // The data adapter opens and closes the connection itself when it is closed, which is
            // why there is no Open call here.
            adapter.Fill(dataSet);

            if (dataSet.Tables.Count > 0)
            {
                return dataSet.Tables[0].Columns;
            }

            return null;
        }

        // 是否存在某个表
        public bool ExistsTable(string tableName)
        {
            string sql = string.Format("SELECT * FROM {0} WHERE 1 = 2", QuoteIdentifier(tableName));

            try
            {
                // Any exception, not only a missing table, makes the result false.
                ExecuteNonQuery(sql);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string QuoteIdentifier(string name)
        {
            // Embedded quotes are doubled, so a"b becomes "a""b", and null becomes "".
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }
    }
}
