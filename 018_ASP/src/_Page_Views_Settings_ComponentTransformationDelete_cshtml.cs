/*
 * Shows a confirmation page for deleting a component transformation and posts the user's choice
 * back. Execute first sets the title and the settings layout, then writes a centered block with a
 * warning message and a POST form. The form holds an anti-forgery token, a model-level validation
 * summary and the transformation formula as a hidden field, so that value reaches the handling
 * action. Next to the submit button, a cancel link leads to the ComponentTransformation action.
 */
#pragma warning disable 1591

namespace ASP
{
    using System;
    using System.Web.Mvc;
    using System.Web.Mvc.Html;

    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Settings/ComponentTransformationDelete.cshtml")]
    public class _Page_Views_Settings_ComponentTransformationDelete_cshtml : System.Web.Mvc.WebViewPage<Veltatec.WebConsole.Models.ViewModels.ComponentTransformationViewModel>
    {
        #region Fields
        #endregion

        #region Constructor(s)
        public _Page_Views_Settings_ComponentTransformationDelete_cshtml()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Casts the current request's application object to global_asax; the cast throws
        /// InvalidCastException if the running application is of another type.
        /// </summary>
        protected global_asax ApplicationInstance
        {
            get
            {
                return ((global_asax)(this.Context.ApplicationInstance));
            }
        }
        #endregion

        #region Methods
        public override void Execute()
        {


            
            #line 2 "..\..\Areas\Settings\Views\Calc\ComponentTransformationDelete.cshtml"
  
    // The title is the resource text, one space, then the model's name: "T" and "N" give "T N". A
    // null Model throws here, before any markup is written.
    ViewBag.Title = Veltatec.WebConsole.Resources.Resources.SettingsTitleComponentTransformationDelete + " " + Model.Name;
    // The layout wraps everything this method writes, so it must be set here in the code block.
    Layout = "~/Views/Settings/_Layout.cshtml";

            
            #line default
            #line hidden
// Literals are written unencoded; they open a row, an offset half-width column, a centered block
// and a lead paragraph, closed in reverse order later.
WriteLiteral("\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-6 col-md-offset-3\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"center-block text-center\"");

WriteLiteral(">\n<p");

WriteLiteral(" class=\"lead\"");

WriteLiteral(">\n");

            
            #line 10 "..\..\Areas\Settings\Views\Calc\ComponentTransformationDelete.cshtml"
           // Write HTML-encodes a plain string, so markup inside the resource text shows as text.
           Write(Veltatec.WebConsole.Resources.Resources.SettingsMsgComponentTransformationDelete);

            
            #line default
            #line hidden
WriteLiteral("\n</p>\n");

            
            #line 12 "..\..\Areas\Settings\Views\Calc\ComponentTransformationDelete.cshtml"
            
            
            #line default
            #line hidden
            
            #line 12 "..\..\Areas\Settings\Views\Calc\ComponentTransformationDelete.cshtml"
              // Null action and controller make the form post back to the URL that served this
              // page. Disposing the using block writes </form>, so every field must be written
              // inside it.
              using (Html.BeginForm(null, null, FormMethod.Post, new { @class = "form-inline", role = "form" }))
            {

            
            #line default
            #line hidden
            
            #line 14 "..\..\Areas\Settings\Views\Calc\ComponentTransformationDelete.cshtml"
           Write(Html.AntiForgeryToken());

            
            #line default
            #line hidden
            
            #line 15 "..\..\Areas\Settings\Views\Calc\ComponentTransformationDelete.cshtml"
           Write(Html.ValidationSummary(true));

            
            #line default
            #line hidden
            
            #line 16 "..\..\Areas\Settings\Views\Calc\ComponentTransformationDelete.cshtml"
           // The formula is the only model value in the form, so the handling action gets nothing
           // else to identify what to delete.
           Write(Html.HiddenFor(model => model.TransformationFormula));

            
            #line default
            #line hidden
            
            #line 17 "..\..\Areas\Settings\Views\Calc\ComponentTransformationDelete.cshtml"
           Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.ActionCancel, "ComponentTransformation", null, new { @class = "btn btn-info" }));

            
            #line default
            #line hidden
WriteLiteral(" <input");

WriteLiteral(" type=\"submit\"");

// The false flag marks the value as not literal, so the localized delete label is HTML-encoded
// inside value="...".
WriteAttribute("value", Tuple.Create(" value=\"", 877), Tuple.Create("\"", 908), 
            Tuple.Create(Tuple.Create("", 885), Tuple.Create<System.Object, System.Int32>(Veltatec.WebConsole.Resources.Resources.ActionDelete
            
            #line 18 "..\..\Areas\Settings\Views\Calc\ComponentTransformationDelete.cshtml"
                                                                                     , 885), false)
            );

WriteLiteral(" class=\"btn btn-danger\"");

WriteLiteral(" />\n");

            
            #line 19 "..\..\Areas\Settings\Views\Calc\ComponentTransformationDelete.cshtml"
            }

            
            #line default
            #line hidden
// Closes the three divs opened at the top; the paragraph was already closed after the message.
WriteLiteral(" </div>\n</div>\n</div>\n");

        }
        #endregion
    }
}
#pragma warning restore 1591
