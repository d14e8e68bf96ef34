/*
 * Runs each site job end to end by calling controller actions the way the site joins them, with
 * users created through the dashboard settings action. Each test makes its own user with a random
 * name, so it starts on its own empty database. Results come back as JsonResult or ViewResult and
 * are read through the TestSite helpers or ViewData. The add actions return the new row's id under
 * affectrow, and later calls pass it back to update, load and remove.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using System.Web.Routing;
using calvono.Controllers;
using fKanban.Model;
using fKanban.Provider;
using Xunit;
using static calvono.Tests.TestSite;

namespace calvono.Tests
{
    /// <summary>One test a job of JOBS.md, through the controllers as the site joins them.</summary>
    public class JobTests
    {
        [Fact]
        public void HomePageAndRoutes()
        {
            var home = Controller<HomeController>();
            Assert.IsType<ViewResult>(home.Index());
            Assert.Equal("示例 Demo", home.ViewBag.Title);

            var routes = new RouteCollection();
            MvcApplication.RegisterRoutes(routes);
            // Path is the app-relative URL that the fake request reports, and route matching reads
            // it.
            var context = new FakeHttpContext { Path = "~/Online/fKanban/3/4/5" };
            RouteData data = routes.GetRouteData(context);
            // All three ids are optional in the board route; given here, they arrive as strings.
            Assert.Equal(new object[] { "Online", "fKanban", "3", "4", "5" },
                new[] { "controller", "action", "id", "userStoryId", "sprintId" }.Select(k => data.Values[k]));
            context.Path = "~/";
            data = routes.GetRouteData(context);
            Assert.Equal(new object[] { "Home", "Index" }, new[] { "controller", "action" }.Select(k => data.Values[k]));
        }

        [Fact]
        public void SettingsCreatesTheUsersDatabase()
        {
            // A random name keeps the new database file apart from other tests and earlier runs.
            string name = "u" + Guid.NewGuid().ToString("N");
            Assert.IsType<ViewResult>(Controller<DashboardController>().Settings());
            AssertJson("success", Controller<DashboardController>().Settings(name, "p", "e@f.g", 2), "response");
            // The connection string names the file after a data source= prefix, so stripping the
            // prefix gives the path to check.
            Assert.True(File.Exists(UserProvider.GetConnectionString(name).Replace("data source=", "")));
            Assert.Contains(new UserProvider().GetUserByPara(new UserEntity(0)), u => u.Username == name);
        }

        [Fact]
        public void TeamListAndUserList()
        {
            UserEntity user;
            OnlineAsNewUser(out user);
            // With id 0, the board action returns the DashboardList view listing every user.
            var list = (ViewResult)Controller<OnlineController>().fKanban(0);
            Assert.Equal("DashboardList", list.ViewName);
            Assert.Contains(((IList<UserEntity>)list.Model), u => u.Username == user.Username);
            var users = (IList<UserEntity>)((ViewResult)Controller<OnlineController>().Users(user.Id)).Model;
            Assert.Equal(user.Username, users.Single().Username);
        }

        [Fact]
        public void ProductBacklog()
        {
            UserEntity user;
            OnlineController online = OnlineAsNewUser(out user);
            int low = (int)Json(online.AddUserStory(new UserStoryEntity { Name = "low", Importance = 1 }), "affectrow");
            int high = (int)Json(online.AddUserStory(new UserStoryEntity { Name = "high", Importance = 5 }), "affectrow");
            // Updating low to importance 9 lifts it above high (5) in the importance-ordered list
            // checked next.
            AssertJson(1, online.UpdateUserStory(new UserStoryEntity(low) { Name = "top", Importance = 9, Notes = "n" }), "affectrow");

            var stories = (List<UserStoryEntity>)Json(online.LoadUserStories(), "result");
            Assert.Equal(new[] { "top", "high" }, stories.Select(s => s.Name));
            Assert.Equal("n", ((UserStoryEntity)Json(online.LoadUserStoryById(low), "result")).Notes);
            var page = (ViewResult)online.fKanban(user.Id);
            // The board page for a user keeps stories in id order, so low still comes before high.
            Assert.Equal(new[] { low, high }, ((List<UserStoryEntity>)page.ViewData["userStories"]).Select(s => s.Id));

            AssertJson(1, online.RemoveUserStory(high), "affectrow");
            // A second remove of the same id affects no row and returns 0 rather than failing.
            AssertJson(0, online.RemoveUserStory(high), "affectrow");
            Assert.IsType<ViewResult>(online.Manage());
        }

        [Fact]
        public void SprintsOfAStoryWithTheirDays()
        {
            UserEntity user;
            OnlineController online = OnlineAsNewUser(out user);
            int story = (int)Json(online.AddUserStory(new UserStoryEntity { Name = "story" }), "affectrow");
            DateTime today = DateTime.Today;
            // Dates are relative to today, so the expected day counts hold on any run.
            int begun = (int)Json(online.AddSprint(new SprintEntity { UserStoryId = story, Name = "begun", StartDate = today.AddDays(-2), DemoDate = today.AddDays(7) }), "affectrow");
            int over = (int)Json(online.AddSprint(new SprintEntity { UserStoryId = story, StartDate = today.AddDays(-20), DemoDate = today.AddDays(-11) }), "affectrow");
            int later = (int)Json(online.AddSprint(new SprintEntity { UserStoryId = story, StartDate = today.AddDays(5), DemoDate = today.AddDays(14) }), "affectrow");
            // A sprint of another story counts in LoadSprints but not in this story's list.
            online.AddSprint(new SprintEntity { UserStoryId = story + 1, StartDate = today, DemoDate = today });
            // The update replaces both dates, so over runs from 19 to 10 days ago: ten days
            // counting both ends.
            AssertJson(1, online.UpdateSprint(new SprintEntity(over) { UserStoryId = story, Name = "over", StartDate = today.AddDays(-19), DemoDate = today.AddDays(-10) }), "affectrow");

            Assert.Equal(3, (int)Json(online.LoadSprintsByUserStoryId(story), "rows"));
            Assert.Equal(4, (int)Json(online.LoadSprints(), "rows"));
            Assert.Equal(today.AddDays(-19), ((SprintEntity)Json(online.LoadSprintById(over), "result")).StartDate);

            var page = (ViewResult)online.fKanban(user.Id, story);
            Assert.Equal("Sprint", page.ViewName);
            Assert.Equal("story", ((UserStoryEntity)page.ViewData["userStory"]).Name);
            var sprints = ((List<SprintEntity>)page.ViewData["sprints"]).ToDictionary(s => s.Id);
            // Order is duration, passed, left, ProgressValue, ProgressLength. Begun spans day -2
            // to +7, which is 10 days counting both ends; today is day 3, leaving 7; 3 of 10 gives
            // 30, and the length is three times that.
            Assert.Equal(new object[] { 10, 3, 7, 30, 90 }, Days(sprints[begun]));
            // A finished sprint is expected to stop at its duration: 10 passed, 0 left, 100 and
            // 300.
            Assert.Equal(new object[] { 10, 10, 0, 100, 300 }, Days(sprints[over]));
            // A sprint not yet started has 0 passed and all 10 days left; the progress text below
            // shows passed over duration.
            Assert.Equal(new object[] { 10, 0, 10, 0, 0 }, Days(sprints[later]));
            Assert.Equal("(第3/10天)", sprints[begun].Progress);

            AssertJson(1, online.RemoveSprint(later), "affectrow");
        }

        private static object[] Days(SprintEntity s)
        {
            return new object[] { s.Duration, s.DatePassed, s.DateLeft, s.ProgressValue, s.ProgressLength };
        }

        [Fact]
        public void KanbanBoardSplitsTasksAndSumsDurations()
        {
            UserEntity user;
            OnlineController online = OnlineAsNewUser(out user);
            // Goals of sprint 7 appear on the board below; the sprint 8 goal must not.
            int goal = (int)Json(online.AddSprintGoal(new SprintGoalEntity { SprintId = 7, Name = "goal" }), "affectrow");
            int empty = (int)Json(online.AddSprintGoal(new SprintGoalEntity { SprintId = 7, Name = "empty" }), "affectrow");
            online.AddSprintGoal(new SprintGoalEntity { SprintId = 8 });
            // UpdateSprintGoal reports its count under rows, not affectrow.
            AssertJson(1, online.UpdateSprintGoal(new SprintGoalEntity(empty) { SprintId = 7, Name = "renamed" }), "rows");
            Assert.Equal("renamed", ((SprintGoalEntity)Json(online.LoadSprintGoalById(empty), "result")).Name);
            Assert.Equal(2, (int)Json(online.LoadSprintGoalsBySprintId(7), "rows"));
            foreach (var task in new[] { Tuple.Create(1, 0), Tuple.Create(2, 0), Tuple.Create(4, 1), Tuple.Create(8, 2) })
                online.AddSprintTask(new SprintTaskEntity { SprintGoalId = goal, Duration = task.Item1, Status = task.Item2 });

            // With user, story and sprint ids, the board action renders the Kanban view for that
            // sprint's goals.
            var page = (ViewResult)online.fKanban(user.Id, 1, 7);
            Assert.Equal("Kanban", page.ViewName);
            // nav joins the user id and the story id with slashes and ends in a slash.
            Assert.Equal(user.Id + "/1/", page.ViewData["nav"]);
            var goals = (List<SprintGoalEntity>)page.ViewData["goals"];
            Assert.Equal(new[] { "goal", "renamed" }, goals.Select(g => g.Name));
            Assert.Equal(new[] { 2, 1, 1 }, new[] { goals[0].Todos.Count, goals[0].Doings.Count, goals[0].Dones.Count });
            // Goal duration is the sum of its task durations, 1+2+4+8 = 15, and each column sums
            // its own: 3, 4 and 8.
            Assert.Equal(new[] { 15, 3, 4, 8 }, new[] { goals[0].Duration, goals[0].DurationToDo, goals[0].DurationDoing, goals[0].DurationDone });
            // A goal without tasks keeps its column lists null, not empty.
            Assert.Null(goals[1].Todos);

            AssertJson(1, online.RemoveSprintGoal(empty), "affectrow");
        }

        [Fact]
        public void SprintTasksMoveBetweenColumnsAndGoals()
        {
            UserEntity user;
            OnlineController online = OnlineAsNewUser(out user);
            int first = (int)Json(online.AddSprintGoal(new SprintGoalEntity { SprintId = 3 }), "affectrow");
            int second = (int)Json(online.AddSprintGoal(new SprintGoalEntity { SprintId = 3 }), "affectrow");
            // The update below sends no Duration, yet the reloaded task is expected to keep 2.
            int task = (int)Json(online.AddSprintTask(new SprintTaskEntity { SprintGoalId = first, Name = "t", Duration = 2 }), "affectrow");
            online.AddSprintTask(new SprintTaskEntity { SprintGoalId = first });

            // Changing SprintGoalId and Status in one update moves the task to the second goal's
            // Done column.
            AssertJson(1, online.UpdateSprintTask(new SprintTaskEntity(task) { SprintGoalId = second, Status = (int)EnumSprintTaskStatus.Done }), "rows");
            var moved = (SprintTaskEntity)Json(online.LoadSprintTaskById(task), "result");
            Assert.Equal(new[] { second, 2, 2 }, new[] { moved.SprintGoalId, moved.Status, moved.Duration });
            Assert.Equal(1, (int)Json(online.LoadSprintTasksBySprintGoalId(second), "rows"));
            Assert.Equal(2, (int)Json(online.LoadSprintTasks(), "rows"));
            var goals = (List<SprintGoalEntity>)((ViewResult)online.fKanban(user.Id, 1, 3)).ViewData["goals"];
            Assert.Equal(task, goals[1].Dones.Single().Id);

            AssertJson(1, online.RemoveSprintTask(task), "rows");
            // Remove counts under rows; a repeat removes nothing and returns 0.
            AssertJson(0, online.RemoveSprintTask(task), "rows");
        }

        [Fact]
        public void DashboardPages()
        {
            var dashboard = Controller<DashboardController>();
            Assert.IsType<ViewResult>(dashboard.Index());
            Assert.IsType<ViewResult>(dashboard.Kanban(1));
            Assert.IsType<ViewResult>(dashboard.Sprint(1));
            Assert.Equal("冲刺 Sprint", dashboard.ViewBag.Title);
        }

        [Fact]
        public void PlainKanbanAndSprintPages()
        {
            var online = Controller<OnlineController>();
            // The plain Online Kanban and Sprint actions pass no view data, unlike fKanban.
            Assert.Empty(((ViewResult)online.Kanban(1)).ViewData);
            Assert.Empty(((ViewResult)online.Sprint(1)).ViewData);
        }
    }
}
