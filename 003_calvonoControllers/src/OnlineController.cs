/*
 * Serves a kanban-style backlog tool over ASP.NET MVC: one page action chooses among a team list,
 * a backlog, a sprint list and a kanban board by which route ids are positive, and the remaining
 * actions return partial view templates or wrap a single provider call in a JSON envelope. Every
 * provider call is keyed by UserName, which reads the user Id from session state and looks that
 * user up again through the user provider on each access. fKanban writes the route id into the
 * session, so later AJAX calls in the same session act on that user's data; until then the Id
 * defaults to 1. JSON actions catch every exception, but the error shapes differ: the user story,
 * sprint and some load or remove actions return an err field, while the goal and task add, update
 * and remove actions return a status text starting with "err:" and zero counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using fKanban.Model;
using fKanban.Provider;


namespace calvono.Controllers
{
    /// <summary>
    /// Holds no per-request state of its own besides the provider fields; the current user travels
    /// only through the Session "Id" entry.
    /// </summary>
    public class OnlineController : Controller
    {

        /// <summary>
        /// Each provider is created with the controller instance, and every call on it takes the
        /// user name as its first argument to select that user's data.
        /// </summary>
        private UserStoryProvider userStoryProvider = new UserStoryProvider();
        private SprintProvider sprintProvider = new SprintProvider();
        private SprintGoalProvider sprintGoalProvider = new SprintGoalProvider();
        private SprintTaskProvider sprintTaskProvider = new SprintTaskProvider();
        private UserProvider userProvider = new UserProvider();

        /// <summary>
        /// 当前用户Id，保存在Session中，未设置时为1
        /// </summary>
        public int Id
        {
            // A missing session entry yields 1; the cast assumes whatever is stored under "Id" is
            // a boxed int, as the setter writes it.
            get { return Session["Id"] == null ? 1 : (int)Session["Id"]; }
            set { Session["Id"] = value; }
        }

        /// <summary>
        /// 当前用户名，即其数据库文件名
        /// </summary>
        private string UserName { get { return userProvider.GetUserByPara(new UserEntity(Id))[0].Username; } }

        #region IndexPage
        /// <summary>
        /// 看板页(主页面)
        /// </summary>
        /// <param name="id">UsersId</param>
        /// <param name="userStoryId">UserStoriesId</param>
        /// <param name="sprintId">SprintId</param>
        /// <returns></returns>
        public ActionResult fKanban(int id = 1, int userStoryId = 0, int sprintId=0)
        {
            // Default title, overwritten in every branch below.
            ViewBag.Title = "需求池管理 Dashboard Manage";            
            // The chained assignment writes the route id into the session before any UserName
            // access, so every lookup in this request and later ones uses this id, including zero
            // or negative ids that fall through to the team list.
            ViewData["Id"] = Id = id;
            ViewData["userStoryId"] = userStoryId;
            ViewData["sprintId"] = sprintId;
            List<SprintGoalEntity> sprintGoals;

            // Branches are tried from most to least specific. For example, id=2, userStoryId=5,
            // sprintId=0 skips this one and takes the sprint branch, while id=2 alone reaches the
            // backlog branch.
            if (id > 0 && userStoryId > 0&&sprintId>0)//fKanban.Kanban
            {
                // UserName is a property that queries the user provider each time it is read, so
                // this line and each loop iteration below repeat that lookup.
                sprintGoals = sprintGoalProvider.LoadDataBySprintId(UserName, sprintId);
                // A null goal list is passed to the view as null; goals are only enriched when the
                // list exists.
                if (sprintGoals != null)
                {
                    foreach (var item in sprintGoals)
                    {
                        // One task query per goal; goals whose task list is null or empty keep
                        // whatever bucket and duration values the entity started with.
                        item.Tasks = sprintTaskProvider.LoadDataBySprintGoalId(UserName, item.Id);
                        if (item.Tasks != null && item.Tasks.Count > 0)
                        {
                            // Tasks are split by status into three lists; a task whose status
                            // matches none of the three values is counted in the total Duration
                            // but in no bucket.
                            item.Todos = item.Tasks.Where(x => x.Status == (int)EnumSprintTaskStatus.ToDo).ToList();
                            item.Doings = item.Tasks.Where(x => x.Status == (int)EnumSprintTaskStatus.Doing).ToList();
                            item.Dones = item.Tasks.Where(x => x.Status == (int)EnumSprintTaskStatus.Done).ToList();
                            item.Duration = item.Tasks.Select(x => x.Duration).Sum();
                            item.DurationToDo = item.Todos.Select(x => x.Duration).Sum();
                            item.DurationDoing = item.Doings.Select(x => x.Duration).Sum();
                            item.DurationDone = item.Dones.Select(x => x.Duration).Sum();
                        }
                    }
                }

                ViewData["goals"] = sprintGoals;

                ViewBag.Title = "看板管理 Kanban Manage";
                
                // navParent is the back-link label and nav the relative path it points to.
                ViewData["navParent"] = "<<";
                // Back path to the sprint list of this story, e.g. "2/5/" for user 2 and story 5.
                ViewData["nav"] = string.Format("{0}/{1}/", id, userStoryId);

                return View("Kanban");
            }

            if (id > 0 && userStoryId > 0)//fKanban.Sprint
            {
                // Sprints are enriched in place with day counts and progress fields the Sprint
                // view reads.
                List<SprintEntity> sprints = sprintProvider.LoadDataByUserStoryId(UserName, userStoryId);

                foreach (var item in sprints)
                {
                    var d0 = item.StartDate;
                    var d1 = item.DemoDate;
                    // Inclusive day count: a demo date nine days after the start date gives a
                    // Duration of 10.
                    item.Duration = (d1 - d0).Days + 1;
                    // Days elapsed counting the start day as day 1; before the start date the
                    // value is clamped to 0, so DateLeft equals Duration.
                    item.DatePassed = Math.Max(0, (DateTime.Today - d0).Days + 1);
                    item.DateLeft = item.Duration - item.DatePassed;
                    // Progress reads as day passed over total days, e.g. 4 of 10.
                    item.Progress = string.Format("(第{0}/{1}天)", item.DatePassed, item.Duration);
                    // Once the demo date is past, elapsed days are capped at Duration, nothing is
                    // left, and the label switches to showing only the cycle length.
                    if (item.DatePassed > item.Duration)
                    {
                        item.DatePassed = item.Duration;
                        item.DateLeft = 0;
                        item.Progress = string.Format("周期({0}天)", item.Duration);
                    }
                    // Percentage rounded half up by adding 0.5 before truncation: 3 of 10 days
                    // gives 30, 2 of 3 gives 66.67 + 0.5, truncated to 67.
                    item.ProgressValue = (int)(0.5 + 100d * ((item.DatePassed * 1d) / (item.Duration * 1d)));
                    // Bar length is three units per percent, so a finished sprint is 300 long.
                    item.ProgressLength = item.ProgressValue * 3;
                }

                ViewData["sprints"] = sprints;

                // The parent story is loaded by an entity carrying only its Id and shown above the
                // sprint list.
                ViewData["userStory"] = userStoryProvider.LoadDataById(UserName, new UserStoryEntity() { Id = userStoryId });
                ViewBag.Title = "迭代管理 Sprint Manage";

                ViewData["navParent"] = "<<";
                // Back path to this user's backlog, e.g. "2/".
                ViewData["nav"] = string.Format("{0}/", id);
                
                return View("Sprint");
            }

            // Backlog page for the user; IsAuthenticated is always true, so the manage title is
            // always chosen.
            if (id > 0)//Users.UserStories
            {
                ViewBag.Title = IsAuthenticated ? "需求池管理 Product Backlog Manage" : "需求池 Product Backlog";
                
                ViewData["navParent"] = "";
                ViewData["nav"] = "";

                ViewData["userStories"] = userStoryProvider.LoadData(UserName);
                // Renders the view named after this action with the user's stories in ViewData.
                return View();//路由    /{controller}/{action}/{id}
            }

            // Reached only when id is zero or negative; the team list is the model passed to
            // DashboardList.
            ViewBag.Title = "团队列表Teamlist";
            ViewData["nav"] = "";
            ViewData["navParent"] = "";
            // The user lookup is given an entity built with 0, and whatever list it returns
            // becomes the view model.
            return View("DashboardList", userProvider.GetUserByPara(new UserEntity(0)));
        }

        /// <summary>
        /// Renders the Kanban view without data; the id argument is not used, and fKanban is the
        /// action that fills the board.
        /// </summary>
        public ActionResult Kanban(int id)//{userDashboardId}.fKanban.Kanban
        {
            return View();
        }

        /// <summary>
        /// Renders the Sprint view without data; the id argument is not used.
        /// </summary>
        public ActionResult Sprint(int id)
        {
            return View();
        }

        /// <summary>
        /// 用户管理列表
        /// </summary>
        /// <returns></returns>
        public ActionResult Manage()
        {
            // The back link points to the fKanban path.
            ViewBag.Title = "需求池UserStories";

            ViewData["navParent"] = "<<";
            ViewData["nav"] = "fKanban/";

            return View();
        } 
        #endregion

        #region views
        /// <summary>
        /// 第一次创建数据库
        /// </summary>
        /// <returns></returns>
        public ActionResult Register()
        {
            // Renders the database creation form; this action itself only sets the title.
            ViewBag.Title = "创建数据库Create Database";

            return View();
        } 
        #endregion

        #region PartialViews

        /// <summary>
        /// Row and item templates are partial views the board page can request separately.
        /// </summary>
        public PartialViewResult KanbanRowTemplateControl()
        {
            return PartialView();
        }

        public PartialViewResult KanbanItemTemplateControl()
        {
            return PartialView();
        }


        #region UserStories

        /// <summary>
        /// UserSotry添加/修改表单部分视图
        /// </summary>
        /// <returns></returns>
        public PartialViewResult UserSotryAddControl()
        {
            return PartialView();
        }

        /// <summary>
        /// 添加一个UserStory
        /// </summary>
        /// <param name="entity">要添加的UserStory对象</param>
        /// <returns>查询到的UserStory对象及影响行数</returns>
        [HttpPost]
        public ActionResult AddUserStory(UserStoryEntity entity)
        {
            try
            {
                // The count comes from the provider; the envelope always reports rows as 1
                // regardless of it.
                int affectRow = userStoryProvider.Add(UserName, entity);
                return Json(new { status = "ok", isAuthenticated = IsAuthenticated, affectrow = affectRow, rows = 1 });
            }
            catch (Exception ex)
            {
                // Any exception, including one from the UserName lookup, becomes a JSON object
                // with only an err message and no status field.
                return Json(new { err = ex.Message });
            }

        }

        /// <summary>
        /// 更新一个UserStory
        /// </summary>
        /// <param name="entity">要更新的UserStory对象</param>
        /// <returns>查询到的UserStory对象及影响行数</returns>
        [HttpPost]
        public ActionResult UpdateUserStory(UserStoryEntity entity)
        {
            try
            {
                // Same envelope as AddUserStory; the entity must carry the Id of the story to
                // update.
                int affectRow = userStoryProvider.Update(UserName, entity);
                return Json(new { status = "ok", isAuthenticated = IsAuthenticated, affectrow = affectRow, rows = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { err = ex.Message });
            }

        }

        /// <summary>
        /// 删除一个UserStory
        /// </summary>
        /// <param name="id">要删除的UserStory对象的Id</param>
        /// <returns>删除的UserStory对象及影响行数</returns>
        [HttpPost]
        public ActionResult RemoveUserStory(int id)
        {
            try
            {
                // Removal passes an entity built from the id alone.
                int affectRow = userStoryProvider.Remove(UserName, new UserStoryEntity(id));
                return Json(new { status = "ok", isAuthenticated = IsAuthenticated, affectrow = affectRow });
            }
            catch (Exception ex)
            {
                return Json(new { err = ex.Message });
            }
        }

        /// <summary>
        /// 加载用户所有UserStory
        /// </summary>
        /// <returns>查询到的UserStory对象集合</returns>
        [HttpPost]
        public ActionResult LoadUserStories()
        {
            try
            {
                List<UserStoryEntity> list = userStoryProvider.LoadData(UserName);
                // rows mirrors the list length; if the provider returned null, reading Count
                // throws and the catch returns the err shape.
                return Json(new { status = "ok", isAuthenticated = IsAuthenticated, result = list, rows = list.Count });
            }
            catch (Exception ex)
            {
                return Json(new { err = ex.Message });
            }

        }

        /// <summary>
        /// 加载一个UserStory
        /// </summary>
        /// <param name="id">要加载的UserStory对象的Id</param>
        /// <returns>查询到的UserStory对象及影响行数</returns>
        [HttpPost]
        public ActionResult LoadUserStoryById(int id)
        {
            try
            {
                UserStoryEntity entity = userStoryProvider.LoadDataById(UserName, new UserStoryEntity(id));
                // The requested id is echoed back beside the loaded entity.
                return Json(new { status = "ok", isAuthenticated = IsAuthenticated, result = entity, id = id, rows = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { err = ex.Message });
            }

        }


        #endregion


        #region Sprints

        /// <summary>
        /// SprintEntity添加/修改表单部分视图
        /// </summary>
        /// <returns></returns>
        public PartialViewResult SprintAddControl()
        {
            return PartialView();
        }


        /// <summary>
        /// 添加一个Sprint
        /// </summary>
        /// <param name="entity">要添加的Sprint对象</param>
        /// <returns>查询到的Sprint对象及影响行数</returns>
        [HttpPost]
        public ActionResult AddSprint(SprintEntity entity)
        {
            try
            {
                // Same envelope shape as the user story actions.
                int affectRow = sprintProvider.Add(UserName, entity);

                return Json(new { status = "ok", isAuthenticated = IsAuthenticated, affectrow = affectRow, rows = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { err = ex.Message });
            }

        }

        /// <summary>
        /// 更新一个Sprint
        /// </summary>
        /// <param name="entity">要更新的Sprint对象</param>
        /// <returns>查询到的Sprint对象及影响行数</returns>
        [HttpPost]
        public ActionResult UpdateSprint(SprintEntity entity)
        {
            try
            {
                int affectRow = sprintProvider.Update(UserName, entity);
                return Json(new { status = "ok", isAuthenticated = IsAuthenticated, affectrow = affectRow, rows = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { err = ex.Message });
            }

        }

        /// <summary>
        /// 删除一个Sprint
        /// </summary>
        /// <param name="id">要删除的Sprint对象的Id</param>
        /// <returns>删除的Sprint对象及影响行数</returns>
        [HttpPost]
        public ActionResult RemoveSprint(int id)
        {
            try
            {
                // The response has no rows field, only the provider's affected count.
                int affectRow = sprintProvider.Remove(UserName, new SprintEntity(id));
                return Json(new { status = "ok", isAuthenticated = IsAuthenticated, affectrow = affectRow });
            }
            catch (Exception ex)
            {
                return Json(new { err = ex.Message });
            }
        }

        /// <summary>
        /// 加载某UserStory的所有Sprint
        /// </summary>
        /// <returns>查询到的Sprint对象集合</returns>
        [HttpPost]
        public ActionResult LoadSprintsByUserStoryId(int userStoryId)
        {
            try
            {
                List<SprintEntity> list = sprintProvider.LoadDataByUserStoryId(UserName, userStoryId);
                // Loads only the sprints of one story, unlike LoadSprints which loads all of the
                // user's sprints.
                return Json(new { status = "ok", isAuthenticated = IsAuthenticated, result = list, rows = list.Count });
            }
            catch (Exception ex)
            {
                return Json(new { err = ex.Message });
            }

        }

        /// <summary>
        /// 加载所有Sprint
        /// </summary>
        /// <returns>查询到的Sprint对象集合</returns>
        [HttpPost]
        public ActionResult LoadSprints()
        {
            try
            {
                List<SprintEntity> list = sprintProvider.LoadData(UserName);
                return Json(new { status = "ok", isAuthenticated = IsAuthenticated, result = list, rows = list.Count });
            }
            catch (Exception ex)
            {
                return Json(new { err = ex.Message });
            }

        }

        /// <summary>
        /// 加载一个Sprint
        /// </summary>
        /// <param name="id">要加载的Sprint对象的Id</param>
        /// <returns>查询到的Sprint对象及影响行数</returns>
        [HttpPost]
        public ActionResult LoadSprintById(int id)
        {
            try
            {
                SprintEntity entity = sprintProvider.LoadDataById(UserName, new SprintEntity(id));
                // This envelope omits isAuthenticated and rows, unlike the other load-by-id
                // actions.
                return Json(new { status = "ok", result = entity, id = id });
            }
            catch (Exception ex)
            {
                return Json(new { err = ex.Message });
            }

        } 
        #endregion


        #region SprintGoals

        /// <summary>
        /// SprintGoalEntity添加/修改表单部分视图
        /// </summary>
        /// <returns></returns>
        public PartialViewResult GoalAddControl()
        {
            return PartialView();
        }


        /// <summary>
        /// 添加一个SprintGoal
        /// </summary>
        /// <param name="entity">要添加的SprintGoal对象</param>
        /// <returns>查询到的SprintGoal对象及影响行数</returns>
        [HttpPost]
        public ActionResult AddSprintGoal(SprintGoalEntity entity)
        {
            try
            {
                // Goal and task add, update and remove actions report failure through the status
                // text, so callers cannot rely on an err field here.
                int affectRow = sprintGoalProvider.Add(UserName, entity);
                return Json(new { status = "ok", affectrow = affectRow, rows = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { status = "err:" + ex.Message, affectrow = 0, rows = 0 });
            }
        }

        /// <summary>
        /// 更新一个SprintGoal
        /// </summary>
        /// <param name="entity">要更新的SprintGoal对象</param>
        /// <returns>查询到的SprintGoal对象及影响行数</returns>
        [HttpPost]
        public ActionResult UpdateSprintGoal(SprintGoalEntity entity)
        {
            try
            {
                int affectRow = sprintGoalProvider.Update(UserName, entity);
                // The provider's count is sent as rows, and affectrow is fixed at 0.
                return Json(new { status = "ok", affectrow = 0, rows = affectRow });
            }
            catch (Exception ex)
            {
                return Json(new { status = "err:" + ex.Message, affectrow = 0, rows = 0 });
            }
        }

        /// <summary>
        /// 删除一个SprintGoal
        /// </summary>
        /// <param name="id">要删除的SprintGoal对象的Id</param>
        /// <returns>删除的SprintGoal对象及影响行数</returns>
        [HttpPost]
        public ActionResult RemoveSprintGoal(int id)
        {
            try
            {
                // Unlike the other goal actions, failure here uses the err shape.
                int affectRow = sprintGoalProvider.Remove(UserName, new SprintGoalEntity(id));
                return Json(new { status = "ok", isAuthenticated = IsAuthenticated, affectrow = affectRow });
            }
            catch (Exception ex)
            {
                return Json(new { err = ex.Message });
            }
        }

        /// <summary>
        /// 加载某Sprint得所有SprintGoal
        /// </summary>
        /// <returns>查询到的SprintGoal对象集合</returns>
        [HttpPost]
        public ActionResult LoadSprintGoalsBySprintId(int sprintId)
        {
            try
            {
                // Returns the goals without the task buckets and durations that fKanban computes
                // for the board.
                List<SprintGoalEntity> list = sprintGoalProvider.LoadDataBySprintId(UserName, sprintId);
                return Json(new { status = "ok", isAuthenticated = IsAuthenticated, result = list, rows = list.Count });
            }
            catch (Exception ex)
            {
                return Json(new { err = ex.Message });
            }
        }


        /// <summary>
        /// 加载一个SprintGoal
        /// </summary>
        /// <param name="id">要加载的SprintGoal对象的Id</param>
        /// <returns>查询到的SprintGoal对象及影响行数</returns>
        [HttpPost]
        public ActionResult LoadSprintGoalById(int id)
        {
            try
            {
                SprintGoalEntity entity = sprintGoalProvider.LoadDataById(UserName, new SprintGoalEntity(id));
                // No rows or id fields; on failure the err shape is returned.
                return Json(new { status = "ok", isAuthenticated = IsAuthenticated, result = entity });
            }
            catch (Exception ex)
            {
                return Json(new { err = ex.Message });
            }

        } 

        #endregion


        #region SprintTasks

        /// <summary>
        /// SprintTaskEntity添加/修改表单部分视图
        /// </summary>
        /// <returns></returns>
        public PartialViewResult TaskAddControl()
        {
            return PartialView();
        }


        /// <summary>
        /// 添加一个SprintTask
        /// </summary>
        /// <param name="entity">要添加的SprintTask对象</param>
        /// <returns>查询到的SprintTask对象及影响行数</returns>
        [HttpPost]
        public ActionResult AddSprintTask(SprintTaskEntity entity)
        {
            try
            {
                // The task's goal link and status come from the posted entity as bound by MVC.
                int affectRow = sprintTaskProvider.Add(UserName, entity);
                return Json(new { status = "ok", affectrow = affectRow, rows = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { status = "err:" + ex.Message, affectrow = 0, rows = 0 });
            }

        }

        /// <summary>
        /// 删除一个SprintTask
        /// </summary>
        /// <param name="id">要删除的SprintTask对象的Id</param>
        /// <returns>影响行数</returns>
        [HttpPost]
        public ActionResult RemoveSprintTask(int id)
        {
            try
            {
                int affectRow = sprintTaskProvider.Remove(UserName, new SprintTaskEntity(id));
                // The provider's count goes out as rows while affectrow is fixed at 0.
                return Json(new { status = "ok", affectrow = 0, rows = affectRow });
            }
            catch (Exception ex)
            {
                return Json(new { status = "err:" + ex.Message, affectrow = 0, rows = 0 });
            }
        }

        /// <summary>
        /// 更新一个SprintTask
        /// </summary>
        /// <returns>影响行数</returns>
        [HttpPost]
        public ActionResult UpdateSprintTask(SprintTaskEntity entity)
        {
            try
            {
                int affectRow = sprintTaskProvider.Update(UserName, entity);
                // The provider's count goes out as rows while affectrow is fixed at 1.
                return Json(new { status = "ok", affectrow = 1, rows = affectRow });
            }
            catch (Exception ex)
            {
                return Json(new { status = "err:" + ex.Message, affectrow = 0, rows = 0 });
            }
        }

        /// <summary>
        /// 加载某goal得所有SprintTask
        /// </summary>
        /// <returns>查询到的SprintTask对象集合</returns>
        [HttpPost]
        public ActionResult LoadSprintTasksBySprintGoalId(int sprintGoalId)
        {
            try
            {
                List<SprintTaskEntity> list = sprintTaskProvider.LoadDataBySprintGoalId(UserName, sprintGoalId);
                // Returns the raw task list for one goal; status buckets are computed only in
                // fKanban.
                return Json(new { status = "ok", affectrow = 0, rows = list.Count, result = list });
            }
            catch (Exception ex)
            {
                return Json(new { status = "err:" + ex.Message, affectrow = 0, rows = 0 });
            }
        }

        /// <summary>
        /// 加载所有SprintTask
        /// </summary>
        /// <returns>查询到的SprintTask对象集合</returns>
        [HttpPost]
        public ActionResult LoadSprintTasks()
        {
            try
            {
                List<SprintTaskEntity> list = sprintTaskProvider.LoadData(UserName);
                // Loads every task of the current user regardless of goal.
                return Json(new { status = "ok", affectrow = 0, rows = list.Count, result = list });
            }
            catch (Exception ex)
            {
                return Json(new { status = "err:" + ex.Message, affectrow = 0, rows = 0 });
            }
        }


        /// <summary>
        /// 加载一个SprintTask
        /// </summary>
        /// <param name="id">要加载的SprintTask对象的Id</param>
        /// <returns>查询到的SprintTask对象及影响行数</returns>
        [HttpPost]
        public ActionResult LoadSprintTaskById(int id)
        {
            try
            {
                // Success carries isAuthenticated like the user story loads, while failure uses
                // the status-text shape of the other task actions.
                SprintTaskEntity entity = sprintTaskProvider.LoadDataById(UserName, new SprintTaskEntity(id));
                return Json(new { status = "ok", isAuthenticated = IsAuthenticated, result = entity });
            }
            catch (Exception ex)
            {
                return Json(new { status = "err:" + ex.Message, affectrow = 0, rows = 0 });
            }

        }

        #endregion

        #endregion

        #region AboutUser

        /// <summary>
        /// 用户管理列表
        /// </summary>
        /// <returns></returns>
        public ActionResult Users(int id = 0)
        {
            ViewBag.Title = "用户列表Users";

            ViewData["navParent"] = "<<";
            // Back path used by the view's navigation link.
            ViewData["nav"] = "Users/";
            // The default id 0 is passed to the same lookup the team list uses; a positive id
            // filters by that user.
            IList<UserEntity> user = userProvider.GetUserByPara(new UserEntity(id));
            if (user == null)
            {
                // A null result is replaced by a list holding one blank user, so the view always
                // receives a non-null model with at least one row.
                user = new List<UserEntity>() { new UserEntity() { } };
            }
            return View(user);
        }

        #endregion

        #region IsAuthenticated

        /// <summary>
        /// Always true, so every envelope reports true and the backlog title never takes its
        /// read-only form.
        /// </summary>
        public bool IsAuthenticated { get { return true; } }

        #endregion

    }
}
