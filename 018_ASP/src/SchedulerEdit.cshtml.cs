/*
 * Declares a view page whose Model is a SchedulerViewModel, and gives it typed access to the
 * running application object. Warning 1591 (missing XML doc comments) is switched off here and
 * restored at the end, so the undocumented public members below raise no warnings.
 */
#pragma warning disable 1591

namespace ASP
{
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
    using Veltatec.DataBase;
    using Veltatec.WebConsole;
    using MvcFlash.Core;
    using Veltatec.WebConsole.Models;
    using Veltatec.WebConsole.Models.ViewModels;
    using Veltatec.WebConsole.Controllers;
    
    #line 2 "..\..\Views\Settings\SchedulerEdit.cshtml"
    
    #line default
    #line hidden
    
    public partial class _Page_Views_Settings_SchedulerEdit_cshtml : System.Web.Mvc.WebViewPage<Veltatec.WebConsole.Models.ViewModels.SchedulerViewModel>
    {
        public _Page_Views_Settings_SchedulerEdit_cshtml()
        {
        }
        /// <summary>
        /// Hides the inherited member of the same name with a typed version. The cast throws
        /// InvalidCastException if the current request's application instance is not a global_asax.
        /// </summary>
        protected global_asax ApplicationInstance
        {
            get
            {
                return ((global_asax)(Context.ApplicationInstance));
            }
        }
    }
}
#pragma warning restore 1591
