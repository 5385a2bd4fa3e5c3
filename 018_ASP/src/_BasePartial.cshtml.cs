/*
 * Renders one input element for any model, choosing between a checkbox and a typed text box from
 * the model's runtime type name. Execute maps that name to an input type string, lowercases it,
 * and then writes either CheckBox or TextBox with the form-control class. Editor templates such as
 * String reach it through Html.Partial and share their ViewData with it, so the field prefix and
 * formatted value come from the caller.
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
	
	#line 1 "..\..\Views\Shared\EditorTemplates\_BasePartial.cshtml"
using Newtonsoft.Json;

#line default
#line hidden
	
	#line 2 "..\..\Views\Shared\EditorTemplates\_BasePartial.cshtml"
using Newtonsoft.Json.Linq;

#line default
#line hidden
	
	#line 3 "..\..\Views\Shared\EditorTemplates\_BasePartial.cshtml"
using Veltatec.WebConsole;

#line default
#line hidden
	
	#line 4 "..\..\Views\Shared\EditorTemplates\_BasePartial.cshtml"

#line default
#line hidden
	
	#line 5 "..\..\Views\Shared\EditorTemplates\_BasePartial.cshtml"

#line default
#line hidden
	
	#line 6 "..\..\Views\Shared\EditorTemplates\_BasePartial.cshtml"
using Veltatec.WebConsole.Models;

#line default
#line hidden
	
	#line 7 "..\..\Views\Shared\EditorTemplates\_BasePartial.cshtml"

#line default
#line hidden
	
	#line 8 "..\..\Views\Shared\EditorTemplates\_BasePartial.cshtml"

#line default
#line hidden
	
	#line 9 "..\..\Views\Shared\EditorTemplates\_BasePartial.cshtml"

#line default
#line hidden
	
	#line 10 "..\..\Views\Shared\EditorTemplates\_BasePartial.cshtml"

#line default
#line hidden
	
	#line 11 "..\..\Views\Shared\EditorTemplates\_BasePartial.cshtml"
using WebConsole.UI;

#line default
#line hidden
	
	#line 12 "..\..\Views\Shared\EditorTemplates\_BasePartial.cshtml"

#line default
#line hidden
	
	#line 1 "..\..\Views\Shared\EditorTemplates\_BasePartial.cshtml"
using static Veltatec.WebConsole.ResourceReader;

#line default
#line hidden
    
    /// <summary>
    /// Shared partial that picks an HTML input type from the runtime type of the model and renders
    /// a single form-control input.
    /// </summary>
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Shared/EditorTemplates/_BasePartial.cshtml")]
    public class _Page_Views_Shared_EditorTemplates__BasePartial_cshtml : System.Web.Mvc.WebViewPage<object>
    {
        public _Page_Views_Shared_EditorTemplates__BasePartial_cshtml()
        {
        }
        /// <summary>
        /// Casts the running application object to global_asax, throwing InvalidCastException on
        /// any other type; Execute never reads it.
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
            
            #line 1 "..\..\Views\Shared\EditorTemplates\_BasePartial.cshtml"
 // A null model cannot be asked for its type, so it defaults to "text". Otherwise the short type
 // name is used; a boxed int? reports its underlying type, giving "Int32".
 string CType = Model == null ? "text" : Model.GetType().Name;

// The case labels match exact type names with case-sensitive string comparison. Unlisted names
// pass through unchanged: a double model keeps "Double", and an Int16 model keeps "Int16".
switch (CType)
{
    case "Byte":
    case "SByte":
    case "Int32":
    case "UInt32":
    case "Int64":
    case "UInt64":
        {
            CType = "number";
            break;
        }
    case "String":
        {
            CType = "text";
            break;
        }
    // Boolean maps to "checkbox", and the value is written through CheckBox, so the checked
    // state is set from the model.
    case "Boolean":
        {
            CType = "checkbox";
            break;
        }
}

// Lowercasing runs after the switch so that unmatched type names still give a lowercase type
// attribute, for example "Double" becomes "double" and "DateTime" becomes "datetime".
CType = CType.ToLower();

string TextBoxClass = "form-control";

            
            #line default
            #line hidden
WriteLiteral(" ");

            
            #line 38 "..\..\Views\Shared\EditorTemplates\_BasePartial.cshtml"
// The (bool)Model unboxing matches the Boolean case, which is what sets "checkbox". Every other
// value goes to TextBox with CType as its type attribute. Both helpers take an empty name, so the
// field name comes from the template prefix.
Write(CType == "checkbox" ? Html.CheckBox("", (bool)Model, new { @class = TextBoxClass }) : Html.TextBox("", ViewData.TemplateInfo.FormattedModelValue, new { @type = CType, @class = TextBoxClass }));
            
            #line default
            #line hidden
WriteLiteral("\n");

        }
    }
}
#pragma warning restore 1591
