namespace ASP
{
    using System;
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
    
    #line 1 "..\..\Views\Archive\Index.cshtml"
    using Veltatec.WebConsole.Resources;
    
    #line default
    #line hidden
    using System.Runtime.CompilerServices;
    
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorGenerator", "2.0.0.0")]
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Archive/Index.cshtml")]
    public partial class _Page_Views_Archive_Index_cshtml : System.Web.Mvc.WebViewPage<dynamic>
    {
        public _Page_Views_Archive_Index_cshtml()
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
            
            #line 3 "..\..\Views\Archive\Index.cshtml"
  
    ViewBag.Title = Resources.ArchiveTitleIndex;
    Layout = "~/Views/Archive/_Layout.cshtml";

            
            #line default
            #line hidden
WriteLiteral("\n");

        }
    }
}
#pragma warning restore 1591
