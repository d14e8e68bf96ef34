/*
 * Declares an action filter attribute usable on controller classes or action methods, more than
 * once and inherited by derived classes, whose hook MVC calls before each filtered action
 * executes.
 */
namespace calvono.Controllers
{
    using System;
    using System.Web;
    using System.Web.Mvc;
    using fKanban.Provider;
    using fKanban.Model;

    /// <summary>
    /// 登录过滤器
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class LoginFilter : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
        }
    }
}
