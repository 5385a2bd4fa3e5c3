/*
 * Starts the web console and sets the roles on each request. Application_Start first migrates the
 * database and prepares its in-memory tables. It then builds one LightInject container for MVC's
 * dependency resolver, adds a global authorization filter and the routes, puts precompiled views
 * ahead of disk views and registers the bundles. After authentication, the forms ticket's user
 * data becomes the principal's roles, and WebApplication logs errors.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Optimization;
using System.Web.Routing;
using System.Web.Security;
using LightInject;
using MySql.Data.MySqlClient;
using Veltatec.Communication;
using Veltatec.DataBase;
using Veltatec.DataBase.Services;
using Veltatec.Tools;

namespace Veltatec.WebConsole
{
    /// <summary>
    /// The web console application (Global.asax): database, routes, filters, bundles, views and
    /// the controllers' services.
    /// </summary>
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            // The database is brought to the last version and the MEMORY tables made, as the Flow service does.
            new MigrationService().Up();
            new DbMemory(new MySqlConnection()).Init(false, false);

            var container = new ServiceContainer();
            // The factory runs on each resolution (LightInject's default transient lifetime), so
            // every controller gets its own DbServiceMySQL and MySqlConnection. The pipe client
            // and the info provider are shared single instances.
            container.Register<IDbService>(f => new DbServiceMySQL(new MySqlConnection()));
            container.RegisterInstance<ITransferClient>(new PipeClient());
            container.RegisterInstance<IVeltatecInfoProvider>(new RegistryVeltatecInfoProvider());
            // Every concrete Controller in this assembly is registered, so MVC can build it with
            // constructor-injected services.
            foreach (var type in typeof(MvcApplication).Assembly.GetTypes().Where(x => typeof(Controller).IsAssignableFrom(x) && !x.IsAbstract))
                container.Register(type);
            // An unknown type gives null instead of LightInject's exception, which lets MVC fall
            // back to its own defaults for its internal services.
            DependencyResolver.SetResolver(t => container.CanGetInstance(t, "") ? container.GetInstance(t) : null, t => container.GetAllInstances(t));

            // Every action needs an authenticated user unless it is marked AllowAnonymous.
            GlobalFilters.Filters.Add(new AuthorizeAttribute());
            // Routes match in order, so .axd handler requests are excluded before the default
            // route can claim them; "/" goes to Home.Index.
            RouteTable.Routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}", new { controller = "Home", action = "Index", id = UrlParameter.Optional });

            var engine = new RazorGenerator.Mvc.PrecompiledMvcEngine(typeof(ASP.global_asax).Assembly);
            // Clearing drops the default WebForms engine. Disk .cshtml files are still found by
            // the RazorViewEngine, which is added after the precompiled engine.
            ViewEngines.Engines.Clear();
            ViewEngines.Engines.Add(engine);
            ViewEngines.Engines.Add(new RazorViewEngine());
            // Lets layouts, partials and view-start pages resolve to precompiled views as well.
            System.Web.WebPages.VirtualPathFactoryManager.RegisterVirtualPathFactory(engine);
            RegisterBundles(BundleTable.Bundles);
        }

        private static void RegisterBundles(BundleCollection bundles)
        {
            // Script and style files come from node_modules, so those packages must be present in
            // the deployed site.
            const string modules = "~/node_modules/";
            bundles.Add(new ScriptBundle("~/bundles/jquery").Include(modules + "jquery/dist/jquery.min.js"));
            bundles.Add(new ScriptBundle("~/bundles/jqueryval").Include(modules + "jquery-validation/dist/jquery.validate.min.js",
                modules + "jquery-validation-unobtrusive/dist/jquery.validate.unobtrusive.min.js", "~/Scripts/form.js"));
            bundles.Add(new ScriptBundle("~/bundles/bootstrap").Include(modules + "bootstrap/dist/js/bootstrap.min.js"));
            bundles.Add(new ScriptBundle("~/bundles/jform").Include(modules + "moment/min/moment-with-locales.min.js",
                modules + "eonasdan-bootstrap-datetimepicker/build/js/bootstrap-datetimepicker.min.js"));
            bundles.Add(new ScriptBundle("~/bundles/jform-chosen").Include(modules + "chosen-js/chosen.jquery.min.js", "~/Scripts/form-chosen.js"));
            bundles.Add(new ScriptBundle("~/bundles/flot").Include(modules + "moment/min/moment-with-locales.min.js",
                modules + "flot/jquery.flot.js", modules + "flot/jquery.flot.time.js", modules + "flot/jquery.flot.navigate.js"));
            bundles.Add(new StyleBundle("~/Content/css").Include(modules + "bootstrap/dist/css/bootstrap.min.css"));
            bundles.Add(new StyleBundle("~/Content/form").Include(modules + "eonasdan-bootstrap-datetimepicker/build/css/bootstrap-datetimepicker.min.css",
                modules + "chosen-js/chosen.min.css"));
        }

        /// <summary>
        /// The forms ticket carries the user's roles (the "roles" column of the user table).
        /// </summary>
        protected void Application_PostAuthenticateRequest(object sender, EventArgs e)
        {
            // Only forms identities are rewrapped. User data "admin, viewer" becomes the roles
            // "admin" and "viewer", with empty entries dropped and spaces trimmed, for IsInRole
            // and Authorize(Roles).
            if (Context.User?.Identity is FormsIdentity identity)
                Context.User = new System.Security.Principal.GenericPrincipal(identity,
                    identity.Ticket.UserData.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray());
        }
    }
}

namespace ASP
{
    /// <summary>
    /// The application class the precompiled views cast to (as ASP.NET names the class of Global.asax).
    /// </summary>
    public class global_asax : Veltatec.WebConsole.MvcApplication
    {
    }
}

namespace Veltatec.WebConsole
{
    /// <summary>
    /// The web console's log (Tools' NLogWebLogger).
    /// </summary>
    public static class WebApplication
    {
        private static readonly ILogger Logger = new NLogWebLogger();

        public static void WriteErrorLog(string source, Exception exception)
        {
            // The exception's ToString adds its type, message and stack trace after the source.
            Logger.Error($"{source}: {exception}");
        }
    }
}
