/*
 * Reads and writes rows of tbSprint in the SQLite file that UserProvider.GetConnectionString names
 * for a given user. Each public method first points the shared DataBaseOperatorII at that user's
 * file, then builds named SQLiteParameter values and runs one statement through it; the connection
 * is opened and closed per call inside SqliteHelper, or when the returned reader is disposed.
 * Inserts return the new row id, deletes and updates return affected row counts, and the load
 * methods map each reader row to a SprintEntity through _trans. Database exceptions are rethrown
 * to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using fKanban.Model;
using fKanban.Utility.ObjectExtend;
using Melrara.DataBase;

namespace fKanban.Provider
{
    public class SprintProvider
    {
        /// <summary>
        /// Created without a connection string; every public method below assigns connectionString
        /// before its query, so one instance can serve different users one call at a time.
        /// </summary>
        private DataBaseOperatorII db = new DataBaseOperatorII();
        /// <summary>
        /// 新增演进迭代周期
        /// </summary>
        /// <param name="e"></param>
        public int Add(string userName, SprintEntity e)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            // The trailing SELECT last_insert_rowid() lets the single ExecuteScalar call return
            // the id SQLite assigned to the inserted row, so no second query is needed.
            string sql = @"INSERT INTO tbSprint(userStoryId,name,description,duration,startDate,demoDate,productManager,ScrumMaster,testManager,userid)"
                 + "VALUES(@userStoryId,@name,@description,@duration,@startDate,@demoDate,@productManager,@ScrumMaster,@testManager,@userid);SELECT last_insert_rowid()";

            SQLiteParameter[] paras = new SQLiteParameter[10]{
                new SQLiteParameter("@userStoryId", DbType.Int32),
                new SQLiteParameter("@name", DbType.String),
                new SQLiteParameter("@description",DbType.String),
                new SQLiteParameter("@duration",DbType.String),
                new SQLiteParameter("@startDate",DbType.String),
                new SQLiteParameter("@demoDate",DbType.String),
                new SQLiteParameter("@productManager",DbType.String),
                new SQLiteParameter("@ScrumMaster",DbType.String),
                new SQLiteParameter("@testManager",DbType.String),
                new SQLiteParameter("@userid",DbType.Int32)
            };

            // The assignments must follow the array order above, since index walks the array by
            // position; the names inside the SQL are matched by parameter name, so their order
            // there does not matter.
            int index = 0;
            paras[index++].Value = e.UserStoryId;
            paras[index++].Value = e.Name;
            paras[index++].Value = e.Description;
            paras[index++].Value = e.Duration;
            paras[index++].Value = e.StartDate;
            paras[index++].Value = e.DemoDate;
            paras[index++].Value = e.ProductManager;
            paras[index++].Value = e.ScrumMaster;
            paras[index++].Value = e.TestManager;
            // userid is written as -1 for every sprint rather than taken from the entity.
            paras[index++].Value = -1;

            try
            {
                // A null scalar becomes the string "-1", and a value that does not parse as int
                // also yields -1; for example a new row id of 7 comes back as 7, whose text "7"
                // parses to 7.
                var ret = db.ExecuteScalar(CommandType.Text, sql, paras) ?? "-1";
                int id = int.TryParse(ret.ToString(), out id) ? id : -1;
                return id;
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 删除演进迭代
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public int Remove(string userName, SprintEntity e)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            string sql = @"DELETE FROM tbSprint WHERE id = @Id";

            SQLiteParameter[] paras = new SQLiteParameter[1]{
                new SQLiteParameter("@Id", DbType.Int32),
            };
            int index = 0;
            paras[index++].Value = e.Id;

            try
            {
                // Returns the number of rows deleted: 1 when e.Id matches a row, 0 when it matches
                // none, since id is the primary key.
                int id = db.ExecuteNonQuery(CommandType.Text, sql, paras);
                return id;
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 更新演进迭代
        /// </summary>
        /// <param name="e"></param>
        /// <returns>受影响的行数</returns>
        public int Update(string userName, SprintEntity e)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            string sql = @"UPDATE tbSprint SET userStoryId = @userStoryId,name = @name,description = @description,duration = @duration,startDate = @startDate,"
                 + "demoDate = @demoDate,productManager = @productManager,ScrumMaster = @ScrumMaster,testManager = @testManager WHERE id = @Id";

            // @Id comes first here although it is last in the SQL; binding is by name, so only the
            // array and the assignment order below must agree. userid is not updated.
            SQLiteParameter[] paras = new SQLiteParameter[10]{
                new SQLiteParameter("@Id", DbType.Int32),
                new SQLiteParameter("@userStoryId", DbType.Int32),
                new SQLiteParameter("@name", DbType.String),
                new SQLiteParameter("@description",DbType.String),
                new SQLiteParameter("@duration",DbType.String),
                new SQLiteParameter("@startDate",DbType.String),
                new SQLiteParameter("@demoDate",DbType.String),
                new SQLiteParameter("@productManager",DbType.String),
                new SQLiteParameter("@ScrumMaster",DbType.String),
                new SQLiteParameter("@testManager",DbType.String)
            };

            int index = 0;
            paras[index++].Value = e.Id;
            paras[index++].Value = e.UserStoryId;
            paras[index++].Value = e.Name;
            paras[index++].Value = e.Description;
            paras[index++].Value = e.Duration;
            paras[index++].Value = e.StartDate;
            paras[index++].Value = e.DemoDate;
            paras[index++].Value = e.ProductManager;
            paras[index++].Value = e.ScrumMaster;
            paras[index++].Value = e.TestManager;

            try
            {
                return db.ExecuteNonQuery(CommandType.Text, sql, paras);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 载入指定用户账套中的演进迭代周期数据
        /// </summary>
        /// <returns></returns>
        public List<SprintEntity> LoadData(string userName)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            // Rows come back in ascending id order, which for this autoincrement key is the order
            // they were inserted.
            string sql = @"SELECT * FROM tbSprint ORDER BY id ASC";

            try
            {
                List<SprintEntity> _lstSprints = new List<SprintEntity>();
                // SqliteHelper opens this reader with CommandBehavior.CloseConnection, so
                // disposing it at the end of the using block also closes the connection to the
                // user's file.
                using(SQLiteDataReader re = db.ExecuteReader(CommandType.Text, sql))
                {
                    // With no rows the list stays empty and is returned as such, not as null.
                    if(re.HasRows)
                        while(re.Read())
                        {
                            _lstSprints.Add(_trans(re));
                        }
                }
                return _lstSprints;
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 通过用户过程故事ID载入指定用户账套中的演进迭代周期数据
        /// </summary>
        /// <returns></returns>
        public List<SprintEntity> LoadDataByUserStoryId(string userName, int userStoryId)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            // Only sprints whose userStoryId equals the argument are returned; an unknown id
            // yields an empty list.
            string sql = @"SELECT * FROM tbSprint WHERE userStoryId = @userStoryId ORDER BY id ASC";
            SQLiteParameter[] paras = new SQLiteParameter[1]{
                new SQLiteParameter("@userStoryId",DbType.Int32)
            };
            int index = 0;
            paras[index++].Value = userStoryId;

            try
            {
                List<SprintEntity> _lstSprints = new List<SprintEntity>();
                using(SQLiteDataReader re = db.ExecuteReader(CommandType.Text, sql, paras))
                {
                    if(re.HasRows)
                        while(re.Read())
                        {
                            _lstSprints.Add(_trans(re));
                        }
                }
                return _lstSprints;
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Looks a sprint up by e.Id; only e.Id is read from the argument. When no row matches,
        /// Read finds nothing and _trans returns a default SprintEntity instead of null or an
        /// exception.
        /// </summary>
        public SprintEntity LoadDataById(string userName, SprintEntity e)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            string sql = @"SELECT * FROM tbSprint WHERE id = @Id ORDER BY id ASC";

            SQLiteParameter[] paras = new SQLiteParameter[1]{
                new SQLiteParameter("@Id",DbType.Int32)
            };

            int index = 0;
            paras[index++].Value = e.Id;

            try
            {
                using(SQLiteDataReader re = db.ExecuteReader(CommandType.Text, sql, paras))
                {
                    re.Read();
                    return _trans(re);
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds a SprintEntity from the reader's current row, so Read must have returned true
        /// first; when the result has no rows at all it returns a new, unfilled entity.
        /// </summary>
        private SprintEntity _trans(SQLiteDataReader re)
        {
            if(!re.HasRows)
                return new SprintEntity();
            SprintEntity se = new SprintEntity();
            // Numeric and date columns go through the ToInt and ToDateTime extension helpers,
            // given 0 and DateTime.MinValue as their argument.
            se.Id = re["Id"].ToInt(0);
            se.UserStoryId = re["UserStoryId"].ToInt(0);
            // A NULL or empty name becomes "Untitled": DBNull.ToString() returns an empty string,
            // so a NULL column also takes this branch.
            se.Name = string.IsNullOrEmpty(re["Name"].ToString()) ? "Untitled" : re["Name"].ToString();
            se.Description = re["Description"].ToString();
            se.Duration = re["Duration"].ToInt(0);
            se.StartDate = re["StartDate"].ToDateTime(DateTime.MinValue);
            se.DemoDate = re["DemoDate"].ToDateTime(DateTime.MinValue);
            se.ProductManager = re["ProductManager"].ToString();
            se.ScrumMaster = re["ScrumMaster"].ToString();
            se.TestManager = re["TestManager"].ToString();

            return se;
        }
    }
}
