/*
 * Stores and reads sprint goals in the tbSprintGoal table of a per-user SQLite database. Every
 * public method first points the shared db operator at the connection string that UserProvider
 * gives for the user name, then runs one parameterized command. Add returns the new row id, and
 * Remove and Update return affected-row counts. The three loaders turn reader rows into entities
 * through _trans, in ascending id order. The only state kept between calls is the connection
 * string last assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using fKanban.Model;
using System.Data.SQLite;
using Melrara.DataBase;
using fKanban.Utility.ObjectExtend;

namespace fKanban.Provider
{
    public class SprintGoalProvider
    {
        /// <summary>
        /// One operator is reused by all methods, and its connectionString is overwritten at the
        /// start of each call, so that assignment must come before any Execute call in a method.
        /// </summary>
        private DataBaseOperatorII db = new DataBaseOperatorII();

        /// <summary>
        /// Both statements run in one command. The scalar read back is the first column of the
        /// first row, which is the rowid that SELECT last_insert_rowid() reports for this insert;
        /// for example, it returns 12 when the new goal becomes row 12.
        /// </summary>
        public int Add(string userName, SprintGoalEntity e)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            string comStr = @"
                        INSERT INTO tbSprintGoal(sprintId,name,description,duration,userid)VALUES(@sprintId,@name,@description,@duration,@userid);
                        SELECT last_insert_rowid()
                        ";

            SQLiteParameter[] comPas = {
                new SQLiteParameter("@sprintId", System.Data.DbType.Int32),
                new SQLiteParameter("@name", System.Data.DbType.String),                
                new SQLiteParameter("@description", System.Data.DbType.String),
                new SQLiteParameter("@duration", System.Data.DbType.String),
                new SQLiteParameter("@userid", System.Data.DbType.String)};
            // Values are set by position, so each assignment must follow the order of the array
            // above; a new parameter has to be added in both places.
            int i = 0;
            comPas[i++].Value = e.SprintId;
            comPas[i++].Value = e.Name;
            comPas[i++].Value = e.Description;
            comPas[i++].Value = e.Duration;            
            // userid is not taken from the entity, and every goal is written with -1.
            comPas[i++].Value = -1;

            try
            {
                //插入记录
                object obj = db.ExecuteScalar(CommandType.Text, comStr, comPas) ?? "-1";
                // A null scalar becomes "-1", and text that does not parse, such as a value past
                // int range, also yields -1. Callers therefore see -1 instead of an id when the
                // insert gives back no usable rowid.
                int result = int.TryParse(obj.ToString(), out result) ? result : -1;
                return result;
            }
            catch (Exception ex)
            {
                // Any failure from the database call reaches the caller; nothing is swallowed or
                // turned into -1 here.
                throw ex;
            }
        }

        /// <summary>
        /// Only e.Id is read, and the result is 0 when no goal has that id.
        /// </summary>
        public int Remove(string userName, SprintGoalEntity e)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            string comStr = "DELETE FROM tbSprintGoal WHERE id = @Id";
            SQLiteParameter[] comPas = { new SQLiteParameter("@Id", System.Data.DbType.Int32) };
            int i = 0;
            comPas[i++].Value = e.Id;

            try
            {
                // A DELETE yields no result row, so the rows deleted are counted instead.
                int result = db.ExecuteNonQuery(CommandType.Text, comStr, comPas);
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public int Update(string userName, SprintGoalEntity e)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            // Every editable column is overwritten from the entity, so fields the caller left
            // unset are written as they stand. Parameters bind by name, so their array order can
            // differ from the order in the SQL.
            string comStr = "UPDATE tbSprintGoal SET sprintId = @sprintId,name = @name,description = @description,duration = @duration WHERE id = @Id";
            SQLiteParameter[] comPas = { 
                new SQLiteParameter("@Id", System.Data.DbType.Int32) ,
                new SQLiteParameter("@sprintId", System.Data.DbType.Int32) ,
                new SQLiteParameter("@name", System.Data.DbType.String) ,
                new SQLiteParameter("@description", System.Data.DbType.String) ,
                new SQLiteParameter("@duration", System.Data.DbType.String) };
            int i = 0;
            comPas[i++].Value = e.Id;
            comPas[i++].Value = e.SprintId;
            comPas[i++].Value = e.Name;
            comPas[i++].Value = e.Description;
            comPas[i++].Value = e.Duration;

            try
            {
                return db.ExecuteNonQuery(CommandType.Text, comStr, comPas);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns every goal across all sprints; an empty table gives an empty list, not null.
        /// </summary>
        public List<SprintGoalEntity> LoadData(string userName)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            string comStr = "SELECT * FROM tbSprintGoal ORDER BY id ASC";
            try
            {
                List<SprintGoalEntity> list = new List<SprintGoalEntity>();
                using (SQLiteDataReader re = db.ExecuteReader(CommandType.Text, comStr))
                {
                    if (re.HasRows)
                    {
                        while (re.Read())
                        {
                            list.Add(_trans(re));
                        }
                    }
                }

                return list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Uses the same row mapping as LoadData, filtered to one sprint, and an unknown sprintId
        /// gives an empty list.
        /// </summary>
        public List<SprintGoalEntity> LoadDataBySprintId(string userName, int sprintId)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            string comStr = "SELECT * FROM tbSprintGoal WHERE sprintId = @sprintId ORDER BY id ASC";
            SQLiteParameter[] comPas = { new SQLiteParameter("@sprintId", System.Data.DbType.Int32) };
            int i = 0;
            comPas[i++].Value = sprintId;
            try
            {
                List<SprintGoalEntity> list = new List<SprintGoalEntity>();
                using (SQLiteDataReader re = db.ExecuteReader(CommandType.Text, comStr, comPas))
                {

                    if (re.HasRows)
                    {
                        while (re.Read())
                        {
                            list.Add(_trans(re));
                        }
                    }
                }

                return list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Only e.Id is used to find the row, and the result of Read is not checked. When no row
        /// matches, the reader has no rows and _trans returns a blank entity, so callers get an
        /// object with default values rather than null.
        /// </summary>
        public SprintGoalEntity LoadDataById(string userName, SprintGoalEntity e)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            string comStr = "SELECT * FROM tbSprintGoal WHERE id = @Id ORDER BY id ASC";
            SQLiteParameter[] comPas = { new SQLiteParameter("@Id", System.Data.DbType.Int32) };
            int i = 0;
            comPas[i++].Value = e.Id;
            try
            {
                using (SQLiteDataReader re = db.ExecuteReader(CommandType.Text, comStr, comPas))
                {
                    re.Read();
                    return _trans(re);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Maps the current row to an entity by column name, so the caller must have advanced the
        /// reader with Read first. Numeric columns go through the ToInt extension with 0 passed. A
        /// NULL or empty name, which ToString turns into "", becomes "Untitled".
        /// </summary>
        private SprintGoalEntity _trans(SQLiteDataReader re)
        {
            if (!re.HasRows) return new SprintGoalEntity();
            SprintGoalEntity e = new SprintGoalEntity();
            e.Id = re["Id"].ToInt(0);
            e.SprintId = re["SprintId"].ToInt(0);
            e.Name = string.IsNullOrEmpty(re["Name"].ToString()) ? "Untitled" : re["Name"].ToString();
            e.Description = re["Description"].ToString();
            e.Duration = re["Duration"].ToInt(0);            
            
            return e;
        }
    }
}
