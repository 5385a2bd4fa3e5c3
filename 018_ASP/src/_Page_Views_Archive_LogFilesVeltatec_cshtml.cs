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
    
    #line 1 "..\..\Views\Archive\LogFilesVeltatec.cshtml"
    
    #line default
    #line hidden
    
    #line 2 "..\..\Views\Archive\LogFilesVeltatec.cshtml"
    using System.Web.UI.WebControls;
    
    #line default
    #line hidden
    
    #line 3 "..\..\Views\Archive\LogFilesVeltatec.cshtml"
    using Veltatec.WebConsole.Global.Helpers;
    
    #line default
    #line hidden
    
    #line 4 "..\..\Views\Archive\LogFilesVeltatec.cshtml"
    
    #line default
    #line hidden
    
    #line 5 "..\..\Views\Archive\LogFilesVeltatec.cshtml"
    using Veltatec.WebConsole.Resources;
    
    #line default
    #line hidden
    using System.Runtime.CompilerServices;
    
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorGenerator", "2.0.0.0")]
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Archive/LogFilesVeltatec.cshtml")]
    public partial class _Page_Views_Archive_LogFilesVeltatec_cshtml : System.Web.Mvc.WebViewPage<dynamic>
    {
        public _Page_Views_Archive_LogFilesVeltatec_cshtml()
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
            
            #line 6 "..\..\Views\Archive\LogFilesVeltatec.cshtml"
  
    ViewBag.Title = Resources.ArchiveTitleLogFilesVeltatec;
    Layout = "~/Views/Archive/_Layout.cshtml";

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 11 "..\..\Views\Archive\LogFilesVeltatec.cshtml"
Write(Html.Partial("_LogFiles"));

            
            #line default
            #line hidden
WriteLiteral("\n");

        }
    }
}
#pragma warning restore 1591
