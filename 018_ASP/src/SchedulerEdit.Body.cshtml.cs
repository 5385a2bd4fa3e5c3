/*
 * Renders the scheduler edit page: it sets the title and the settings layout, registers a styles
 * section and a scripts section as callbacks for the layout to render, and emits the shared
 * scheduler form partial. The scripts section loads the validation and form bundles. It then
 * inlines a script that maps each detector value to its allowed mixtures, shows or hides parameter
 * blocks according to the chosen action code, and refilters the Mixture dropdown whenever the
 * detector changes.
 */
#pragma warning disable 1591

namespace ASP
{
    using System.Web;
    using System.Web.Helpers;
    using System.Web.Mvc;
    using System.Web.Mvc.Ajax;
    using System.Web.Mvc.Html;
    using System.Web.Optimization;
    using System.Web.Routing;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.WebPages;
    using Veltatec;
    using Veltatec.WebConsole;
    using Veltatec.WebConsole.Models;
    using Veltatec.WebConsole.Models.ViewModels;
    
    #line 1 "..\..\Views\Settings\SchedulerEdit.cshtml"
    using Veltatec.WebConsole.Resources;
    
    #line default
    #line hidden
    
    
    #line 3 "..\..\Views\Settings\SchedulerEdit.cshtml"
    using Newtonsoft.Json;
    
    #line default
    #line hidden
    
    
    #line 4 "..\..\Views\Settings\SchedulerEdit.cshtml"
    using Newtonsoft.Json.Linq;
    
    #line default
    #line hidden
    
    
    #line 5 "..\..\Views\Settings\SchedulerEdit.cshtml"
    using WebConsole.UI;
    
    #line default
    #line hidden
    
    public partial class _Page_Views_Settings_SchedulerEdit_cshtml : System.Web.Mvc.WebViewPage<Veltatec.WebConsole.Models.ViewModels.SchedulerViewModel>
    {
        public override void Execute()
        {
    ViewBag.Title = Resources.SettingsTitleSchedulerEdit;
    Layout = "~/Views/Settings/_Layout.cshtml";
// DefineSection only stores the delegate; the layout decides where its output appears.
DefineSection("styles", RenderStylesSection);
// The form markup itself comes from the partial, which receives this page's model.
Write(Html.Partial("_SchedulerForm"));
DefineSection("scripts", RenderScriptsSection);
        }

        private void RenderStylesSection()
        {
WriteLiteral("\n");

            
            #line 13 "..\..\Views\Settings\SchedulerEdit.cshtml"
Write(Styles.Render("~/Content/form"));

#line default
#line hidden
WriteLiteral("\n");

        }

        private void RenderScriptsSection()
        {
WriteLiteral("\n");

            
            #line 100 "..\..\Views\Settings\SchedulerEdit.cshtml"
// Script bundles are emitted ahead of the inline script so their code is already present when it
// runs.
Write(Scripts.Render("~/bundles/jqueryval"));

#line default
#line hidden

WriteLiteral("\n");

            
            #line 101 "..\..\Views\Settings\SchedulerEdit.cshtml"
Write(Scripts.Render("~/bundles/jform-chosen"));

#line default
#line hidden

// allOptions is captured once, before any filtering removes options, so each later detector change
// filters from the full original list; for example, choosing TCD_Propane keeps only
// Propane_Helium.
WriteLiteral("\n<script>\n" +
"var detectorMixtures = {\n" +
"\"FID_Carbon_Benzene\": [\"Benzene_Nonane\"],\n" +
"\"FID_Carbon_Heptane\": [\"Heptane_Nonane\"],\n" +
"\"FID_Carbon_Propane\": [\"Propane_Helium\", \"Propane_Nitrogen\"],\n" +
"\"TCD_Heptane\": [\"Heptane_Nonane\"],\n" +
"\"TCD_Propane\": [\"Propane_Helium\"],\n" +
"\"TCD_Nitrogen\": [\"Nitrogen_Helium\"],\n" +
"\"TCD_Hydrogen\": [\"Hydrogen_Nitrogen\"],\n" +
"\"FPD_Hydrogen_Sulphide\": [\"Hydrogen_Sulphide\"],\n" +
"\"CCD_Oxygen\": [\"Oxygen_Argon\"],\n" +
"};\n" +
"var allOptions = $('#Mixture option')\n" +
"var cur_mixt = \"");

        
        #line 120 "..\..\Views\Settings\SchedulerEdit.cshtml"
// Write HTML-encodes the saved mixture before placing it inside the quoted string literal.
Write(Model.Mixture);

        
        #line default
        #line hidden
// GenericCalibration shows GradParams, the two verification codes show VerificationParams, and any
// other code hides both. The two 10 ms timeouts fire each handler once after the page is ready, so
// the initial visibility and mixture list match the loaded values.
WriteLiteral("\";\n" +
"$(function () {\n" +
"$('#ActionCode').on('input dp.change click', function () {\n" +
"if (this.value == \"GenericCalibration\") {\n" +
"$('#GradParams').css('display', 'block');\n" +
"$('#VerificationParams').css('display', 'none');\n" +
"}\n" +
"else if (this.value == \"VerificationPGH10001\" || this.value == \"VerificationPGH10001Demo\") {\n" +
"$('#GradParams').css('display', 'none');\n" +
"$('#VerificationParams').css('display', 'block');\n" +
"}\n" +
"else {\n" +
"$('#GradParams').css('display', 'none');\n" +
"$('#VerificationParams').css('display', 'none');\n" +
"}\n" +
"});\n" +
"$('#Detector').on('input dp.change click', function () {\n" +
"var detector = this.value;\n" +
"$('#Mixture option').remove();\n" +
"var opts = allOptions.filter(function (index) {\n" +
"var curmix = $(this).attr(\"value\");\n" +
"for (var i = 0; i < detectorMixtures[detector].length; i++) {\n" +
"if (detectorMixtures[detector][i] == curmix) {\n" +
"return true;\n" +
"}\n" +
"}\n" +
"return false;\n" +
"});\n" +
"$.each(opts, function (i, j) {\n" +
"$(j).appendTo('#Mixture');\n" +
"});\n" +
"});\n" +
"setTimeout(function () { $('#ActionCode').trigger('input'); }, 10);\n" +
"setTimeout(function () { $('#Detector').trigger('input'); }, 10);\n" +
"});\n" +
"</script>\n");

        }
    }
}
#pragma warning restore 1591
