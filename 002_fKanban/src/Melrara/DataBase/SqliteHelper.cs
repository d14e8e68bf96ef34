using System;
using System.Collections;
using System.Data;
using System.Data.SQLite;


namespace Melrara.DataBase
{
    /// <summary>
    /// SQLiteHelper 是 .net 访问数据库的数据库访问类 主要参考微软的.net 技术文章。
    /// </summary>
    public abstract class SqliteHelper
    {
        /// <summary>
        /// 用于缓存参数的 HASH 表。
        /// </summary>
        private static Hashtable parmCache = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// 执行非查询操作的SQL。
        /// </summary>
        /// <param name="connectionString">数据库连接字符串。</param>
        /// <param name="cmdType">执行命令类型 CommandType。</param>
        /// <param name="cmdText">指定sql。</param>
        /// <param name="commandParameters">使用参数列表。</param>        
        /// <returns>返回影响行数。</returns>
        /// <remarks>
        /// 例如：
        ///  int result = SqliteHelper.ExecuteNonQuery(connString, CommandType.Text, "INSERT INTO table1 (sname,sage,ssex,sphone) VALUES (@name, @age, @sex, @phone)" ,new SqliteParameter("@name" , DbType.String, 12), new SqliteParameter("@age" , DbType.Int16, 2),new SqliteParameter("@sex" , DbType.String, 1),new SqliteParameter("@phone" , DbType.String, 15))";
        /// </remarks>
        public static int ExecuteNonQuery(string connectionString, CommandType cmdType, string cmdText, params SQLiteParameter[] commandParameters)
        {
            // The using block disposes the connection when the method returns or throws, so
            // nothing stays open.
            SQLiteCommand cmd = new SQLiteCommand();

            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                int val = cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
                return val;
            }
        }

        /// <summary>
        /// 执行非查询操作的SQL。
        /// </summary>
        /// <param name="connection">数据库连接。</param>
        /// <param name="cmdType">执行命令类型。</param>
        /// <param name="cmdText">指定sql。</param>
        /// <param name="commandParameters">使用参数列表。</param>        
        /// <returns>返回影响行数。</returns>
        public static int ExecuteNonQuery(SQLiteConnection connection, CommandType cmdType, string cmdText, params SQLiteParameter[] commandParameters)
        {
            // The caller owns this connection. It is opened if closed and left open afterwards.
            SQLiteCommand cmd = new SQLiteCommand();

            PrepareCommand(cmd, connection, null, cmdType, cmdText, commandParameters);
            int val = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return val;
        }

        /// <summary>
        /// 执行非查询操作的SQL。
        /// </summary>
        /// <param name="trans">数据库连接事务。</param>
        /// <param name="cmdType">执行命令类型。</param>
        /// <param name="cmdText">指定sql。</param>
        /// <param name="commandParameters">使用参数列表。</param>        
        /// <returns>返回影响行数。</returns>
        public static int ExecuteNonQuery(SQLiteTransaction trans, CommandType cmdType, string cmdText, params SQLiteParameter[] commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            // The command runs on the transaction's own connection, so its work commits or rolls
            // back with that transaction.
            PrepareCommand(cmd, trans.Connection, trans, cmdType, cmdText, commandParameters);
            int val = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return val;
        }

        /// <summary>
        /// 返回一个 SqliteDataReader。
        /// </summary>
        /// <param name="connectionString">数据库连接字符串。</param>
        /// <param name="cmdType">执行命令类型。</param>
        /// <param name="cmdText">执行的 sql 语句或存储过程名称。</param>
        /// <param name="commandParameters">执行 sql 语句或存储过程所需的参数。</param>
        /// <returns>返回包含结果的  SqliteDataReader。</returns>
        /// <remarks>使用示例： 
        ///  SqliteDataReader reader = ExecuteReader(connString, CommandType.Text, "SELECT * FROM table1 where no=@no", new SqliteParameter("@SupplierID",DbType.Int32, 4));  
        /// </remarks>
        public static SQLiteDataReader ExecuteReader(string connectionString, CommandType cmdType, string cmdText, params SQLiteParameter[] commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            // The connection is not in a using block because the returned reader still needs it.
            SQLiteConnection conn = new SQLiteConnection(connectionString);
            try
            {
                PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                // CloseConnection hands the connection to the reader, and disposing the reader
                // closes it.
                SQLiteDataReader rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                cmd.Parameters.Clear();
                return rdr;
            }
            catch
            {
                // If preparing or executing fails, no reader exists to close the connection, so it
                // is closed here before rethrowing.
                conn.Close();
                throw;
            }
        }

        /// <summary>
        /// 返回一个 Dataset。
        /// </summary>
        /// <param name="connectionString">数据库连接字符串。</param>
        /// <param name="cmdType">执行命令类型。</param>
        /// <param name="cmdText">执行的 sql 语句或存储过程名称。</param>
        /// <param name="commandParameters">执行 sql 语句或存储过程所需的参数。</param>
        /// <returns>返回包含结果的  Dataset。</returns>
        /// <remarks>使用示例： 
        ///  DataSet ds = ExecuteDataSet(connString, CommandType.Text, "SELECT * FROM table1 where no=@no", new SqliteParameter("@SupplierID",DbType.Int32, 4));   
        /// </remarks>
        public static DataSet ExecuteDataSet(string connectionString, CommandType cmdType, string cmdText, params SQLiteParameter[] commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            SQLiteConnection conn = new SQLiteConnection(connectionString);
            try
            {
                PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);

                DataSet ds = new DataSet();
                SQLiteDataAdapter adapter = new SQLiteDataAdapter();
                adapter.SelectCommand = cmd;
                // Fill adds one table per result set to ds. A query with no rows still gives a
                // table with its columns.
                adapter.Fill(ds);
                cmd.Parameters.Clear();
                return ds;
            }
            finally
            {
                // The DataSet holds its rows, so the connection is closed whether Fill succeeds
                // or throws.
                conn.Close();
            }
        }

        /// <summary>
        /// 执行数据库查询，返回查询结果的第一行第一列，使用字符串类型返回结果。
        /// </summary>
        /// <param name="connectionString">数据库连接字符串。</param>
        /// <param name="cmdType">执行命令类型。</param>
        /// <param name="cmdText">执行的 sql 语句。</param>
        /// <param name="commandParameters">使用参数列表。</param>
        /// <returns>返回查询结果的第一行第一列。</returns>
        /// <remarks>
        /// 例如：
        ///  Object obj = SqliteHelper.ExecuteScalar(connString, CommandType.Text, "SELECT icon FROM DefaultEnvVar where feature = @name",new SqliteParameter("@name" , DbType.String, 50));  
        /// </remarks>
        public static object ExecuteScalar(string connectionString, CommandType cmdType, string cmdText, params SQLiteParameter[] commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();

            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            {
                PrepareCommand(cmd, connection, null, cmdType, cmdText, commandParameters);
                // Only the first column of the first row is returned, and any further rows are
                // ignored.
                object val = cmd.ExecuteScalar();
                cmd.Parameters.Clear();
                return val;
            }
        }

        /// <summary>
        /// 执行数据库查询，返回查询结果的第一行第一列，使用字符串类型返回结果。
        /// </summary>
        /// <param name="connection">数据库连接</param>
        /// <param name="cmdType">执行命令类型。</param>
        /// <param name="cmdText">执行的 sql 语句。</param>
        /// <param name="commandParameters">使用参数列表。</param>
        /// <returns>返回查询结果的第一行第一列。</returns>
        public static object ExecuteScalar(SQLiteConnection connection, CommandType cmdType, string cmdText, params SQLiteParameter[] commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();

            PrepareCommand(cmd, connection, null, cmdType, cmdText, commandParameters);
            object val = cmd.ExecuteScalar();
            cmd.Parameters.Clear();
            return val;
        }

        /// <summary>
        /// 设置 SqliteParameter 参数到缓存。
        /// </summary>
        /// <param name="cacheKey">SqliteParameter 参数缓存 key。</param>
        /// <param name="commandParameters">缓存到缓存中的 SqliteParameters 参数列表。</param>
        public static void CacheParameters(string cacheKey, params SQLiteParameter[] commandParameters)
        {
            // The array itself is stored, not a copy, and a later call with the same key replaces
            // it.
            parmCache[cacheKey] = commandParameters;
        }

        /// <summary>
        /// 从缓存中获取 SqliteParameter 参数。
        /// </summary>
        /// <param name="cacheKey">SqliteParameters 参数缓存的 key。</param>
        /// <returns>返回一个缓存得到的参数列表。</returns>
        public static SQLiteParameter[] GetCachedParameters(string cacheKey)
        {
            // A key that was never cached gives null from the Hashtable, and null is returned.
            SQLiteParameter[] cachedParms = (SQLiteParameter[])parmCache[cacheKey];

            if (cachedParms == null)
                return null;

            // Each parameter is cloned so callers can set values on the copies without changing
            // the cached set.
            SQLiteParameter[] clonedParms = new SQLiteParameter[cachedParms.Length];

            for (int i = 0, j = cachedParms.Length; i < j; i++)
                clonedParms[i] = (SQLiteParameter)((ICloneable)cachedParms[i]).Clone();

            return clonedParms;
        }

        /// <summary>
        /// 准备执行一个命令。
        /// </summary>
        /// <param name="cmd">SqliteCommand 命令。</param>
        /// <param name="conn">SqliteConnection 连接。</param>
        /// <param name="trans">SqliteTransaction 事务。</param>
        /// <param name="cmdType">命令类型，例如 存储过程 或者 文本。</param>
        /// <param name="cmdText">命令文本，例如：Select * from Products。</param>
        /// <param name="cmdParms">执行命令的参数。</param>
        private static void PrepareCommand(SQLiteCommand cmd, SQLiteConnection conn, SQLiteTransaction trans, CommandType cmdType, string cmdText, SQLiteParameter[] cmdParms)
        {
            // Only a closed connection is opened, so an open caller connection or one inside a
            // transaction is reused as it is.
            if (conn.State != ConnectionState.Open)
                conn.Open();

            cmd.Connection = conn;
            cmd.CommandText = cmdText;

            // trans is null for every connection-string overload, and only the transaction
            // overload sets it.
            if (trans != null)
                cmd.Transaction = trans;

            cmd.CommandType = cmdType;

            // A null parameter list adds nothing. Otherwise every parameter is added in the given
            // order.
            if (cmdParms != null)
            {
                foreach (SQLiteParameter parm in cmdParms)
                    cmd.Parameters.Add(parm);
            }
        }
    }
}
