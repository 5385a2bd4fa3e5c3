/*
 * Renders the home status fragment for a HomeViewModel as HTML. The output is an automation
 * start/stop button, a device-mode panel and an error panel, then one row per current action with
 * progress placeholders and hidden timing fields, one alert per sensor, an address and update-time
 * line, and finally either a single chromatogram or a tab set of several. Execute emits everything
 * in strict document order through WriteLiteral, Write and WriteAttribute, so the order of the
 * calls is the order of the markup and moving a call moves that markup. The view reads only the
 * model, the current user and the clock; it keeps no state between requests.
 */
#pragma warning disable 1591

namespace ASP
{
    using System;
    using System.Linq;
    using System.Web.Helpers;
    using System.Web.Mvc;
    using System.Web.Mvc.Ajax;
    using System.Web.Mvc.Html;
    using System.Web.Optimization;
    using System.Web.Routing;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.WebPages;
    using Veltatec.WebConsole;
    using Veltatec.WebConsole.Models.ViewModels;
    using Veltatec.WebConsole.Resources;
    using Veltatec.Tools;
    using MvcFlash.Core.Models;
    using Newtonsoft.Json;
    
    #line 2 "..\..\Views\Home\_IndexPartial.cshtml"
    using Newtonsoft.Json;
    
    #line default
    #line hidden
    
    #line 3 "..\..\Views\Home\_IndexPartial.cshtml"
    using Veltatec.WebConsole.Models.ViewModels;
    
    #line default
    #line hidden
    
    /// <summary>
    /// Binds this class to the virtual path ~/Views/Home/_IndexPartial.cshtml, which is how the
    /// view engine finds it when that view name is resolved.
    /// </summary>
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Home/_IndexPartial.cshtml")]
    public class _Page_Views_Home__IndexPartial_cshtml : System.Web.Mvc.WebViewPage<Veltatec.WebConsole.Models.ViewModels.HomeViewModel>
    {
        public _Page_Views_Home__IndexPartial_cshtml()
        {
        }
        /// <summary>
        /// Casts the running application object to global_asax with a direct cast, so reading this
        /// property throws InvalidCastException if the application instance is of another type.
        /// </summary>
        protected global_asax ApplicationInstance
        {
            get
            {
                return ((global_asax)(Context.ApplicationInstance));
            }
        }
        /// <summary>
        /// Writes the whole fragment to the output in one pass. Literal markup goes through
        /// WriteLiteral unencoded, values through Write, which HTML-encodes strings unless they are
        /// wrapped in Html.Raw.
        /// </summary>
        public override void Execute()
        {
WriteLiteral("\n");

            
            #line 1 "..\..\Views\Home\_IndexPartial.cshtml"
  
    // With no layout page, the response holds only this fragment's markup and no surrounding page
    // shell.
    Layout = null;

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 5 "..\..\Views\Home\_IndexPartial.cshtml"
// Emits a hidden input named after the CurrentDeviceTime property, holding its current value, so
// the device time travels with the markup.
Write(Html.HiddenFor(model => model.CurrentDeviceTime));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 6 "..\..\Views\Home\_IndexPartial.cshtml"
// The expression path gives this input the name CurrentActions.Count; its value matches the number
// of action rows the loop further down writes.
Write(Html.HiddenFor(model => model.CurrentActions.Count));

            
            #line default
            #line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n");

            
            #line 7 "..\..\Views\Home\_IndexPartial.cshtml"
      // The button always requests the opposite state. When automation is on, it shows the stop
      // icon and links with isAutomationEnabled = false; otherwise it shows the play icon and
      // links with true.
      if (Model.IsAutomationEnabled)
      {
        
            
            #line default
            #line hidden
WriteLiteral(@" <div class=""col-md-3"">
<a");

// Builds the link to the ToggleAutomation action, carrying the new state as a route value.
WriteAttribute("href", Tuple.Create(" href=\"", 267), Tuple.Create("\"", 336)
, Tuple.Create(Tuple.Create("", 274), Tuple.Create<System.Object, System.Int32>(Url.Action("ToggleAutomation", "", new { isAutomationEnabled = false})
, 274), false)
);

// The double negation reduces to: authenticated AND (admin OR operator). For such a user the extra
// class is empty. For an anonymous user, or a signed-in user with neither role, the class list
// ends in "disabled". For example, an authenticated operator gets "btn btn-info btn-responsive
// hidden-print " and a viewer gets the same plus "disabled".
WriteAttribute("class", Tuple.Create(" class=\"", 337), Tuple.Create("\"", 495)
, Tuple.Create(Tuple.Create("", 345), Tuple.Create("btn", 345), true)
, Tuple.Create(Tuple.Create(" ", 348), Tuple.Create("btn-info", 349), true)
, Tuple.Create(Tuple.Create(" ", 357), Tuple.Create("btn-responsive", 358), true)
, Tuple.Create(Tuple.Create(" ", 372), Tuple.Create("hidden-print", 373), true)
, Tuple.Create(Tuple.Create(" ", 385), Tuple.Create<System.Object, System.Int32>(!(!User.Identity.IsAuthenticated || (!User.IsInRole("admin") && !User.IsInRole("operator"))) ? "" : "disabled"
, 386), false)
);

            
            #line 8 "..\..\Views\Home\_IndexPartial.cshtml"
WriteLiteral(" ");

            
            #line 8 "..\..\Views\Home\_IndexPartial.cshtml"
              // Repeats the same role test to add aria-disabled=true inside the opening tag, so
              // the visual state and the accessibility state stay in step; any change to the
              // allowed roles must be made in all four places in both buttons.
              Write(!(!User.Identity.IsAuthenticated || (!User.IsInRole("admin") && !User.IsInRole("operator"))) ? "" : "aria-disabled=true");

            
            #line default
            #line hidden
WriteLiteral(">\n<span");

WriteLiteral(" class=\"glyphicon glyphicon-stop\"");

WriteLiteral(" aria-hidden=\"true\"");

WriteLiteral("></span>\n");

            
            #line 9 "..\..\Views\Home\_IndexPartial.cshtml"
// The label text comes from the localized resource class, so its wording follows the current UI
// culture.
Write(Veltatec.WebConsole.Resources.Resources.HomeLabelAutomationOff);

            
            #line default
            #line hidden
WriteLiteral("\n</a>\n</div>\n");

            
            #line 11 "..\..\Views\Home\_IndexPartial.cshtml"
      }
      else
      {
        
            
            #line default
            #line hidden
WriteLiteral(@" <div class=""col-md-3"">
<a");

// Mirrors the stop button above; only the route value (true), the btn-warning colour, the play
// icon and the label differ.
WriteAttribute("href", Tuple.Create(" href=\"", 794), Tuple.Create("\"", 862)
, Tuple.Create(Tuple.Create("", 801), Tuple.Create<System.Object, System.Int32>(Url.Action("ToggleAutomation", "", new { isAutomationEnabled = true})
, 801), false)
);

// Same role test as the stop button: authenticated admin or operator gets no extra class, everyone
// else gets "disabled".
WriteAttribute("class", Tuple.Create(" class=\"", 863), Tuple.Create("\"", 1024)
, Tuple.Create(Tuple.Create("", 871), Tuple.Create("btn", 871), true)
, Tuple.Create(Tuple.Create(" ", 874), Tuple.Create("btn-warning", 875), true)
, Tuple.Create(Tuple.Create(" ", 886), Tuple.Create("btn-responsive", 887), true)
, Tuple.Create(Tuple.Create(" ", 901), Tuple.Create("hidden-print", 902), true)
, Tuple.Create(Tuple.Create(" ", 914), Tuple.Create<System.Object, System.Int32>(!(!User.Identity.IsAuthenticated || (!User.IsInRole("admin") && !User.IsInRole("operator"))) ? "" : "disabled"
, 915), false)
);

            
            #line 12 "..\..\Views\Home\_IndexPartial.cshtml"
WriteLiteral(" ");

            
            #line 12 "..\..\Views\Home\_IndexPartial.cshtml"
              Write(!(!User.Identity.IsAuthenticated || (!User.IsInRole("admin") && !User.IsInRole("operator"))) ? "" : "aria-disabled=true");

            
            #line default
            #line hidden
WriteLiteral(">\n<span");

WriteLiteral(" class=\"glyphicon glyphicon-play\"");

WriteLiteral(" aria-hidden=\"true\"");

WriteLiteral("></span>\n");

            
            #line 13 "..\..\Views\Home\_IndexPartial.cshtml"
Write(Veltatec.WebConsole.Resources.Resources.HomeLabelAutomationOn);

            
            #line default
            #line hidden
WriteLiteral("\n</a>\n</div>\n");

            
            #line 15 "..\..\Views\Home\_IndexPartial.cshtml"
      }

            
            #line default
            #line hidden
WriteLiteral(" <div");

WriteLiteral(" class=\"col-md-5\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"alert alert-info\"");

WriteLiteral(">\n");

            
            #line 17 "..\..\Views\Home\_IndexPartial.cshtml"
Write(Veltatec.WebConsole.Resources.Resources.HomeLabelDeviceMode);

            
            #line default
            #line hidden
WriteLiteral(" ");

            
            #line 17 "..\..\Views\Home\_IndexPartial.cshtml"
                                           // DisplayFor renders DeviceModeName through its display
                                           // template, HTML-encoded, after the localized prefix
                                           // label.
                                           Write(Html.DisplayFor(model => model.DeviceModeName));

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n");

            
            #line 19 "..\..\Views\Home\_IndexPartial.cshtml"
   // Any CurrentError.First above zero shows the red panel with ErrorMessage. Zero or a negative
   // value shows the green "no error" label instead, so exactly one of the two col-md-4 panels is
   // written.
   if(Model.CurrentError.First > 0)
   {
        
            
            #line default
            #line hidden
WriteLiteral(" <div");

WriteLiteral(" class=\"col-md-4\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"alert-danger alert\"");

WriteLiteral(">\n");

            
            #line 21 "..\..\Views\Home\_IndexPartial.cshtml"
Write(Html.DisplayFor(model => model.ErrorMessage));

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n");

            
            #line 23 "..\..\Views\Home\_IndexPartial.cshtml"
   }
   else
   {
        
            
            #line default
            #line hidden
WriteLiteral(" <div");

WriteLiteral(" class=\"col-md-4\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"alert alert-success\"");

WriteLiteral(">\n");

            
            #line 25 "..\..\Views\Home\_IndexPartial.cshtml"
Write(Veltatec.WebConsole.Resources.Resources.HomeLabelNoError);

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n");

            
            #line 27 "..\..\Views\Home\_IndexPartial.cshtml"
   }

            
            #line default
            #line hidden
// Closes the row opened before the automation button; the three columns 3 + 5 + 4 fill the
// twelve-column grid.
WriteLiteral("</div>\n");

            
            #line 28 "..\..\Views\Home\_IndexPartial.cshtml"
    // Writes one row per current action. The lists CurrentActionNames, AnalysingFlows,
    // CurrentStageNames, CurrentChromatogramCounters and the four timing lists are all read at the
    // same index i, so entry i of each belongs to action i. Each read passes its own fallback: ""
    // for text, 0L for start times and 0 for durations.
    for (int i = 0; i < Model.CurrentActions.Count; i++)
    {
        
            
            #line default
            #line hidden
WriteLiteral(" <div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-3 \"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"alert alert-info\"");

WriteLiteral(">\n");

            
            #line 30 "..\..\Views\Home\_IndexPartial.cshtml"
Write(Veltatec.WebConsole.Resources.Resources.HomeLabelCurrentAction);

            
            #line default
            #line hidden
WriteLiteral(": ");

            
            #line 30 "..\..\Views\Home\_IndexPartial.cshtml"
                                               // The action name follows the localized "current
                                               // action" label and a colon.
                                               Write(Model.CurrentActionNames.ElementAtOrDefault(i, ""));

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n<div");

WriteLiteral(" class=\"col-md-3 \"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"alert alert-info\"");

WriteLiteral(">\n");

            
            #line 33 "..\..\Views\Home\_IndexPartial.cshtml"
Write(Veltatec.WebConsole.Resources.Resources.HomeLabelCurrentFlow);

            
            #line default
            #line hidden
WriteLiteral(": ");

            
            #line 33 "..\..\Views\Home\_IndexPartial.cshtml"
                                              Write(Model.AnalysingFlows.ElementAtOrDefault(i, ""));

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n<div");

WriteLiteral(" class=\"col-md-3 \"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"alert alert-info\"");

WriteLiteral(">\n");

            
            #line 36 "..\..\Views\Home\_IndexPartial.cshtml"
// Stage name and chromatogram counter share one panel, separated only by a newline in the markup,
// with no label of their own.
Write(Model.CurrentStageNames.ElementAtOrDefault(i, ""));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 36 "..\..\Views\Home\_IndexPartial.cshtml"
                                          Write(Model.CurrentChromatogramCounters.ElementAtOrDefault(i, ""));

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n<div");

WriteLiteral(" class=\"col-md-3 \"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"alert alert-info\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"progress\"");

WriteLiteral(">\n<div");

// The index suffix keeps element ids unique across rows; for i = 2 the ids are
// moving-progress-bar2 and text-progress2. The bar starts at aria-valuenow 0 on a 0–100 scale, and
// the text holds only a non-breaking space; nothing in Execute updates either.
WriteAttribute("id", Tuple.Create(" id=\"", 2490), Tuple.Create("\"", 2532)
, Tuple.Create(Tuple.Create("", 2495), Tuple.Create<System.Object, System.Int32>("moving-progress-bar" + i
, 2495), false)
);

WriteLiteral(" class=\"progress-bar\"");

WriteLiteral(" role=\"progressbar\"");

WriteLiteral(" aria-valuenow=\"0\"");

WriteLiteral(" aria-valuemin=\"0\"");

WriteLiteral(" aria-valuemax=\"100\"");

WriteLiteral(">\n</div>\n</div>\n<div");

WriteAttribute("id", Tuple.Create(" id=\"", 2665), Tuple.Create("\"", 2701)
, Tuple.Create(Tuple.Create("", 2670), Tuple.Create<System.Object, System.Int32>("text-progress" + i
, 2670), false)
);

WriteLiteral(">&nbsp;</div>\n</div>\n</div>\n");

            
            #line 51 "..\..\Views\Home\_IndexPartial.cshtml"
// Hidden inputs named with the same index suffix, e.g. AnalysisStartedTimes_0, AnalysisTimes_0,
// PurgeStartedTimes_0 and PurgeTimes_0 for the first row. The start-time fallbacks are long (0L)
// and the duration fallbacks int (0), matching the element types those lists are read with.
Write(Html.Hidden("AnalysisStartedTimes_" + i, Model.AnalysisStartedTimes.ElementAtOrDefault(i, 0L)));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 52 "..\..\Views\Home\_IndexPartial.cshtml"
Write(Html.Hidden("AnalysisTimes_" + i, Model.AnalysisTimes.ElementAtOrDefault(i, 0)));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 53 "..\..\Views\Home\_IndexPartial.cshtml"
Write(Html.Hidden("PurgeStartedTimes_" + i, Model.PurgeStartedTimes.ElementAtOrDefault(i, 0L)));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 54 "..\..\Views\Home\_IndexPartial.cshtml"
Write(Html.Hidden("PurgeTimes_" + i, Model.PurgeTimes.ElementAtOrDefault(i, 0)));

            
            #line default
            #line hidden
// The inner div closes here, after the hidden inputs, so those inputs sit inside the action's row.
WriteLiteral("\n</div>\n");

            
            #line 55 "..\..\Views\Home\_IndexPartial.cshtml"
    }

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 57 "..\..\Views\Home\_IndexPartial.cshtml"
     // A null Sensors collection skips the whole block; an empty one simply writes no rows.
     if (Model.Sensors != null) { 
            
            #line default
            #line hidden
            
            #line 58 "..\..\Views\Home\_IndexPartial.cshtml"
         foreach (var item in Model.Sensors)
         {
            
            #line default
            #line hidden
WriteLiteral(" <div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

// Severity picks the alert colour. Fault wins over Excess: a sensor with both set gets
// alert-danger. Excess alone gives alert-warning, and neither gives alert-primary.
WriteAttribute("class", Tuple.Create(" class=\"", 3237), Tuple.Create("\"", 3335)
, Tuple.Create(Tuple.Create("", 3245), Tuple.Create("alert", 3245), true)
, Tuple.Create(Tuple.Create(" ", 3250), Tuple.Create<System.Object, System.Int32>((item.Fault)?"alert-danger":(item.Excess)?"alert-warning":"alert-primary"
, 3251), false)
);

WriteLiteral(">\n");

            
            #line 60 "..\..\Views\Home\_IndexPartial.cshtml"
    Write(Veltatec.WebConsole.Resources.Resources.HomeLabelSensorFault);

            
            #line default
            #line hidden
WriteLiteral(" ");

            
            #line 60 "..\..\Views\Home\_IndexPartial.cshtml"
                          // Name, Param1, Unit1 and ErrorMessage are each written through
                          // DisplayFor with single spaces between them, so an empty value leaves a
                          // double space rather than removing its slot.
                          Write(Html.DisplayFor(modelItem => item.Name));

            
            #line default
            #line hidden
WriteLiteral(" ");

            
            #line 60 "..\..\Views\Home\_IndexPartial.cshtml"
                                                    Write(Html.DisplayFor(modelItem => item.Param1));

            
            #line default
            #line hidden
WriteLiteral(" ");

            
            #line 60 "..\..\Views\Home\_IndexPartial.cshtml"
                                                                             Write(Html.DisplayFor(modelItem => item.Unit1));

            
            #line default
            #line hidden
WriteLiteral(" ");

            
            #line 60 "..\..\Views\Home\_IndexPartial.cshtml"
                                                                                                      Write(Html.DisplayFor(modelItem => item.ErrorMessage));

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n</div>\n");

            
            #line 62 "..\..\Views\Home\_IndexPartial.cshtml"
         }
            
            #line default
            #line hidden
            
            #line 63 "..\..\Views\Home\_IndexPartial.cshtml"
     }
            
            #line default
            #line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-6\"");

WriteLiteral(">\n<p");

WriteLiteral(" class=\"text-left\"");

WriteLiteral(">");

            
            #line 65 "..\..\Views\Home\_IndexPartial.cshtml"
// Written with Write, so the address text is HTML-encoded into the left-hand paragraph.
Write(Model.IpAddress);

            
            #line default
            #line hidden
WriteLiteral("</p>\n</div>\n<div");

WriteLiteral(" class=\"col-md-6\"");

WriteLiteral(">\n<p");

WriteLiteral(" class=\"text-right\"");

WriteLiteral(">");

            
            #line 68 "..\..\Views\Home\_IndexPartial.cshtml"
Write(Veltatec.WebConsole.Resources.Resources.HomeLabelUpdate);

            
            #line default
            #line hidden
WriteLiteral(": ");

            
            #line 68 "..\..\Views\Home\_IndexPartial.cshtml"
// DateTime.Now is the server's local time at the moment of rendering, not the device time in the
// hidden field above, and it is formatted with the current culture.
Write(DateTime.Now);

            
            #line default
            #line hidden
WriteLiteral("</p>\n</div>\n</div>\n");

            
            #line 70 "..\..\Views\Home\_IndexPartial.cshtml"
    // A null Chromatograms collection writes nothing further.
    if (Model.Chromatograms != null)
    {
        // Null entries are dropped first, and the remaining count chooses the layout: 0 writes
        // nothing, 1 writes a single chromatogram, and more than one writes tabs. For example,
        // [null, A] counts as one and is shown without tabs.
        var chromatograms = Model.Chromatograms.Where(x => x != null).ToArray();
            
            #line default
            #line hidden
            
            #line 74 "..\..\Views\Home\_IndexPartial.cshtml"
        if (chromatograms.Length == 1)
        {
            // When IsGasChecking is false, the warning message is written above the chromatogram;
            // the chromatogram itself is displayed either way.
            if(!chromatograms[0].IsGasChecking)
            {
            
            #line default
            #line hidden
WriteLiteral(" <div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"alert alert-warning\"");

WriteLiteral(">\n");

            
            #line 78 "..\..\Views\Home\_IndexPartial.cshtml"
    Write(Veltatec.WebConsole.Resources.Resources.AnalyzesMsgChromatogramErrorChecking);

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n</div>\n");

            
            #line 80 "..\..\Views\Home\_IndexPartial.cshtml"
            }
            
            #line default
            #line hidden
            
            #line 81 "..\..\Views\Home\_IndexPartial.cshtml"
       // Rendered through the display template registered for the chromatogram's type.
       Write(Html.DisplayFor(model => chromatograms[0]));

            
            #line default
            #line hidden
            
            #line 82 "..\..\Views\Home\_IndexPartial.cshtml"
                                                                              
        }
        else if (chromatograms.Length > 1)
        {
            // Selects the tab to open first: the chromatogram with the latest AssayDate, starting
            // from entry 0.
            var actualIndex = 0;

            var date = chromatograms[0].AssayDate;

            for (var i = 1; i < chromatograms.Length; i++)
                if (chromatograms[i].AssayDate > date)
                {
                    date = chromatograms[i].AssayDate;
                    actualIndex = i;
                }
        
            
            #line default
            #line hidden
WriteLiteral(" <ul");

WriteLiteral(" class=\"nav nav-tabs\"");

WriteLiteral(">\n");

            
            #line 96 "..\..\Views\Home\_IndexPartial.cshtml"
        // Tab headers are written in array order, one per chromatogram, labelled with FlowName.
        for (var i = 0; i < chromatograms.Length; i++)
        {
            
            #line default
            #line hidden
WriteLiteral(" <li ");

            
            #line 97 "..\..\Views\Home\_IndexPartial.cshtml"
          // Html.Raw keeps the quotes in class="active" from being encoded; only the header at
          // actualIndex gets it.
          Write((i == actualIndex) ? Html.Raw("class=\"active\"") : Html.Raw(String.Empty));

            
            #line default
            #line hidden
WriteLiteral("><a");

WriteLiteral(" data-toggle=\"tab\"");

// The link target is "#" followed by the chromatogram Id, and the matching pane below uses that Id
// as its element id. Bootstrap's data-toggle="tab" relies on the two matching, so changing one
// without the other breaks tab switching. Duplicate Ids would make two headers open the same pane.
WriteAttribute("href", Tuple.Create(" href=\"", 4734), Tuple.Create("\"", 4773)
, Tuple.Create(Tuple.Create("", 4741), Tuple.Create("#", 4741), true)
, Tuple.Create(Tuple.Create("", 4742), Tuple.Create<System.Object, System.Int32>(chromatograms[i].Id
, 4742), false)
);

WriteLiteral(">");

            
            #line 97 "..\..\Views\Home\_IndexPartial.cshtml"
                                                                  Write(chromatograms[i].FlowName);

            
            #line default
            #line hidden
WriteLiteral("</a></li>\n");

            
            #line 98 "..\..\Views\Home\_IndexPartial.cshtml"
        }

            
            #line default
            #line hidden
WriteLiteral(" </ul>\n");

            
            #line 99 "..\..\Views\Home\_IndexPartial.cshtml"
        
            
            #line default
            #line hidden
WriteLiteral("<div");

WriteLiteral(" class=\"tab-content\"");

WriteLiteral(">\n");

            
            #line 100 "..\..\Views\Home\_IndexPartial.cshtml"
            // Panes are written in the same order and with the same Ids as the headers, so header
            // i and pane k = i correspond.
            for (var k = 0; k < chromatograms.Length; k++)
            {
            
            #line default
            #line hidden
WriteLiteral(" <div");

WriteAttribute("id", Tuple.Create(" id=\"", 4922), Tuple.Create("\"", 4958)
, Tuple.Create(Tuple.Create("", 4927), Tuple.Create<System.Object, System.Int32>(chromatograms[k].Id
, 4927), false)
);

// Only the pane at actualIndex gets "in active", so it alone is visible at first and matches the
// active header; the rest carry just tab-pane.
WriteAttribute("class", Tuple.Create(" class=\"", 4959), Tuple.Create("\"", 5035)
, Tuple.Create(Tuple.Create("", 4967), Tuple.Create("tab-pane", 4967), true)
, Tuple.Create(Tuple.Create(" ", 4975), Tuple.Create<System.Object, System.Int32>((k == actualIndex) ? Html.Raw("in active") : Html.Raw(String.Empty)
, 4976), false)
);

WriteLiteral(">\n");

            
            #line 102 "..\..\Views\Home\_IndexPartial.cshtml"
                  // The same gas-check warning as in the single-chromatogram case, written inside
                  // each pane whose chromatogram has IsGasChecking false.
                  if(!chromatograms[k].IsGasChecking)
                  {
                  
            
            #line default
            #line hidden
WriteLiteral(" <div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"alert alert-warning\"");

WriteLiteral(">\n");

            
            #line 104 "..\..\Views\Home\_IndexPartial.cshtml"
    Write(Veltatec.WebConsole.Resources.Resources.AnalyzesMsgChromatogramErrorChecking);

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n</div>\n");

            
            #line 105 "..\..\Views\Home\_IndexPartial.cshtml"
                  }
                  
            
            #line default
            #line hidden
WriteLiteral(" ");

            
            #line 106 "..\..\Views\Home\_IndexPartial.cshtml"
           // Each pane renders its chromatogram through the display template for its type, after
           // any warning.
           Write(Html.DisplayFor(model => chromatograms[k]));

            
            #line default
            #line hidden
WriteLiteral("\n</div>\n");

            
            #line 107 "..\..\Views\Home\_IndexPartial.cshtml"
            }
            
            #line default
            #line hidden
WriteLiteral(" </div>\n");

            
            #line 108 "..\..\Views\Home\_IndexPartial.cshtml"
        }
    }

            
            #line default
            #line hidden
        }
    }
}
#pragma warning restore 1591
