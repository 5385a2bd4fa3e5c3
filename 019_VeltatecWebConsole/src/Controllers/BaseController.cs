using System;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Mvc;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.WebConsole.Global.Helpers;
using Veltatec.WebConsole.Models;

namespace Veltatec.WebConsole.Controllers
{
    public enum MixtureIsActiveStatus
    {
        Inactive = 0
    }

    /// <summary>
    /// Base of the console's controllers: the database, the console options (WebOptions) with the
    /// component, property and flow names they select, and the helpers the actions share.
    /// </summary>
    public abstract class BaseController : Controller
    {
        /// <summary>
        /// The user of an intervention row: login name and client address.
        /// </summary>
        protected const string UserNameString = "{0} ({1})";

        protected IDbService DbService { get; }

        public WebOptions Options { get; private set; }

        public ComponentNames ComponentNames { get; private set; }

        public PropertyNames PropertyNames { get; private set; }

        public FlowNames FlowNames { get; private set; }

        public ComponentNames ComponentNamesInstance => ComponentNames;

        public FlowNames FlowNamesInstance => FlowNames;

        /// <summary>
        /// Properties shown with 2, 4 and 0 decimals when the console rounds them as GOST prescribes
        /// (WebOptions.RoundPCPGOST): heats of combustion and Wobbe indices, densities, methane numbers.
        /// </summary>
        public readonly string[] CVWobbeProperties = CVWobbe;

        private static readonly string[] CVWobbe = GostProperties("Hmass", "Hmol", "Hvol", "Wobbe");

        public readonly string[] DensityProperties = { "Gost313692008Ro", "Gost313692008Ro0", "Gost313692008D", "Gost313692008D0",
            "Gost313692021D", "Gost313692021D0", "Gost313692021G", "Gost313692021G0" };

        public readonly string[] MethaneNumberProperties = { "Gost347042020M", "Gost347042020CM" };

        /// <summary>
        /// The source named in the web log.
        /// </summary>
        protected string Source => GetType().Name;

        protected BaseController(IDbService dbService)
        {
            DbService = dbService;
            SetWebOptions(DbService.Option.SelectWebOptions());
        }

        /// <summary>
        /// Applies the console options to this request: the names and the interface culture.
        /// </summary>
        protected void SetWebOptions(WebOptions options)
        {
            Options = options;
            ComponentNames = new ComponentNames(options);
            PropertyNames = new PropertyNames(options);
            FlowNames = new FlowNames(options);
            CultureHelper.SetCulture(options.CultureName);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                DbService.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The client's address (the first one a proxy forwarded, else the peer's).
        /// </summary>
        protected string GetIPAddress(HttpRequestBase request = null)
        {
            request = request ?? Request;
            var forwarded = request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            return string.IsNullOrEmpty(forwarded) ? request.UserHostAddress : forwarded.Split(',')[0].Trim();
        }

        private static string[] GostProperties(params string[] prefixes)
        {
            return PropertyNames.GetResourcesList().Select(x => x.Key)
                .Where(x => (x.StartsWith("Gost313692008") || x.StartsWith("Gost313692021")) && prefixes.Any(p => x.Substring(13).StartsWith(p))).ToArray();
        }

        /// <summary>
        /// The display name ([Display]) of a property, or null.
        /// </summary>
        protected static string GetFieldName(Type type, string propertyName)
        {
            return type.GetProperty(propertyName)?.GetCustomAttribute<DisplayAttribute>()?.GetName();
        }

        /// <summary>
        /// CSV files are opened by Excel in the Windows code page.
        /// </summary>
        protected static byte[] Utf8ToWin1251(string text)
        {
            return Encoding.GetEncoding(1251).GetBytes(text);
        }

        protected string RenderRazorViewToString(string viewName, object model)
        {
            ViewData.Model = model;
            using (var writer = new StringWriter())
            {
                var viewResult = ViewEngines.Engines.FindView(ControllerContext, viewName, null);
                var viewContext = new ViewContext(ControllerContext, viewResult.View, ViewData, TempData, writer);
                viewResult.View.Render(viewContext, writer);
                viewResult.ViewEngine.ReleaseView(ControllerContext, viewResult.View);
                return writer.ToString();
            }
        }
    }
}
