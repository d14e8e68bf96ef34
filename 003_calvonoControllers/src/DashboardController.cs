/*
 * Controller that renders the dashboard, kanban, sprint and settings pages, each with its title
 * set through ViewBag, and answers posted form data. The Settings POST builds a user entity from
 * four form fields and passes it to UserProvider.Add, then reports the outcome as a JSON object
 * with a response field.
 */
using System;
using System.Web;
using System.Web.Mvc;
using fKanban.Provider;
using fKanban.Model;

namespace calvono.Controllers
{
    public class DashboardController : Controller
    {
        SprintProvider _provider = new SprintProvider();

        /// <summary>
        /// Each page action sets ViewBag.Title before returning its default view, so the view can
        /// read the title.
        /// </summary>
        public ActionResult Index()
        {
            ViewBag.Title = "需求池 Dashboard";
            return View();
        }

        [HttpPost]
        public int AddUserStory(UserStoryEntity entity)
        {
            return -1;
        }

        public ActionResult Kanban(int id)
        {
            ViewBag.Title = "看板 Kanban";
            return View();
        }

        public ActionResult Sprint(int id)
        {
            ViewBag.Title = "冲刺 Sprint";
            return View();
        }

        [HttpPost]
        public int AddSprint(SprintEntity entity)
        {
            return 0;
        }

        [HttpGet]
        public ActionResult Settings()
        {
            ViewBag.Title = "设置 Settings";
            return View();
        }

        /// <summary>
        /// The attributes decide which Settings overload handles a request: GET renders the page
        /// and POST creates a user.
        /// </summary>
        [HttpPost]
        public ActionResult Settings(string userName, string userPass, string email, int role)
        {
            // An exception from building or adding the user is caught, and its message is appended
            // to the failure text, so the caller gets a JSON reply instead of an error page.
            try
            {
                var u = new UserEntity();
                u.Email = email;
                u.Password = userPass;
                u.Role = role;
                u.Username = userName;
                UserProvider.Add(u);
                return Json(new { response = "success" });
            }
            catch (Exception ex)
            {
                return Json(new { response = "failued:" + ex.Message});
            }
        }

        [HttpPost]
        public ActionResult Sync(UserStoryEntity userStory)
        {
            return Json(new { response = true });
        }
    }
}
