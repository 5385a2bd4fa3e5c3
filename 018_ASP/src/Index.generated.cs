#pragma warning disable 1591

namespace ASP
{
    using System;
    
    #line 1 "..\..\Views\_ViewImports.cshtml"
    
    #line default
    #line hidden
    
    #line 2 "..\..\Views\_ViewImports.cshtml"
    
    #line default
    #line hidden
    
    #line 3 "..\..\Views\_ViewImports.cshtml"
    using System.Web.Routing;
    
    #line default
    #line hidden
    
    #line 4 "..\..\Views\_ViewImports.cshtml"
    
    #line default
    #line hidden
    
    #line 5 "..\..\Views\_ViewImports.cshtml"
    using Veltatec.WebConsole;
    
    #line default
    #line hidden
    
    #line 6 "..\..\Views\_ViewImports.cshtml"
    using Veltatec.WebConsole.Models;
    
    #line default
    #line hidden
    
    #line 7 "..\..\Views\_ViewImports.cshtml"
    
    #line default
    #line hidden
    
    #line 10 "..\..\Views\_ViewImports.cshtml"
    using Veltatec.WebConsole.Models.ViewModels;
    
    #line default
    #line hidden
    
    #line 11 "..\..\Views\_ViewImports.cshtml"
    using System.Web.Mvc;
    
    #line default
    #line hidden
    
    #line 12 "..\..\Views\_ViewImports.cshtml"
    using System.Web.Mvc.Html;
    
    #line default
    #line hidden
    
    #line 13 "..\..\Views\_ViewImports.cshtml"
    
    #line default
    #line hidden
    
    #line 14 "..\..\Views\_ViewImports.cshtml"
    
    #line default
    #line hidden
    
    #line 15 "..\..\Views\_ViewImports.cshtml"
    using System.Web.Optimization;
    
    #line default
    #line hidden
    
    #line 16 "..\..\Views\_ViewImports.cshtml"
    using Veltatec.WebConsole.Global.Helpers;
    
    #line default
    #line hidden
    
    #line 17 "..\..\Views\_ViewImports.cshtml"
    using Veltatec.WebConsole.Resources;
    using MvcFlash.Core.Extensions;
    
    #line default
    #line hidden
    
    [System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.AspNetCore.Razor", "3.0.0.0")]
    #line 1 "..\..\Views\Verification\Index.cshtml"
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Verification/Index.cshtml")]
    public partial class _Page_Views_Verification_Index_cshtml : System.Web.Mvc.WebViewPage<Veltatec.WebConsole.Models.ViewModels.VerificationToolsViewModel>
    {
        #line hidden
        public override void Execute()
        {
            
        #line 3 "..\..\Views\Verification\Index.cshtml"
  
    ViewBag.Title = Resources.MainMenuVerification;

    var refreshRate = ((Veltatec.WebConsole.Controllers.BaseController)ViewContext.Controller).Options.HomeRefreshRate;

            
            #line default
            #line hidden
WriteLiteral("\n");

#line 8 "..\..\Views\Verification\Index.cshtml"
    int tab = ViewBag.TabNum;
    string Pane(int n) => "<div id=\"tab" + n + "\" class=\"tab-pane" + (n == tab ? " active" : "") + "\">\n";
    void Group(MvcHtmlString label, MvcHtmlString input)
    {
        WriteLiteral("<div class=\"form-group\">");
        Write(label);
        WriteLiteral("<div class=\"col-md-9\">");
        Write(input);
        WriteLiteral("</div></div>\n");
    }
    void Submit(string text)
    {
        WriteLiteral("<div class=\"form-group\"><div class=\"col-md-offset-3 col-md-9\"><input type=\"submit\" class=\"btn btn-primary\" value=\"");
        Write(text);
        WriteLiteral("\" /></div></div>\n");
    }
    var label = new { @class = "control-label col-md-3" };
    var control = new { @class = "form-control" };
    var form = new { @class = "form-horizontal", role = "form" };
Write(Html.Flash());
WriteLiteral("\n<h2>");
Write(ViewBag.Title);
WriteLiteral("</h2>\n<ul class=\"nav nav-tabs hidden-print\">\n");
    foreach (var t in new[] { Tuple.Create(1, Resources.VerificationTitleVerifications), Tuple.Create(2, Resources.VerificationTitleCalibration), Tuple.Create(3, Resources.VerificationTitleMeasurement), Tuple.Create(5, Resources.VerificationTitleVerification), Tuple.Create(4, Resources.VerificationTitleResults) })
    {
WriteLiteral(t.Item1 == tab ? "<li class=\"active\">" : "<li>");
WriteLiteral("<a data-toggle=\"tab\" href=\"#tab" + t.Item1 + "\">");
Write(t.Item2);
WriteLiteral("</a></li>\n");
    }
WriteLiteral("</ul>\n<div class=\"tab-content\">\n");
WriteLiteral(Pane(1));
WriteLiteral("<table class=\"table table-striped\">\n<thead><tr><th>");
Write(Resources.VmVerificationResultsCreated);
WriteLiteral("</th><th>");
Write(Resources.VmVerificationResultsDetector);
WriteLiteral("</th><th>");
Write(Resources.VmVerificationResultsMixture);
WriteLiteral("</th><th>");
Write(Resources.VmVerificationResultsComponent);
WriteLiteral("</th><th>");
Write(Resources.VmVerificationResultsIsOk);
WriteLiteral("</th><th>&nbsp;</th></tr></thead>\n<tbody>\n");
    foreach (var item in Model.Verifications.Items)
    {
WriteLiteral(item.IsOk ? "<tr class=\"success\"><td>" : "<tr class=\"danger\"><td>");
Write(item.Created);
WriteLiteral("</td><td>");
Write(item.DetectorName);
WriteLiteral("</td><td>");
Write(item.MixtureName);
WriteLiteral("</td><td>");
Write(item.ComponentName);
WriteLiteral("</td><td>");
Write(Html.DisplayFor(m => item.IsOk));
WriteLiteral("</td><td class=\"text-right\">");
Write(Html.ActionLink(Resources.AnalyzesTitleShow, "Details", new { id = item.Id }, new { @class = "btn btn-default" }));
WriteLiteral("</td></tr>\n");
    }
WriteLiteral("</tbody>\n</table>\n<div class=\"row\"><div class=\"col-md-6\">");
Write(string.Format(Resources.PaginationLabel, Model.Verifications.TotalPages < Model.Verifications.CurrentPage ? 0 : Model.Verifications.CurrentPage, Model.Verifications.TotalPages));
WriteLiteral("</div><div class=\"col-md-6 text-right\">");
Write(Html.PagedListPager(Model.Verifications, PageUrl));
WriteLiteral("</div></div>\n</div>\n");
WriteLiteral(Pane(2));
Write(Html.Partial("Calibration", Model));
WriteLiteral("</div>\n");
WriteLiteral(Pane(3));
    using (Html.BeginForm("Measurement", "Verification", FormMethod.Post, form))
    {
Write(Html.AntiForgeryToken());
        Group(Html.LabelFor(m => m.MeasurementRunViewModel.ActionCode, label), Html.DropDownListFor(m => m.MeasurementRunViewModel.ActionCode, Model.MeasurementRunViewModel.ActionCodeSelectList, control));
        Group(Html.LabelFor(m => m.MeasurementRunViewModel.FlowNumber, label), Html.DropDownListFor(m => m.MeasurementRunViewModel.FlowNumber, Model.MeasurementRunViewModel.FlowNumberSelectList, control));
        Submit(Resources.ActionRun);
    }
WriteLiteral("</div>\n");
WriteLiteral(Pane(5));
    using (Html.BeginForm("Verification", "Verification", FormMethod.Post, form))
    {
Write(Html.AntiForgeryToken());
        Group(Html.LabelFor(m => m.VerificationRunViewModel.ActionCode, label), Html.DropDownListFor(m => m.VerificationRunViewModel.ActionCode, Model.VerificationRunViewModel.ActionCodeSelectList, control));
        Group(Html.LabelFor(m => m.VerificationRunViewModel.FlowNumber, label), Html.DropDownListFor(m => m.VerificationRunViewModel.FlowNumber, Model.VerificationRunViewModel.FlowNumberSelectList, control));
        Group(Html.LabelFor(m => m.VerificationRunViewModel.Detector, label), Html.DropDownListFor(m => m.VerificationRunViewModel.Detector, SchedulerRunViewModel.DetectorSelectList, control));
        Group(Html.LabelFor(m => m.VerificationRunViewModel.Mixture, label), Html.DropDownListFor(m => m.VerificationRunViewModel.Mixture, SchedulerRunViewModel.MixtureSelectList, control));
        Group(Html.LabelFor(m => m.VerificationRunViewModel.NumMixtures, label), Html.DropDownListFor(m => m.VerificationRunViewModel.NumMixtures, Model.VerificationRunViewModel.NumMixturesSelectList, control));
        Submit(Resources.ActionRun);
    }
WriteLiteral("</div>\n");
WriteLiteral(Pane(4));
WriteLiteral("<p class=\"hidden-print\"><a id=\"btn-refreshpage\" class=\"btn btn-default\" href=\"");
Write(Url.Action("Index", new { tabnum = 4 }));
WriteLiteral("\">");
Write(Resources.ActionUpdate);
WriteLiteral("</a> <a id=\"btn-update\" class=\"hidden\" href=\"");
Write(Url.Action("UpdateMonitoring"));
WriteLiteral("\" onclick=\"$('#monitoring').load(this.href); return false;\"></a></p>\n<div id=\"monitoring\">\n");
Write(Html.Partial("_IndexPartial", Model.HomeViewModel));
WriteLiteral("</div>\n");
    if (Model.ResultViewModel is ChromatogramViewModel)
    {
Write(Html.DisplayFor(m => m.ResultViewModel, "ChromatogramViewModel"));
    }
    else if (Model.ResultViewModel is VerificationResultViewModel)
    {
Write(Html.Partial("Details", Model.ResultViewModel));
    }
    else if (Model.LastActionType == "Calibration")
    {
        var controller = (Veltatec.WebConsole.Controllers.BaseController)ViewContext.Controller;
        var model2 = Model.ResultViewModel as ShewhartViewModel ?? new ShewhartViewModel(controller.ComponentNames, controller.FlowNames);
        using (Html.BeginForm("Index", "Verification", FormMethod.Post, new { @class = "form-horizontal", role = "form", id = "ShewhartForm" }))
        {
Write(Html.AntiForgeryToken());
            Group(Html.Label("model2.DateFrom", Resources.VmShewhartDateFrom, label), Html.TextBox("model2.DateFrom", model2.DateFrom.ToShortDateString(), control));
            Group(Html.Label("model2.DateTo", Resources.VmShewhartDateTo, label), Html.TextBox("model2.DateTo", model2.DateTo.ToShortDateString(), control));
            Group(Html.Label("model2.FlowNumber", Resources.VmShewhartFlowNumber, label), Html.DropDownList("model2.FlowNumber", new SelectList(model2.FlowNumberSelectList, "Value", "Text", model2.FlowNumber), control));
            Group(Html.Label("model2.NameId", Resources.VmShewhartNameId, label), Html.DropDownList("model2.NameId", new SelectList(model2.NameIdSelectList, "Value", "Text", model2.NameId), control));
WriteLiteral("<div id=\"ExportCheck\">");
Write(Html.Hidden("model2.Export", false));
WriteLiteral("</div>\n<div class=\"form-group\"><div class=\"col-md-offset-3 col-md-9\"><input type=\"submit\" class=\"btn btn-primary\" value=\"");
Write(Resources.ActionEnter);
WriteLiteral("\" /> <button id=\"btn-export\" class=\"btn btn-warning\">");
Write(Resources.AnalyzesLabelExport);
WriteLiteral("</button></div></div>\n");
        }
        foreach (var chart in new[] { Tuple.Create("placeholderR", (object)model2.DataR), Tuple.Create("placeholderR1", (object)model2.DataR1), Tuple.Create("placeholderR2", (object)model2.DataR2), Tuple.Create("placeholder", (object)model2.Data), Tuple.Create("placeholderK", (object)model2.DataK), Tuple.Create("placeholderN", (object)model2.DataN) })
            if (chart.Item2 != null)
WriteLiteral("<div id=\"" + chart.Item1 + "\" style=\"width: 100%; height: 400px\"></div>\n");
    }
WriteLiteral("</div>\n</div>\n");

            #line default
            #line hidden
WriteLiteral("\n");

#line 48 "..\..\Views\Verification\Index.cshtml"
Write(Styles.Render("~/Content/form"));

            
            #line default
            #line hidden
WriteLiteral("\n");

DefineSection("scripts", () => {
WriteLiteral("\n");

WriteLiteral("    ");

#line 50 "..\..\Views\Verification\Index.cshtml"
Write(Scripts.Render("~/bundles/jqueryval"));

            
            #line default
            #line hidden
WriteLiteral("\n");

WriteLiteral("    ");

#line 51 "..\..\Views\Verification\Index.cshtml"
Write(Scripts.Render("~/bundles/jform-chosen"));

            
            #line default
            #line hidden
WriteLiteral("\n");

WriteLiteral("    ");

#line 52 "..\..\Views\Verification\Index.cshtml"
Write(Scripts.Render("~/bundles/flot"));

            
            #line default
            #line hidden
WriteLiteral("\n<script>\nvar detectorMixtures = {\n\"FID_Carbon_Benzene\": [\"Benzene_Nonane\"],\n\"FID_Carbon_Heptane\": [\"Heptane_Nonane\"],\n\"FID_Carbon_Propane\": [\"Propane_Helium\", \"Propane_Nitrogen\"],\n\"TCD_Heptane\": [\"Heptane_Nonane\"],\n\"TCD_Propane\": [\"Propane_Helium\"],\n\"TCD_Nitrogen\": [\"Nitrogen_Helium\"],\n\"TCD_Hydrogen\": [\"Hydrogen_Nitrogen\"],\n\"FPD_Hydrogen_Sulphide\": [\"Hydrogen_Sulphide\"],\n\"CCD_Oxygen\": [\"Oxygen_Argon\"],\n");

WriteLiteral(@"};
var allOptions = $('#VerificationRunViewModel_Mixture option')
var curdevtime = $(""#CurrentDeviceTime"").val();
var curbrwtime = (Date.now() / 1000) | 0;
var global_diff = curdevtime - curbrwtime;
var has_progressed = false;
var need_update = false;
var update_counter = 0;
var auto_update = true;
var auto_update_on_interval = 0;
var auto_update_on_delay = 1000 * 600;
if (Math.abs(global_diff) < 5) {
    global_diff = 0;
}
$(function () {
    var timeDelay = 1000 * ");

#line 79 "..\..\Views\Verification\Index.cshtml"
                     Write(refreshRate);

#line default
#line hidden
WriteLiteral(";\n    var $btn = $(\'#btn-update\');\n    var $btnrefr = $(\'#btn-refreshpage\');\n    setInterval(function () {\n        $btn.click();\n    }, timeDelay);\n    setInterval(function () {\n        var curtime = ((Date.now() / 1000) | 0) + global_diff;\n        var actionscnt = $(\"#CurrentActions_Count\").val();\n        for (var i = 0; i < actionscnt; i++) {\n            var starttime = $(\"#PurgeStartedTimes_\" + i).val();\n            var totaltime = $(\"#PurgeTimes_\" + i).val();\n            if (totaltime == 0) {\n                starttime = $(\"#AnalysisStartedTimes_\" + i).val();\n                totaltime = $(\"#AnalysisTimes_\" + i).val();\n            }\n            var diff = curtime - starttime;\n            if (diff < 0) {\n                diff = 0;\n            }\n            var progressed = 0;\n            if (totaltime > 0 && starttime > 0) {\n                progressed = diff / totaltime * 100;\n            }\n            progressed = progressed | 0\n            if (progressed < 0 || progressed >= 100) {\n                need_update = need_update || (has_progressed && progressed >= 100);\n                has_progressed = false;\n                if (progressed > 100) {\n                    if (starttime > 0) {\n                        progressed = 100;\n                    }\n                    else {\n                        progressed = 0;\n                    }\n                }\n                else {\n                    progressed = 0;\n                }\n            }\n            if (need_update) {\n                if (update_counter >= 3) {\n                    update_counter = 0;\n                    need_update = false;\n                    location.href = \'");

#line 128 "..\..\Views\Verification\Index.cshtml"
                               Write(Url.Action("Index", "Verification", new { page = 4 }));

#line default
#line hidden
WriteLiteral("\';\n                }\n                else {\n                    update_counter++;\n                }\n            }\n            else {\n                update_counter = 0;\n            }\n            if (progressed > 0) {\n                has_progressed = true;\n            }\n            $(\"#moving-progress-bar\" + i)\n                .css(\"width\", progressed + \"%\")\n                .attr(\"aria-valuenow\", progressed)\n                .text(progressed + \"%\");\n            if (starttime == 0 || diff > totaltime) {\n                diff = 0;\n                totaltime = 0;\n            }\n            $(\"#text-progress\" + i)\n                .text(diff + \" / \" + totaltime + \" ");

#line 151 "..\..\Views\Verification\Index.cshtml"
                                        Write(Resources.HomeLabelSeconds);

#line default
#line hidden
WriteLiteral(" (\" + progressed + \"%)\");\n        }\n    }, 1000);\n    $(\'#CalibrationRunViewModel_ActionCod" +
"e\').on(\'input dp.change click\', function () {\n        if (this.value == \"GenericCalibr" +
"ation\") {\n            $(\'#GradParams\').css(\'display\', \'block\');\n        }\n        else " +
"{\n            $(\'#GradParams\').css(\'display\', \'none\');\n        }\n    });\n    $(\'#Verificatio" +
"nRunViewModel_Detector\').on(\'input dp.change click\', function () {\n        var det" +
"ector = this.value;\n        $(\'#VerificationRunViewModel_Mixture option\').remove();\n  " +
"      var opts = allOptions.filter(function (index) {\n            var curmix = $(th" +
"is).attr(\"value\");\n            for (var i = 0; i < detectorMixtures[detector].length" +
"; i++) {\n                if (detectorMixtures[detector][i] == curmix) {\n                " +
"    return true;\n                }\n            }\n            return false;\n        "+
"});\n        $.each(opts, function (i, j) {\n            $(j).appendTo(\'#VerificationRu" +
"nViewModel_Mixture\');\n        });\n    });\n    $(\'#btn-export\').on(\'click\', function () " +
"{\n        $(\'#ExportCheck\').find(\'input\').attr(\'value\', true).attr(\'data-val\', true);\n       " +
" $(\'#ShewhartForm\').find(\'input[type=submit]\').click();\n        $(\'#ExportCheck\').fin" +
"d(\'input\').attr(\'value\', false).attr(\'data-val\', false);\n        return false;\n    });\n " +
"   setTimeout(function () { $(\'#CalibrationRunViewModel_ActionCode\').trigger(\'input\');" +
" }, 10);\n    setTimeout(function () { $(\'#VerificationRunViewModel_Detector\').tr" +
"igger(\'input\'); }, 10);\n    setTimeout(function () { $btn.click(); }, 10);\n    if (" +
"\"");

#line 226 "..\..\Views\Verification\Index.cshtml"
Write(Model.LastActionType);

#line default
#line hidden
WriteLiteral("\" == \"Calibration\" )\n    {");

#line 228 "..\..\Views\Verification\Index.cshtml"
 
        MvcHtmlString nolegend = MvcHtmlString.Create(@"null");

#line default
#line hidden
WriteLiteral("\n        var data = ");

#line 229 "..\..\Views\Verification\Index.cshtml"
Write((Model.ResultViewModel != null && Model.LastActionType == "Calibration") ? Html.Json(((ShewhartViewModel)Model.ResultViewModel).Data) : nolegend);

#line default
#line hidden
WriteLiteral(";\n        var datak = ");

#line 230 "..\..\Views\Verification\Index.cshtml"
Write((Model.ResultViewModel != null && Model.LastActionType == "Calibration") ? Html.Json(((ShewhartViewModel)Model.ResultViewModel).DataK) : nolegend);

#line default
#line hidden
WriteLiteral(";\n        var datan = ");

#line 231 "..\..\Views\Verification\Index.cshtml"
Write((Model.ResultViewModel != null && Model.LastActionType == "Calibration") ? Html.Json(((ShewhartViewModel)Model.ResultViewModel).DataN) : nolegend);

#line default
#line hidden
WriteLiteral(";\n        var datar = ");

#line 232 "..\..\Views\Verification\Index.cshtml"
Write((Model.ResultViewModel != null && Model.LastActionType == "Calibration") ? Html.Json(((ShewhartViewModel)Model.ResultViewModel).DataR) : nolegend);

#line default
#line hidden
WriteLiteral(";\n        var datarmax = ");

#line 233 "..\..\Views\Verification\Index.cshtml"
Write((Model.ResultViewModel != null && Model.LastActionType == "Calibration") ? Html.Json(((ShewhartViewModel)Model.ResultViewModel).DataRmax) : nolegend);

#line default
#line hidden
WriteLiteral(";\n        var datar1 = ");

#line 234 "..\..\Views\Verification\Index.cshtml"
Write((Model.ResultViewModel != null && Model.LastActionType == "Calibration") ? Html.Json(((ShewhartViewModel)Model.ResultViewModel).DataR1) : nolegend);

#line default
#line hidden
WriteLiteral(";\n        var datar1max = ");

#line 235 "..\..\Views\Verification\Index.cshtml"
Write((Model.ResultViewModel != null && Model.LastActionType == "Calibration") ? Html.Json(((ShewhartViewModel)Model.ResultViewModel).DataR1max) : nolegend);

#line default
#line hidden
WriteLiteral(";\n        var datar2 = ");

#line 236 "..\..\Views\Verification\Index.cshtml"
Write((Model.ResultViewModel != null && Model.LastActionType == "Calibration") ? Html.Json(((ShewhartViewModel)Model.ResultViewModel).DataR2) : nolegend);

#line default
#line hidden
WriteLiteral(";\n        var datar2max = ");

#line 237 "..\..\Views\Verification\Index.cshtml"
Write((Model.ResultViewModel != null && Model.LastActionType == "Calibration") ? Html.Json(((ShewhartViewModel)Model.ResultViewModel).DataR2max) : nolegend);

#line default
#line hidden
WriteLiteral(";\n        var mk = ");

#line 238 "..\..\Views\Verification\Index.cshtml"
Write((Model.ResultViewModel != null && Model.LastActionType == "Calibration") ? Html.Json(((ShewhartViewModel)Model.ResultViewModel).MK) : nolegend);

#line default
#line hidden
WriteLiteral(";\n        var sk = ");

#line 239 "..\..\Views\Verification\Index.cshtml"
Write((Model.ResultViewModel != null && Model.LastActionType == "Calibration") ? Html.Json(((ShewhartViewModel)Model.ResultViewModel).SK) : nolegend);

#line default
#line hidden
WriteLiteral(";\n        var mn = ");

#line 240 "..\..\Views\Verification\Index.cshtml"
Write((Model.ResultViewModel != null && Model.LastActionType == "Calibration") ? Html.Json(((ShewhartViewModel)Model.ResultViewModel).MN) : nolegend);

#line default
#line hidden
WriteLiteral(";\n        var sn = ");

#line 241 "..\..\Views\Verification\Index.cshtml"
Write((Model.ResultViewModel != null && Model.LastActionType == "Calibration") ? Html.Json(((ShewhartViewModel)Model.ResultViewModel).SN) : nolegend);

#line default
#line hidden
WriteLiteral(";\n");

WriteLiteral("        if (datar != null && datar.length > 0 && datarmax != null && datarmax." +
"length > 0) {\n            $.plot(\n                $(\'#placeholderR\'),\n               " +
" [\n                    { label: \"Rmax\", dashes: { show: true }, points: { show: fal" +
"se }, color: \"#EC2500\", data: datarmax },\n                    { label: \"R\", lines" +
": { show: true }, points: { show: true, fill: true, fillColor: \"#000000\" }, colo" +
"r: \"#000000\", data: datar }\n                ],\n                {\n                   " +
" xaxis: { show: true, color: \"#D8D8D8\", mode: \"time\", monthNames: moment.monthsSh" +
"ort() },\n                    yaxis: { show: true, color: \"#D8D8D8\" },\n              " +
"      grid: { borderWidth: 2, borderColor: \"#D8D8D8\" },\n                    zoom: { " +
"interactive: true },\n                    pan: { interactive: true }\n                 " +
"});\n        }\n");

#line 256 "..\..\Views\Verification\Index.cshtml"
        
        #line default
        #line hidden
WriteLiteral("        if (datar1 != null && datar1.length > 0 && datar1max != null && dat" +
"ar1max.length > 0) {\n            $.plot(\n                $(\'#placeholderR1\'),\n     " +
"           [\n                    { label: \"R1max\", dashes: { show: true }, points: " +
"{ show: false }, color: \"#EC2500\", data: datar1max },\n                    { label: " +
"\"R1\", lines: { show: true }, points: { show: true, fill: true, fillColor: \"#000000" +
"\" }, color: \"#000000\", data: datar1 }\n                ],\n                {\n        " +
"            xaxis: { show: true, color: \"#D8D8D8\", mode: \"time\", monthNames: momen" +
"t.monthsShort() },\n                    yaxis: { show: true, color: \"#D8D8D8\" },\n     " +
"               grid: { borderWidth: 2, borderColor: \"#D8D8D8\" },\n                    " +
"zoom: { interactive: true },\n                    pan: { interactive: true }\n          " +
"      });\n        }\n");

#line 270 "..\..\Views\Verification\Index.cshtml"
         
        #line default
        #line hidden
WriteLiteral("        if (datar2 != null && datar2.length > 0 && datar2max != null && dat" +
"ar2max.length > 0) {\n            $.plot(\n                $(\'#placeholderR2\'),\n     " +
"           [\n                    { label: \"R2max\", dashes: { show: true }, points: " +
"{ show: false }, color: \"#EC2500\", data: datar2max },\n                    { label: " +
"\"R2\", lines: { show: true }, points: { show: true, fill: true, fillColor: \"#000000" +
"\" }, color: \"#000000\", data: datar2 }\n                ],\n                {\n        " +
"            xaxis: { show: true, color: \"#D8D8D8\", mode: \"time\", monthNames: momen" +
"t.monthsShort() },\n                    yaxis: { show: true, color: \"#D8D8D8\" },\n     " +
"               grid: { borderWidth: 2, borderColor: \"#D8D8D8\" },\n                    " +
"zoom: { interactive: true },\n                    pan: { interactive: true }\n          " +
"      });\n        }\n");

#line 284 "..\..\Views\Verification\Index.cshtml"
         
        #line default
        #line hidden
WriteLiteral("        if (data != null && data.length > 0) {\n            var t0 = data[0][0" +
"];\n            var t1 = data[data.length - 1][0];\n            var K0 = ");

#line 287 "..\..\Views\Verification\Index.cshtml"
Write((Model.ResultViewModel != null && Model.LastActionType == "Calibration") ? Html.Json(((ShewhartViewModel)Model.ResultViewModel).K0) : nolegend);

#line default
#line hidden
WriteLiteral(";\n            $.plot(\n                $(\'#placeholder\'),\n                [\n " +
"                   { label: \"K0\", lines: { show: true }, color: \"#BAB2B5\", data: [[t0," +
" K0], [t1, K0]] },\n                    { label: \"K0-30%\", dashes: { show: true }, " +
"points: { show: false }, color: \"#659DBD\", data: [[t0, K0*0.7], [t1, K0*0.7]] },\n  " +
"                  { label: \"K0+30%\", dashes: { show: true }, points: { show: false" +
" }, color: \"#659DBD\", data: [[t0, K0*1.3], [t1, K0*1.3]] },\n                    { " +
"label: \"X̅\", lines: { show: true }, points: { show: true, fill: true, fillColor: \"#" +
"000000\" }, color: \"#000000\", data: data }\n                ],\n                {\n    " +
"                xaxis: { show: true, color: \"#D8D8D8\", mode: \"time\", monthNames: mo" +
"ment.monthsShort() },\n                    yaxis: { show: true, color: \"#D8D8D8\" },\n " +
"                   grid: { borderWidth: 2, borderColor: \"#D8D8D8\" },\n                " +
"    zoom: { interactive: true },\n                    pan: { interactive: true }\n      " +
"          });\n        }\n");

#line 300 "..\..\Views\Verification\Index.cshtml"
         
        #line default
        #line hidden
WriteLiteral("        if (datak != null && datak.length > 0) {\n            var t0 = datak[" +
"0][0];\n            var t1 = datak[datak.length - 1][0];\n            $.plot(\n         " +
"       $(\'#placeholderK\'),\n                [\n                    { label: \"K̅\", lines" +
": { show: true }, points: { show: true, fill: true, fillColor: \"#7CB5EC\" }, color: " +
"\"#7CB5EC\", data: datak },\n                    { label: \"μ+3σ\", lines: { show: true " +
"}, color: \"#EC2500\", data: [[t0, mk + 3 * sk], [t1, mk + 3 * sk]] },\n               " +
"     { label: \"μ+2σ\", lines: { show: true }, color: \"#F7A35C\", data: [[t0, mk + 2 *" +
" sk], [t1, mk + 2 * sk]] },\n                    { label: \"μ+σ\", lines: { show: true" +
" }, color: \"#EFE2BA\", data: [[t0, mk + sk], [t1, mk + sk]] },\n                    { " +
"label: \"μ\", lines: { show: true }, color: \"#90ED7D\", data: [[t0, mk], [t1, mk]] }" +
",\n                    { label: \"μ-σ\", lines: { show: true }, color: \"#EFE2BA\", da" +
"ta: [[t0, mk - sk], [t1, mk - sk]] },\n                    { label: \"μ-2σ\", lines: { " +
" show: true }, color: \"#F7A35C\", data: [[t0, mk - 2 * sk], [t1, mk - 2 * sk]] },\n " +
"                   { label: \"μ-3σ\", lines: { show: true }, color: \"#EC2500\", data: " +
"[[t0, mk - 3 * sk], [t1, mk - 3 * sk]] }\n                ],\n                {\n     " +
"               xaxis: { show: true, color: \"#D8D8D8\", mode: \"time\", monthNames: mom" +
"ent.monthsShort() },\n                    yaxis: { show: true, color: \"#D8D8D8\" },\n   " +
"                 grid: { borderWidth: 2, borderColor: \"#D8D8D8\" },\n                  " +
"  zoom: { interactive: true },\n                    pan: { interactive: true }\n        " +
"        });\n        }\n");

#line 318 "..\..\Views\Verification\Index.cshtml"
         
        #line default
        #line hidden
WriteLiteral("        if (datan != null && datan.length > 0) {\n            var t0 = datan[" +
"0][0];\n            var t1 = datan[datan.length - 1][0];\n            $.plot(\n         " +
"       $(\'#placeholderN\'),\n                [\n                    { label: \"N̅\", lines" +
": { show: true }, points: { show: true, fill: true, fillColor: \"#7CB5EC\" }, color: " +
"\"#7CB5EC\", data: datan },\n                    { label: \"μ+3σ\", lines: { show: true " +
"}, color: \"#EC2500\", data: [[t0, mn + 3 * sn], [t1, mn + 3 * sn]] },\n               " +
"     { label: \"μ+2σ\", lines: { show: true }, color: \"#F7A35C\", data: [[t0, mn + 2 *" +
" sn], [t1, mn + 2 * sn]] },\n                    { label: \"μ+σ\", lines: { show: true" +
" }, color: \"#EFE2BA\", data: [[t0, mn + sn], [t1, mn + sn]] },\n                    { " +
"label: \"μ\", lines: { show: true }, color: \"#90ED7D\", data: [[t0, mn], [t1, mn]] }" +
",\n                    { label: \"μ-σ\", lines: { show: true }, color: \"#EFE2BA\", da" +
"ta: [[t0, mn - sn], [t1, mn - sn]] },\n                    { label: \"μ-2σ\", lines: { " +
" show: true }, color: \"#F7A35C\", data: [[t0, mn - 2 * sn], [t1, mn - 2 * sn]] },\n " +
"                   { label: \"μ-3σ\", lines: { show: true }, color: \"#EC2500\", data: " +
"[[t0, mn - 3 * sn], [t1, mn - 3 * sn]] }\n                ],\n                {\n     " +
"               xaxis: { show: true, color: \"#D8D8D8\", mode: \"time\", monthNames: mom" +
"ent.monthsShort() },\n                    yaxis: { show: true, color: \"#D8D8D8\" },\n   " +
"                 grid: { borderWidth: 2, borderColor: \"#D8D8D8\" },\n                  " +
"  zoom: { interactive: true },\n                    pan: { interactive: true }\n        " +
"        });\n        }\n");

#line 336 "..\..\Views\Verification\Index.cshtml"
        
        #line default
        #line hidden
WriteLiteral("    }\n});\n</script>\n");

#line 339 "..\..\Views\Verification\Index.cshtml"
     
}
            );
        }

        private string PageUrl(int page) => Url.Action("Index", new { page });
    }
}
#pragma warning restore 1591
