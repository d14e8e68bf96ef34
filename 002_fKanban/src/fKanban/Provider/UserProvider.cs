/*
 * Maps each user to its own SQLite file, named after the user, under a DataBase folder in the
 * application's base directory. Add creates that file and its four tables, Remove deletes it,
 * GetUserByPara lists users by scanning the folder for .database files, and GetConnectionString
 * builds the connection string the other providers use to reach the same path. There is no user
 * table; the files themselves are the user list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using fKanban.Model;
using Melrara.DataBase;

namespace fKanban.Provider
{
    public class UserProvider
    {
        /// <summary>
        /// 新增数据库文件
        /// </summary>
        /// <param name="entity"></param>
        public static void Add(UserEntity entity)
        {
            if(null == entity)
            {
                throw new ArgumentNullException("entity");
            }
            // User "anna" maps to <base directory>DataBase\anna.database; nothing is inserted
            // between the two parts, so the path relies on BaseDirectory ending with a separator.
            string sqlDbFileName = AppDomain.CurrentDomain.BaseDirectory + string.Format(@"DataBase\{0}.database", entity.Username);
            // A name with a directory part would put the file outside the DataBase folder.
            if(Path.GetFileName(entity.Username) != entity.Username)
            {
                throw new UserException(string.Format("User name {0} is not a file name", entity.Username));
            }
            // An existing file is left as it is and no tables are created, so a second Add for the
            // same user has no further effect.
            if(File.Exists(sqlDbFileName))
            {
                return;
            }
            try
            {
                // CreateFile makes an empty database file; each CREATE TABLE below then runs on
                // its own connection, opened and closed by SqliteHelper.
                System.Data.SQLite.SQLiteConnection.CreateFile(sqlDbFileName);
                // Create the Table of DB
                DataBaseOperatorII sqlOpt = new DataBaseOperatorII(GetConnectionString(entity.Username));
                //创建过程故事相关数据库
                sqlOpt.ExecuteNonQuery(@"CREATE TABLE tbUserStories(id integer primary key autoincrement,role,ability,benefit,name,importance int,estimate int,owner,status,notes,userid integer)");

                // In tbSprint only id and userid have a declared type; userStoryId and the date
                // columns are untyped, so SQLite keeps whatever value is bound.
                sqlOpt.ExecuteNonQuery(@"CREATE TABLE tbSprint(id integer primary key autoincrement,userStoryId,name,description,duration,startDate,demoDate,productManager,ScrumMaster,testManager,userid integer)");
                sqlOpt.ExecuteNonQuery(@"CREATE TABLE tbSprintGoal(id integer primary key autoincrement,sprintId integer,name,description,duration,userid integer)");
                sqlOpt.ExecuteNonQuery(@"CREATE TABLE tbSprintTask(id integer primary key autoincrement,sprintGoalId integer,name,description,author,duration,status,userid integer)");
            }
            catch(Exception)
            {
                throw;
            }
        }
        //删除
        public static void Remove(UserEntity entity)
        {
            if(null == entity)
            {
                throw new ArgumentNullException("entity");
            }
            string sqlDbFileName = AppDomain.CurrentDomain.BaseDirectory + string.Format(@"DataBase\{0}.database", entity.Username);
            // A name with a directory part would put the file outside the DataBase folder.
            if(Path.GetFileName(entity.Username) != entity.Username)
            {
                throw new UserException(string.Format("User name {0} is not a file name", entity.Username));
            }
            try
            {
                // A missing file is not an error; Remove then does nothing.
                if(File.Exists(sqlDbFileName))
                    File.Delete(sqlDbFileName);
            }
            catch(Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 按条件查找用户：用户即Add创建的数据库文件，Id为按名称排序的序号(从1开始)，entity.Id大于0时按Id筛选
        /// </summary>
        /// <param name="entity"></param>
        /// <returns>没有用户时返回null</returns>
        public IList<UserEntity> GetUserByPara(UserEntity entity)
        {
            string prefix = AppDomain.CurrentDomain.BaseDirectory + @"DataBase\";
            List<string> names = new List<string>();
            // GetDirectoryName strips the trailing separator from prefix to name the DataBase
            // folder; GetFiles returns full paths under that folder, which is why the StartsWith
            // test holds and the Substring can cut off both prefix and the .database suffix.
            foreach(string file in Directory.GetFiles(Path.GetDirectoryName(prefix + "x.database")))
            {
                if(file.StartsWith(prefix) && file.EndsWith(".database"))
                    names.Add(file.Substring(prefix.Length, file.Length - prefix.Length - ".database".Length));
            }
            // Ids are 1-based positions after an ordinal sort, so "Alice" gets 1 and "bob" gets 2
            // because 'A' sorts before 'b'; adding or removing a file can shift the Ids of later
            // names.
            names.Sort(StringComparer.Ordinal);
            List<UserEntity> users = new List<UserEntity>();
            for(int i = 0; i < names.Count; i++)
            {
                if(entity.Id <= 0 || entity.Id == i + 1)
                    users.Add(new UserEntity(i + 1) { Username = names[i] });
            }
            // A positive Id with no match throws, while an Id of 0 or less on an empty folder
            // returns null rather than an empty list.
            if(entity.Id > 0 && users.Count == 0)
            {
                throw new UserException(string.Format("User {0} does not exist", entity.Id));
            }
            return users.Count == 0 ? null : users;
        }
        /// <summary>
        /// 获取连接字符串
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public static string GetConnectionString(string userName)
        {
            System.Data.SQLite.SQLiteConnectionStringBuilder sb = new System.Data.SQLite.SQLiteConnectionStringBuilder();
            sb.DataSource = AppDomain.CurrentDomain.BaseDirectory + string.Format(@"DataBase\{0}.database", userName);
            return sb.ConnectionString;
        }
    }
}
