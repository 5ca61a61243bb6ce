/*
 * Static helpers that run SQL text against SQLite through System.Data.SQLite. Every execute method
 * goes through PrepareCommand, which opens the connection if needed, sets the command text and
 * attaches the caller's parameter objects; the method then runs the command and clears the
 * parameter list. Overloads that take a connection string create and dispose their own connection,
 * except ExecuteReader, whose connection closes with the returned reader. Overloads that take a
 * connection leave it open for the caller. A synchronized Hashtable caches parameter arrays by key
 * and hands out clones, and ExecuteNonQueryByTransaction runs a list of statements as one
 * transaction.
 */
namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;

    public abstract class SQLiteHelper
    {
        public static readonly string ConnectionString = string.Empty;

        /// <summary>
        /// 参数缓存
        /// </summary>
        private static Hashtable parmCache = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// 执行SQL语句，返回DataSet
        /// </summary>
        /// <param name="connection">数据库连接</param>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="commandParameters">参数集合</param>
        /// <returns>结果集</returns>
        public static DataSet ExecuteDataset(SQLiteConnection connection, string cmdText, params SQLiteParameter[] commandParameters)
        {
            DataSet ds = new DataSet();
            SQLiteCommand cmd = new SQLiteCommand();
            try
            {
                // PrepareCommand opens the connection when it is not already open, so a closed
                // connection passed in is returned open.
                PrepareCommand(cmd, connection, cmdText, commandParameters, CommandType.Text);
                SQLiteDataAdapter sda = new SQLiteDataAdapter() { SelectCommand = cmd };
                // Fill adds one DataTable for each result set the SQL text returns.
                sda.Fill(ds);
            }
            finally
            {
                // The caller owns the connection and it is left open; only the parameters are
                // detached so they can be passed to another call.
                cmd.Parameters.Clear();
            }
            return ds;
        }

        /// <summary>
        /// 执行SQL语句，返回DataSet
        /// </summary>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="commandParameters">参数集合</param>
        /// <returns>结果集</returns>
        public static DataSet ExecuteDataset(string connectionString, string cmdText, params SQLiteParameter[] commandParameters)
        {
            DataSet ds = new DataSet();
            SQLiteCommand cmd = new SQLiteCommand();
            // The using block disposes the connection once Fill is done. The DataSet stays usable
            // afterwards because it holds its rows in memory.
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            {
                PrepareCommand(cmd, connection, cmdText, commandParameters, CommandType.Text);
                SQLiteDataAdapter sda = new SQLiteDataAdapter() { SelectCommand = cmd };
                sda.Fill(ds);
                cmd.Parameters.Clear();
            }
            return ds;
        }

        /// <summary>
        /// 执行用给定数据库连接字符串填充一个DataSet对象，并返回查询结果集中的第一张表
        /// </summary>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="commandParameters">参数集合</param>
        /// <returns>结果集中的第一张表</returns>
        public static DataTable ExecuteDataTable(string connectionString, string cmdText, params SQLiteParameter[] commandParameters)
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            SQLiteCommand cmd = new SQLiteCommand();
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            {
                PrepareCommand(cmd, connection, cmdText, commandParameters, CommandType.Text);
                SQLiteDataAdapter sda = new SQLiteDataAdapter() { SelectCommand = cmd };
                sda.Fill(ds);
                cmd.Parameters.Clear();
                // Only the first result set is returned. If the SQL produces no result set, Tables
                // is empty and this index throws.
                dt = ds.Tables[0];
            }
            return dt;
        }

        /// <summary>
        /// 执行SQL语句，返回受影响的记录数
        /// </summary>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="commandParameters">参数集合</param>
        /// <returns>返回受影响的记录数</returns>
        /// <remarks>执行语句：insert - update - delete</remarks>
        public static int ExecuteNonQuery(string connectionString, string cmdText, params SQLiteParameter[] commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            {
                PrepareCommand(cmd, connection, cmdText, commandParameters, CommandType.Text);
                // Returns the affected-row count SQLite reports for the statement.
                int val = cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
                return val;
            }
        }

        /// <summary>
        /// 使用用户提供的连接执行SQL语句
        /// </summary>
        /// <param name="connection">数据库连接</param>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="commandParameters">参数数组</param>
        /// <returns>返回受影响的行数</returns>
        public static int ExecuteNonQuery(SQLiteConnection connection, string cmdText, params SQLiteParameter[] commandParameters)
        {
            // The caller's connection is opened if needed and left open; closing it stays with the
            // caller.
            SQLiteCommand cmd = new SQLiteCommand();
            PrepareCommand(cmd, connection, cmdText, commandParameters, CommandType.Text);
            int val = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return val;
        }

        /// <summary>
        /// 执行SQL语句，返回SQLDataReader对象
        /// </summary>
        /// <param name="connectionString">数据库连接字符串</param>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="commandParameters">参数集合</param>
        /// <returns>返回一个只读的，不可更新的数据集：SQLDataReader对象</returns>
        public static SQLiteDataReader ExecuteReader(string connectionString, string cmdText, params SQLiteParameter[] commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            // Not wrapped in using, because the returned reader needs the open connection.
            // CommandBehavior.CloseConnection closes it when the caller closes or disposes the
            // reader.
            SQLiteConnection connection = new SQLiteConnection(connectionString);
            try
            {
                PrepareCommand(cmd, connection, cmdText, commandParameters, CommandType.Text);
                SQLiteDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                cmd.Parameters.Clear();
                return reader;
            }
            catch
            {
                // If preparing or executing fails, no reader exists to close the connection, so it
                // is closed here. The exception is then rethrown with its stack trace intact.
                connection.Close();
                throw;
            }
        }

        /// <summary>
        /// 执行SQL语句，返回第一行第一列的值,返回Object对象
        /// </summary>
        /// <param name="connectionString">数据库连接字符串</param>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="commandParameters">参数集合</param>
        /// <returns>返回Object对象</returns>
        public static object ExecuteScalar(string connectionString, string cmdText, params SQLiteParameter[] commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            {
                PrepareCommand(cmd, connection, cmdText, commandParameters, CommandType.Text);
                // Yields the first column of the first row. ADO.NET returns null when there are no
                // rows and DBNull.Value for a SQL NULL.
                object val = cmd.ExecuteScalar();
                cmd.Parameters.Clear();
                return val;
            }
        }

        /// <summary>
        /// 使用用户提供的连接执行SQL语句, 返回第一行第一列的值
        /// </summary>
        /// <param name="connection">数据库连接</param>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="commandParameters">参数数组</param>
        /// <returns>返回Object对象</returns>
        public static object ExecuteScalar(SQLiteConnection connection, string cmdText, params SQLiteParameter[] commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            PrepareCommand(cmd, connection, cmdText, commandParameters, CommandType.Text);
            object val = cmd.ExecuteScalar();
            cmd.Parameters.Clear();
            return val;
        }

        /// <summary>
        /// 将SQLiteParameter[]数组缓存到Hashtable的id键中
        /// </summary>
        /// <param name="cacheKey">Hashtable中的id键</param>
        /// <param name="commandParameters">SQLiteParameter[]数组</param>
        public static void CacheParameters(string cacheKey, params SQLiteParameter[] commandParameters)
        {
            // Stores the array reference itself and replaces any earlier entry under the same key.
            // Later changes to those parameter objects therefore show up in the cache.
            parmCache[cacheKey] = commandParameters;
        }

        /// <summary>
        /// 从Hashtable的id键中获取相应的SQLiteParameter[]数组的副本
        /// </summary>
        /// <param name="cacheKey">Hashtable中的id键</param>
        /// <returns>SQLiteParameter[]数组</returns>
        public static SQLiteParameter[] GetCachedParameters(string cacheKey)
        {
            SQLiteParameter[] sps = (SQLiteParameter[])parmCache[cacheKey];

            // For an unknown key the Hashtable indexer returns null, and that null is passed on to
            // the caller.
            if (sps == null)
                return null;

            SQLiteParameter[] cachedParameters = new SQLiteParameter[sps.Length];

            // Each parameter is cloned, so callers can set values on the returned copies without
            // touching the cached originals or another caller's copy.
            for (int i = 0, j = sps.Length; i < j; i++)
                cachedParameters[i] = (SQLiteParameter)((ICloneable)sps[i]).Clone();

            return cachedParameters;
        }

        /// <summary>
        /// 准备执行一个命令
        /// </summary>
        /// <param name="cmd">命令对象</param>
        /// <param name="conn">数据库连接</param>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="cmdParms">参数集合</param>
        /// <param name="commandtype">命令类型</param>
        private static void PrepareCommand(SQLiteCommand cmd, SQLiteConnection conn, string cmdText, SQLiteParameter[] cmdParms, CommandType commandtype = CommandType.Text)
        {
            //判断连接状态
            if (conn.State != ConnectionState.Open)
                conn.Open();
            // Connection, text and type are reassigned on every call, which lets
            // ExecuteNonQueryByTransaction reuse one command object for all its statements.
            cmd.Connection = conn;
            cmd.CommandText = cmdText;

            cmd.CommandType = commandtype;

            // A null array means the command runs without parameters, as in the transaction path.
            if (cmdParms != null)
            {
                foreach (SQLiteParameter parm in cmdParms)
                {
                    // The caller's parameter objects are attached directly, not copied. Each
                    // caller clears the collection afterwards so they are detached again.
                    cmd.Parameters.Add(parm);
                }
            }
        }

        /// <summary>
        /// 在一个事务中执行多条SQL语句，返回受影响的记录总数，失败时回滚并返回0
        /// </summary>
        /// <param name="SQLStringList">SQL语句列表</param>
        /// <remarks>执行语句：insert - update - delete</remarks>
        public static int ExecuteNonQueryByTransaction(string connectionString, IList<string> SQLStringList)
        {
            // Runs every statement on one connection inside one transaction and returns the sum of
            // their affected-row counts.
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                try
                {
                    conn.Open();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                using (SQLiteTransaction trans = conn.BeginTransaction())
                {
                    using (SQLiteCommand cmd = new SQLiteCommand())
                        try
                        {
                            // Running total: for example, an INSERT affecting 1 row and an UPDATE
                            // affecting 3 give 4.
                            int count = 0;
                            //循环
                            foreach (string cmdText in SQLStringList)
                            {
                                PrepareCommand(cmd, conn, cmdText, null, CommandType.Text);
                                // Set on every pass so each statement runs inside the same
                                // transaction.
                                cmd.Transaction = trans;
                                count += cmd.ExecuteNonQuery();
                                cmd.Parameters.Clear();
                            }
                            // Reached only after every statement has succeeded.
                            trans.Commit();
                            return count;
                        }
                        catch
                        {
                            // A failing statement undoes all earlier ones in the batch and the
                            // exception is swallowed. A return of 0 can therefore mean either
                            // failure or a batch that changed no rows.
                            trans.Rollback();
                            return 0;
                        }
                }
            }
        }

    }
}
