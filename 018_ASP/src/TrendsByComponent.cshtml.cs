#pragma warning disable 1591
namespace ASP
{
    using System;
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
    
    #line 1 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
    
    #line default
    #line hidden
    
    #line 2 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
    
    #line default
    #line hidden
    
    #line 3 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
    using Veltatec.WebConsole.Models.ViewModels;
    
    #line default
    #line hidden
    
    #line 4 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
    using Veltatec.WebConsole.Resources;
    
    #line default
    #line hidden
    using System.Runtime.CompilerServices;
    using System.IO;
    using System.Linq.Expressions;
    using System.Net.Mime;
    using System.Security.Principal;
    using System.Web.Caching;
    using System.Web.SessionState;
    using System.Web.WebPages.Html;
    using System.Web.WebPages.Instrumentation;
    using Veltatec.WebConsole;
    using Veltatec.WebConsole.Global.Helpers;
    
    [System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorGenerator", "2.2.117.0")]
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Analyzes/TrendsByComponent.cshtml")]
    public class _Page_Views_Analyzes_TrendsByComponent_cshtml : System.Web.Mvc.WebViewPage<Veltatec.WebConsole.Models.ViewModels.TrendsByComponentViewModel>
    {
        public _Page_Views_Analyzes_TrendsByComponent_cshtml()
        {
        }
        
        protected ASP.global_asax ApplicationInstance
        {
            get
            {
                return ((ASP.global_asax)(Context.ApplicationInstance));
            }
        }
        
        public override void Execute()
        {
DefineSection("styles", () => {

WriteLiteral("\n");

        
        #line default
        #line hidden
Write(Styles.Render("~/Content/form"));

        
        #line default
        #line hidden
WriteLiteral("\n");

});

WriteLiteral("\n");

        
        #line 19 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
 
    var export = (bool)ViewBag.PDF;
    if (export)
    {
        Layout = "~/Views/Shared/_Layout.cshtml";
        ViewBag.Title = Resources.AnalyzesTitleTrendsByComponent + " " + string.Format(Resources.AnalyzesLabelTrendsByComponent, Model.DateTimeFrom.ToString(), Model.DateTimeTo.ToString(), Model.FlowNamesInstance.GetName(Model.FlowNumber), Model.Name, Model.TrendName);
    }
    else
    {
        Layout = "~/Views/Analyzes/_Layout.cshtml";
        ViewBag.Title = Resources.AnalyzesTitleTrendsByComponent;
    }

        
        #line default
        #line hidden
WriteLiteral("\n");

        
        #line 32 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
 if ((bool)ViewBag.PDF)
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

        
        #line 37 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(ViewBag.Title);

        
        #line default
        #line hidden
WriteLiteral("</h2>\n</div>\n</div>\n</div>\n");

        
        #line 41 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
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

        
        #line 44 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(string.Format(Resources.AnalyzesLabelTrendsByComponent, Model.DateTimeFrom.ToString(), Model.DateTimeTo.ToString(), Model.FlowNamesInstance.GetName(Model.FlowNumber), Model.Name, Model.TrendName));

        
        #line default
        #line hidden
WriteLiteral("\n</div>\n</div>\n</div>\n");

        
        #line 45 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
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

        
        #line 49 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Resources.AnalyzesLabelMiddleLastHour);

        
        #line default
        #line hidden
WriteLiteral("</button>\n<button");

WriteLiteral(" id=\"btn-date-today\"");

WriteLiteral(" class=\"btn btn-default\"");

WriteLiteral(">");

        
        #line 50 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Resources.AnalyzesLabelMiddleToday);

        
        #line default
        #line hidden
WriteLiteral("</button>\n<button");

WriteLiteral(" id=\"btn-date-lastclosedhour\"");

WriteLiteral(" class=\"btn btn-default\"");

WriteLiteral(">");

        
        #line 51 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Resources.AnalyzesLabelMiddleLastClosedHour);

        
        #line default
        #line hidden
WriteLiteral("</button>\n<button");

WriteLiteral(" id=\"btn-date-lastclosedday\"");

WriteLiteral(" class=\"btn btn-default\"");

WriteLiteral(">");

        
        #line 52 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Resources.AnalyzesLabelMiddleLastClosedDay);

        
        #line default
        #line hidden
WriteLiteral("</button>\n<button");

WriteLiteral(" id=\"btn-date-past7days\"");

WriteLiteral(" class=\"btn btn-default\"");

WriteLiteral(">");

        
        #line 53 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Resources.AnalyzesLabelMiddlePast7Days);

        
        #line default
        #line hidden
WriteLiteral("</button>\n<button");

WriteLiteral(" id=\"btn-date-past30days\"");

WriteLiteral(" class=\"btn btn-default\"");

WriteLiteral(">");

        
        #line 54 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Resources.AnalyzesLabelMiddlePast30Days);

        
        #line default
        #line hidden
WriteLiteral("</button>\n<button");

WriteLiteral(" id=\"btn-date-lastyear\"");

WriteLiteral(" class=\"btn btn-default\"");

WriteLiteral(">");

        
        #line 55 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Resources.AnalyzesLabelMiddleLastYear);

        
        #line default
        #line hidden
WriteLiteral("</button>\n</div>\n</div>\n</div>\n</div>\n<div");

WriteLiteral(" class=\"row hidden-print\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n");

        
        #line 60 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
 using (Html.BeginForm(null, null, FormMethod.Post, new { @class = "form-horizontal", @form = "form" }))
{

        
        #line default
        #line hidden
        
        #line 61 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Html.AntiForgeryToken());

        
        #line default
        #line hidden
        
        #line 61 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Html.ValidationSummary(true));

        
        #line default
        #line hidden
WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n");

        
        #line 63 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Html.LabelFor(model => model.DateTimeFrom, new { @class = "control-label col-md-3" }));

        
        #line default
        #line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n");

        
        #line 65 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Html.EditorFor(model => model.DateTimeFrom));

        
        #line default
        #line hidden
WriteLiteral("\n");

        
        #line 66 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Html.ValidationMessageFor(model => model.DateTimeFrom));

        
        #line default
        #line hidden
WriteLiteral("\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n");

        
        #line 69 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Html.LabelFor(model => model.DateTimeTo, new { @class = "control-label col-md-3" }));

        
        #line default
        #line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n");

        
        #line 71 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Html.EditorFor(model => model.DateTimeTo));

        
        #line default
        #line hidden
WriteLiteral("\n");

        
        #line 72 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Html.ValidationMessageFor(model => model.DateTimeTo));

        
        #line default
        #line hidden
WriteLiteral("\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n");

        
        #line 75 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Html.LabelFor(model => model.FlowNumber, new { @class = "control-label col-md-3" }));

        
        #line default
        #line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n");

        
        #line 77 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Html.DropDownListFor(model => model.FlowNumber, Model.FlowNumberSelectList, new { @class = "form-control" }));

        
        #line default
        #line hidden
WriteLiteral("\n");

        
        #line 78 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Html.ValidationMessageFor(model => model.FlowNumber));

        
        #line default
        #line hidden
WriteLiteral("\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n");

        
        #line 81 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Html.LabelFor(model => model.NameId, new { @class = "control-label col-md-3" }));

        
        #line default
        #line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n");

        
        #line 83 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Html.DropDownListFor(model => model.NameId, Model.NameIdSelectList, new { @class = "form-control", data_option_text = Resources.ComponentListEmptyMsg }));

        
        #line default
        #line hidden
WriteLiteral("\n");

        
        #line 84 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Html.ValidationMessageFor(model => model.NameId));

        
        #line default
        #line hidden
WriteLiteral("\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n");

        
        #line 87 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Html.LabelFor(model => model.TrendNameId, new { @class = "control-label col-md-3" }));

        
        #line default
        #line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n");

        
        #line 89 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Html.DropDownListFor(model => model.TrendNameId, TrendsByComponentViewModel.TrendNameIdSelectList, new { @class = "form-control" }));

        
        #line default
        #line hidden
WriteLiteral("\n");

        
        #line 90 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Html.ValidationMessageFor(model => model.TrendNameId));

        
        #line default
        #line hidden
WriteLiteral("\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(" id=\"ExportCheck\"");

WriteLiteral(">\n");

        
        #line 93 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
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

WriteAttribute("value", Tuple.Create(" value=\"", 4250), Tuple.Create("\"", 4280)
, Tuple.Create(Tuple.Create("", 4258), Tuple.Create<System.Object, System.Int32>(Resources.ActionEnter
, 4258), false)
);

WriteLiteral(" class=\"btn btn-primary hidden-print\"");

WriteLiteral(" />\n<button");

WriteLiteral(" class=\"btn btn-warning hidden-print\"");

WriteLiteral(" id=\"btn-export\"");

WriteLiteral(">");

        
        #line 96 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Resources.AnalyzesLabelExport);

        
        #line default
        #line hidden
WriteLiteral("</button>\n</div>\n</div>\n");

        
        #line 98 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
}

        
        #line default
        #line hidden
WriteLiteral(" </div>\n</div>\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" id=\"placeholder\"");

WriteLiteral(" style=\"width: 100%; height: 400px\"");

WriteLiteral("></div>\n</div>\n</div>\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-offset-6 col-md-6\"");

WriteLiteral(">\n<p");

WriteLiteral(" class=\"text-right\"");

WriteLiteral(">\n<a");

WriteLiteral(" class=\"btn btn-info hidden-print\"");

WriteLiteral(" href=\"javascript:window.print();\"");

WriteLiteral(">");

        
        #line 104 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Resources.ActionPrintPage);

        
        #line default
        #line hidden
WriteLiteral("</a>\n</p>\n</div>\n</div>\n");

DefineSection("scripts", () => {

WriteLiteral("\n");

        
        #line 109 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Scripts.Render("~/bundles/jqueryval"));

        
        #line default
        #line hidden
WriteLiteral("\n");

        
        #line 110 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Scripts.Render("~/bundles/jform"));

        
        #line default
        #line hidden
WriteLiteral("\n");

        
        #line 111 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Scripts.Render("~/bundles/flot"));

        
        #line default
        #line hidden
WriteLiteral("\n<script>\n$(function () {\nvar data = ");

        
        #line 113 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Html.Json(Model.Data));

        
        #line default
        #line hidden
WriteLiteral(";\nvar m = ");

        
        #line 114 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Html.Json(Model.M));

        
        #line default
        #line hidden
WriteLiteral(";\nvar s = ");

        
        #line 115 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Html.Json(Model.S));

        
        #line default
        #line hidden
WriteLiteral(";\nif (data != null && data.length > 0) {\nvar t0 = data[0][0];\nvar t1 = data[data.l" +
"ength - 1][0];\n$.plot(\n$(\'#placeholder\'),\n[\n{ label: \"data\", lines: { show: true }, " +
"points: { show: true, fill: true, fillColor: \"#7CB5EC\" }, color: \"#7CB5EC\", data: data }," +
"\n{ label: \"μ+3σ\", lines: { show: true }, color: \"#EC2500\", data: [[t0, m + 3 * s], [t1, m" +
" + 3 * s]] },\n{ label: \"μ+2σ\", lines: { show: true }, color: \"#F7A35C\", data: [[t0, m + 2 *" +
" s], [t1, m + 2 * s]] },\n{ label: \"μ\", lines: { show: true }, color: \"#90ED7D\", data: [[t0, m]" +
", [t1, m]] },\n{ label: \"μ-2σ\", lines: { show: true }, color: \"#F7A35C\", data: [[t0, m - 2 * " +
"s], [t1, m - 2 * s]] },\n{ label: \"μ-3σ\", lines: { show: true }, color: \"#EC2500\", data: [[t0" +
", m - 3 * s], [t1, m - 3 * s]] }\n],\n{\nxaxis: { show: true, color: \"#D8D8D8\", mode: \"time\"" +
", monthNames: moment.monthsShort() },\nyaxis: { show: true, color: \"#D8D8D8\" },\ngrid: { bor" +
"derWidth: 2, borderColor: \"#D8D8D8\" },\nzoom: { interactive: true },\npan: { interactive: t" +
"rue }\n});\n}\n$(\"#btn-date-lasthour\").on(\"click\", function () {\nvar dt = new Date();" +
"\n$(\"#DateTimeTo\").val(moment(dt).format(\"L LTS\"));\n//dt.setHours(dt.getHours() - 1);\ndt." +
"setMinutes(0);\ndt.setSeconds(0);\n$(\"#DateTimeFrom\").val(moment(dt).format(\"L LTS\"));\n});" +
"\n$(\"#btn-date-today\").on(\"click\", function () {\nvar dt = new Date();\nvar ct = ");

        
        #line 152 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Html.Json(Model.CalculatedTime.Hours));

        
        #line default
        #line hidden
WriteLiteral(";\n$(\"#DateTimeTo\").val(moment(dt).format(\"L LTS\"));\nif (dt.getHours() >= ct) {\n" +
"dt.setHours(ct);\n}\nelse {\ndt.setDate(dt.getDate() - 1);\ndt.setHours(ct);\n}\ndt.set" +
"Minutes(0);\ndt.setSeconds(0);\n$(\"#DateTimeFrom\").val(moment(dt).format(\"L LTS\"));\n});" +
"\n$(\"#btn-date-lastclosedhour\").on(\"click\", function () {\nvar dt = new Date();\ndt.setHours" +
"(dt.getHours() - 1);\ndt.setMinutes(59);\ndt.setSeconds(59);\n$(\"#DateTimeTo\").val(moment(d" +
"t).format(\"L LTS\"));\ndt.setMinutes(0);\ndt.setSeconds(0);\n$(\"#DateTimeFrom\").val(moment(" +
"dt).format(\"L LTS\"));\n});\n$(\"#btn-date-lastclosedday\").on(\"click\", function () {\nvar dt =" +
" new Date();\nvar ct = ");

        
        #line 175 "..\..\Views\Analyzes\TrendsByComponent.cshtml"
Write(Html.Json(Model.CalculatedTime.Hours));

        
        #line default
        #line hidden
WriteLiteral(";\nif (dt.getHours() >= ct) {\ndt.setHours(ct-1);\ndt.setMinutes(59);\ndt.setSeconds" +
"(59);\n$(\"#DateTimeTo\").val(moment(dt).format(\"L LTS\"));\nif (ct > 0) {\ndt.setDate(dt.getDa" +
"te() - 1);\n}\ndt.setHours(ct);\ndt.setMinutes(0);\ndt.setSeconds(0);\n$(\"#DateTimeFrom\")" +
".val(moment(dt).format(\"L LTS\"));\n}\nelse {\ndt.setDate(dt.getDate() - 1);\ndt.setHours(ct" +
" - 1);\ndt.setMinutes(59);\ndt.setSeconds(59);\n$(\"#DateTimeTo\").val(moment(dt).format(\"L L" +
"TS\"));\ndt.setDate(dt.getDate() - 1);\ndt.setHours(ct);\ndt.setMinutes(0);\ndt.setSeconds(0" +
");\n$(\"#DateTimeFrom\").val(moment(dt).format(\"L LTS\"));\n}\n});\n$(\"#btn-date-past7days\")." +
"on(\"click\", function () {\nvar dt = new Date();\n$(\"#DateTimeTo\").val(moment(dt).format(\"L LTS" +
"\"));\ndt.setDate(dt.getDate() - 7);\ndt.setHours(0);\ndt.setMinutes(0);\ndt.setSeconds(0);" +
"\n$(\"#DateTimeFrom\").val(moment(dt).format(\"L LTS\"));\n});\n$(\"#btn-date-past30days\").on(\"cl" +
"ick\", function () {\nvar dt = new Date();\n$(\"#DateTimeTo\").val(moment(dt).format(\"L LTS\"));" +
"\ndt.setDate(dt.getDate() - 30);\ndt.setHours(0);\ndt.setMinutes(0);\ndt.setSeconds(0);\n$" +
"(\"#DateTimeFrom\").val(moment(dt).format(\"L LTS\"));\n});\n$(\"#btn-date-lastyear\").on(\"click" +
"\", function () {\nvar dt = new Date();\n$(\"#DateTimeTo\").val(moment(dt).format(\"L LTS\"));" +
"\ndt.setFullYear(dt.getFullYear() - 1);\ndt.setHours(0);\ndt.setMinutes(0);\ndt.setSeconds(0" +
");\n$(\"#DateTimeFrom\").val(moment(dt).format(\"L LTS\"));\n});\n$(\'#btn-export\').on(\'click\', " +
"function () {\n$(\'#ExportCheck\').find(\'input\').attr(\'value\', true).attr(\'data-val\', true);\n$" +
"(\'form\').find(\'input[type=submit]\').click();\n$(\'#ExportCheck\').find(\'input\').attr(\'value\', f" +
"alse).attr(\'data-val\', false);\nreturn false;\n});\n});\n</script>\n");

});

        }
    }
}
#pragma warning restore 1591
