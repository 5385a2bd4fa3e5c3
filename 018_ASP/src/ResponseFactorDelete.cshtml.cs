#pragma warning disable 1591

namespace ASP
{
    using System;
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
    using Veltatec;
    using Veltatec.WebConsole;
    using Veltatec.WebConsole.Models;
    using Veltatec.WebConsole.Models.ViewModels;
    using Veltatec.WebConsole.Resources;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorGenerator", "2.0.0.0")]
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Settings/ResponseFactorDelete.cshtml")]
    public partial class _Page_Views_Settings_ResponseFactorDelete_cshtml : System.Web.Mvc.WebViewPage<Veltatec.WebConsole.Models.ViewModels.RelativeResponseFactorViewModel>
    {
        public _Page_Views_Settings_ResponseFactorDelete_cshtml()
        {
        }
        
        #line 1 "path_to_parent[Views/_ViewStart.cshtml]"
        protected global_asax ApplicationInstance
        {
            get
            {
                return ((global_asax)(Context.ApplicationInstance));
            }
        }
        public override void Execute()
        {
            
            #line 1 "path_to_parent[Views/Settings/ResponseFactorDelete.cshtml]"
    
    ViewBag.Title = Resources.SettingsTitleResponseFactorDelete;

    Layout = "~/Views/Settings/_Layout.cshtml";

#line default
#line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-6 col-md-offset-3\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"center-block text-center\"");

WriteLiteral(">\n<p");

WriteLiteral(" class=\"lead\"");

WriteLiteral(">\n");

            
            #line 13 "path_to_parent[Views/Settings/ResponseFactorDelete.cshtml]"
       Write(Resources.SettingsMsgResponseFactorDelete);

#line default
#line hidden
WriteLiteral("\n</p>\n");

            
            #line 15 "path_to_parent[Views/Settings/ResponseFactorDelete.cshtml]"
       using (Html.BeginForm(null, null, FormMethod.Post, new { @class = "form-inline", role = "form" })) {
            
            #line default
            #line hidden
            
            #line 16 "path_to_parent[Views/Settings/ResponseFactorDelete.cshtml]"
       Write(Html.AntiForgeryToken());

#line default
#line hidden
            
            #line 17 "path_to_parent[Views/Settings/ResponseFactorDelete.cshtml]"
       Write(Html.ValidationSummary(true));

#line default
#line hidden
            
            #line 18 "path_to_parent[Views/Settings/ResponseFactorDelete.cshtml]"
       Write(Html.HiddenFor(model => model.Id));

#line default
#line hidden
            
            #line 19 "path_to_parent[Views/Settings/ResponseFactorDelete.cshtml]"
       Write(Html.HiddenFor(model => model.RelativeResponseTableId));

#line default
#line hidden
            
            #line 20 "path_to_parent[Views/Settings/ResponseFactorDelete.cshtml]"
       Write(Html.HiddenFor(model => model.NameId));

#line default
#line hidden
            
            #line 21 "path_to_parent[Views/Settings/ResponseFactorDelete.cshtml]"
       Write(Html.HiddenFor(model => model.ByNameId));

#line default
#line hidden
            
            #line 22 "path_to_parent[Views/Settings/ResponseFactorDelete.cshtml]"
       Write(Html.HiddenFor(model => model.FactorK));

#line default
#line hidden
            
            #line 23 "path_to_parent[Views/Settings/ResponseFactorDelete.cshtml]"
       Write(Html.HiddenFor(model => model.MultiplierK));

#line default
#line hidden
            
            #line 24 "path_to_parent[Views/Settings/ResponseFactorDelete.cshtml]"
       Write(Html.HiddenFor(model => model.FactorN));

#line default
#line hidden
            
            #line 25 "path_to_parent[Views/Settings/ResponseFactorDelete.cshtml]"
       Write(Html.HiddenFor(model => model.MultiplierN));

#line default
#line hidden
            
            #line 26 "path_to_parent[Views/Settings/ResponseFactorDelete.cshtml]"
       Write(Html.ActionLink(Resources.ActionCancel, "RelativeResponseTableEdit",new { id = Model.RelativeResponseTableId},new { @class="btn btn-info"}));

#line default
#line hidden
WriteLiteral(" <input");

WriteLiteral(" type=\"submit\"");

WriteAttribute("value", Tuple.Create(" value=\"", 1283), Tuple.Create("\"", 1314)
            
            #line 26 "path_to_parent[Views/Settings/ResponseFactorDelete.cshtml]"
, Tuple.Create(Tuple.Create("", 1291), Tuple.Create<System.Object, System.Int32>(Resources.ActionDelete
            
            #line default
            #line hidden
, 1291), false)
);

WriteLiteral(" class=\"btn btn-danger\"");

WriteLiteral(" />\n");

            
            #line 27 "path_to_parent[Views/Settings/ResponseFactorDelete.cshtml]"
        }

#line default
#line hidden
WriteLiteral(" </div>\n</div>\n</div>\n");

        }
    }
}
#pragma warning restore 1591
