/*
 * Renders a nullable date model as a short date string in the current culture, writing nothing
 * when the model is null.
 */
namespace ASP
{
    using System;
    using System.Web;
    using System.Web.Caching;
    using System.Web.Profile;
    using System.Web.UI;
    using System.Web.Mvc;
    using System.Web.Mvc.Ajax;
    using System.Web.Mvc.Html;
    using System.Web.Optimization;
    using System.Web.Routing;
    using System.Web.Security;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    
    
    /// <summary>
    /// Binds this view class to the display template path, so a date shown through this template
    /// runs the Execute method below.
    /// </summary>
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Shared/DisplayTemplates/Date.cshtml")]
    public class _Page_Views_Shared_DisplayTemplates_Date_cshtml : System.Web.Mvc.WebViewPage<System.Nullable<System.DateTime>>
    {
        public _Page_Views_Shared_DisplayTemplates_Date_cshtml()
        {
        }
        protected global_asax ApplicationInstance {
            get {
                // The cast throws InvalidCastException if the running application object is not a
                // global_asax.
                return ((global_asax)(this.Context.ApplicationInstance));
            }
        }
        public override void Execute()
        {
            // Reading Model.Value on an empty nullable would throw InvalidOperationException, so a
            // null date renders as empty output.
            if (Model != null)
            {
            // The short date pattern of the current thread culture sets the format and drops the
            // time part.
            Write(Model.Value.ToShortDateString());
            }
        }
    }
}
#pragma warning restore 1591
