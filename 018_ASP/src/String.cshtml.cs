/*
 * Renders the string editor by delegating all of its output to the shared _BasePartial view. That
 * partial chooses the input type from the runtime type of the model, so a string, or a null model,
 * comes out as a text box. The model is typed as object, and this view writes no markup of its
 * own.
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
	
	#line 1 "..\..\Views\Shared\EditorTemplates\String.cshtml"

#line default
#line hidden
	
	#line 2 "..\..\Views\Shared\EditorTemplates\String.cshtml"
using WebConsole.UI;

#line default
#line hidden
	
	#line 3 "..\..\Views\Shared\EditorTemplates\String.cshtml"

#line default
#line hidden
	
	#line 4 "..\..\Views\Shared\EditorTemplates\String.cshtml"
using Newtonsoft.Json;

#line default
#line hidden
	
	#line 5 "..\..\Views\Shared\EditorTemplates\String.cshtml"
using Newtonsoft.Json.Linq;

#line default
#line hidden
	
	#line 6 "..\..\Views\Shared\EditorTemplates\String.cshtml"
using Veltatec.WebConsole;

#line default
#line hidden
	
	#line 7 "..\..\Views\Shared\EditorTemplates\String.cshtml"

#line default
#line hidden
	
	#line 8 "..\..\Views\Shared\EditorTemplates\String.cshtml"

#line default
#line hidden
	
	#line 9 "..\..\Views\Shared\EditorTemplates\String.cshtml"
using Veltatec.WebConsole.Models;

#line default
#line hidden
	
	#line 10 "..\..\Views\Shared\EditorTemplates\String.cshtml"

#line default
#line hidden
	
	#line 11 "..\..\Views\Shared\EditorTemplates\String.cshtml"

#line default
#line hidden
	
	#line 12 "..\..\Views\Shared\EditorTemplates\String.cshtml"

#line default
#line hidden
	
	#line 13 "..\..\Views\Shared\EditorTemplates\String.cshtml"

#line default
#line hidden
	
	#line 1 "..\..\Views\Shared\EditorTemplates\String.cshtml"
using static Veltatec.WebConsole.ResourceReader;
    using static WebConsole.UI.Utils;

#line default
#line hidden
    
    /// <summary>
    /// The virtual path makes MVC use this class as the editor template for string models. Typing
    /// the model as object means this view needs no cast before handing the model on.
    /// </summary>
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Shared/EditorTemplates/String.cshtml")]
    public class _Page_Views_Shared_EditorTemplates_String_cshtml : System.Web.Mvc.WebViewPage<object>
    {
        public _Page_Views_Shared_EditorTemplates_String_cshtml()
        {
        }
        /// <summary>
        /// Casts the running application object to global_asax, throwing InvalidCastException on
        /// any other type; Execute does not use it.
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
            
            #line 1 "..\..\Views\Shared\EditorTemplates\String.cshtml"
// Html.Partial given only a name passes the current model and ViewData to the partial, including
// TemplateInfo with its field prefix and FormattedModelValue. The partial's empty-named input
// therefore gets the edited property's name and formatted value.
Write(Html.Partial("EditorTemplates/_BasePartial"));
            
            #line default
            #line hidden

        }
    }
}
#pragma warning restore 1591
