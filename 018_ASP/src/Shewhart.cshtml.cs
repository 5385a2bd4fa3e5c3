#pragma warning disable 1591

namespace ASP
{
    #line 1 "..\..\Views\Analyzes\Shewhart.cshtml"
    using System;
    
    #line default
    #line hidden
    using System.IO;
    using System.Linq;
    using System.Web;
    using System.Web.Helpers;
    using System.Web.Mvc;
    using System.Web.Mvc.Ajax;
    using System.Web.Mvc.Html;
    using System.Web.Optimization;
    using System.Web.Routing;
    
    #line 3 "..\..\Views\Analyzes\Shewhart.cshtml"
    using MvcFlash.Core;
    
    #line default
    #line hidden
    
    #line 5 "..\..\Views\Analyzes\Shewhart.cshtml"
    using Veltatec.WebConsole.Resources;
    
    #line default
    #line hidden
    
    #line 6 "..\..\Views\Analyzes\Shewhart.cshtml"
    using Veltatec.WebConsole.Global;
    
    #line default
    #line hidden
    
    #line 7 "..\..\Views\Analyzes\Shewhart.cshtml"
    
    #line default
    #line hidden
    
    #line 8 "..\..\Views\Analyzes\Shewhart.cshtml"
    using Veltatec.WebConsole.Global.Helpers;
    
    #line default
    #line hidden
    
    #line 9 "..\..\Views\Analyzes\Shewhart.cshtml"
    
    #line default
    #line hidden
    
    #line 10 "..\..\Views\Analyzes\Shewhart.cshtml"
    using Veltatec.WebConsole.Models.ViewModels;
    
    #line default
    #line hidden
    
    #line 11 "..\..\Views\Analyzes\Shewhart.cshtml"
    
    #line default
    #line hidden
    
    #line 4 "..\..\Views\Analyzes\Shewhart.cshtml"
    using Veltatec.Tools;
    
    #line default
    #line hidden
    
    #line 2 "..\..\Views\Analyzes\Shewhart.cshtml"
    using Veltatec.DataBase;
    
    #line default
    #line hidden
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorGenerator", "2.0.0.0")]
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Analyzes/Shewhart.cshtml")]
    public class _Page_Views_Analyzes_Shewhart_cshtml : System.Web.Mvc.WebViewPage<Veltatec.WebConsole.Models.ViewModels.ShewhartViewModel>
    {
        public _Page_Views_Analyzes_Shewhart_cshtml()
        {
        }
        protected global_asax ApplicationInstance
        {
            get
            {
                return ((global_asax)(this.Context.ApplicationInstance));
            }
        }
        public override void Execute()
        {
            
            #line 19 "..\..\Views\Analyzes\Shewhart.cshtml"
  
    DefineSection("styles", () =>
    {

            
            #line default
            #line hidden
WriteLiteral("\n");


            
            #line 22 "..\..\Views\Analyzes\Shewhart.cshtml"
    Write(Styles.Render("~/Content/form"));

            
            #line default
            #line hidden
WriteLiteral("\n");


            
            #line 23 "..\..\Views\Analyzes\Shewhart.cshtml"

    });

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 25 "..\..\Views\Analyzes\Shewhart.cshtml"
    if(ViewBag.PDF)
    {
        ViewBag.Title = Resources.AnalyzesTitleShewhart + " " + String.Format(Resources.AnalyzesLabelShewhart, Model.DateFrom.ToString("d"), Model.DateTo.ToString("d"), Model.FlowNamesInstance.GetName(Model.FlowNumber), Model.Name);

            
            #line default
            #line hidden
            
            #line 28 "..\..\Views\Analyzes\Shewhart.cshtml"
    Layout = "~/Views/Shared/_Layout.cshtml";

    }

    else
    {
        ViewBag.Title = Resources.AnalyzesTitleShewhart;

            
            #line default
            #line hidden
            
            #line 33 "..\..\Views\Analyzes\Shewhart.cshtml"
    Layout = "~/Views/Analyzes/_Layout.cshtml";
    }

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 35 "..\..\Views\Analyzes\Shewhart.cshtml"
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

            
            #line 38 "..\..\Views\Analyzes\Shewhart.cshtml"
Write(ViewBag.Title);

            
            #line default
            #line hidden
WriteLiteral("</h2>\n</div>\n</div>\n</div>\n");

            
            #line 41 "..\..\Views\Analyzes\Shewhart.cshtml"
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


            
            #line 44 "..\..\Views\Analyzes\Shewhart.cshtml"
Write(String.Format(Resources.AnalyzesLabelShewhart, Model.DateFrom.ToString("d"), Model.DateTo.ToString("d"), Model.FlowNamesInstance.GetName(Model.FlowNumber), Model.Name));

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n</div>\n");

            
            #line 47 "..\..\Views\Analyzes\Shewhart.cshtml"

    }

            
            #line default
            #line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"row hidden-print\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n");

            
            #line 50 "..\..\Views\Analyzes\Shewhart.cshtml"
    using (Html.BeginForm(null, null, FormMethod.Post, new {@class = "form-horizontal", @form = "form"}))
    {
        
            
            #line default
            #line hidden
            
            #line 52 "..\..\Views\Analyzes\Shewhart.cshtml"
   Write(Html.AntiForgeryToken());

            
            #line default
            #line hidden
            
            #line 53 "..\..\Views\Analyzes\Shewhart.cshtml"
   Write(Html.ValidationSummary(true));

            
            #line default
            #line hidden
WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n");

            
            #line 55 "..\..\Views\Analyzes\Shewhart.cshtml"
   Write(Html.LabelFor(model => model.DateFrom, new {@class = "control-label col-md-3"}));

            
            #line default
            #line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n");

            
            #line 57 "..\..\Views\Analyzes\Shewhart.cshtml"
   Write(Html.EditorFor(model => model.DateFrom, "Date"));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 58 "..\..\Views\Analyzes\Shewhart.cshtml"
   Write(Html.ValidationMessageFor(model => model.DateFrom));

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n");

            
            #line 61 "..\..\Views\Analyzes\Shewhart.cshtml"
   Write(Html.LabelFor(model => model.DateTo, new {@class = "control-label col-md-3"}));

            
            #line default
            #line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n");

            
            #line 63 "..\..\Views\Analyzes\Shewhart.cshtml"
   Write(Html.EditorFor(model => model.DateTo, "Date"));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 64 "..\..\Views\Analyzes\Shewhart.cshtml"
   Write(Html.ValidationMessageFor(model => model.DateTo));

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n");

            
            #line 67 "..\..\Views\Analyzes\Shewhart.cshtml"
   Write(Html.LabelFor(model => model.FlowNumber, new {@class = "control-label col-md-3"}));

            
            #line default
            #line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n");

            
            #line 69 "..\..\Views\Analyzes\Shewhart.cshtml"
   Write(Html.DropDownListFor(model => model.FlowNumber, Model.FlowNumberSelectList, new {@class = "form-control" }));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 70 "..\..\Views\Analyzes\Shewhart.cshtml"
   Write(Html.ValidationMessageFor(model => model.FlowNumber)); 

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n");

            
            #line 73 "..\..\Views\Analyzes\Shewhart.cshtml"
   Write(Html.LabelFor(model => model.NameId, new {@class = "control-label col-md-3"}));

            
            #line default
            #line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n");

            
            #line 75 "..\..\Views\Analyzes\Shewhart.cshtml"
   Write(Html.DropDownListFor(model => model.NameId, Model.NameIdSelectList, new {@class = "form-control", @placeholder = Resources.ComponentListEmptyMsg }));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 76 "..\..\Views\Analyzes\Shewhart.cshtml"
   Write(Html.ValidationMessageFor(model => model.NameId)); 

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(" id=\"ExportCheck\"");

WriteLiteral(">\n");

            
            #line 79 "..\..\Views\Analyzes\Shewhart.cshtml"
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

WriteAttribute("value", Tuple.Create(" value=\"", 3302), Tuple.Create("\"", 3332)
            
            #line 82 "..\..\Views\Analyzes\Shewhart.cshtml"
           , Tuple.Create(Tuple.Create("", 3310), Tuple.Create<System.Object, System.Int32>(Resources.ActionEnter
            
            #line default
            #line hidden
, 3310), false)
);

WriteLiteral(" class=\"btn btn-primary hidden-print\"");

WriteLiteral(" />\n<button");

WriteLiteral(" class=\"btn btn-warning hidden-print\"");

WriteLiteral(" id=\"btn-export\"");

WriteLiteral(">");

            
            #line 83 "..\..\Views\Analyzes\Shewhart.cshtml"
                                                                           Write(Resources.AnalyzesLabelExport);

            
            #line default
            #line hidden
WriteLiteral("</button>\n</div>\n</div>\n");

            
            #line 85 "..\..\Views\Analyzes\Shewhart.cshtml"
    }

            
            #line default
            #line hidden
WriteLiteral(" </div>\n</div>\n");

            
            #line 89 "..\..\Views\Analyzes\Shewhart.cshtml"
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

            
            #line 93 "..\..\Views\Analyzes\Shewhart.cshtml"
}

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 95 "..\..\Views\Analyzes\Shewhart.cshtml"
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

            
            #line 98 "..\..\Views\Analyzes\Shewhart.cshtml"
          foreach(var str in Model.DataRAnalysisResult)
    {

            
            #line default
            #line hidden
WriteLiteral(" <p>");

            
            #line 99 "..\..\Views\Analyzes\Shewhart.cshtml"
  Write(str);

            
            #line default
            #line hidden
WriteLiteral("</p>\n");

            
            #line 100 "..\..\Views\Analyzes\Shewhart.cshtml"
    }

            
            #line default
            #line hidden
WriteLiteral(" </div>\n</div>\n</div>\n");

            
            #line 103 "..\..\Views\Analyzes\Shewhart.cshtml"
}

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 105 "..\..\Views\Analyzes\Shewhart.cshtml"
if (Model.DataR1 != null)
{

            
            #line default
            #line hidden
WriteLiteral(" <div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" id=\"placeholderR1\"");

WriteLiteral(" style=\"width: 100%; height: 400px\"");

WriteLiteral("></div>\n</div>\n</div>\n");

            
            #line 109 "..\..\Views\Analyzes\Shewhart.cshtml"
}

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 111 "..\..\Views\Analyzes\Shewhart.cshtml"
if (Model.DataR1AnalysisResult != null && Model.DataR1AnalysisResult.Count() > 0)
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

            
            #line 114 "..\..\Views\Analyzes\Shewhart.cshtml"
          foreach(var str in Model.DataR1AnalysisResult)
    {

            
            #line default
            #line hidden
WriteLiteral(" <p>");

            
            #line 115 "..\..\Views\Analyzes\Shewhart.cshtml"
  Write(str);

            
            #line default
            #line hidden
WriteLiteral("</p>\n");

            
            #line 116 "..\..\Views\Analyzes\Shewhart.cshtml"
    }

            
            #line default
            #line hidden
WriteLiteral(" </div>\n</div>\n</div>\n");

            
            #line 119 "..\..\Views\Analyzes\Shewhart.cshtml"
}

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 121 "..\..\Views\Analyzes\Shewhart.cshtml"
if (Model.DataR2 != null)
{

            
            #line default
            #line hidden
WriteLiteral(" <div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" id=\"placeholderR2\"");

WriteLiteral(" style=\"width: 100%; height: 400px\"");

WriteLiteral("></div>\n</div>\n</div>\n");

            
            #line 125 "..\..\Views\Analyzes\Shewhart.cshtml"
}

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 127 "..\..\Views\Analyzes\Shewhart.cshtml"
if (Model.DataR2AnalysisResult != null && Model.DataR2AnalysisResult.Count() > 0)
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

            
            #line 130 "..\..\Views\Analyzes\Shewhart.cshtml"
          foreach(var str in Model.DataR2AnalysisResult)
    {

            
            #line default
            #line hidden
WriteLiteral(" <p>");

            
            #line 131 "..\..\Views\Analyzes\Shewhart.cshtml"
  Write(str);

            
            #line default
            #line hidden
WriteLiteral("</p>\n");

            
            #line 132 "..\..\Views\Analyzes\Shewhart.cshtml"
    }

            
            #line default
            #line hidden
WriteLiteral(" </div>\n</div>\n</div>\n");

            
            #line 135 "..\..\Views\Analyzes\Shewhart.cshtml"
}

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 137 "..\..\Views\Analyzes\Shewhart.cshtml"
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

            
            #line 141 "..\..\Views\Analyzes\Shewhart.cshtml"
}

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 143 "..\..\Views\Analyzes\Shewhart.cshtml"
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

            
            #line 146 "..\..\Views\Analyzes\Shewhart.cshtml"
          foreach(var str in Model.DataAnalysisResult)
    {

            
            #line default
            #line hidden
WriteLiteral(" <p>");

            
            #line 147 "..\..\Views\Analyzes\Shewhart.cshtml"
  Write(str);

            
            #line default
            #line hidden
WriteLiteral("</p>\n");

            
            #line 148 "..\..\Views\Analyzes\Shewhart.cshtml"
    }

            
            #line default
            #line hidden
WriteLiteral(" </div>\n</div>\n</div>\n");

            
            #line 151 "..\..\Views\Analyzes\Shewhart.cshtml"
}

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 153 "..\..\Views\Analyzes\Shewhart.cshtml"
if (Model.DataK != null)
{

            
            #line default
            #line hidden
WriteLiteral(" <div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" id=\"placeholderK\"");

WriteLiteral(" style=\"width: 100%; height: 400px\"");

WriteLiteral("></div>\n</div>\n</div>\n");

            
            #line 157 "..\..\Views\Analyzes\Shewhart.cshtml"
}

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 159 "..\..\Views\Analyzes\Shewhart.cshtml"
if (Model.DataKAnalysisResult != null && Model.DataKAnalysisResult.Count() > 0)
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

            
            #line 162 "..\..\Views\Analyzes\Shewhart.cshtml"
          foreach(var str in Model.DataKAnalysisResult)
    {

            
            #line default
            #line hidden
WriteLiteral(" <p>");

            
            #line 163 "..\..\Views\Analyzes\Shewhart.cshtml"
  Write(str);

            
            #line default
            #line hidden
WriteLiteral("</p>\n");

            
            #line 164 "..\..\Views\Analyzes\Shewhart.cshtml"
    }

            
            #line default
            #line hidden
WriteLiteral(" </div>\n</div>\n</div>\n");

            
            #line 167 "..\..\Views\Analyzes\Shewhart.cshtml"
}

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 169 "..\..\Views\Analyzes\Shewhart.cshtml"
if (Model.DataN != null)
{

            
            #line default
            #line hidden
WriteLiteral(" <div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" id=\"placeholderN\"");

WriteLiteral(" style=\"width: 100%; height: 400px\"");

WriteLiteral("></div>\n</div>\n</div>\n");

            
            #line 173 "..\..\Views\Analyzes\Shewhart.cshtml"
}

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 175 "..\..\Views\Analyzes\Shewhart.cshtml"
if (Model.DataNAnalysisResult != null && Model.DataNAnalysisResult.Count() > 0)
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

            
            #line 178 "..\..\Views\Analyzes\Shewhart.cshtml"
          foreach(var str in Model.DataNAnalysisResult)
    {

            
            #line default
            #line hidden
WriteLiteral(" <p>");

            
            #line 179 "..\..\Views\Analyzes\Shewhart.cshtml"
  Write(str);

            
            #line default
            #line hidden
WriteLiteral("</p>\n");

            
            #line 180 "..\..\Views\Analyzes\Shewhart.cshtml"
    }

            
            #line default
            #line hidden
WriteLiteral(" </div>\n</div>\n</div>\n");

            
            #line 183 "..\..\Views\Analyzes\Shewhart.cshtml"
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

            
            #line 187 "..\..\Views\Analyzes\Shewhart.cshtml"
                                    Write(Resources.ActionPrintPage);

            
            #line default
            #line hidden
WriteLiteral("</a>\n</p>\n</div>\n</div>\n");

WriteLiteral("\n");

            
            #line 191 "..\..\Views\Analyzes\Shewhart.cshtml"
  
    DefineSection("scripts", () =>
    {

            
            #line default
            #line hidden
WriteLiteral("\n");


            
            #line 194 "..\..\Views\Analyzes\Shewhart.cshtml"
    Write(Scripts.Render("~/bundles/jqueryval"));

            
            #line default
            #line hidden
WriteLiteral("\n");


            
            #line 195 "..\..\Views\Analyzes\Shewhart.cshtml"
    Write(Scripts.Render("~/bundles/jform"));

            
            #line default
            #line hidden
WriteLiteral("\n");


            
            #line 196 "..\..\Views\Analyzes\Shewhart.cshtml"
    Write(Scripts.Render("~/bundles/flot"));

            
            #line default
            #line hidden
WriteLiteral("\n<script>\n$(function () {\nvar data = ");

            
            #line 198 "..\..\Views\Analyzes\Shewhart.cshtml"
Write(Html.Json(Model.Data));

            
            #line default
            #line hidden
WriteLiteral(";\nvar datak = ");

            
            #line 199 "..\..\Views\Analyzes\Shewhart.cshtml"
Write(Html.Json(Model.DataK));

            
            #line default
            #line hidden
WriteLiteral(";\nvar datan = ");

            
            #line 200 "..\..\Views\Analyzes\Shewhart.cshtml"
Write(Html.Json(Model.DataN));

            
            #line default
            #line hidden
WriteLiteral(";\nvar datar = ");

            
            #line 201 "..\..\Views\Analyzes\Shewhart.cshtml"
Write(Html.Json(Model.DataR));

            
            #line default
            #line hidden
WriteLiteral(";\nvar datarmax = ");

            
            #line 202 "..\..\Views\Analyzes\Shewhart.cshtml"
Write(Html.Json(Model.DataRmax));

            
            #line default
            #line hidden
WriteLiteral(";\nvar datar1 = ");

            
            #line 203 "..\..\Views\Analyzes\Shewhart.cshtml"
Write(Html.Json(Model.DataR1));

            
            #line default
            #line hidden
WriteLiteral(";\nvar datar1max = ");

            
            #line 204 "..\..\Views\Analyzes\Shewhart.cshtml"
Write(Html.Json(Model.DataR1max));

            
            #line default
            #line hidden
WriteLiteral(";\nvar datar2 = ");

            
            #line 205 "..\..\Views\Analyzes\Shewhart.cshtml"
Write(Html.Json(Model.DataR2));

            
            #line default
            #line hidden
WriteLiteral(";\nvar datar2max = ");

            
            #line 206 "..\..\Views\Analyzes\Shewhart.cshtml"
Write(Html.Json(Model.DataR2max));

            
            #line default
            #line hidden
WriteLiteral(";\nvar mk = ");

            
            #line 207 "..\..\Views\Analyzes\Shewhart.cshtml"
Write(Html.Json(Model.MK));

            
            #line default
            #line hidden
WriteLiteral(";\nvar sk = ");

            
            #line 208 "..\..\Views\Analyzes\Shewhart.cshtml"
Write(Html.Json(Model.SK));

            
            #line default
            #line hidden
WriteLiteral(";\nvar mn = ");

            
            #line 209 "..\..\Views\Analyzes\Shewhart.cshtml"
Write(Html.Json(Model.MN));

            
            #line default
            #line hidden
WriteLiteral(";\nvar sn = ");

            
            #line 210 "..\..\Views\Analyzes\Shewhart.cshtml"
Write(Html.Json(Model.SN));

            
            #line default
            #line hidden
WriteLiteral(";\nif (datar != null && datar.length > 0 && datarmax != null && datarmax.length > 0) {\n" +
"$.plot(\n$(\'#placeholderR\'),\n[\n{ label: \"Rmax\", dashes: { show: true }, points: { show" +
": false }, color: \"#EC2500\", data: datarmax },\n{ label: \"R\", lines: { show: true }" +
", points: { show: true, fill: true, fillColor: \"#000000\" }, color: \"#0000" +
"00\", data: datar }\n],\n{\nxaxis: { show: true, color: \"#D8D8D8\", mode: \"time\"," +
" monthNames: moment.monthsShort() },\nyaxis: { show: true, color: \"#D8D8D8" +
"\" },\ngrid: { borderWidth: 2, borderColor: \"#D8D8D8\" },\nzoom: { interactiv" +
"e: true },\npan: { interactive: true }\n});\n}\nif (datar1 != null && datar1.le" +
"ngth > 0 && datar1max != null && datar1max.length > 0) {\n$.plot(\n$(\'#placehol" +
"derR1\'),\n[\n{ label: \"R1max\", dashes: { show: true }, points: { show: false }" +
", color: \"#EC2500\", data: datar1max },\n{ label: \"R1\", lines: { show: true }" +
", points: { show: true, fill: true, fillColor: \"#000000\" }, color: \"#0000" +
"00\", data: datar1 }\n],\n{\nxaxis: { show: true, color: \"#D8D8D8\", mode: \"time" +
"\", monthNames: moment.monthsShort() },\nyaxis: { show: true, color: \"#D8D8D8\"" +
" },\ngrid: { borderWidth: 2, borderColor: \"#D8D8D8\" },\nzoom: { interactive: t" +
"rue },\npan: { interactive: true }\n});\n}\nif (datar2 != null && datar2.length" +
" > 0 && datar2max != null && datar2max.length > 0) {\n$.plot(\n$(\'#placeholderR" +
"2\'),\n[\n{ label: \"R2max\", dashes: { show: true }, points: { show: false }, col" +
"or: \"#EC2500\", data: datar2max },\n{ label: \"R2\", lines: { show: true }, poin" +
"ts: { show: true, fill: true, fillColor: \"#000000\" }, color: \"#000000\", d" +
"ata: datar2 }\n],\n{\nxaxis: { show: true, color: \"#D8D8D8\", mode: \"time\", m" +
"onthNames: moment.monthsShort() },\nyaxis: { show: true, color: \"#D8D8D8\" }," +
"\ngrid: { borderWidth: 2, borderColor: \"#D8D8D8\" },\nzoom: { interactive: true" +
" },\npan: { interactive: true }\n});\n}\nif (data != null && data.length > 0) {" +
"\nvar t0 = data[0][0];\nvar t1 = data[data.length - 1][0];\nvar K0 = ");

            
            #line 239 "..\..\Views\Analyzes\Shewhart.cshtml"
    Write(Html.Json(Model.K0));

            
            #line default
            #line hidden
WriteLiteral(";\n$.plot(\n$(\'#placeholder\'),\n[\n{ label: \"K0\", lines: { show: true }, color:" +
" \"#BAB2B5\", data: [[t0, K0], [t1, K0]] },\n{ label: \"K0-30%\", dashes: { show: " +
"true }, points: { show: false }, color: \"#659DBD\", data: [[t0, K0*0.7], [t1, " +
"K0*0.7]] },\n{ label: \"K0+30%\", dashes: { show: true }, points: { show: false " +
"}, color: \"#659DBD\", data: [[t0, K0*1.3], [t1, K0*1.3]] },\n{ label: \"X̅\", li" +
"nes: { show: true }, points: { show: true, fill: true, fillColor: \"#000000" +
"\" }, color: \"#000000\", data: data }\n],\n{\nxaxis: { show: true, color: \"#D8D8" +
"D8\", mode: \"time\", monthNames: moment.monthsShort() },\nyaxis: { show: true, " +
"color: \"#D8D8D8\" },\ngrid: { borderWidth: 2, borderColor: \"#D8D8D8\" },\nzoom: " +
"{ interactive: true },\npan: { interactive: true }\n});\n}\nif (datak != nu" +
"ll && datak.length > 0) {\nvar t0 = datak[0][0];\nvar t1 = datak[datak.lengt" +
"h - 1][0];\n$.plot(\n$(\'#placeholderK\'),\n[\n{ label: \"K̅\", lines: { show: true" +
" }, points: { show: true, fill: true, fillColor: \"#7CB5EC\" }, color: \"#7CB" +
"5EC\", data: datak },\n{ label: \"μ+3σ\", lines: { show: true }, color: \"#EC" +
"2500\", data: [[t0, mk + 3 * sk], [t1, mk + 3 * sk]] },\n{ label: \"μ+2σ\", line" +
"s: { show: true }, color: \"#F7A35C\", data: [[t0, mk + 2 * sk], [t1, mk + 2 *" +
" sk]] },\n{ label: \"μ+σ\", lines: { show: true }, color: \"#EFE2BA\", data: [[t" +
"0, mk + sk], [t1, mk + sk]] },\n{ label: \"μ\", lines: { show: true }, color: " +
"\"#90ED7D\", data: [[t0, mk], [t1, mk]] },\n{ label: \"μ-σ\", lines: { show: true" +
" }, color: \"#EFE2BA\", data: [[t0, mk - sk], [t1, mk - sk]] },\n{ label: \"μ-2σ" +
"\", lines: { show: true }, color: \"#F7A35C\", data: [[t0, mk - 2 * sk], [t1, m" +
"k - 2 * sk]] },\n{ label: \"μ-3σ\", lines: { show: true }, color: \"#EC2500\", da" +
"ta: [[t0, mk - 3 * sk], [t1, mk - 3 * sk]] }\n],\n{\nxaxis: { show: true, colo" +
"r: \"#D8D8D8\", mode: \"time\", monthNames: moment.monthsShort() },\nyaxis: { sho" +
"w: true, color: \"#D8D8D8\" },\ngrid: { borderWidth: 2, borderColor: \"#D8D8D8\" " +
"},\nzoom: { interactive: true },\npan: { interactive: true }\n});\n}\nif (d" +
"atan != null && datan.length > 0) {\nvar t0 = datan[0][0];\nvar t1 = datan[" +
"datan.length - 1][0];\n$.plot(\n$(\'#placeholderN\'),\n[\n{ label: \"N̅\", lines:" +
" { show: true }, points: { show: true, fill: true, fillColor: \"#7CB5EC\" }," +
" color: \"#7CB5EC\", data: datan },\n{ label: \"μ+3σ\", lines: { show: true }, col" +
"or: \"#EC2500\", data: [[t0, mn + 3 * sn], [t1, mn + 3 * sn]] },\n{ label: \"μ+" +
"2σ\", lines: { show: true }, color: \"#F7A35C\", data: [[t0, mn + 2 * sn], [t1," +
" mn + 2 * sn]] },\n{ label: \"μ+σ\", lines: { show: true }, color: \"#EFE2BA\", d" +
"ata: [[t0, mn + sn], [t1, mn + sn]] },\n{ label: \"μ\", lines: { show: true }, c" +
"olor: \"#90ED7D\", data: [[t0, mn], [t1, mn]] },\n{ label: \"μ-σ\", lines: { show" +
": true }, color: \"#EFE2BA\", data: [[t0, mn - sn], [t1, mn - sn]] },\n{ label" +
": \"μ-2σ\", lines: { show: true }, color: \"#F7A35C\", data: [[t0, mn - 2 * sn]," +
" [t1, mn - 2 * sn]] },\n{ label: \"μ-3σ\", lines: { show: true }, color: \"#EC2500" +
"\", data: [[t0, mn - 3 * sn], [t1, mn - 3 * sn]] }\n],\n{\nxaxis: { show: true" +
", color: \"#D8D8D8\", mode: \"time\", monthNames: moment.monthsShort() },\nyaxis: { " +
"show: true, color: \"#D8D8D8\" },\ngrid: { borderWidth: 2, borderColor: \"#D8D8D" +
"8\" },\nzoom: { interactive: true },\npan: { interactive: true }\n});\n}\n$(" +
"\'#btn-export\').on(\'click\', function () {\n$(\'#ExportCheck\').find(\'input\').attr(" +
"\'value\', true).attr(\'data-val\', true);\n$(\'form\').find(\'input[type=submit]\').cl" +
"ick();\n$(\'#ExportCheck\').find(\'input\').attr(\'value\', false).attr(\'data-val\', fal" +
"se);\nreturn false;\n});\n});\n</script>\n");

            
            #line 327 "..\..\Views\Analyzes\Shewhart.cshtml"

    });

            
            #line default
            #line hidden
        }
    }
}
#pragma warning restore 1591
