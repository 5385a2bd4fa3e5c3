/*
 * Renders a confirmation page for deleting verification options, shown by channel number, and
 * posts the answer back. Unlike the other delete pages, the title has no model value; the channel
 * number goes into the message through string.Format. The POST form carries an anti-forgery token,
 * a validation summary and ChannelNum as its only hidden field. A cancel link goes to the Bot
 * action, and a submit button confirms.
 */
#pragma warning disable 1591

namespace ASP
{
    using System;
    using System.Web.Mvc;
    using System.Web.Mvc.Html;

    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Settings/VerificationOptionsDelete.cshtml")]
    public class _Page_Views_Settings_VerificationOptionsDelete_cshtml : System.Web.Mvc.WebViewPage<Veltatec.WebConsole.Models.ViewModels.VerificationOptionsViewModel>
    {
        #region Fields
        #endregion

        #region Constructor(s)
        public _Page_Views_Settings_VerificationOptionsDelete_cshtml()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gives the page typed access to the application object; the cast throws
        /// InvalidCastException if the object is not global_asax.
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


            
            #line 2 "..\..\Areas\Settings\Views\VerificationOptions\Delete.cshtml"
  
    // Resource text only, so the title is the same for every channel.
    ViewBag.Title = Veltatec.WebConsole.Resources.Resources.SettingsTitleVerificationOptionsDelete;
    Layout = "~/Views/Settings/_Layout.cshtml";

            
            #line default
            #line hidden
// Unencoded literal markup nests row, offset column, centered block and lead paragraph.
WriteLiteral("\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-6 col-md-offset-3\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"center-block text-center\"");

WriteLiteral(">\n<p");

WriteLiteral(" class=\"lead\"");

WriteLiteral(">\n");

            
            #line 10 "..\..\Areas\Settings\Views\VerificationOptions\Delete.cshtml"
           // The channel number fills the resource's placeholders: if the text has "{0}" and
           // ChannelNum is 4, "4" appears there. A placeholder index above 0 throws
           // FormatException. The formatted result is then HTML-encoded.
           Write(string.Format(Veltatec.WebConsole.Resources.Resources.SettingsMsgVerificationOptionsDelete, Model.ChannelNum));

            
            #line default
            #line hidden
WriteLiteral("\n</p>\n");

            
            #line 12 "..\..\Areas\Settings\Views\VerificationOptions\Delete.cshtml"
            
            
            #line default
            #line hidden
            
            #line 12 "..\..\Areas\Settings\Views\VerificationOptions\Delete.cshtml"
              // Posts back to the current URL; the using block writes </form> when it ends, so the
              // fields below belong inside it.
              using (Html.BeginForm(null, null, FormMethod.Post, new { @class = "form-inline", role = "form" }))
            {

            
            #line default
            #line hidden
            
            #line 14 "..\..\Areas\Settings\Views\VerificationOptions\Delete.cshtml"
           Write(Html.AntiForgeryToken());

            
            #line default
            #line hidden
            
            #line 15 "..\..\Areas\Settings\Views\VerificationOptions\Delete.cshtml"
           Write(Html.ValidationSummary(true));

            
            #line default
            #line hidden
            
            #line 16 "..\..\Areas\Settings\Views\VerificationOptions\Delete.cshtml"
           // ChannelNum is the only model value posted, so the handler must identify the options
           // by it alone.
           Write(Html.HiddenFor(model => model.ChannelNum));

            
            #line default
            #line hidden
            
            #line 17 "..\..\Areas\Settings\Views\VerificationOptions\Delete.cshtml"
           // No route values are passed, so the Bot link carries no channel number.
           Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.ActionCancel, "Bot", null, new { @class = "btn btn-info" }));

            
            #line default
            #line hidden
WriteLiteral(" <input");

WriteLiteral(" type=\"submit\"");

// Writes value="..." with the delete label; false means the value is not literal and gets
// HTML-encoded.
WriteAttribute("value", Tuple.Create(" value=\"", 734), Tuple.Create("\"", 765), 
            Tuple.Create(Tuple.Create("", 742), Tuple.Create<System.Object, System.Int32>(Veltatec.WebConsole.Resources.Resources.ActionDelete
            
            #line 18 "..\..\Areas\Settings\Views\VerificationOptions\Delete.cshtml"
                                                                                     , 742), false)
            );

WriteLiteral(" class=\"btn btn-danger\"");

WriteLiteral(" />\n");

            
            #line 19 "..\..\Areas\Settings\Views\VerificationOptions\Delete.cshtml"
            }

            
            #line default
            #line hidden
// Closes the three divs opened at the top.
WriteLiteral(" </div>\n</div>\n</div>\n");

        }
        #endregion
    }
}
#pragma warning restore 1591
