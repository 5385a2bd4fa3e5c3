namespace ASP
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Web;
    using System.Web.Helpers;
    using System.Web.Mvc;
    using System.Web.Mvc.Ajax;
    using System.Web.Mvc.Html;
    using System.Web.Optimization;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.WebPages;
    using Veltatec.WebConsole.Global.Helpers;
    using Veltatec.WebConsole.Resources;
    
    #line 1 "..\..\Views\Analyzes\Trends.cshtml"
    using Veltatec.WebConsole.Models.ViewModels;
    
    #line default
    #line hidden
    using System.Linq.Expressions;
    
    
    #line 1 "..\..\Views\Analyzes\Trends.cshtml"
    
    #line default
    #line hidden
    
    #line 2 "..\..\Views\Analyzes\Trends.cshtml"
    
    #line default
    #line hidden
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Razor", "3.0.0.0")]
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Analyzes/Trends.cshtml")]
    public class _Page_Views_Analyzes_Trends_cshtml : System.Web.Mvc.WebViewPage<Veltatec.WebConsole.Models.ViewModels.TrendsViewModel>
    {
        public _Page_Views_Analyzes_Trends_cshtml()
        {
        }
        protected global_asax ApplicationInstance
        {
            get
            {
                return ((global_asax)(Context.ApplicationInstance));
            }
        }
        public override void Execute()
        {
            DefineSection("styles", () => {

WriteLiteral("\n");

                
                #line 32 "..\..\Views\Analyzes\Trends.cshtml"
Write(Styles.Render("~/Content/form"));

                
                #line default
                #line hidden
WriteLiteral("\n");

            });

WriteLiteral("\n");

            
            #line 36 "..\..\Views\Analyzes\Trends.cshtml"
  

            if (ViewBag.PDF)
            {
                ViewBag.Title = Resources.AnalyzesTitleTrends + 
" " + 
String.Format(Resources.AnalyzesLabelTrends, Model.DateTimeFrom.ToString(), Model.DateTimeTo.ToString(), Model.FlowNamesInstance.GetName(Model.FlowNumber), 
Model.Name);

            
            #line default
            #line hidden
            
            #line 44 "..\..\Views\Analyzes\Trends.cshtml"
                Layout = "~/Views/Shared/_Layout.cshtml";
            }
            else
            {
                ViewBag.Title = Resources.AnalyzesTitleTrends;
                Layout = "~/Views/Analyzes/_Layout.cshtml";
            }

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 52 "..\..\Views\Analyzes\Trends.cshtml"
  
            if (ViewBag.PDF)
            {

            
            #line default
            #line hidden
WriteLiteral(" <div");

WriteLiteral(" class=\"row visible-print \"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"well text-center\"");

WriteLiteral(">\n<h2>");

            
            #line 57 "..\..\Views\Analyzes\Trends.cshtml"
Write(ViewBag.Title);

            
            #line default
            #line hidden
WriteLiteral("</h2>\n</div>\n</div>\n</div>\n");

            
            #line 60 "..\..\Views\Analyzes\Trends.cshtml"
            }
            else
            {

            
            #line default
            #line hidden
WriteLiteral(" <div");

WriteLiteral(" class=\"row visible-print \"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"well text-center\"");

WriteLiteral(">\n");

            
            #line 66 "..\..\Views\Analyzes\Trends.cshtml"
Write(String.Format(Resources.AnalyzesLabelTrends, Model.DateTimeFrom.ToString(), Model.DateTimeTo.ToString(), Model.FlowNamesInstance.GetName(Model.FlowNumber), 
Model.Name));

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n</div>\n");

            
            #line 68 "..\..\Views\Analyzes\Trends.cshtml"
            }

            
            #line default
            #line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"row hidden-print\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"well text-center\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"btn-group\"");

WriteLiteral(" role=\"group\"");

WriteLiteral(" aria-label=\"\"");

WriteLiteral(">\n<button");

WriteLiteral(" id=\"btn-date-lasthour\"");

WriteLiteral(" class=\"btn btn-default\"");

WriteLiteral(">");

            
            #line 77 "..\..\Views\Analyzes\Trends.cshtml"
Write(Resources.AnalyzesLabelMiddleLastHour);

            
            #line default
            #line hidden
WriteLiteral("</button>\n<button");

WriteLiteral(" id=\"btn-date-today\"");

WriteLiteral(" class=\"btn btn-default\"");

WriteLiteral(">");

            
            #line 78 "..\..\Views\Analyzes\Trends.cshtml"
Write(Resources.AnalyzesLabelMiddleToday);

            
            #line default
            #line hidden
WriteLiteral("</button>\n<button");

WriteLiteral(" id=\"btn-date-lastclosedhour\"");

WriteLiteral(" class=\"btn btn-default\"");

WriteLiteral(">");

            
            #line 79 "..\..\Views\Analyzes\Trends.cshtml"
Write(Resources.AnalyzesLabelMiddleLastClosedHour);

            
            #line default
            #line hidden
WriteLiteral("</button>\n<button");

WriteLiteral(" id=\"btn-date-lastclosedday\"");

WriteLiteral(" class=\"btn btn-default\"");

WriteLiteral(">");

            
            #line 80 "..\..\Views\Analyzes\Trends.cshtml"
Write(Resources.AnalyzesLabelMiddleLastClosedDay);

            
            #line default
            #line hidden
WriteLiteral("</button>\n<button");

WriteLiteral(" id=\"btn-date-past7days\"");

WriteLiteral(" class=\"btn btn-default\"");

WriteLiteral(">");

            
            #line 81 "..\..\Views\Analyzes\Trends.cshtml"
Write(Resources.AnalyzesLabelMiddlePast7Days);

            
            #line default
            #line hidden
WriteLiteral("</button>\n<button");

WriteLiteral(" id=\"btn-date-past30days\"");

WriteLiteral(" class=\"btn btn-default\"");

WriteLiteral(">");

            
            #line 82 "..\..\Views\Analyzes\Trends.cshtml"
Write(Resources.AnalyzesLabelMiddlePast30Days);

            
            #line default
            #line hidden
WriteLiteral("</button>\n<button");

WriteLiteral(" id=\"btn-date-lastyear\"");

WriteLiteral(" class=\"btn btn-default\"");

WriteLiteral(">");

            
            #line 83 "..\..\Views\Analyzes\Trends.cshtml"
Write(Resources.AnalyzesLabelMiddleLastYear);

            
            #line default
            #line hidden
WriteLiteral("</button>\n</div>\n</div>\n</div>\n</div>\n<div");

WriteLiteral(" class=\"row hidden-print\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n");

            
            #line 87 "..\..\Views\Analyzes\Trends.cshtml"
 using (Html.BeginForm(null, null, FormMethod.Post, new { @class = "form-horizontal", role = "form" }))
{
            
            #line default
            #line hidden
            
            #line 89 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.AntiForgeryToken());

            
            #line default
            #line hidden
            
            #line 90 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.ValidationSummary(true));

            
            #line default
            #line hidden
WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n");

            
            #line 92 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.LabelFor(model => model.DateTimeFrom, new { @class = "control-label col-md-3" }));

            
            #line default
            #line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n");

            
            #line 94 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.EditorFor(model => model.DateTimeFrom));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 95 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.ValidationMessageFor(model => model.DateTimeFrom));

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n");

            
            #line 98 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.LabelFor(model => model.DateTimeTo, new { @class = "control-label col-md-3" }));

            
            #line default
            #line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n");

            
            #line 100 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.EditorFor(model => model.DateTimeTo));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 101 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.ValidationMessageFor(model => model.DateTimeTo));

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n");

            
            #line 104 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.LabelFor(model => model.FlowNumber, new { @class = "control-label col-md-3" }));

            
            #line default
            #line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n");

            
            #line 106 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.DropDownListFor(model => model.FlowNumber, Model.FlowNumberSelectList, new { @class = "form-control" }));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 107 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.ValidationMessageFor(model => model.FlowNumber));

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n");

            
            #line 110 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.LabelFor(model => model.GroupBy, new { @class = "control-label col-md-3" }));

            
            #line default
            #line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n");

            
            #line 112 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.DropDownListFor(model => model.GroupBy, TrendsViewModel.GroupBySelectList, new { @class = "form-control" }));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 113 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.ValidationMessageFor(model => model.GroupBy));

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n");

            
            #line 116 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.LabelFor(model => model.NameId, new { @class = "control-label col-md-3" }));

            
            #line default
            #line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n");

            
            #line 118 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.DropDownListFor(model => model.NameId, Model.NameIdSelectList, new { @class = "form-control", @placeholder = Resources.ComponentListEmptyMsg }));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 119 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.ValidationMessageFor(model => model.NameId));

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(" id=\"ExportCheck\"");

WriteLiteral(">\n");

            
            #line 122 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.HiddenFor(model => model.Export));

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-offset-3 col-md-9\"");

WriteLiteral(">\n<input");

WriteLiteral(" type=\"submit\"");

WriteAttribute("value", Tuple.Create(" value=\"", 4134), Tuple.Create("\"", 4164)
, Tuple.Create(Tuple.Create("", 4142), Tuple.Create<System.Object, System.Int32>(Resources.ActionEnter
, 4142), false)
);

WriteLiteral(" class=\"btn btn-primary hidden-print\"");

WriteLiteral(" />\n<button");

WriteLiteral(" class=\"btn btn-warning hidden-print\"");

WriteLiteral(" id=\"btn-export\"");

WriteLiteral(">");

            
            #line 128 "..\..\Views\Analyzes\Trends.cshtml"
Write(Resources.AnalyzesLabelExport);

            
            #line default
            #line hidden
WriteLiteral("</button>\n</div>\n</div>\n");

            
            #line 130 "..\..\Views\Analyzes\Trends.cshtml"
}

            
            #line default
            #line hidden
WriteLiteral(" </div>\n</div>\n");

            
            #line 133 "..\..\Views\Analyzes\Trends.cshtml"
 if (Model.Data != null)
{

            
            #line default
            #line hidden
WriteLiteral(" <div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" id=\"placeholder\"");

WriteLiteral(" style=\"width: 100%; height: 400px\"");

WriteLiteral("></div>\n</div>\n</div>\n");

            
            #line 138 "..\..\Views\Analyzes\Trends.cshtml"
}

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 140 "..\..\Views\Analyzes\Trends.cshtml"
 if (Model.DataAnalysisResult != null && Model.DataAnalysisResult.Count() > 0)
{

            
            #line default
            #line hidden
WriteLiteral(" <div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"alert-message alert-message-danger\"");

WriteLiteral(">\n");

            
            #line 143 "..\..\Views\Analyzes\Trends.cshtml"
         foreach (var item in Model.DataAnalysisResult)
        {

            
            #line default
            #line hidden
WriteLiteral(" <p>");

            
            #line 144 "..\..\Views\Analyzes\Trends.cshtml"
     Write(item);

            
            #line default
            #line hidden
WriteLiteral("</p>\n");

            
            #line 145 "..\..\Views\Analyzes\Trends.cshtml"
}

            
            #line default
            #line hidden
WriteLiteral(" </div>\n</div>\n</div>\n");

            
            #line 148 "..\..\Views\Analyzes\Trends.cshtml"
}

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 150 "..\..\Views\Analyzes\Trends.cshtml"
 if (Model.DataR != null)
{

            
            #line default
            #line hidden
WriteLiteral(" <div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" id=\"placeholderR\"");

WriteLiteral(" style=\"width: 100%; height: 400px\"");

WriteLiteral("></div>\n</div>\n</div>\n");

            
            #line 155 "..\..\Views\Analyzes\Trends.cshtml"
}

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 157 "..\..\Views\Analyzes\Trends.cshtml"
 if (Model.DataRAnalysisResult != null && Model.DataRAnalysisResult.Count() > 0)
{

            
            #line default
            #line hidden
WriteLiteral(" <div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"alert-message alert-message-danger\"");

WriteLiteral(">\n");

            
            #line 160 "..\..\Views\Analyzes\Trends.cshtml"
         foreach (var item in Model.DataRAnalysisResult)
        {

            
            #line default
            #line hidden
WriteLiteral(" <p>");

            
            #line 161 "..\..\Views\Analyzes\Trends.cshtml"
     Write(item);

            
            #line default
            #line hidden
WriteLiteral("</p>\n");

            
            #line 162 "..\..\Views\Analyzes\Trends.cshtml"
}

            
            #line default
            #line hidden
WriteLiteral(" </div>\n</div>\n</div>\n");

            
            #line 165 "..\..\Views\Analyzes\Trends.cshtml"
}

            
            #line default
            #line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-offset-6 col-md-6\"");

WriteLiteral(">\n<p");

WriteLiteral(" class=\"text-right\"");

WriteLiteral(">\n<a");

WriteLiteral(" class=\"btn btn-info hidden-print\"");

WriteLiteral(" href=\"javascript:window.print();\"");

WriteLiteral(">");

            
            #line 170 "..\..\Views\Analyzes\Trends.cshtml"
Write(Resources.ActionPrintPage);

            
            #line default
            #line hidden
WriteLiteral("</a>\n</p>\n</div>\n</div>\n");

            DefineSection("scripts", () => {
WriteLiteral("\n");

            
            #line 180 "..\..\Views\Analyzes\Trends.cshtml"
Write(Scripts.Render("~/bundles/jqueryval"));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 181 "..\..\Views\Analyzes\Trends.cshtml"
Write(Scripts.Render("~/bundles/jform"));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 182 "..\..\Views\Analyzes\Trends.cshtml"
Write(Scripts.Render("~/bundles/flot"));

            
            #line default
            #line hidden
WriteLiteral("\n<script>\n$(function () {\nvar data = ");

            
            #line 185 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.Json(Model.Data));

            
            #line default
            #line hidden
WriteLiteral(";\nvar m = ");

            
            #line 186 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.Json(Model.M));

            
            #line default
            #line hidden
WriteLiteral(";\nvar s = ");

            
            #line 187 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.Json(Model.S));

            
            #line default
            #line hidden
WriteLiteral(";\nvar datar = ");

            
            #line 188 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.Json(Model.DataR));

            
            #line default
            #line hidden
WriteLiteral(";\nvar datarmax = ");

            
            #line 189 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.Json(Model.DataRmax));

            
            #line default
            #line hidden
WriteLiteral(@";
if (data != null && data.length > 0) {
var t0 = data[0][0];
var t1 = data[data.length - 1][0];
$.plot(
$('#placeholder'),
[
{ label: ""X̅"", lines: { show: true }, points: { show: true, fill: true, fillColor: ""#7CB5EC"" }, color: ""#7CB5EC"", data: data },
{ label: ""μ+3σ"", lines: { show: true }, color: ""#EC2500"", data: [[t0, m + 3 * s], [t1, m + 3 * s]] },
{ label: ""μ+2σ"", lines: { show: true }, color: ""#F7A35C"", data: [[t0, m + 2 * s], [t1, m + 2 * s]] },
{ label: ""μ+σ"", lines: { show: true }, color: ""#EFE2BA"", data: [[t0, m + s], [t1, m + s]] },
{ label: ""μ"", lines: { show: true }, color: ""#90ED7D"", data: [[t0, m], [t1, m]] },
{ label: ""μ-σ"", lines: { show: true }, color: ""#EFE2BA"", data: [[t0, m - s], [t1, m - s]] },
{ label: ""μ-2σ"", lines: { show: true }, color: ""#F7A35C"", data: [[t0, m - 2 * s], [t1, m - 2 * s]] },
{ label: ""μ-3σ"", lines: { show: true }, color: ""#EC2500"", data: [[t0, m - 3 * s], [t1, m - 3 * s]] }
],
{
xaxis: { show: true, color: ""#D8D8D8"", mode: ""time"", monthNames: moment.monthsShort() },
yaxis: { show: true, color: ""#D8D8D8"" },
grid: { borderWidth: 2, borderColor: ""#D8D8D8"" },
zoom: { interactive: true },
pan: { interactive: true }
});
}
if (datar != null && datar.length > 0 && datarmax != null && datarmax.length > 0) {
$.plot(
$('#placeholderR'),
[
{ label: ""R"", lines: { show: true }, points: { show: true, fill: true, fillColor: ""#7CB5EC"" }, color: ""#7CB5EC"", data: datar },
{ label: ""Rmax"", dashes: { show: true }, points: { show: false }, color: ""#EC2500"", data: datarmax }
],
{
xaxis: { show: true, color: ""#D8D8D8"", mode: ""time"", monthNames: moment.monthsShort() },
yaxis: { show: true, color: ""#D8D8D8"" },
grid: { borderWidth: 2, borderColor: ""#D8D8D8"" },
zoom: { interactive: true },
pan: { interactive: true }
});
}
$(""#btn-date-lasthour"").on(""click"", function () {
var dt = new Date();
$(""#DateTimeTo"").val(moment(dt).format(""L LTS""));
//dt.setHours(dt.getHours() - 1);
dt.setMinutes(0);
dt.setSeconds(0);
$(""#DateTimeFrom"").val(moment(dt).format(""L LTS""));
});
$(""#btn-date-today"").on(""click"", function () {
var dt = new Date();
var ct = ");

            
            #line 245 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.Json(Model.CalculatedTime.Hours));

            
            #line default
            #line hidden
WriteLiteral(@";
$(""#DateTimeTo"").val(moment(dt).format(""L LTS""));
if (dt.getHours() >= ct) {
dt.setHours(ct);
}
else {
dt.setDate(dt.getDate() - 1);
dt.setHours(ct);
}
dt.setMinutes(0);
dt.setSeconds(0);
$(""#DateTimeFrom"").val(moment(dt).format(""L LTS""));
});
$(""#btn-date-lastclosedhour"").on(""click"", function () {
var dt = new Date();
dt.setHours(dt.getHours() - 1);
dt.setMinutes(59);
dt.setSeconds(59);
$(""#DateTimeTo"").val(moment(dt).format(""L LTS""));
dt.setMinutes(0);
dt.setSeconds(0);
$(""#DateTimeFrom"").val(moment(dt).format(""L LTS""));
});
$(""#btn-date-lastclosedday"").on(""click"", function () {
var dt = new Date();
var ct = ");

            
            #line 277 "..\..\Views\Analyzes\Trends.cshtml"
Write(Html.Json(Model.CalculatedTime.Hours));

            
            #line default
            #line hidden
WriteLiteral(@";
if (dt.getHours() >= ct) {
dt.setHours(ct-1);
dt.setMinutes(59);
dt.setSeconds(59);
$(""#DateTimeTo"").val(moment(dt).format(""L LTS""));
if (ct > 0) {
dt.setDate(dt.getDate() - 1);
}
dt.setHours(ct);
dt.setMinutes(0);
dt.setSeconds(0);
$(""#DateTimeFrom"").val(moment(dt).format(""L LTS""));
}
else {
dt.setDate(dt.getDate() - 1);
dt.setHours(ct - 1);
dt.setMinutes(59);
dt.setSeconds(59);
$(""#DateTimeTo"").val(moment(dt).format(""L LTS""));
dt.setDate(dt.getDate() - 1);
dt.setHours(ct);
dt.setMinutes(0);
dt.setSeconds(0);
$(""#DateTimeFrom"").val(moment(dt).format(""L LTS""));
}
});
$(""#btn-date-past7days"").on(""click"", function () {
var dt = new Date();
$(""#DateTimeTo"").val(moment(dt).format(""L LTS""));
dt.setDate(dt.getDate() - 7);
dt.setHours(0);
dt.setMinutes(0);
dt.setSeconds(0);
$(""#DateTimeFrom"").val(moment(dt).format(""L LTS""));
});
$(""#btn-date-past30days"").on(""click"", function () {
var dt = new Date();
$(""#DateTimeTo"").val(moment(dt).format(""L LTS""));
dt.setDate(dt.getDate() - 30);
dt.setHours(0);
dt.setMinutes(0);
dt.setSeconds(0);
$(""#DateTimeFrom"").val(moment(dt).format(""L LTS""));
});
$(""#btn-date-lastyear"").on(""click"", function () {
var dt = new Date();
$(""#DateTimeTo"").val(moment(dt).format(""L LTS""));
dt.setFullYear(dt.getFullYear() - 1);
dt.setHours(0);
dt.setMinutes(0);
dt.setSeconds(0);
$(""#DateTimeFrom"").val(moment(dt).format(""L LTS""));
}); $('#btn-export').on('click', function () {
$('#ExportCheck').find('input').attr('value', true).attr('data-val', true);
$('form').find('input[type=submit]').click();
$('#ExportCheck').find('input').attr('value', false).attr('data-val', false);
return false;
});
});
</script>
");
            }
            );
        }
    }
}
#pragma warning restore 1591
