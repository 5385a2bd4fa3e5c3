/*
 * Renders a control-chart analysis page: a filter form (date range, name, mixture, hidden export
 * flag), up to three charts, and red alert blocks listing analysis messages. Execute writes the
 * markup top to bottom. ViewBag.PDF picks the title and layout, and each chart container or
 * message block is written only when its model series is present. The scripts section turns the
 * same model series into JavaScript variables and draws the charts with $.plot into those
 * containers. It also makes the export button submit the form with Export set to true, and it
 * reloads the mixture list as JSON whenever a date changes, storing the count in the hidden
 * MixturesCount field that posts back with the form.
 */
#pragma warning disable 1591

namespace ASP
{
    using System;
    using System.Linq;
    using System.Web.Mvc;
    using System.Web.Mvc.Html;
    
    
    /// <summary>
    /// Ties this page class to the view path, so requests for that view run Execute below with a
    /// ShewhartForControlViewModel as Model.
    /// </summary>
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Analyzes/ShewhartForControl.cshtml")]
    public class _Page_Views_Analyzes_ShewhartForControl_cshtml : System.Web.Mvc.WebViewPage<Veltatec.WebConsole.Models.ViewModels.ShewhartForControlViewModel>
    {
public _Page_Views_Analyzes_ShewhartForControl_cshtml()
{
}
/// <summary>
/// Casts the running application object to global_asax; the cast throws InvalidCastException if the
/// application object is of another type.
/// </summary>
protected global_asax ApplicationInstance
{
    get
    {
        return ((global_asax)(this.Context.ApplicationInstance));
    }
}
/// <summary>
/// Emits the whole response in document order. The nested sections ("styles", "scripts") are handed
/// to the chosen layout, which decides where they appear.
/// </summary>
public override void Execute()
{
// Adds the form style bundle to the layout's "styles" section instead of writing it inline at this
// point.
DefineSection("styles", delegate() {

WriteLiteral("\n");

      Write(System.Web.Optimization.Styles.Render("~/Content/form"));

WriteLiteral("\n");

});
WriteLiteral("\n");

    // In PDF mode the title itself carries the filter summary, e.g. title + " " + label formatted
    // with DateFrom and DateTo in short date form ("d") and Name. The other mode keeps a bare
    // title and uses the analyses layout.
    if (ViewBag.PDF)
    {
        ViewBag.Title = Veltatec.WebConsole.Resources.Resources.AnalyzesTitleShewhartForControl + " " + string.Format(Veltatec.WebConsole.Resources.Resources.AnalyzesLabelShewhartForControl, Model.DateFrom.ToString("d"), Model.DateTo.ToString("d"), Model.Name);
        Layout = "~/Views/Shared/_Layout.cshtml";
    }
    else
    {
        ViewBag.Title = Veltatec.WebConsole.Resources.Resources.AnalyzesTitleShewhartForControl;
        Layout = "~/Views/Analyzes/_Layout.cshtml";
    }

WriteLiteral("\n");

     // Both branches write a print-only header. The PDF branch repeats ViewBag.Title, which
     // already holds the summary, inside an h2, while the other branch writes the formatted
     // summary label alone.
     if (ViewBag.PDF)
     {
WriteLiteral(" <div");

WriteLiteral(" class=\"row visible-print \"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"well text-center\"");

WriteLiteral(">\n<h2>");

             Write(ViewBag.Title);

WriteLiteral("</h2>\n</div>\n</div>\n</div>\n");

     }
     else
     {
WriteLiteral(" <div");

WriteLiteral(" class=\"row visible-print \"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"well text-center\"");

WriteLiteral(">\n");

      Write(string.Format(Veltatec.WebConsole.Resources.Resources.AnalyzesLabelShewhartForControl, Model.DateFrom.ToString("d"), Model.DateTo.ToString("d"), Model.Name));

WriteLiteral("\n</div>\n</div>\n</div>\n");

     }

WriteLiteral("\n<div");

WriteLiteral(" class=\"row hidden-print\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n");

     // BeginForm with null action and controller posts back to the current URL. Disposing the
     // using block writes the closing form tag, so every field below must stay inside it to be
     // submitted.
     using (Html.BeginForm(null, null, FormMethod.Post, new { @class = "form-horizontal", @role = "form" }))
        {
            Write(Html.AntiForgeryToken());
            Write(Html.ValidationSummary(true));
            // Carries back the mixture count that the date-change script writes into
            // #MixturesCount, so the server sees how many mixtures the chosen range offered.
            Write(Html.HiddenFor(model => model.MixturesCount));
WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n");

            Write(Html.LabelFor(model => model.DateFrom, new { @class = "control-label col-md-3" }));
WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n");

            Write(Html.EditorFor(model => model.DateFrom, "Date"));
WriteLiteral("\n");

            Write(Html.ValidationMessageFor(model => model.DateFrom));
WriteLiteral("\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n");

            Write(Html.LabelFor(model => model.DateTo, new { @class = "control-label col-md-3" }));
WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n");

            Write(Html.EditorFor(model => model.DateTo, "Date"));
WriteLiteral("\n");

            Write(Html.ValidationMessageFor(model => model.DateTo));
WriteLiteral("\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n");

            Write(Html.LabelFor(model => model.NameId, new { @class = "control-label col-md-3" }));
WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n");

            // The title attribute holds the empty-list message, which shows as a tooltip on the
            // name drop-down.
            Write(Html.DropDownListFor(model => model.NameId, Model.NameIdSelectList, new { @class = "form-control", @title = Veltatec.WebConsole.Resources.Resources.ComponentListEmptyMsg }));
WriteLiteral("\n");

            Write(Html.ValidationMessageFor(model => model.NameId));
WriteLiteral("\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(" id=\"MixtureSelection\"");

WriteLiteral(">\n");

            Write(Html.LabelFor(model => model.SelectedMixture, new { @class = "control-label col-md-3" }));
WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n");

            // Initial options come from Model.Mixtures through its Value and Text properties. The
            // date-change script empties and refills this select shortly after load, so these
            // server options show only briefly.
            Write(Html.DropDownListFor(model => model.SelectedMixture, new SelectList(Model.Mixtures, "Value", "Text"), new { @class = "form-control" }));
WriteLiteral("\n");

            Write(Html.ValidationMessageFor(model => model.SelectedMixture));
WriteLiteral("\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(" id=\"ExportCheck\"");

WriteLiteral(">\n");

            // The hidden Export value sits inside #ExportCheck so the export button's script can
            // find it, set it to true for a single submit and then reset it.
            Write(Html.HiddenFor(model => model.Export));
WriteLiteral("\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-offset-3 col-md-9\"");

WriteLiteral(">\n<input");

WriteLiteral(" type=\"submit\"");

// Writes the submit button's value attribute with the localized "enter" caption.
WriteAttribute("value", Tuple.Create(" value=\"", 3367), Tuple.Create("\"", 3397)
, Tuple.Create(Tuple.Create("", 3375), Tuple.Create<System.Object, System.Int32>(Veltatec.WebConsole.Resources.Resources.ActionEnter
, 3375), false)
);

WriteLiteral(" class=\"btn btn-primary hidden-print\"");

// This button has no type, so inside the form it would submit by default. The script's click
// handler returns false to stop that and submits through the real submit input instead.
WriteLiteral(" />\n<button");

WriteLiteral(" class=\"btn btn-warning hidden-print\"");

WriteLiteral(" id=\"btn-export\"");

WriteLiteral(">");

          Write(Veltatec.WebConsole.Resources.Resources.AnalyzesLabelExport);

WriteLiteral("</button>\n</div>\n</div>\n");

        }

WriteLiteral(" </div>\n</div>\n");

     // The R concentration chart box is written only when both the series and its max line are
     // non-null. The script also requires both to be non-empty, so two empty arrays leave an empty
     // 400px box with no chart drawn.
     if (Model.DataRConcentration != null && Model.DataRConcentrationmax != null)
     {
WriteLiteral(" <div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"well text-center\"");

WriteLiteral(">\n");

     Write(Veltatec.WebConsole.Resources.Resources.AnalyzesShewhartForControlConcentration);

WriteLiteral("\n</div>\n</div>\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" id=\"placeholderConcentration\"");

WriteLiteral(" style=\"width: 100%; height: 400px\"");

WriteLiteral("></div>\n</div>\n</div>\n");

     }

WriteLiteral("\n");

     // Count() enumerates the sequence to test for any messages. Each message becomes one
     // paragraph inside the red alert.
     if (Model.DataRConcentrationAnalysisResult != null && Model.DataRConcentrationAnalysisResult.Count() > 0)
     {
WriteLiteral(" <div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"alert-message alert-message-danger\"");

WriteLiteral(">\n");

         foreach (var item in Model.DataRConcentrationAnalysisResult)
         {
WriteLiteral(" <p>");

           Write(item);

WriteLiteral("</p>\n");

         }

WriteLiteral(" </div>\n</div>\n</div>\n");

     }

WriteLiteral("\n");

     // Uses the same rule as the concentration chart, but for the mixture series and its max line
     // feeding #placeholderMixture.
     if (Model.DataRMixture != null && Model.DataRMixturemax != null)
     {
WriteLiteral(" <div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<br /> <br />\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"well text-center\"");

WriteLiteral(">\n");

     Write(Veltatec.WebConsole.Resources.Resources.AnalyzesShewhartForControlMixture);

WriteLiteral("\n</div>\n</div>\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" id=\"placeholderMixture\"");

WriteLiteral(" style=\"width: 100%; height: 400px\"");

WriteLiteral("></div>\n</div>\n</div>\n");

     }

WriteLiteral("\n");

     if (Model.DataRMixtureAnalysisResult != null && Model.DataRMixtureAnalysisResult.Count() > 0)
     {
WriteLiteral(" <div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"alert-message alert-message-danger\"");

WriteLiteral(">\n");

         foreach (var item in Model.DataRMixtureAnalysisResult)
         {
WriteLiteral(" <p>");

           Write(item);

WriteLiteral("</p>\n");

         }

WriteLiteral(" </div>\n</div>\n</div>\n");

     }

WriteLiteral("\n");

     // Only a null check here. The script draws into #placeholderConcentrationX only when DataX
     // has at least one point.
     if (Model.DataX != null)
     {
WriteLiteral(" <div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<br /> <br />\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"well text-center\"");

WriteLiteral(">\n");

     Write(Veltatec.WebConsole.Resources.Resources.AnalyzesShewhartForControlConcentrationX);

WriteLiteral("\n</div>\n</div>\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" id=\"placeholderConcentrationX\"");

WriteLiteral(" style=\"width: 100%; height: 400px\"");

WriteLiteral("></div>\n</div>\n</div>\n");

     }

WriteLiteral("\n");

     if (Model.DataXAnalysisResult != null && Model.DataXAnalysisResult.Count() > 0)
     {
WriteLiteral(" <div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"alert-message alert-message-danger\"");

WriteLiteral(">\n");

         foreach (var item in Model.DataXAnalysisResult)
         {
WriteLiteral(" <p>");

           Write(item);

WriteLiteral("</p>\n");

         }

WriteLiteral(" </div>\n</div>\n</div>\n");

     }

WriteLiteral("\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-offset-6 col-md-6\"");

WriteLiteral(">\n<p");

WriteLiteral(" class=\"text-right\"");

WriteLiteral(">\n<a");

WriteLiteral(" class=\"btn btn-info hidden-print\"");

// Prints the current page. The hidden-print controls drop out of the printout, and the
// visible-print header rows appear in their place.
WriteLiteral(" href=\"javascript:window.print();\"");

WriteLiteral(">");

                                          Write(Veltatec.WebConsole.Resources.Resources.ActionPrintPage);

WriteLiteral("</a>\n</p>\n</div>\n</div>\n");

// The inline script below uses validation, form and $.plot helpers, so these bundles are written
// before it within the same section.
DefineSection("scripts", delegate() {

WriteLiteral("\n");

      Write(System.Web.Optimization.Scripts.Render("~/bundles/jqueryval"));

WriteLiteral("\n");

      Write(System.Web.Optimization.Scripts.Render("~/bundles/jform"));

WriteLiteral("\n");

      Write(System.Web.Optimization.Scripts.Render("~/bundles/flot"));

// Each model value is serialized through the Json helper into a script variable. A null model
// value reaches the script as null, which the chart guards test before drawing.
WriteLiteral("\n<script>\n$(function () {\nvar data = ");

      Write(Veltatec.WebConsole.Global.Helpers.HtmlHelpers.Json(Html, Model.DataX));

WriteLiteral(";\nvar m = ");

      Write(Veltatec.WebConsole.Global.Helpers.HtmlHelpers.Json(Html, Model.M));

WriteLiteral(";\nvar s = ");

      Write(Veltatec.WebConsole.Global.Helpers.HtmlHelpers.Json(Html, Model.S));

WriteLiteral(";\nvar datarconc = ");

      Write(Veltatec.WebConsole.Global.Helpers.HtmlHelpers.Json(Html, Model.DataRConcentration));

WriteLiteral(";\nvar datarconcmax = ");

      Write(Veltatec.WebConsole.Global.Helpers.HtmlHelpers.Json(Html, Model.DataRConcentrationmax));

WriteLiteral(";\nvar datarmix = ");

      Write(Veltatec.WebConsole.Global.Helpers.HtmlHelpers.Json(Html, Model.DataRMixture));

WriteLiteral(";\nvar datarmixmax = ");

      Write(Veltatec.WebConsole.Global.Helpers.HtmlHelpers.Json(Html, Model.DataRMixturemax));

// Each R chart shows the series as points joined by lines, plus a dashed max line, on a time-based
// x axis with interactive zoom and pan. For the X chart, t0 and t1 are the first and last point
// times. Seven horizontal lines are drawn at m+3s down to m-3s, e.g. m=10 and s=2 gives 16, 14,
// 12, 10, 8, 6 and 4, all spanning t0 to t1, with the data plotted on top.
WriteLiteral(";\nif (datarconc != null && datarconc.length > 0 && datarconcmax != null && datarconcmax.length > 0) {\n" +
"$.plot(\n$(\'#placeholderConcentration\'),\n[\n" +
"{ label: \"R\", lines: { show: true }, points: { show: true, fill: true, fillColor: \"#7CB5EC\" }, color: \"#7CB5EC\", data: datarconc },\n" +
"{ label: \"Rmax\", dashes: { show: true }, points: { show: false }, color: \"#EC2500\", data: datarconcmax }\n],\n{\n" +
"xaxis: { show: true, color: \"#D8D8D8\", mode: \"time\", monthNames: moment.monthsShort() },\n" +
"yaxis: { show: true, color: \"#D8D8D8\" },\n" +
"grid: { borderWidth: 2, borderColor: \"#D8D8D8\" },\nzoom: { interactive: true },\npan: { interactive: true }\n});\n}\n" +
"if (datarmix != null && datarmix.length > 0 && datarmixmax != null && datarmixmax.length > 0) {\n" +
"$.plot(\n$(\'#placeholderMixture\'),\n[\n" +
"{ label: \"R\", lines: { show: true }, points: { show: true, fill: true, fillColor: \"#7CB5EC\" }, color: \"#7CB5EC\", data: datarmix },\n" +
"{ label: \"Rmax\", dashes: { show: true }, points: { show: false }, color: \"#EC2500\", data: datarmixmax }\n],\n{\n" +
"xaxis: { show: true, color: \"#D8D8D8\", mode: \"time\", monthNames: moment.monthsShort() },\n" +
"yaxis: { show: true, color: \"#D8D8D8\" },\n" +
"grid: { borderWidth: 2, borderColor: \"#D8D8D8\" },\nzoom: { interactive: true },\npan: { interactive: true }\n});\n}\n" +
"if (data != null && data.length > 0) {\nvar t0 = data[0][0];\nvar t1 = data[data.length - 1][0];\n" +
"$.plot(\n$(\'#placeholderConcentrationX\'),\n[\n" +
"{ label: \"\u03BC+3\u03C3\", lines: { show: true }, color: \"#EC2500\", data: [[t0, m + 3 * s], [t1, m + 3 * s]] },\n" +
"{ label: \"\u03BC+2\u03C3\", lines: { show: true }, color: \"#F7A35C\", data: [[t0, m + 2 * s], [t1, m + 2 * s]] },\n" +
"{ label: \"\u03BC+\u03C3\", lines: { show: true }, color: \"#EFE2BA\", data: [[t0, m + s], [t1, m + s]] },\n" +
"{ label: \"\u03BC\", lines: { show: true }, color: \"#90ED7D\", data: [[t0, m], [t1, m]] },\n" +
"{ label: \"\u03BC-\u03C3\", lines: { show: true }, color: \"#EFE2BA\", data: [[t0, m - s], [t1, m - s]] },\n" +
"{ label: \"\u03BC-2\u03C3\", lines: { show: true }, color: \"#F7A35C\", data: [[t0, m - 2 * s], [t1, m - 2 * s]] },\n" +
"{ label: \"\u03BC-3\u03C3\", lines: { show: true }, color: \"#EC2500\", data: [[t0, m - 3 * s], [t1, m - 3 * s]] },\n" +
"{ label: \"X̅\", lines: { show: true }, points: { show: true, fill: true, fillColor: \"#7CB5EC\" }, color: \"#7CB5EC\", data: data }\n],\n{\n" +
"xaxis: { show: true, color: \"#D8D8D8\", mode: \"time\", monthNames: moment.monthsShort() },\n" +
"yaxis: { show: true, color: \"#D8D8D8\" },\n" +
"grid: { borderWidth: 2, borderColor: \"#D8D8D8\" },\nzoom: { interactive: true },\npan: { interactive: true }\n});\n}\n" +
"$(\'#btn-export\').on(\'click\', function () {\n" +
"$(\'#ExportCheck\').find(\'input\').attr(\'value\', true).attr(\'data-val\', true);\n" +
"$(\'form\').find(\'input[type=submit]\').click();\n" +
"$(\'#ExportCheck\').find(\'input\').attr(\'value\', false).attr(\'data-val\', false);\n" +
"return false;\n});\n" +
"$(\'#DateFrom, #DateTo\').on(\'input dp.change click\', function () {\n" +
"var mixturesSelect = $(\'#SelectedMixture\');\nmixturesSelect.empty();\n" +
"var dateF = $(\'#DateFrom\').val();\nvar dateT = $(\'#DateTo\').val();\n" +
"var selectedMixture = \'");

      // The server-side selected mixture is placed inside a single-quoted script string. It is
      // compared loosely (==) with each returned mixture.Value, so a numeric value still matches
      // its text form.
      Write(ViewBag.SelectedMixture.ToString());

WriteLiteral("\';\n$.getJSON(\'");

      // Resolves the GetUsedMixturesByDate action on the current controller. The handler sends it
      // the raw text of the two date inputs as dateFrom and dateTo.
      Write(Url.Action("GetUsedMixturesByDate"));

// A non-empty result rebuilds the options and keeps the earlier selection. The mixture row is
// shown only for more than one mixture: 3 mixtures shows it with count 3, while 1 mixture hides it
// with count 1. An empty or null result adds one blank selected option, hides the row and sets the
// count to 0. The export click sets Export true, clicks submit, then sets it back to false so
// later plain submits send false. The 10 ms timeout fires one 'input' event after load, so the
// list is filled for the initial dates.
WriteLiteral("\', { dateFrom: dateF, dateTo: dateT}, function (mixtures) {\n" +
"if (mixtures != null && !jQuery.isEmptyObject(mixtures)){\n" +
"$.each(mixtures, function (index, mixture) {\n" +
"mixturesSelect.append($(\'<option/>\', {\nvalue: mixture.Value,\ntext: mixture.Text,\n" +
"selected: (mixture.Value == selectedMixture ? true : false)\n}));\n});\n" +
"mixturesSelect.selectpicker(\'refresh\');\n" +
"if (mixtures.length > 1) {\n$(\'#MixtureSelection\').css(\'display\', \'block\');\n}\n" +
"else {\n$(\'#MixtureSelection\').css(\'display\', \'none\');\n}\n" +
"$(\'#MixturesCount\').val(mixtures.length);\n}\n" +
"else {\nmixturesSelect.append($(\'<option/>\', {\nvalue: null,\ntext: \"\",\nselected: \'selected\'\n}));\n" +
"mixturesSelect.selectpicker(\'refresh\');\n" +
"$(\'#MixtureSelection\').css(\'display\', \'none\');\n" +
"$(\'#MixturesCount\').val(0);\n}\nreturn true;\n});\nreturn false;\n});\n" +
"setTimeout(function() {$(\'#DateFrom\').trigger(\'input\');}, 10);\n});\n</script>\n");

});

        }
        
        #pragma warning restore 1591
    }
}
