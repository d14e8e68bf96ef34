/*
 * Stores and reads user stories in the tbUserStories table of a user's own SQLite file. Each
 * public method points the shared DataBaseOperatorII at the file given by
 * UserProvider.GetConnectionString, binds named parameters and runs one statement. Add returns the
 * new row id, Remove and Update return affected row counts, and LoadData and LoadDataById turn
 * reader rows into UserStoryEntity objects through _trans. Lists come back sorted by importance,
 * highest first.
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
    public class UserStoryProvider
    {
        /// <summary>
        /// Has no connection string until a method assigns one; each public method does so before
        /// running its SQL.
        /// </summary>
        private DataBaseOperatorII db = new DataBaseOperatorII();

        /// <summary>
        /// 新增数据
        /// </summary>
        /// <param name="e"></param>
        public int Add(string userName, UserStoryEntity e)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            // Inserting and then selecting last_insert_rowid() in one command makes ExecuteScalar
            // return the new row's id.
            string sql = @"INSERT INTO tbUserStories(name,role,ability,benefit,importance,estimate,owner,status,notes,userid)"
                 + "VALUES(@Name,@Role,@Ability,@Benefit,@Importance,@Estimate,@Owner,@Status,@Notes,@Userid);SELECT last_insert_rowid()";

            SQLiteParameter[] paras = new SQLiteParameter[10]{
                new SQLiteParameter("@Name", DbType.String),
                new SQLiteParameter("@Role", DbType.String),
                new SQLiteParameter("@Ability", DbType.String),
                new SQLiteParameter("@Benefit",DbType.String),
                new SQLiteParameter("@Importance",DbType.Int32),
                new SQLiteParameter("@Estimate",DbType.Int32),
                new SQLiteParameter("@Owner",DbType.String),
                new SQLiteParameter("@Status",DbType.String),
                new SQLiteParameter("@Notes",DbType.String),
                new SQLiteParameter("@Userid",DbType.Int32)
            };

            // Values are assigned by position, so this order must match the parameter array;
            // userid is always stored as -1.
            int index = 0;
            paras[index++].Value = e.Name;
            paras[index++].Value = e.Role;
            paras[index++].Value = e.Ability;
            paras[index++].Value = e.Benefit;
            paras[index++].Value = e.Importance;
            paras[index++].Value = e.Estimate;
            paras[index++].Value = e.Owner;
            paras[index++].Value = e.Status;
            paras[index++].Value = e.Notes;
            paras[index++].Value = -1;

            try
            {
                // No result becomes "-1" and text that does not parse becomes -1; a new id of 12
                // arrives as 12, prints as "12" and parses to 12.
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
        /// 删除数据
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public int Remove(string userName, UserStoryEntity e)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            string sql = @"DELETE FROM tbUserStories WHERE id = @Id";

            SQLiteParameter[] paras = new SQLiteParameter[1]{
                new SQLiteParameter("@Id", DbType.Int32),
            };
            int index = 0;
            paras[index++].Value = e.Id;

            try
            {
                // Returns the number of rows deleted, 1 or 0, because id is the primary key.
                int id = db.ExecuteNonQuery(CommandType.Text, sql, paras);
                return id;
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="e"></param>
        /// <returns>受影响的行数</returns>
        public int Update(string userName, UserStoryEntity e)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            string sql = @"UPDATE tbUserStories SET name = @Name,role = @Role,ability = @Ability,benefit = @Benefit,importance = @Importance,"
                 + "estimate = @Estimate,owner = @Owner,status = @Status,notes = @Notes WHERE id = @Id";

            // The array has @Id first while the SQL uses it last; parameters bind by name, so only
            // the array and the assignments below must line up. userid is left unchanged.
            SQLiteParameter[] paras = new SQLiteParameter[10]{
                new SQLiteParameter("@Id", DbType.Int32),
                new SQLiteParameter("@Name", DbType.String),
                new SQLiteParameter("@Role", DbType.String),
                new SQLiteParameter("@Ability", DbType.String),
                new SQLiteParameter("@Benefit",DbType.String),
                new SQLiteParameter("@Importance",DbType.Int32),
                new SQLiteParameter("@Estimate",DbType.Int32),
                new SQLiteParameter("@Owner",DbType.String),
                new SQLiteParameter("@Status",DbType.String),
                new SQLiteParameter("@Notes",DbType.String)
            };

            int index = 0;
            paras[index++].Value = e.Id;
            paras[index++].Value = e.Name;
            paras[index++].Value = e.Role;
            paras[index++].Value = e.Ability;
            paras[index++].Value = e.Benefit;
            paras[index++].Value = e.Importance;
            paras[index++].Value = e.Estimate;
            paras[index++].Value = e.Owner;
            paras[index++].Value = e.Status;
            paras[index++].Value = e.Notes;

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
        /// 载入指定用户账套中的所有过程故事数据
        /// </summary>
        /// <returns></returns>
        public List<UserStoryEntity> LoadData(string userName)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            // Highest importance comes first; rows with equal importance have no guaranteed order
            // between them.
            string sql = @"SELECT * FROM tbUserStories ORDER BY importance DESC";

            try
            {
                List<UserStoryEntity> _lstUsers = new List<UserStoryEntity>();
                // Disposing the reader closes its connection, because SqliteHelper creates it with
                // CommandBehavior.CloseConnection.
                using(SQLiteDataReader re = db.ExecuteReader(CommandType.Text, sql))
                {
                    // An empty table gives an empty list, not null.
                    if(re.HasRows)
                        while(re.Read())
                        {
                            _lstUsers.Add(_trans(re));
                        }
                }
                return _lstUsers;
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Only e.Id is used; with no matching row, Read returns false and _trans hands back a new
        /// default UserStoryEntity.
        /// </summary>
        public UserStoryEntity LoadDataById(string userName, UserStoryEntity e)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            string sql = @"SELECT * FROM tbUserStories WHERE id = @Id ORDER BY importance DESC";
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
        /// Maps the current row after a successful Read; if the result set has no rows it returns
        /// an unfilled entity instead of reading the columns.
        /// </summary>
        private UserStoryEntity _trans(SQLiteDataReader re)
        {
            if(!re.HasRows)
                return new UserStoryEntity();
            UserStoryEntity us = new UserStoryEntity();
            us.Ability = re["Ability"].ToString();
            us.Benefit = re["Benefit"].ToString();
            // Integer fields go through the ToInt extension helper with 0 as its argument,
            // including Owner and Status, which Add and Update bind as strings.
            us.Estimate = re["Estimate"].ToInt(0);
            us.Id = re["Id"].ToInt(0);
            us.Importance = re["Importance"].ToInt(0);
            // NULL or empty names read as "Untitled", since DBNull.ToString() yields an empty
            // string.
            us.Name = string.IsNullOrEmpty(re["Name"].ToString()) ? "Untitled" : re["Name"].ToString();
            us.Notes = re["Notes"].ToString();
            us.Owner = re["Owner"].ToInt(0);
            us.Role = re["Role"].ToString();
            us.Status = re["Status"].ToInt(0);

            return us;
        }
    }
}
