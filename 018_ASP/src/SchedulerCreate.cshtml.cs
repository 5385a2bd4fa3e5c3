/*
 * Renders the create-scheduler page: it sets a localized title, places its body in the settings
 * layout, and fills the layout's styles and scripts sections with the form stylesheet bundle and
 * the validation and select-enhancement script bundles around the shared scheduler form partial.
 */
namespace ASP
{
    using System.Runtime.CompilerServices;
    using System.Web;
    using System.Web.Helpers;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.WebPages;
    using System.Web.Mvc.Html;
    using System.Web.Optimization;

    using Veltatec.WebConsole;
    using Veltatec.WebConsole.Models;
    using Veltatec.WebConsole.Resources;
    using System.Diagnostics.CodeAnalysis;
    

    public partial class _Page_Views_Settings_SchedulerCreate_cshtml : System.Web.Mvc.WebViewPage<Veltatec.WebConsole.Models.ViewModels.SchedulerViewModel>
    {
        public _Page_Views_Settings_SchedulerCreate_cshtml()
        {
        }

        protected global_asax ApplicationInstance
        {
            get
            {
                // A direct cast, so an application object of another type throws
                // InvalidCastException.
                return ((global_asax)(Context.ApplicationInstance));
            }
        }

        public override void Execute()
        {
    ViewBag.Title = Resources.SettingsTitleSchedulerCreate;
    Layout = "~/Views/Settings/_Layout.cshtml";
// Sections are passed as callbacks, so the layout decides where they are written.
DefineSection("styles", () => Write(Styles.Render("~/Content/form")));
Write(Html.Partial("_SchedulerForm"));
DefineSection("scripts", () => Write(Scripts.Render("~/bundles/jqueryval", "~/bundles/jform-chosen")));
        }
    }
}
#pragma warning restore 1591
