/*
 * Declares a display-template view page whose model is a CalibrationControlViewModel and which
 * exposes the running application object through its global_asax type. Warning 1591, about public
 * members without XML doc comments, is switched off for the whole file and restored at its end.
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
    using Veltatec.WebConsole.Models.ViewModels;
    
    #line 2 "..\..\Views\Shared\DisplayTemplates\CalibrationControlViewModel.cshtml"
    using System.Web.Mvc.Html;
    
    #line default
    #line hidden
    
    #line 3 "..\..\Views\Shared\DisplayTemplates\CalibrationControlViewModel.cshtml"
    using System.Web.Optimization;
    
    #line default
    #line hidden
    
    #line 1 "..\..\Views\Shared\DisplayTemplates\CalibrationControlViewModel.cshtml"
    using System.Xml.Schema;
    
    #line default
    #line hidden
    using Newtonsoft.Json;
    
    public class _Page_Views_Shared_DisplayTemplates_CalibrationControlViewModel_cshtml : System.Web.Mvc.WebViewPage<CalibrationControlViewModel>
    {
        public _Page_Views_Shared_DisplayTemplates_CalibrationControlViewModel_cshtml()
        {
        }
        /// <summary>
        /// Casts Context.ApplicationInstance to global_asax, so an application object of any other
        /// type throws InvalidCastException here.
        /// </summary>
        protected global_asax ApplicationInstance
        {
            get
            {
                return ((global_asax)(this.Context.ApplicationInstance));
            }
        }
        /// <summary>
        /// Holds one PeakViewModel field, which stays null until something assigns it.
        /// </summary>
        private sealed class dd
        {
            public PeakViewModel subModelMetadata;
        }
    }
}
#pragma warning restore 1591
