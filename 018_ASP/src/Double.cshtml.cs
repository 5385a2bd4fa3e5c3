/*
 * Renders the editor for nullable double values as Bootstrap-style markup. It writes an
 * input-group wrapper, a form-control text box filled from the template's formatted model value,
 * and a vertical pair of increment and decrement spans with chevron glyphs. Execute writes every
 * piece to the page output in one fixed order, and no state is kept between renders.
 */
namespace ASP
{
	using System;
	using System.Linq.Expressions;
	using System.Web;
	using System.Web.Caching;
	using System.Web.Mvc;
	using System.Web.Mvc.Html;
	using System.Web.Security;
	using System.Web.UI;
	using System.Web.Optimization;
	using System.Web.Routing;
	using System.Web.WebPages;
	#line 1 "..\..\Views\_ViewImports.cshtml"
using WebConsole.UI

	#line default
	#line hidden
	;
	using System.Runtime.CompilerServices;
	
	#line 1 "..\..\Views\Shared\EditorTemplates\Double.cshtml"

#line default
#line hidden
	
	#line 2 "..\..\Views\Shared\EditorTemplates\Double.cshtml"
using WebConsole.UI;

#line default
#line hidden
	
	#line 3 "..\..\Views\Shared\EditorTemplates\Double.cshtml"

#line default
#line hidden
	
	#line 4 "..\..\Views\Shared\EditorTemplates\Double.cshtml"
using Newtonsoft.Json;

#line default
#line hidden
	
	#line 5 "..\..\Views\Shared\EditorTemplates\Double.cshtml"
using Newtonsoft.Json.Linq;

#line default
#line hidden
	
	#line 6 "..\..\Views\Shared\EditorTemplates\Double.cshtml"
using Veltatec.WebConsole;

#line default
#line hidden
	
	#line 7 "..\..\Views\Shared\EditorTemplates\Double.cshtml"

#line default
#line hidden
	
	#line 8 "..\..\Views\Shared\EditorTemplates\Double.cshtml"

#line default
#line hidden
	
	#line 9 "..\..\Views\Shared\EditorTemplates\Double.cshtml"
using Veltatec.WebConsole.Models;

#line default
#line hidden
	
	#line 10 "..\..\Views\Shared\EditorTemplates\Double.cshtml"

#line default
#line hidden
	
	#line 11 "..\..\Views\Shared\EditorTemplates\Double.cshtml"

#line default
#line hidden
	
	#line 12 "..\..\Views\Shared\EditorTemplates\Double.cshtml"

#line default
#line hidden
	
	#line 13 "..\..\Views\Shared\EditorTemplates\Double.cshtml"

#line default
#line hidden
	
	#line 1 "..\..\Views\Shared\EditorTemplates\Double.cshtml"
using static Veltatec.WebConsole.ResourceReader;
    using static WebConsole.UI.Utils;

#line default
#line hidden
    
    /// <summary>
    /// The virtual path links this class to the Double editor template, which MVC picks by the
    /// model's type name when rendering an editor for a double or double? value.
    /// </summary>
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Shared/EditorTemplates/Double.cshtml")]
    public class _Page_Views_Shared_EditorTemplates_Double_cshtml : System.Web.Mvc.WebViewPage<double?>
    {
        public _Page_Views_Shared_EditorTemplates_Double_cshtml()
        {
        }
        /// <summary>
        /// Casts the running application object to global_asax, so it throws InvalidCastException
        /// if the application is of another type; Execute does not read it.
        /// </summary>
        protected global_asax ApplicationInstance
        {
            get
            {
                return (global_asax)Context.ApplicationInstance;;
            }
        }
        public override void Execute()
        {
// These three literal writes build a single opening tag, `<div class="input-group">`, piece by
// piece, so they must stay in this order.
WriteLiteral("<div");

WriteLiteral(" class=\"input-group\"");

WriteLiteral(">\n");

            
            #line 1 "..\..\Views\Shared\EditorTemplates\Double.cshtml"
// Passing an empty name makes TextBox take its name and id from the template's HtmlFieldPrefix, so
// the posted field binds back to the edited property. FormattedModelValue applies any display
// format, and a null model leaves the box empty. The type attribute is written exactly as
// "double", whereas the Int32 template writes "number".
Write(Html.TextBox("", ViewData.TemplateInfo.FormattedModelValue, new { type = "double", @class = "form-control" }));
            
            #line default
            #line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"input-group-vertical\"");

WriteLiteral(">\n<span");

// This markup gives the spans no href or handler; only the btn-number-inc and btn-number-dec class
// names tell the increment control from the decrement control.
WriteLiteral(" class=\"btn-number-inc\"");

WriteLiteral(">\n<i");

WriteLiteral(" class=\"glyphicon glyphicon-chevron-up\"");

WriteLiteral("></i>\n</span>\n<span");

WriteLiteral(" class=\"btn-number-dec\"");

WriteLiteral(">\n<i");

WriteLiteral(" class=\"glyphicon glyphicon-chevron-down\"");

// Closes the vertical button div and then the outer input-group div, so the text box and both
// spans end up inside one group.
WriteLiteral("></i>\n</span>\n</div>\n</div>");

        }
    }
}
#pragma warning restore 1591
