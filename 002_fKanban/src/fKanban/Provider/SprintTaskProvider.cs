/*
 * Stores and reads sprint tasks in the tbSprintTask table of a per-user SQLite database, following
 * the same pattern as the goal provider. Each public method sets the shared operator's connection
 * string from UserProvider for the given user name, then runs one parameterized command. Add
 * returns the new row id, Remove and Update return affected-row counts, and the loaders build
 * entities from reader rows through _trans in ascending id order. Tasks link to a goal through
 * sprintGoalId, which LoadDataBySprintGoalId filters on and Update can change.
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
    public class SprintTaskProvider
    {
        /// <summary>
        /// Shared by all methods; the connection string is reassigned at the top of each one, so
        /// that assignment must stay ahead of the Execute call.
        /// </summary>
        private DataBaseOperatorII db = new DataBaseOperatorII();

        public int Add(string userName, SprintTaskEntity e)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            // The name and description columns are bracketed in the column list. The trailing
            // SELECT returns the rowid of the task just inserted, which ExecuteScalar reads as the
            // first column of the first row.
            string comStr = @"
                        INSERT INTO tbSprintTask(sprintGoalId,[name],[description],author,duration,status,userid)VALUES(@sprintGoalId,@name,@description,@author,@duration,@status,@userid);
                        SELECT last_insert_rowid()
                        ";

            SQLiteParameter[] comPas = {
                new SQLiteParameter("@sprintGoalId", System.Data.DbType.Int32),
                new SQLiteParameter("@name", System.Data.DbType.String),                
                new SQLiteParameter("@description", System.Data.DbType.String),
                new SQLiteParameter("@author", System.Data.DbType.String),
                new SQLiteParameter("@duration", System.Data.DbType.Int32),
                new SQLiteParameter("@status", System.Data.DbType.String),
                new SQLiteParameter("@userid", System.Data.DbType.Int32)};
            // Assignments go by array position, so the seven values must stay in the order of the
            // parameters above; userid is always -1 rather than a value from the entity.
            int i = 0;
            comPas[i++].Value = e.SprintGoalId;
            comPas[i++].Value = e.Name;
            comPas[i++].Value = e.Description;
            comPas[i++].Value = e.Author;
            comPas[i++].Value = e.Duration;            
            comPas[i++].Value = e.Status;
            comPas[i++].Value = -1;

            try
            {
                //插入记录
                object obj = db.ExecuteScalar(CommandType.Text, comStr, comPas) ?? "-1";
                // A null scalar is replaced by "-1", and text that does not parse also maps to -1.
                // A task inserted as row 40 returns 40, while an insert with no readable rowid
                // returns -1.
                int result = int.TryParse(obj.ToString(), out result) ? result : -1;
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Only e.Id is read, and a count of 0 means no task had that id.
        /// </summary>
        public int Remove(string userName, SprintTaskEntity e)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            string comStr = "DELETE FROM tbSprintTask WHERE id = @Id";
            SQLiteParameter[] comPas = { new SQLiteParameter("@Id", System.Data.DbType.Int32) };
            int i = 0;
            comPas[i++].Value = e.Id;

            try
            {
                // The DELETE returns no row, so this reports the number of tasks removed.
                int result = db.ExecuteNonQuery(CommandType.Text, comStr, comPas);
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public int Update(string userName, SprintTaskEntity e)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            // Only status and sprintGoalId are written; name, description, author and duration
            // keep their stored values, so other edits to the entity are not saved here. For
            // example, a task with Id 5, Status 2 and SprintGoalId 3 sets just those two columns
            // on row 5.
            string comStr = "UPDATE tbSprintTask SET status = @status,sprintGoalId = @sprintGoalId WHERE id = @Id";
            SQLiteParameter[] comPas = { 
                new SQLiteParameter("@Id", System.Data.DbType.Int32) ,
                new SQLiteParameter("@status", System.Data.DbType.Int32) ,
                new SQLiteParameter("@sprintGoalId", System.Data.DbType.Int32) };
            int i = 0;
            comPas[i++].Value = e.Id;
            comPas[i++].Value = e.Status;
            comPas[i++].Value = e.SprintGoalId;

            try
            {
                // Like the delete, this UPDATE produces no scalar, so the rows changed are returned.
                int result = db.ExecuteNonQuery(CommandType.Text, comStr, comPas);
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns every task across all goals, or an empty list when the table is empty.
        /// </summary>
        public List<SprintTaskEntity> LoadData(string userName)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            string comStr = "SELECT * FROM tbSprintTask ORDER BY id ASC";
            try
            {
                List<SprintTaskEntity> list = new List<SprintTaskEntity>();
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
        /// Filters on the goal id, and an id with no tasks yields an empty list rather than null.
        /// </summary>
        public List<SprintTaskEntity> LoadDataBySprintGoalId(string userName, int sprintGoalId)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            string comStr = "SELECT * FROM tbSprintTask WHERE sprintGoalId = @sprintGoalId ORDER BY id ASC";
            SQLiteParameter[] comPas = { new SQLiteParameter("@sprintGoalId", System.Data.DbType.Int32) };
            int i = 0;
            comPas[i++].Value = sprintGoalId;
            try
            {
                List<SprintTaskEntity> list = new List<SprintTaskEntity>();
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
        /// Looks the task up by e.Id alone, and the return value of Read is ignored. When nothing
        /// matches, the reader has no rows and _trans hands back a new default entity instead of
        /// null.
        /// </summary>
        public SprintTaskEntity LoadDataById(string userName, SprintTaskEntity e)
        {
            db.connectionString = UserProvider.GetConnectionString(userName);
            string comStr = "SELECT * FROM tbSprintTask WHERE id = @Id ORDER BY id ASC";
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
        /// Reads the current row by column name, so Read must have been called first. Id,
        /// SprintGoalId, Duration and Status pass through the ToInt extension with 0. A NULL Name,
        /// which ToString renders as "", becomes "Untitled", while Description and Author keep ""
        /// for NULL.
        /// </summary>
        private SprintTaskEntity _trans(SQLiteDataReader re)
        {
            if (!re.HasRows) return new SprintTaskEntity();
            SprintTaskEntity e = new SprintTaskEntity();
            e.Id = re["Id"].ToInt(0);
            e.SprintGoalId = re["SprintGoalId"].ToInt(0);
            e.Name = string.IsNullOrEmpty(re["Name"].ToString()) ? "Untitled" : re["Name"].ToString();
            e.Description = re["Description"].ToString();
            e.Author = re["Author"].ToString();
            e.Duration = re["Duration"].ToInt(0);
            e.Status = re["Status"].ToInt(0);
            return e;
        }
    }
}
