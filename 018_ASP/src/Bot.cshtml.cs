/*
 * Declares an ASP.NET MVC view page typed to BotViewModel, so its Model property holds that view
 * model, and exposes the running HTTP application as its global_asax type.
 */
namespace ASP {
    using System.Web;
    using System.Web.Helpers;
    using System.Web.Mvc;
    using System.Web.Mvc.Ajax;
    using System.Web.Mvc.Html;
    using System.Web.Optimization;
    using System.Web.Routing;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.WebPages;
    using Veltatec.Tools.PhoneModels;
    using Veltatec.WebConsole.Models.ViewModels;
    using Veltatec.WebConsole.Controllers;
    using Veltatec.WebConsole.CustomHtmlHelpers;
    using Veltatec.WebConsole.Languages;
    using Foolproof;
    
    
    [System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    public partial class _Page_Views_Settings_Bot_cshtml : System.Web.Mvc.WebViewPage<Veltatec.WebConsole.Models.ViewModels.BotViewModel> {
        public _Page_Views_Settings_Bot_cshtml() {
        }
        /// <summary>
        /// The explicit cast throws InvalidCastException when the current application object is not
        /// a global_asax, and returns null when Context.ApplicationInstance is null.
        /// </summary>
        protected global_asax ApplicationInstance {
            get {
                return ((global_asax)(Context.ApplicationInstance));
            }
        }
    }
}
