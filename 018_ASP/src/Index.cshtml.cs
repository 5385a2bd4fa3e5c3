namespace ASP {
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI.WebControls;
    using System.Web.WebPages;
    using System.Web.Mvc;
    using System.Web.Mvc.Ajax;
    using System.Web.Mvc.Html;
    using System.Web.Routing;
    using Veltatec.WebConsole.Models.ViewModels;
    using Veltatec.DataBase.Models;
    using Veltatec.WebConsole.Resources;
    using System.Security.Principal;
    using System.Web.Mvc.Routing;
    using Veltatec.Tools;
    using Veltatec.WebConsole.Models;
    
    [System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Mvc.Razor", "5.2.2.0")]
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Settings/Index.cshtml")]
    public class _Page_Views_Settings_Index_cshtml : System.Web.Mvc.WebViewPage<Veltatec.WebConsole.Models.ViewModels.SettingsIndexViewModel> {
        public _Page_Views_Settings_Index_cshtml() {
        }
        protected global_asax ApplicationInstance {
            get {
                return ((global_asax)(this.Context.ApplicationInstance));
            }
        }
        public override void Execute() {
            
            #line 4 "..\..\Views\Settings\Index.cshtml"
  
    ViewBag.Title = Veltatec.WebConsole.Resources.Resources.SettingsSidebarGeneral;
    Layout = "~/Views/Settings/_Layout.cshtml";

#line default
#line hidden
            WriteLiteral("\n");
            WriteLiteral("<div");
            WriteLiteral(" class=\"row\"");
            WriteLiteral(">\n<div");
            WriteLiteral(" class=\"col-md-12\"");
            WriteLiteral(">\n<div");
            WriteLiteral(" class=\"panel panel-default\"");
            WriteLiteral(">\n<div");
            WriteLiteral(" class=\"panel-heading\"");
            WriteLiteral(">\n<div");
            WriteLiteral(" class=\"text-muted\"");
            WriteLiteral(">");
            Write(Veltatec.WebConsole.Resources.Resources.SettingsTitleManagement);
            WriteLiteral("</div>\n</div>\n<div");
            WriteLiteral(" class=\"panel-body\"");
            WriteLiteral(">\n");
            
            #line 17 "..\..\Views\Settings\Index.cshtml"
          if (this.User.IsInRole("admin")) { 
            
            #line default
            #line hidden
            WriteLiteral(" <div");
            WriteLiteral(" class=\"row row-btn-action\"");
            WriteLiteral(">\n<label");
            WriteLiteral(" class=\"col-md-9\"");
            WriteLiteral(">\n");
            
            #line 19 "..\..\Views\Settings\Index.cshtml"
Write(Veltatec.WebConsole.Resources.Resources.SettingsVmRebootSystem);
            
            #line default
            #line hidden
            WriteLiteral("\n</label>\n<div");
            WriteLiteral(" class=\"col-md-3 text-right\"");
            WriteLiteral(">\n");
            
            #line 21 "..\..\Views\Settings\Index.cshtml"
Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.ActionStart, "ButtonAction", new { id = "RebootSystem" }, new { @class = "btn btn-info" }));
            
            #line default
            #line hidden
            WriteLiteral("\n</div>\n</div>\n");
            WriteLiteral(" <div");
            WriteLiteral(" class=\"row row-btn-action\"");
            WriteLiteral(">\n<label");
            WriteLiteral(" class=\"col-md-9\"");
            WriteLiteral(">\n");
            
            #line 24 "..\..\Views\Settings\Index.cshtml"
Write(Veltatec.WebConsole.Resources.Resources.SettingsVmPowerOffSystem);
            
            #line default
            #line hidden
            WriteLiteral("\n</label>\n<div");
            WriteLiteral(" class=\"col-md-3 text-right\"");
            WriteLiteral(">\n");
            
            #line 26 "..\..\Views\Settings\Index.cshtml"
Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.ActionStart, "ButtonAction", new { id = "PowerOffSystem" }, new { @class = "btn btn-info" }));
            
            #line default
            #line hidden
            WriteLiteral("\n</div>\n</div>\n");
            WriteLiteral(" <div");
            WriteLiteral(" class=\"row row-btn-action\"");
            WriteLiteral(">\n<label");
            WriteLiteral(" class=\"col-md-9\"");
            WriteLiteral(">\n");
            
            #line 29 "..\..\Views\Settings\Index.cshtml"
Write(Veltatec.WebConsole.Resources.Resources.SettingsVmSchedulerClearJobs);
            
            #line default
            #line hidden
            WriteLiteral("\n</label>\n<div");
            WriteLiteral(" class=\"col-md-3 text-right\"");
            WriteLiteral(">\n");
            
            #line 31 "..\..\Views\Settings\Index.cshtml"
Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.ActionStart, "ButtonAction", new { id = "SchedulerClearJobs" }, new { @class = "btn btn-info" }));
            
            #line default
            #line hidden
            WriteLiteral("\n</div>\n</div>\n");
            
            #line 33 "..\..\Views\Settings\Index.cshtml"
          } 
            
            #line default
            #line hidden
            WriteLiteral("\n<div");
            WriteLiteral(" class=\"row row-btn-action\"");
            WriteLiteral(">\n<label");
            WriteLiteral(" class=\"col-md-9\"");
            WriteLiteral(">\n");
            
            #line 35 "..\..\Views\Settings\Index.cshtml"
Write(Veltatec.WebConsole.Resources.Resources.SettingsVmSchedulerRunJob);
            
            #line default
            #line hidden
            WriteLiteral("\n</label>\n<div");
            WriteLiteral(" class=\"col-md-3 text-right\"");
            WriteLiteral(">\n");
            
            #line 37 "..\..\Views\Settings\Index.cshtml"
Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.ActionStart, "ButtonAction", new { id = "SchedulerRunJob" }, new { @class = "btn btn-info" }));
            
            #line default
            #line hidden
            WriteLiteral("\n</div>\n</div>\n");
            
            #line 39 "..\..\Views\Settings\Index.cshtml"
          if (this.User.IsInRole("admin")) { 
            
            #line default
            #line hidden
            WriteLiteral(" <div");
            WriteLiteral(" class=\"row row-btn-action\"");
            WriteLiteral(">\n<label");
            WriteLiteral(" class=\"col-md-9\"");
            WriteLiteral(">\n");
            
            #line 41 "..\..\Views\Settings\Index.cshtml"
Write(Veltatec.WebConsole.Resources.Resources.SettingsVmDumpDatabase);
            
            #line default
            #line hidden
            WriteLiteral("\n</label>\n<div");
            WriteLiteral(" class=\"col-md-3 text-right\"");
            WriteLiteral(">\n");
            
            #line 43 "..\..\Views\Settings\Index.cshtml"
Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.ActionStart, "ButtonAction", new { id = "DumpDatabase" }, new { @class = "btn btn-info" }));
            
            #line default
            #line hidden
            WriteLiteral("\n</div>\n</div>\n");
            WriteLiteral(" <div");
            WriteLiteral(" class=\"row row-btn-action\"");
            WriteLiteral(">\n<label");
            WriteLiteral(" class=\"col-md-9\"");
            WriteLiteral(">\n");
            
            #line 46 "..\..\Views\Settings\Index.cshtml"
Write(Veltatec.WebConsole.Resources.Resources.SettingsVmClearError);
            
            #line default
            #line hidden
            WriteLiteral("\n</label>\n<div");
            WriteLiteral(" class=\"col-md-3 text-right\"");
            WriteLiteral(">\n");
            
            #line 48 "..\..\Views\Settings\Index.cshtml"
Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.ActionStart, "ButtonAction", new { id = "ClearError" }, new { @class = "btn btn-info" }));
            
            #line default
            #line hidden
            WriteLiteral("\n</div>\n</div>\n");
            WriteLiteral(" <div");
            WriteLiteral(" class=\"row row-btn-action\"");
            WriteLiteral(">\n<label");
            WriteLiteral(" class=\"col-md-9\"");
            WriteLiteral(">\n");
            
            #line 51 "..\..\Views\Settings\Index.cshtml"
Write(Veltatec.WebConsole.Resources.Resources.SettingsVmSendError);
            
            #line default
            #line hidden
            WriteLiteral("\n</label>\n<div");
            WriteLiteral(" class=\"col-md-3 text-right\"");
            WriteLiteral(">\n");
            
            #line 53 "..\..\Views\Settings\Index.cshtml"
Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.ActionStart, "ButtonAction", new { id = "SendError" }, new { @class = "btn btn-info" }));
            
            #line default
            #line hidden
            WriteLiteral("\n</div>\n</div>\n");
            WriteLiteral(" <div");
            WriteLiteral(" class=\"row row-btn-action\"");
            WriteLiteral(">\n<label");
            WriteLiteral(" class=\"col-md-9\"");
            WriteLiteral(">\n");
            
            #line 56 "..\..\Views\Settings\Index.cshtml"
Write(Veltatec.WebConsole.Resources.Resources.SettingsVmRebootMapper);
            
            #line default
            #line hidden
            WriteLiteral("\n</label>\n<div");
            WriteLiteral(" class=\"col-md-3 text-right\"");
            WriteLiteral(">\n");
            
            #line 58 "..\..\Views\Settings\Index.cshtml"
Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.ActionStart, "ButtonAction", new { id = "RebootMapper" }, new { @class = "btn btn-info" }));
            
            #line default
            #line hidden
            WriteLiteral("\n</div>\n</div>\n");
            
            #line 60 "..\..\Views\Settings\Index.cshtml"
          } 
            
            #line default
            #line hidden
            WriteLiteral(" </div>\n</div>\n</div>\n</div>\n<div");
            WriteLiteral(" class=\"row\"");
            WriteLiteral(">\n<div");
            WriteLiteral(" class=\"col-md-12\"");
            WriteLiteral(">\n<div");
            WriteLiteral(" class=\"panel panel-default\"");
            WriteLiteral(">\n<div");
            WriteLiteral(" class=\"panel-heading\"");
            WriteLiteral(">\n<div");
            WriteLiteral(" class=\"text-muted\"");
            WriteLiteral(">");
            Write(Veltatec.WebConsole.Resources.Resources.SettingsSidebarCalc);
            WriteLiteral("</div>\n</div>\n<div");
            WriteLiteral(" class=\"panel-body\"");
            WriteLiteral(">\n<table");
            WriteLiteral(" class=\"table table-striped\"");
            WriteLiteral(">\n<thead>\n<tr>\n<th>");
            Write(Veltatec.WebConsole.Resources.Resources.TableTitleName);
            WriteLiteral("</th>\n<th>");
            Write(Veltatec.WebConsole.Resources.Resources.TableTitleValue);
            WriteLiteral("</th>\n</tr>\n</thead>\n<tbody>\n<tr>\n<td>");
            Write(Html.DisplayNameFor(model => model.CalcOptions.IsMethaneByDifference));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(model => model.CalcOptions.IsMethaneByDifference));
            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");
            Write(Html.DisplayNameFor(model => model.CalcOptions.IsNormalization));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(model => model.CalcOptions.IsNormalization));
            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");
            Write(Html.DisplayNameFor(model => model.CalcOptions.IsGlobalCalibration));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(model => model.CalcOptions.IsGlobalCalibration));
            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");
            Write(Html.DisplayNameFor(model => model.CalcOptions.IsIgnoreMissingComponents));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(model => model.CalcOptions.IsIgnoreMissingComponents));
            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");
            Write(Html.DisplayNameFor(model => model.CalcOptions.BurnoutTemperature));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(model => model.CalcOptions.BurnoutTemperature));
            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");
            Write(Html.DisplayNameFor(model => model.CalcOptions.MeasureTemperature));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(model => model.CalcOptions.MeasureTemperature));
            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");
            Write(Html.DisplayNameFor(model => model.CalcOptions.CalculatedTime));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(model => model.CalcOptions.CalculatedTime));
            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");
            Write(Html.DisplayNameFor(model => model.CalcOptions.IsUseProcessingTime));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(model => model.CalcOptions.IsUseProcessingTimeName));
            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");
            Write(Html.DisplayNameFor(model => model.CalcOptions.MainSubstance));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(model => model.CalcOptions.MainSubstanceName));
            WriteLiteral("</td>\n</tr>\n");
            WriteLiteral("\n");
            
            #line 163 "..\..\Views\Settings\Index.cshtml"
    if (Model.CalcOptions.ExternalComponents != null && Model.CalcOptions.ExternalComponents.Count > 0) { 
            
            #line default
            #line hidden
            WriteLiteral(" <tr>\n<th");
            WriteLiteral(" colspan=\"2\"");
            WriteLiteral(">");
            Write(Veltatec.WebConsole.Resources.Resources.SettingsTitleExternalComponents);
            WriteLiteral("</th>\n</tr>\n");
            
            #line 167 "..\..\Views\Settings\Index.cshtml"
                foreach(var item in Model.CalcOptions.ExternalComponents) { 
            
            #line default
            #line hidden
            WriteLiteral(" <tr>\n<td>");
            Write(Html.DisplayFor(modelItem => item.Name));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(modelItem => item.Concentration));
            WriteLiteral("</td>\n</tr>\n");
            
            #line 171 "..\..\Views\Settings\Index.cshtml"
                }
        } 
            
            #line default
            #line hidden
            WriteLiteral(" ");
            
            #line 172 "..\..\Views\Settings\Index.cshtml"
    if (Model.CalcOptions.ComponentUnits != null && Model.CalcOptions.ComponentUnits.Count > 0) {
            
            #line default
            #line hidden
            WriteLiteral(" <tr>\n<th");
            WriteLiteral(" colspan=\"2\"");
            WriteLiteral(">");
            Write(Veltatec.WebConsole.Resources.Resources.SettingsTitleComponentUnits);
            WriteLiteral("</th>\n</tr>\n");
            
            #line 174 "..\..\Views\Settings\Index.cshtml"
                foreach(var item in Model.CalcOptions.ComponentUnits) { 
            
            #line default
            #line hidden
            WriteLiteral(" <tr>\n<td>");
            Write(Html.DisplayFor(modelItem => item.Name));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(modelItem => item.UnitName));
            WriteLiteral("</td>\n</tr>\n");
            
            #line 177 "..\..\Views\Settings\Index.cshtml"
                }
        } 
            
            #line default
            #line hidden
            WriteLiteral(" ");
            
            #line 178 "..\..\Views\Settings\Index.cshtml"
    if (Model.CalcOptions.ComponentRanges != null && Model.CalcOptions.ComponentRanges.Count > 0) {
            
            #line default
            #line hidden
            WriteLiteral(" <tr>\n<th");
            WriteLiteral(" colspan=\"2\"");
            WriteLiteral(">");
            Write(Veltatec.WebConsole.Resources.Resources.SettingsTitleComponentRanges);
            WriteLiteral("</th>\n</tr>\n");
            
            #line 180 "..\..\Views\Settings\Index.cshtml"
                foreach(var item in Model.CalcOptions.ComponentRanges) { 
            
            #line default
            #line hidden
            WriteLiteral(" <tr>\n<td>");
            Write(Html.DisplayFor(modelItem => item.Name));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(modelItem => item.LowerRange));
            WriteLiteral(" – ");
            Write(Html.DisplayFor(modelItem => item.UpperRange));
            WriteLiteral("</td>\n</tr>\n");
            
            #line 183 "..\..\Views\Settings\Index.cshtml"
                }
        } 
            
            #line default
            #line hidden
            WriteLiteral(" </tbody>\n</table>\n");
            
            #line 185 "..\..\Views\Settings\Index.cshtml"
          if (this.User.IsInRole("admin")) { 
            
            #line default
            #line hidden
            WriteLiteral(" <div");
            WriteLiteral(" class=\"text-right\"");
            WriteLiteral(">");
            Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.ActionEdit, "Calc", null, new { @class = "btn btn-info" }));
            WriteLiteral("</div>\n");
            
            #line 186 "..\..\Views\Settings\Index.cshtml"
          } 
            
            #line default
            #line hidden
            WriteLiteral(" </div>\n</div>\n</div>\n</div>\n<div");
            WriteLiteral(" class=\"row\"");
            WriteLiteral(">\n<div");
            WriteLiteral(" class=\"col-md-12\"");
            WriteLiteral(">\n<div");
            WriteLiteral(" class=\"panel panel-default\"");
            WriteLiteral(">\n<div");
            WriteLiteral(" class=\"panel-heading\"");
            WriteLiteral(">\n<div");
            WriteLiteral(" class=\"text-muted\"");
            WriteLiteral(">");
            Write(Veltatec.WebConsole.Resources.Resources.SettingsSidebarStartup);
            WriteLiteral("</div>\n</div>\n<div");
            WriteLiteral(" class=\"panel-body\"");
            WriteLiteral(">\n<table");
            WriteLiteral(" class=\"table table-striped\"");
            WriteLiteral(">\n<thead>\n<tr>\n<th>");
            Write(Veltatec.WebConsole.Resources.Resources.TableTitleName);
            WriteLiteral("</th>\n<th>");
            Write(Veltatec.WebConsole.Resources.Resources.TableTitleValue);
            WriteLiteral("</th>\n</tr>\n</thead>\n<tbody>\n<tr>\n<td>");
            Write(Html.DisplayNameFor(model => model.StartupOptions.IsAutomationEnabled));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(model => model.StartupOptions.IsAutomationEnabled));
            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");
            Write(Html.DisplayNameFor(model => model.StartupOptions.IsSequentialMode));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(model => model.StartupOptions.IsSequentialMode));
            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");
            Write(Html.DisplayNameFor(model => model.StartupOptions.PurgeTime));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(model => model.StartupOptions.PurgeTime));
            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");
            Write(Html.DisplayNameFor(model => model.StartupOptions.PurgeTimeEx));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(model => model.StartupOptions.PurgeTimeEx));
            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");
            Write(Html.DisplayNameFor(model => model.StartupOptions.ConditioningTime));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(model => model.StartupOptions.ConditioningTime));
            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");
            Write(Html.DisplayNameFor(model => model.StartupOptions.NextSequentialTaskDelay));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(model => model.StartupOptions.NextSequentialTaskDelay));
            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");
            Write(Html.DisplayNameFor(model => model.StartupOptions.PressureSourceId));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(model => model.StartupOptions.PressureSourceName));
            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");
            Write(Html.DisplayNameFor(model => model.StartupOptions.OnCalibrationErrorAction));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(model => model.StartupOptions.OnCalibrationErrorActionName));
            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");
            Write(Html.DisplayNameFor(model => model.StartupOptions.EnableShutdownByHydrogenLevel));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(model => model.StartupOptions.EnableShutdownByHydrogenLevel));
            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");
            Write(Html.DisplayNameFor(model => model.StartupOptions.HydrogenLFLPercent));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(model => model.StartupOptions.HydrogenLFLPercent));
            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");
            Write(Html.DisplayNameFor(model => model.StartupOptions.HydrogenMonitoringRate));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(model => model.StartupOptions.HydrogenMonitoringRate));
            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");
            Write(Html.DisplayNameFor(model => model.StartupOptions.HydrogenSourceId));
            WriteLiteral("</td>\n<td>");
            Write(Html.DisplayFor(model => model.StartupOptions.HydrogenSourceName));
            WriteLiteral("</td>\n</tr>\n</tbody>\n</table>\n");
            
            #line 244 "..\..\Views\Settings\Index.cshtml"
          if (this.User.IsInRole("admin")) { 
            
            #line default
            #line hidden
            WriteLiteral(" <div");
            WriteLiteral(" class=\"text-right\"");
            WriteLiteral(">");
            Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.ActionEdit, "Startup", null, new { @class = "btn btn-info" }));
            WriteLiteral("</div>\n");
            
            #line 245 "..\..\Views\Settings\Index.cshtml"
          } 
            
            #line default
            #line hidden
            WriteLiteral(" </div>\n</div>\n</div>\n</div>\n");
        }
    }
}
#pragma warning restore 1591
