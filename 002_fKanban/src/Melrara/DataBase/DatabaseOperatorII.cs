using System;
using System.Data;
using System.Data.SQLite;

namespace Melrara.DataBase
{
    /// <summary>
    /// 新数据库访问类 使用SQLiteHelper
    /// </summary>
    public class DataBaseOperatorII
    {
        //connectionString
        private string _connectionString;

        //get set
        public string connectionString
        {
            // The string is read at every call and no connection is kept open, so changing it
            // points all later calls on this instance at another database file.
            get { return _connectionString; }
            set { _connectionString = value; }
        }

        /// <summary>
        /// constructor
        /// </summary>
        public DataBaseOperatorII()
        {
        }

        /// <summary>
        /// The parameterless constructor leaves the string null, and it must be set before any
        /// Execute call.
        /// </summary>
        public DataBaseOperatorII(string _connectionstring)
        {
            connectionString = _connectionstring;
        }

        /// <summary>
        /// 执行非查询操作的SQL。
        /// </summary>
        /// <param name="cmdText">指定sql。</param>
        /// <returns>返回操作影响行数</returns>
        /// <remarks>
        /// 例如：
        ///  int result = DatabaseOperation.ExecuteNonQuery(CommandType.Text, "INSERT INTO table1 (SupplierID,SupplierName,Address) VALUES (1,'supplier1','one,world')");
        /// </remarks>
        public int ExecuteNonQuery(string cmdText)
        {
            // Each call opens and closes its own connection inside SqliteHelper, so no connection
            // or transaction spans two calls.
            return SqliteHelper.ExecuteNonQuery(connectionString, CommandType.Text, cmdText);
        }

        /// <summary>
        ///  执行不返回结果集的查询操作。
        /// </summary>
        /// <param name="cmdType">执行命令类型 CommandType</param>
        /// <param name="cmdText">指定sql。</param> 
        /// <returns>受影响的行数。</returns>
        /// <remarks>
        /// 例如：
        ///  int result = DatabaseOperation.ExecuteNonQuery(CommandType.Text, "INSERT INTO table1 (SupplierID,SupplierName,Address) VALUES (1,'supplier1','one,world')");
        /// </remarks>
        public int ExecuteNonQuery(CommandType cmdType, string cmdText)
        {
            return SqliteHelper.ExecuteNonQuery(connectionString, cmdType, cmdText);
        }

        /// <summary>
        /// 执行不返回结果集的查询操作。
        /// </summary>
        /// <param name="cmdType">执行命令类型 CommandType</param>
        /// <param name="cmdText">指定sql。</param> 
        /// <param name="commandParameters">使用参数列表。</param>        
        /// <returns>受影响的行数。</returns>
        /// <remarks>
        /// 例如：
        ///  int result = DatabaseOperation.ExecuteNonQuery(CommandType.Text, "INSERT INTO table1 (SupplierID,SupplierName,Address) VALUES ( @SupplierID, @SupplierName, @Address)", new SQLiteParameter("@SupplierID",DbType.Int32, 4),new SQLiteParameter("@SupplierName" , DbType.String, 12),new SQLiteParameter("@Address" , DbType.String, 30));
        /// </remarks>
        public int ExecuteNonQuery(CommandType cmdType, string cmdText, params SQLiteParameter[] commandParameters)
        {
            // Parameters are added to the command as given, and the names used in cmdText must
            // match their names.
            return SqliteHelper.ExecuteNonQuery(connectionString, cmdType, cmdText, commandParameters);
        }

        /// <summary>
        /// 执行一条返回结果集的 sql 语句。
        /// </summary>
        /// <param name="cmdText">执行的 sql 语句。</param>
        /// <returns>返回一个包含结果的 IDataReader。</returns>
        /// <remarks>
        /// 例如：
        ///  SqliteDataReader r = DataBaseOperatorII.ExecuteReader("SELECT * FROM DefaultEnvVar");
        /// </remarks>
        public SQLiteDataReader ExecuteReader(string cmdText)
        {
            // Passing null instead of an empty array is allowed, because PrepareCommand skips a
            // null parameter list.
            return SqliteHelper.ExecuteReader(connectionString, CommandType.Text, cmdText, null);
        }

        /// <summary>
        /// 执行一条返回结果集的 sql 语句。
        /// </summary>
        /// <param name="cmdType">执行命令的类型。</param>
        /// <param name="cmdText">执行的 sql 语句。</param>
        /// <returns>返回一个包含结果的 IDataReader。</returns>
        /// <remarks>
        /// 例如：
        ///  SqliteDataReader r= ExecuteReader(CommandType.Text, "SELECT * FROM DefaultEnvVar");
        /// </remarks>
        public SQLiteDataReader ExecuteReader(CommandType cmdType, string cmdText)
        {
            // With no parameters the params array arrives empty, not null.
            return SqliteHelper.ExecuteReader(connectionString, cmdType, cmdText);
        }

        /// <summary>
        /// 执行一条返回结果集的 sql 语句。
        /// </summary>
        /// <param name="cmdType">执行命令的类型；sql 语句或存储过程。</param>
        /// <param name="cmdText">执行的 sql 语句或存储过程名称。</param>
        /// <param name="commandParameters">执行 sql 语句或存储过程所需的参数。</param>
        /// <returns>返回一个包含结果的 IDataReader。</returns>
        /// <remarks>
        //  使用示例：   
        ///  SqliteDataReader r=ExecuteReader(CommandType.Text, "SELECT * FROM DefaultEnvVar where no=@no", new SqliteParameter("@SupplierID",DbType.Int32, 4));
        /// </remarks>
        public SQLiteDataReader ExecuteReader(CommandType cmdType, string cmdText, params SQLiteParameter[] commandParameters)
        {
            // The returned reader holds the connection open until it is disposed, so callers wrap
            // it in using as the providers do.
            return SqliteHelper.ExecuteReader(connectionString, cmdType, cmdText, commandParameters);
        }

        /// <summary>
        /// 返回 DataSet。
        /// </summary>
        /// <param name="cmdText">sql 语句。</param>
        /// <returns>返回一个 DataSet。</returns>
        public DataSet ExecuteDataSet(string cmdText)
        {
            // All rows are loaded into memory, one DataTable per result set.
            return SqliteHelper.ExecuteDataSet(connectionString, CommandType.Text, cmdText);
        }

        /// <summary>
        /// 返回 DataSet。
        /// </summary>
        /// <param name="cmdType">执行类型。</param>
        /// <param name="cmdText">sql 语句。</param> 
        /// <returns>返回一个 DataSet。</returns>
        public DataSet ExecuteDataSet(CommandType cmdType, string cmdText)
        {
            return SqliteHelper.ExecuteDataSet(connectionString, cmdType, cmdText);
        }

        /// <summary>
        /// 返回 DataSet。
        /// </summary>
        /// <param name="cmdType">执行类型。</param>
        /// <param name="cmdText">sql 语句。</param>
        /// <param name="commandParameters">所需参数</param> 
        /// <returns>返回一个 DataSet。</returns>
        public DataSet ExecuteDataSet(CommandType cmdType, string cmdText, params SQLiteParameter[] commandParameters)
        {
            return SqliteHelper.ExecuteDataSet(connectionString, cmdType, cmdText, commandParameters);
        }

        /// <summary>
        /// 执行数据库查询，返回查询结果的第一行第一列，使用字符串类型返回结果。
        /// </summary>
        /// <param name="cmdText">执行的 sql 语句。</param>
        /// <returns>返回执行 sql 语句得到结果集中的第一行的第一列。</returns>
        /// <remarks>
        /// 例如：
        ///  Object obj = DataBaseOperatorII.ExecuteScalar("SELECT icon FROM DefaultEnvVar where feature = 'salestask2'");  
        /// </remarks>
        public object ExecuteScalar(string cmdText)
        {
            // Returns null when the query yields no row, and DBNull when the first column is NULL.
            return SqliteHelper.ExecuteScalar(connectionString, CommandType.Text, cmdText);
        }

        /// <summary>
        /// 执行数据库查询，返回查询结果的第一行第一列，使用字符串类型返回结果。
        /// </summary>
        /// <param name="cmdType">执行命令类型 CommandType。</param>
        /// <param name="cmdText">执行的 sql 语句。</param>
        /// <returns>返回执行 sql 语句得到结果集中的第一行的第一列。</returns>
        /// <remarks>
        /// 例如：
        ///  Object obj = DataBaseOperatorII.ExecuteScalar(CommandType.Text, "SELECT icon FROM DefaultEnvVar where feature = 'salestask2' ");  
        /// </remarks>  
        public object ExecuteScalar(CommandType cmdType, string cmdText)
        {
            return SqliteHelper.ExecuteScalar(connectionString, cmdType, cmdText);
        }

        /// <summary>
        /// 执行数据库查询，返回查询结果的第一行第一列，使用字符串类型返回结果。
        /// </summary>
        /// <param name="cmdType">执行命令类型 CommandType。</param>
        /// <param name="cmdText">执行的 sql 语句。</param>
        /// <param name="commandParameters">执行 sql 语句或存储过程所需的参数。</param>
        /// <returns>返回执行 sql 语句得到结果集中的第一行的第一列。</returns>
        /// <remarks>
        /// 例如：
        ///  Object obj = DataBaseOperatorII.ExecuteScalar(CommandType.Text, "SELECT icon FROM DefaultEnvVar where feature = 'salestask2'  ",new SQLiteParameter("@SupplierID",DbType.Int32, 4) ); 
        /// </remarks>
        public object ExecuteScalar(CommandType cmdType, string cmdText, params SQLiteParameter[] commandParameters)
        {
            // The providers use this overload for "INSERT ...; SELECT last_insert_rowid()" to get
            // the new id back in one call.
            return SqliteHelper.ExecuteScalar(connectionString, cmdType, cmdText, commandParameters);
        }
    }
}
