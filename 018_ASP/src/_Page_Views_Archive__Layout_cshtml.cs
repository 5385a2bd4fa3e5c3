namespace ASP
{
    using System.Linq.Expressions;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Mvc.Ajax;
    using System.Web.Mvc.Html;
    using System.Web.Optimization;
    using System.Web.Routing;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.WebPages;
    using Veltatec.WebConsole.Models;
    
    #line 1 "..\..\Views\Archive\_Layout.cshtml"
    using Veltatec.WebConsole.Global.Helpers;
    
    #line default
    #line hidden
    
    #line 2 "..\..\Views\Archive\_Layout.cshtml"
    using Veltatec.WebConsole.Resources;
    
    #line default
    #line hidden
    using MvcFlash.Core.Extensions;
    using System.Runtime.CompilerServices;
    
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorGenerator", "2.0.0.0")]
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Archive/_Layout.cshtml")]
    public partial class _Page_Views_Archive__Layout_cshtml : System.Web.Mvc.WebViewPage<dynamic>
    {
        public _Page_Views_Archive__Layout_cshtml()
        {
        }
        protected global_asax ApplicationInstance
        {
            get
            {
                return ((global_asax)(this.Context.ApplicationInstance));
            }
        }
        public override void Execute()
        {
WriteLiteral("\n");

            
            #line 3 "..\..\Views\Archive\_Layout.cshtml"
  
    Layout = "~/Views/Shared/_Layout.cshtml";

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 5 "..\..\Views\Archive\_Layout.cshtml"
   DefineSection("styles", () => {

WriteLiteral("\n");

            
            #line 7 "..\..\Views\Archive\_Layout.cshtml"
Write(RenderSection("styles", false));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 8 "..\..\Views\Archive\_Layout.cshtml"
});

            
            #line default
            #line hidden
WriteLiteral("\n<div class=\"row\">\n<!-- left, vertical navbar -->\n<div class=\"col-md-3\">\n<nav class=\"nav\">\n<ul class=\"nav nav-sidebar\">\n");

WriteLiteral("\n");

            
            #line 16 "..\..\Views\Archive\_Layout.cshtml"
Write(Html.IconMenuLink(Resources.ArchiveSidebarVeltatec, "LogFilesVeltatec", "Archive"));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 17 "..\..\Views\Archive\_Layout.cshtml"
Write(Html.IconMenuLink(Resources.ArchiveSidebarBot, "LogFilesBot", "Archive"));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 18 "..\..\Views\Archive\_Layout.cshtml"
Write(Html.IconMenuLink(Resources.ArchiveSidebarModbus, "LogFilesModbus", "Archive"));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 19 "..\..\Views\Archive\_Layout.cshtml"
Write(Html.IconMenuLink(Resources.ArchiveSidebarSensor, "LogFilesSensor", "Archive"));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 20 "..\..\Views\Archive\_Layout.cshtml"
Write(Html.IconMenuLink(Resources.ArchiveSidebarWeb, "LogFilesWeb", "Archive"));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 21 "..\..\Views\Archive\_Layout.cshtml"
Write(Html.IconMenuLink(Resources.ArchiveSidebarInterventions, "Intervention", "Archive"));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 22 "..\..\Views\Archive\_Layout.cshtml"
Write(Html.IconMenuLink(Resources.ArchiveSidebarErrors, "ErrorMessage", "Archive"));

            
            #line default
            #line hidden
WriteLiteral("\n</ul>\n</nav>\n</div>\n<!-- content -->\n<div class=\"col-md-9\">\n<div class=\"row\">\n<div class=\"col-md-12\">\n<h2>");

            
            #line 29 "..\..\Views\Archive\_Layout.cshtml"
Write(ViewBag.Title);

            
            #line default
            #line hidden
WriteLiteral("</h2>\n<hr />\n<div>\n");

            
            #line 31 "..\..\Views\Archive\_Layout.cshtml"
Write(Html.Flash());

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n</div>\n");

            
            #line 34 "..\..\Views\Archive\_Layout.cshtml"
Write(RenderBody());

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n");

            
            #line 36 "..\..\Views\Archive\_Layout.cshtml"
  DefineSection("scripts", () => {

WriteLiteral("\n");

            
            #line 38 "..\..\Views\Archive\_Layout.cshtml"
Write(RenderSection("scripts", false));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 39 "..\..\Views\Archive\_Layout.cshtml"
});

            
            #line default
            #line hidden
WriteLiteral("\n");

        }
    }
}
#pragma warning restore 1591
