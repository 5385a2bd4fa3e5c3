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
    
    #line 1 "..\..\Views\Archive\_LogFiles.cshtml"
    using Veltatec.WebConsole.Global.Helpers;
    
    #line default
    #line hidden
    
    #line 2 "..\..\Views\Archive\_LogFiles.cshtml"
    using Veltatec.WebConsole.Resources;
    
    #line default
    #line hidden
    using Veltatec.WebConsole.Models.ViewModels;
using NPoco;
    using System.Runtime.CompilerServices;
    
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorGenerator", "2.0.0.0")]
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Archive/_LogFiles.cshtml")]
    public partial class _Page_Views_Archive__LogFiles_cshtml : System.Web.Mvc.WebViewPage<NPoco.Page<LogFileViewModel>>
    {
        public _Page_Views_Archive__LogFiles_cshtml()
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
WriteLiteral("<div class=\"row\">\n<div class=\"col-md-12\">\n<table class=\"table table-striped\">\n<thea" +
"d>\n<tr>\n<th>");

            
            #line 7 "..\..\Views\Archive\_LogFiles.cshtml"
           Write(Resources.VmLogFileName);

            
            #line default
            #line hidden
WriteLiteral("</th>\n<!--<th>");

            
            #line 8 "..\..\Views\Archive\_LogFiles.cshtml"
               Write(Resources.VmLogFilePath);

            
            #line default
            #line hidden
WriteLiteral("</th>-->\n<th>&nbsp;</th>\n</tr>\n</thead>\n<tbody>\n");

            
            #line 12 "..\..\Views\Archive\_LogFiles.cshtml"
    foreach (var item in Model.Items) {

            
            #line default
            #line hidden
WriteLiteral(@" <tr>
<td>");

            
            #line 14 "..\..\Views\Archive\_LogFiles.cshtml"
Write(Html.DisplayFor(modelItem => item.Name));

            
            #line default
            #line hidden
WriteLiteral("</td>\n<!--<td>");

            
            #line 15 "..\..\Views\Archive\_LogFiles.cshtml"
    Write(Html.DisplayFor(modelItem => item.Path));

            
            #line default
            #line hidden
WriteLiteral("</td>-->\n<td class=\"text-right\">\n<div class=\"btn-group\" role=\"group\" aria-label=\"\"" +
">\n");

            
            #line 17 "..\..\Views\Archive\_LogFiles.cshtml"
Write(Html.ActionLink(Resources.AnalyzesTitleShow, "LogFileDetails",
                                        new {
                                            log = item.Log,
                                            name = item.Name,
                                            redirect = (Request.Url != null ? Request.Url.PathAndQuery : null)
                                        },
                                        new {
                                            @class = "btn btn-default"
                                        }));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 26 "..\..\Views\Archive\_LogFiles.cshtml"
Write(Html.ActionLink(Resources.ArchiveActionDownload, "LogFilesDownload",
                                        new {
                                            log = item.Log,
                                            name = item.Name
                                        },
                                        new {
                                            @class = "btn btn-primary"
                                        }));

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</td>\n</tr>\n");

            
            #line 34 "..\..\Views\Archive\_LogFiles.cshtml"
   }

            
            #line default
            #line hidden
WriteLiteral(" </tbody>\n</table>\n</div>\n</div>\n<div class=\"row\">\n<div class=\"col-md-12\">\n");

            
            #line 40 "..\..\Views\Archive\_LogFiles.cshtml"
Write(string.Format(Resources.PaginationLabel,
                (Model.TotalPages < Model.CurrentPage? 0: Model.CurrentPage),
                Model.TotalPages));

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n<div class=\"row\">\n<div class=\"col-md-12\">\n<div class=\"text-right\"" +
">\n");

            
            #line 46 "..\..\Views\Archive\_LogFiles.cshtml"
Write(Html.PagedListPager<LogFileViewModel>(
                    Model,
                    page => Url.Action( (ViewData["pageActionName"]).ToString(),
                            new { page = page })));

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n</div>\n");

        }
    }
}
#pragma warning restore 1591
