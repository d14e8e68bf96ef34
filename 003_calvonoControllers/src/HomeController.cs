/*
 * Renders the home page, passing its title to the view through ViewBag.
 */
namespace calvono.Controllers
{
    using System;
    using System.Web;
    using System.Web.Mvc;

    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            ViewBag.Title = "示例 Demo";
            return View();
        }
    }
}
