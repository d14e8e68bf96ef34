/*
 * Checks the rules the jobs rely on: the ObjectExtend conversions, what blank and unknown rows
 * read back as, how users map to database files, and the SQLite helper classes. The user tests go
 * through controllers made by TestSite. The database test works on its own file under the base
 * directory, which TestSite's static constructor deletes at the start of the next run.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using calvono.Controllers;
using fKanban.Model;
using fKanban.Provider;
using fKanban.Utility.ObjectExtend;
using Melrara.DataBase;
using Xunit;
using static calvono.Tests.TestSite;

namespace calvono.Tests
{
    /// <summary>The rules, branches and error paths that the jobs rest on.</summary>
    public class RuleTests
    {
        [Fact]
        public void ObjectExtendConversions()
        {
            // ToInt returns the given default for null, DBNull, empty text and non-integer text
            // such as 1.5; only 7 parses.
            Assert.Equal(new[] { 7, 3, 3, 3, 3, 0 }, new object[] { "7", null, DBNull.Value, "", "1.5", "x" }
                .Select((o, i) => o.ToInt(i < 5 ? 3 : 0)));
            Assert.Equal(new DateTime(2026, 12, 1), "2026-12-01".ToDateTime(DateTime.Now));
            // Empty or unparsable input gives DateTime.MinValue, not the default passed in.
            Assert.Equal(new[] { DateTime.MinValue, DateTime.MinValue, DateTime.MinValue },
                new object[] { null, "", "not a date" }.Select(o => o.ToDateTime(DateTime.Now)));
            // Default replaces null, DBNull and the number 0, but keeps the string 0.0.
            Assert.Equal(new[] { "d", "d", "d", "0.0", "a" }, new object[] { null, DBNull.Value, 0, "0.0", "a" }.Select(o => o.Default("d")));
        }

        [Fact]
        public void BlankNamesReadAsUntitledAndUnknownIdsAsEmptyEntities()
        {
            UserEntity user;
            OnlineController online = OnlineAsNewUser(out user);
            // Entities saved with a null or empty Name read back as Untitled.
            int story = (int)Json(online.AddUserStory(new UserStoryEntity()), "affectrow");
            int sprint = (int)Json(online.AddSprint(new SprintEntity()), "affectrow");
            int goal = (int)Json(online.AddSprintGoal(new SprintGoalEntity { Name = "" }), "affectrow");
            int task = (int)Json(online.AddSprintTask(new SprintTaskEntity()), "affectrow");
            Assert.Equal(Enumerable.Repeat("Untitled", 4), new[] {
                ((UserStoryEntity)Json(online.LoadUserStoryById(story), "result")).Name,
                ((SprintEntity)Json(online.LoadSprintById(sprint), "result")).Name,
                ((SprintGoalEntity)Json(online.LoadSprintGoalById(goal), "result")).Name,
                ((SprintTaskEntity)Json(online.LoadSprintTaskById(task), "result")).Name });

            // Unknown ids give an empty entity rather than null or an error, so its fields read as
            // type defaults.
            Assert.Equal(0, ((UserStoryEntity)Json(online.LoadUserStoryById(99), "result")).Id);
            Assert.Equal(DateTime.MinValue, ((SprintEntity)Json(online.LoadSprintById(99), "result")).StartDate);
            Assert.Equal(0, ((SprintGoalEntity)Json(online.LoadSprintGoalById(99), "result")).Id);
            Assert.Equal(0, ((SprintTaskEntity)Json(online.LoadSprintTaskById(99), "result")).Id);
        }

        [Fact]
        public void UsersAreTheDatabaseFilesInNameOrder()
        {
            UserEntity first, second;
            OnlineAsNewUser(out first);
            OnlineAsNewUser(out second);
            var provider = new UserProvider();
            var all = provider.GetUserByPara(new UserEntity(0));
            // Ids run from 1 to Count and match the users' positions in ordinal name order.
            Assert.Equal(Enumerable.Range(1, all.Count), all.Select(u => u.Id));
            Assert.Equal(all.Select(u => u.Username).OrderBy(n => n, StringComparer.Ordinal), all.Select(u => u.Username));
            // A nonzero id returns only that user.
            Assert.Equal(second.Username, provider.GetUserByPara(new UserEntity(second.Id)).Single().Username);

            // Adding a name that already exists adds no user.
            UserProvider.Add(new UserEntity { Username = first.Username });
            Assert.Equal(all.Count, provider.GetUserByPara(new UserEntity(0)).Count);

            // An id past the last user throws UserException with that id in its message.
            Exception unknown = Assert.Throws<UserException>(() => provider.GetUserByPara(new UserEntity(all.Count + 1)));
            Assert.Contains((all.Count + 1).ToString(), unknown.Message);
            var online = Controller<OnlineController>();
            // Setting Id directly points the controller at that missing user.
            online.Id = all.Count + 1;
            // The controller actions report the error as JSON: LoadUserStories under err, and
            // LoadSprintTasks as a status string starting with err:.
            Assert.Equal(unknown.Message, Json(online.LoadUserStories(), "err"));
            Assert.StartsWith("err:" + unknown.Message, (string)Json(online.LoadSprintTasks(), "status"));

            // Remove takes the user and drops it from the list.
            UserProvider.Remove(first);
            Assert.DoesNotContain(provider.GetUserByPara(new UserEntity(0)), u => u.Username == first.Username);
        }

        [Fact]
        public void DataBaseHelpersOnAConnectionStringAConnectionAndATransaction()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Guid.NewGuid().ToString("N") + ".database");
            var db = new DataBaseOperatorII(new SQLiteConnectionStringBuilder { DataSource = file }.ConnectionString);
            db.ExecuteNonQuery("CREATE TABLE t(id integer primary key autoincrement, name)");
            var name = new SQLiteParameter("@name", DbType.String) { Value = "a" };
            Assert.Equal(1, db.ExecuteNonQuery(CommandType.Text, "INSERT INTO t(name) VALUES(@name)", name));
            // last_insert_rowid is a 64-bit integer, so the scalar is a long.
            Assert.Equal(2L, db.ExecuteScalar(CommandType.Text, "INSERT INTO t(name) VALUES('b');SELECT last_insert_rowid()"));
            // A query that returns no row gives null.
            Assert.Null(db.ExecuteScalar("SELECT name FROM t WHERE id = 9"));
            var open = new System.Collections.Generic.HashSet<object>();
            // Tracks open SQLite connections through the global Changed event to show that
            // ExecuteDataSet closes its connection.
            SQLiteConnectionEventHandler track = (sender, e) =>
            {
                if (e.EventType == SQLiteConnectionEventType.Opened) open.Add(sender);
                if (e.EventType == SQLiteConnectionEventType.Closed) open.Remove(sender);
            };
            SQLiteConnection.Changed += track;
            Assert.Equal(2, db.ExecuteDataSet("SELECT * FROM t").Tables[0].Rows.Count);
            SQLiteConnection.Changed -= track;
            Assert.Empty(open);
            // The caller disposes the reader; it finds exactly the one row named b.
            using (SQLiteDataReader reader = db.ExecuteReader(CommandType.Text, "SELECT name FROM t WHERE name = @name", new SQLiteParameter("@name", "b")))
            {
                Assert.True(reader.Read());
                Assert.False(reader.Read());
            }

            using (var connection = new SQLiteConnection(db.connectionString))
            {
                // Given a closed connection, the helper opens it and leaves it open afterwards.
                Assert.Equal(2, SqliteHelper.ExecuteNonQuery(connection, CommandType.Text, "UPDATE t SET name = 'c'"));
                Assert.Equal(ConnectionState.Open, connection.State);
                using (SQLiteTransaction transaction = connection.BeginTransaction())
                {
                    Assert.Equal(1, SqliteHelper.ExecuteNonQuery(transaction, CommandType.Text, "DELETE FROM t WHERE id = 1"));
                    // Rolling back undoes the delete, so the count below is still 2.
                    transaction.Rollback();
                }
                Assert.Equal(2L, SqliteHelper.ExecuteScalar(connection, CommandType.Text, "SELECT count(*) FROM t"));
            }

            // The cache keeps copies, so changing a returned parameter does not change what a
            // later lookup returns.
            SqliteHelper.CacheParameters("key", name);
            SQLiteParameter[] cached = SqliteHelper.GetCachedParameters("key");
            cached[0].Value = "changed";
            Assert.Equal("a", SqliteHelper.GetCachedParameters("key")[0].Value);
            // An unknown key returns null.
            Assert.Null(SqliteHelper.GetCachedParameters("none"));
            // A missing table surfaces as SQLiteException from ExecuteReader.
            Assert.Throws<SQLiteException>(() => db.ExecuteReader("SELECT * FROM missing"));
        }
    }
}
