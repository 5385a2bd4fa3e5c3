/*
 * Renders a page that asks the user to confirm deleting a component unit and sends the choice back
 * by POST. The title joins a resource string with the model's name, and the page uses the shared
 * settings layout. Inside a centered block it writes a localized warning, then a form with an
 * anti-forgery token, a validation summary and three hidden fields: NameId, Unit and FlowNumber.
 * Together these three values are all the form returns about the unit. A cancel link points to the
 * Calc action, and a submit button confirms.
 */
#pragma warning disable 1591

namespace ASP
{
    using System;
    using System.Web.Mvc;
    using System.Web.Mvc.Html;

    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Settings/ComponentUnitDelete.cshtml")]
    public class _Page_Views_Settings_ComponentUnitDelete_cshtml : System.Web.Mvc.WebViewPage<Veltatec.WebConsole.Models.ViewModels.ComponentUnitViewModel>
    {
        #region Fields
        #endregion

        #region Constructor(s)
        public _Page_Views_Settings_ComponentUnitDelete_cshtml()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Reads Context.ApplicationInstance as global_asax; if the application is not that type,
        /// the cast throws InvalidCastException.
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


            
            #line 2 "..\..\Areas\Settings\Views\Calc\ComponentUnitDelete.cshtml"
  
    // A resource title "T" and a model name "N" give "T N". If Model is null, this line throws
    // NullReferenceException.
    ViewBag.Title = Veltatec.WebConsole.Resources.Resources.SettingsTitleComponentUnitDelete + " " + Model.Name;
    // Setting Layout in this first block puts the whole body inside the settings layout.
    Layout = "~/Views/Settings/_Layout.cshtml";

            
            #line default
            #line hidden
// Raw markup: row, then a six-column block offset by three, then a centered text block and a lead
// paragraph.
WriteLiteral("\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-6 col-md-offset-3\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"center-block text-center\"");

WriteLiteral(">\n<p");

WriteLiteral(" class=\"lead\"");

WriteLiteral(">\n");

            
            #line 10 "..\..\Areas\Settings\Views\Calc\ComponentUnitDelete.cshtml"
           // The warning text is HTML-encoded by Write, since it is an ordinary string.
           Write(Veltatec.WebConsole.Resources.Resources.SettingsMsgComponentUnitDelete);

            
            #line default
            #line hidden
WriteLiteral("\n</p>\n");

            
            #line 12 "..\..\Areas\Settings\Views\Calc\ComponentUnitDelete.cshtml"
            
            
            #line default
            #line hidden
            
            #line 12 "..\..\Areas\Settings\Views\Calc\ComponentUnitDelete.cshtml"
              // With null action and controller the form posts to the current URL. The closing tag
              // comes from disposing the using block, so fields written after it would fall
              // outside the form.
              using (Html.BeginForm(null, null, FormMethod.Post, new { @class = "form-inline", role = "form" }))
            {

            
            #line default
            #line hidden
            
            #line 14 "..\..\Areas\Settings\Views\Calc\ComponentUnitDelete.cshtml"
           // Writes a hidden token field matching a token cookie, so the POST handler can check
           // the request came from this form.
           Write(Html.AntiForgeryToken());

            
            #line default
            #line hidden
            
            #line 15 "..\..\Areas\Settings\Views\Calc\ComponentUnitDelete.cshtml"
           // Passing true hides property errors and lists only errors not tied to a single field.
           Write(Html.ValidationSummary(true));

            
            #line default
            #line hidden
            
            #line 16 "..\..\Areas\Settings\Views\Calc\ComponentUnitDelete.cshtml"
           // Every posted model value comes from the hidden fields that follow; values left out
           // here would reach the handler as unset.
           Write(Html.HiddenFor(model => model.NameId));

            
            #line default
            #line hidden
            
            #line 17 "..\..\Areas\Settings\Views\Calc\ComponentUnitDelete.cshtml"
           Write(Html.HiddenFor(model => model.Unit));

            
            #line default
            #line hidden
            
            #line 18 "..\..\Areas\Settings\Views\Calc\ComponentUnitDelete.cshtml"
           Write(Html.HiddenFor(model => model.FlowNumber));

            
            #line default
            #line hidden
            
            #line 19 "..\..\Areas\Settings\Views\Calc\ComponentUnitDelete.cshtml"
           // Null route values give a plain link to Calc on the current controller, so cancelling
           // sends no model data.
           Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.ActionCancel, "Calc", null, new { @class = "btn btn-info" }));

            
            #line default
            #line hidden
WriteLiteral(" <input");

WriteLiteral(" type=\"submit\"");

// The delete label goes into the value attribute HTML-encoded, because the last argument is false.
WriteAttribute("value", Tuple.Create(" value=\"", 789), Tuple.Create("\"", 820), 
            Tuple.Create(Tuple.Create("", 797), Tuple.Create<System.Object, System.Int32>(Veltatec.WebConsole.Resources.Resources.ActionDelete
            
            #line 20 "..\..\Areas\Settings\Views\Calc\ComponentUnitDelete.cshtml"
                                                                                     , 797), false)
            );

WriteLiteral(" class=\"btn btn-danger\"");

WriteLiteral(" />\n");

            
            #line 21 "..\..\Areas\Settings\Views\Calc\ComponentUnitDelete.cshtml"
            }

            
            #line default
            #line hidden
// Closes the three nested divs, ending the centered block.
WriteLiteral(" </div>\n</div>\n</div>\n");

        }
        #endregion
    }
}
#pragma warning restore 1591
