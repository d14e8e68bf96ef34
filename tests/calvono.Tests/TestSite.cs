/*
 * Provides the test harness: controllers with fake HTTP contexts, a new user per call, and readers
 * for JSON results. Each controller gets its own fake context, and so its own session, unless one
 * is passed in. The fakes supply only the session indexer and the request paths that routing
 * reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using calvono.Controllers;
using fKanban.Model;
using fKanban.Provider;

namespace calvono.Tests
{
    /// <summary>
    /// Joins the controllers as the site does: a session in each controller's context, and the
    /// users' databases under the test's base directory (emptied once per run).
    /// </summary>
    public static class TestSite
    {
        /// <summary>
        /// Runs once per run before first use and deletes user database files left by earlier runs.
        /// </summary>
        static TestSite()
        {
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.database"))
                File.Delete(file);
        }

        public static T Controller<T>(FakeHttpContext context = null) where T : Controller, new()
        {
            T controller = new T();
            controller.ControllerContext = new ControllerContext(context ?? new FakeHttpContext(), new RouteData(), controller);
            return controller;
        }

        /// <summary>Creates a user through POST /Dashboard/Settings and opens an OnlineController as that user.</summary>
        public static OnlineController OnlineAsNewUser(out UserEntity user)
        {
            string name = "u" + Guid.NewGuid().ToString("N");
            // The Settings POST overload creates the user and its database file.
            AssertJson("success", Controller<DashboardController>().Settings(name, "pass", "a@b.c", 1), "response");
            // Looks the id up by name in the full list, since ids follow name order and can shift
            // as users are added.
            user = new UserProvider().GetUserByPara(new UserEntity(0)).Single(u => u.Username == name);
            OnlineController online = Controller<OnlineController>();
            // Opens the board for this id on the same controller before returning, which the
            // tests' later calls on it rely on.
            online.fKanban(user.Id);
            return online;
        }

        public static object Json(ActionResult result, string name)
        {
            object data = ((JsonResult)result).Data;
            // Reads a property of the JSON data object by name through reflection; with a wrong
            // name GetProperty returns null and the call throws.
            return data.GetType().GetProperty(name).GetValue(data, null);
        }

        public static void AssertJson(object expected, ActionResult result, string name)
        {
            Xunit.Assert.Equal(expected, Json(result, name));
        }
    }

    public class FakeHttpContext : HttpContextBase
    {
        private readonly FakeSession session = new FakeSession();
        private readonly FakeRequest request = new FakeRequest();
        public string Path { set { request.AppPath = value; } }
        public override HttpSessionStateBase Session { get { return session; } }
        public override HttpRequestBase Request { get { return request; } }
    }

    public class FakeSession : HttpSessionStateBase
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public override object this[string name]
        {
            // A missing key gives null instead of throwing, as a real session does.
            get { object value; return values.TryGetValue(name, out value) ? value : null; }
            set { values[name] = value; }
        }
    }

    public class FakeRequest : HttpRequestBase
    {
        public string AppPath { get; set; }
        public override string AppRelativeCurrentExecutionFilePath { get { return AppPath; } }
        public override string PathInfo { get { return ""; } }
    }
}
