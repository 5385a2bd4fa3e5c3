/*
 * Renders the editor for nullable int values with the same layout as the double editor. It writes
 * an input-group div holding a form-control text box of type "number", then stacked up and down
 * chevron spans. Execute emits the markup in a fixed sequence straight to the response, with no
 * shared state.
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
	
	#line 1 "..\..\Views\Shared\EditorTemplates\Int32.cshtml"

#line default
#line hidden
	
	#line 2 "..\..\Views\Shared\EditorTemplates\Int32.cshtml"
using WebConsole.UI;

#line default
#line hidden
	
	#line 3 "..\..\Views\Shared\EditorTemplates\Int32.cshtml"

#line default
#line hidden
	
	#line 4 "..\..\Views\Shared\EditorTemplates\Int32.cshtml"
using Newtonsoft.Json;

#line default
#line hidden
	
	#line 5 "..\..\Views\Shared\EditorTemplates\Int32.cshtml"
using Newtonsoft.Json.Linq;

#line default
#line hidden
	
	#line 6 "..\..\Views\Shared\EditorTemplates\Int32.cshtml"
using Veltatec.WebConsole;

#line default
#line hidden
	
	#line 7 "..\..\Views\Shared\EditorTemplates\Int32.cshtml"

#line default
#line hidden
	
	#line 8 "..\..\Views\Shared\EditorTemplates\Int32.cshtml"

#line default
#line hidden
	
	#line 9 "..\..\Views\Shared\EditorTemplates\Int32.cshtml"
using Veltatec.WebConsole.Models;

#line default
#line hidden
	
	#line 10 "..\..\Views\Shared\EditorTemplates\Int32.cshtml"

#line default
#line hidden
	
	#line 11 "..\..\Views\Shared\EditorTemplates\Int32.cshtml"

#line default
#line hidden
	
	#line 12 "..\..\Views\Shared\EditorTemplates\Int32.cshtml"

#line default
#line hidden
	
	#line 13 "..\..\Views\Shared\EditorTemplates\Int32.cshtml"

#line default
#line hidden
	
	#line 1 "..\..\Views\Shared\EditorTemplates\Int32.cshtml"
using static Veltatec.WebConsole.ResourceReader;
    using static WebConsole.UI.Utils;

#line default
#line hidden
    
    /// <summary>
    /// The virtual path ties the class to the Int32 editor template, the template MVC resolves by
    /// type name for int and int? models.
    /// </summary>
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Shared/EditorTemplates/Int32.cshtml")]
    public class _Page_Views_Shared_EditorTemplates_Int32_cshtml : System.Web.Mvc.WebViewPage<int?>
    {
        public _Page_Views_Shared_EditorTemplates_Int32_cshtml()
        {
        }
        /// <summary>
        /// Casts the running application object to global_asax, throwing InvalidCastException if
        /// the application is of another type; Execute never reads this property.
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
// Together with the next two writes, this emits `<div class="input-group">`, so the order of the
// pieces matters.
WriteLiteral("<div");

WriteLiteral(" class=\"input-group\"");

WriteLiteral(">\n");

            
            #line 1 "..\..\Views\Shared\EditorTemplates\Int32.cshtml"
// With an empty name, TextBox prefixes the field name from TemplateInfo, so the input posts under
// the property being edited. The value comes from FormattedModelValue, so a null int? shows as an
// empty box. "number" becomes the input's type attribute.
Write(Html.TextBox("", ViewData.TemplateInfo.FormattedModelValue, new { type = "number", @class = "form-control" }));
            
            #line default
            #line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"input-group-vertical\"");

WriteLiteral(">\n<span");

// Only the class names separate the increment span from the decrement span; the markup here
// attaches no action to either.
WriteLiteral(" class=\"btn-number-inc\"");

WriteLiteral(">\n<i");

WriteLiteral(" class=\"glyphicon glyphicon-chevron-up\"");

WriteLiteral("></i>\n</span>\n<span");

WriteLiteral(" class=\"btn-number-dec\"");

WriteLiteral(">\n<i");

WriteLiteral(" class=\"glyphicon glyphicon-chevron-down\"");

// Ends the inc/dec column and then the input-group container, so the group encloses both the box
// and the buttons.
WriteLiteral("></i>\n</span>\n</div>\n</div>");

        }
    }
}
#pragma warning restore 1591
