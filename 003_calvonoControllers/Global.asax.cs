/*
 * Sets up MVC URL routing at startup: a specific route for the board page first, then the generic
 * controller/action/id route.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace calvono
{
    public class MvcApplication : HttpApplication
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            // 看板页: {id}/{userStoryId}/{sprintId}，对应OnlineController.fKanban的参数
            routes.MapRoute(
                "fKanban",
                "Online/fKanban/{id}/{userStoryId}/{sprintId}",
                new { controller = "Online", action = "fKanban", id = UrlParameter.Optional, userStoryId = UrlParameter.Optional, sprintId = UrlParameter.Optional }
            );

            // Registered second because routes match in order; this pattern has only three
            // segments and would not take the board's two extra ids.
            routes.MapRoute(
                "Default",
                "{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional }
            );
        }

        protected void Application_Start()
        {
            RegisterRoutes(RouteTable.Routes);
        }
    }
}
