/*
 * Renders the scheduler settings page from a list of SchedulerViewModel entries, splitting it into
 * two Bootstrap tabs: one for time-based schedules and one for sequential ones. Each tab walks the
 * whole model list and keeps only the entries whose IsSequential flag matches, so every entry
 * shows up in exactly one table. ViewBag.IsSequentialMode decides which tab header and which pane
 * start out active, and ViewBag.LastSequenceFlow feeds the status text in the sequence tab. Both
 * values come from the action through ViewBag, and the shared layout must render the "styles" and
 * "Scripts" sections defined here.
 */
#pragma warning disable 1591

namespace ASP
{
    #line hidden
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Helpers;
    using System.Web.Mvc;
    using System.Web.Mvc.Ajax;
    using System.Web.Mvc.Html;
    using System.Web.Optimization;
    using System.Web.Routing;
    using System.Web.Security;
    using System.Web.UI;
    using Veltatec.WebConsole.Models.ViewModels;
    using Veltatec.WebConsole.Resources;
    
    #line 2 "..\..\Views\Settings\Scheduler.cshtml"
    using Microsoft.CSharp.RuntimeBinder;
    
    #line default
    #line hidden
    using Newtonsoft.Json;
    
    /// <summary>
    /// Razor view page bound to a list of scheduler view models; the virtual path attribute ties
    /// this class to the Settings/Scheduler view location.
    /// </summary>
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Settings/Scheduler.cshtml")]
    public class _Page_Views_Settings_Scheduler_cshtml : System.Web.Mvc.WebViewPage<System.Collections.Generic.IList<Veltatec.WebConsole.Models.ViewModels.SchedulerViewModel>>
    {
        public _Page_Views_Settings_Scheduler_cshtml()
        {
        }

        /// <summary>
        /// Casts the current HTTP application to global_asax, so reading it throws an
        /// InvalidCastException if the running application instance is of another type.
        /// </summary>
        protected global_asax ApplicationInstance
        {
            get
            {
                return ((global_asax)(Context.ApplicationInstance));
            }
        }

        /// <summary>
        /// Writes the page top to bottom into the response. Literal markup and encoded values are
        /// interleaved in the exact order they must appear in the HTML, so moving any Write call
        /// changes the markup structure.
        /// </summary>
        public override void Execute()
        {
  // The title is set through ViewBag so the settings layout can read it when it wraps this
  // content.
  ViewBag.Title = Resources.SettingsTitleScheduler;
  // Every section defined below must be rendered by this layout, or the page fails to render.
  Layout = "~/Views/Settings/_Layout.cshtml";

WriteLiteral("\n");

WriteLiteral("\n");

#line 4 "..\..\Views\Settings\Scheduler.cshtml"
  // Only the first entry is taken, and it serves purely as a typed handle for the column headers
  // built with DisplayNameFor. On an empty list it is null. Model itself must not be null, because
  // the FirstOrDefault extension throws on a null source.
  var modelMetadata = Model.FirstOrDefault();

#line default
#line hidden
// Adds the form stylesheet bundle to the layout's "styles" section rather than inline, so it lands
// where the layout places styles.
DefineSection("styles", delegate {
WriteLiteral("\n");


#line 9 "..\..\Views\Settings\Scheduler.cshtml"
Write(Styles.Render("~/Content/form"));

#line default
#line hidden
WriteLiteral("\n");

});

// Tab headers; each link targets a pane by its id, TimeScheduler or SequenceScheduler, so those
// ids must stay in sync with the pane divs below.
WriteLiteral("\n<ul");

WriteLiteral(" class=\"nav nav-tabs\"");

WriteLiteral(">\n<li ");

#line 13 "..\..\Views\Settings\Scheduler.cshtml"
   // IsSequentialMode is read dynamically and is expected to be a bool. When it is false, this
   // time tab header gets class="active"; Html.Raw keeps the quotes from being HTML-encoded.
   Write(!ViewBag.IsSequentialMode ? Html.Raw("class=\"active\"") : Html.Raw(""));

#line default
#line hidden
WriteLiteral("><a");

WriteLiteral(" data-toggle=\"tab\"");

WriteLiteral(" href=\"#TimeScheduler\"");

WriteLiteral(">");

#line 13 "..\..\Views\Settings\Scheduler.cshtml"
                                                                                                                                                                        Write(Resources.SettingsTitleSchedulerTime);

#line default
#line hidden
WriteLiteral("</a></li>\n<li ");

#line 14 "..\..\Views\Settings\Scheduler.cshtml"
   // Mirror of the time tab's condition, so exactly one of the two headers is marked active for a
   // bool IsSequentialMode.
   Write(ViewBag.IsSequentialMode ? Html.Raw("class=\"active\"") : Html.Raw(""));

#line default
#line hidden
WriteLiteral("><a");

WriteLiteral(" data-toggle=\"tab\"");

WriteLiteral(" href=\"#SequenceScheduler\"");

WriteLiteral(">");

#line 14 "..\..\Views\Settings\Scheduler.cshtml"
                                                                                                                                                                             Write(Resources.SettingsTitleSchedulerSequence);

#line default
#line hidden
WriteLiteral("</a></li>\n</ul>\n");

WriteLiteral("<div");

WriteLiteral(" class=\"tab-content\"");

WriteLiteral(">\n<div");

WriteLiteral(" id=\"TimeScheduler\"");

// Builds the pane's class attribute from the literal "tab-pane" plus a space-prefixed conditional
// part. When IsSequentialMode is false, this yields "tab-pane in active" so the time pane is
// visible and matches its active header.
WriteAttribute("class", Tuple.Create(" class=\"", 692), Tuple.Create("\"", 776)
            
            #line 17 "..\..\Views\Settings\Scheduler.cshtml"
, Tuple.Create(Tuple.Create("", 700), Tuple.Create("tab-pane", 700), true)
            
            #line 17 "..\..\Views\Settings\Scheduler.cshtml"
, Tuple.Create(Tuple.Create(" ", 708), Tuple.Create<System.Object, System.Int32>(!ViewBag.IsSequentialMode ? Html.Raw("in active") : Html.Raw(""), 709), false)
            
            #line 17 "..\..\Views\Settings\Scheduler.cshtml"
            );

WriteLiteral(">\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n");

#line 19 "..\..\Views\Settings\Scheduler.cshtml"
           // A null route-values object means the create action gets no isSequential parameter,
           // unlike the create button in the sequence tab.
           Write(Html.ActionLink(Resources.SettingsActionSchedulerCreate, "SchedulerCreate", null, new { @class = "btn btn-primary" }));

#line default
#line hidden
WriteLiteral("\n</div>\n</div>\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<table");

WriteLiteral(" class=\"table table-striped\"");

WriteLiteral(">\n<thead>\n<tr>\n<th>");

#line 24 "..\..\Views\Settings\Scheduler.cshtml"
                       // Only the property's display name is rendered here, taken from the view
                       // model's metadata, not a value from any particular row.
                       Write(Html.DisplayNameFor(model => modelMetadata.IsActive));

#line default
#line hidden
WriteLiteral("</th>\n<th>");

#line 25 "..\..\Views\Settings\Scheduler.cshtml"
                       Write(Html.DisplayNameFor(model => modelMetadata.TimeAction));

#line default
#line hidden
WriteLiteral("</th>\n<th>");

#line 26 "..\..\Views\Settings\Scheduler.cshtml"
                       Write(Html.DisplayNameFor(model => modelMetadata.ActionName));

#line default
#line hidden
WriteLiteral("</th>\n<th");

WriteLiteral(" width=\"20%\"");

WriteLiteral(">&nbsp;</th>\n</tr>\n</thead>\n" +
"<tbody>\n");

#line 30 "..\..\Views\Settings\Scheduler.cshtml"
                       // Iterates the full list; sequential entries are skipped by the check below
                       // rather than filtered out beforehand.
                       foreach (var item in Model)
                       {
                        
                        
                        #line default
                        #line hidden
                        
                        #line 31 "..\..\Views\Settings\Scheduler.cshtml"
                           // Only time-based entries (IsSequential false) get a row here;
                           // sequential entries go to the second table.
                           if (!item.IsSequential)
                           {

                        
                        
                        #line default
                        #line hidden
WriteLiteral(" <tr>\n<td>");

                            
                            #line 34 "..\..\Views\Settings\Scheduler.cshtml"
                           // DisplayFor renders each value with its display template; a bool
                           // IsActive, for example, uses the framework's boolean display template
                           // rather than raw text.
                           Write(Html.DisplayFor(modelItem => item.IsActive));

                            
                            #line default
                            #line hidden
WriteLiteral("</td>\n<td>");

                            
                            #line 35 "..\..\Views\Settings\Scheduler.cshtml"
                           Write(Html.DisplayFor(modelItem => item.TimeAction));

                            
                            #line default
                            #line hidden
WriteLiteral("</td>\n<td>");

                            
                            #line 36 "..\..\Views\Settings\Scheduler.cshtml"
                           Write(Html.DisplayFor(modelItem => item.ActionName));

                            
                            #line default
                            #line hidden
WriteLiteral("</td>\n<td");

WriteLiteral(" class=\"text-right\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"btn-group\"");

WriteLiteral(" role=\"group\"");

WriteLiteral(" aria-label=\"\"");

WriteLiteral(">\n");

                            
                            #line 38 "..\..\Views\Settings\Scheduler.cshtml"
                           // Edit and delete links pass the entry's Id as the route value id, so
                           // both actions are identified by that key alone.
                           Write(Html.ActionLink(Resources.ActionEdit, "SchedulerEdit", new { id = item.Id }, new { @class = "btn btn-primary btn-xs" }));

                            
                            #line default
                            #line hidden
WriteLiteral("\n");

                            
                            #line 39 "..\..\Views\Settings\Scheduler.cshtml"
                           // This is a plain GET link, styled as a danger button; any confirmation
                           // is left to the SchedulerDelete action's own page.
                           Write(Html.ActionLink(Resources.ActionDelete, "SchedulerDelete", new { id = item.Id }, new { @class = "btn btn-danger btn-xs" }));

                            
                            #line default
                            #line hidden
WriteLiteral("\n</div>\n</td>\n" +
"</tr>\n");

                        
                        
                        #line default
                        #line hidden
                        
                        #line 45 "..\..\Views\Settings\Scheduler.cshtml"
                        }

                        
                        
                        #line default
                        #line hidden
                        
                        #line 46 "..\..\Views\Settings\Scheduler.cshtml"
                    }

                        
                        
                        #line default
                        #line hidden
// Closes the time table and its pane before opening the sequence pane, which must be a sibling
// inside the tab-content container for tab switching to work.
WriteLiteral(" </tbody>\n</table>\n</div>\n</div>\n</di" +
"v>\n<div");

WriteLiteral(" id=\"SequenceScheduler\"");

// Same class construction as the time pane with the condition inverted. When IsSequentialMode is
// true, this pane receives "in active".
WriteAttribute("class", Tuple.Create(" class=\"", 2211), Tuple.Create("\"", 2294)
            
            #line 52 "..\..\Views\Settings\Scheduler.cshtml"
, Tuple.Create(Tuple.Create("", 2219), Tuple.Create("tab-pane", 2219), true)
            
            #line 52 "..\..\Views\Settings\Scheduler.cshtml"
, Tuple.Create(Tuple.Create(" ", 2227), Tuple.Create<System.Object, System.Int32>(ViewBag.IsSequentialMode ? Html.Raw("in active") : Html.Raw(""), 2228), false)
            
            #line 52 "..\..\Views\Settings\Scheduler.cshtml"
            );

WriteLiteral(">\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-2\"");

WriteLiteral(">\n");

#line 54 "..\..\Views\Settings\Scheduler.cshtml"
           // Passing isSequential = true adds it as a route or query value, so the shared
           // SchedulerCreate action can tell it was started from the sequence tab.
           Write(Html.ActionLink(Resources.SettingsActionSchedulerCreate, "SchedulerCreate", new { isSequential = true }, new { @class = "btn btn-primary" }));

#line default
#line hidden
WriteLiteral("\n</div>\n<div");

WriteLiteral(" class=\"col-md-2\"");

WriteLiteral(">\n</div>\n<div");

WriteLiteral(" class=\"col-md-6\"");

WriteLiteral(">\n");

#line 56 "..\..\Views\Settings\Scheduler.cshtml"
           // LastSequenceFlow is inserted into the resource format string at its placeholder.
           // Write HTML-encodes the resulting text, so markup in either value shows as text.
           Write(string.Format(Resources.SettingsTitleSchedulerLastSequenceFlow, ViewBag.LastSequenceFlow));

#line default
#line hidden
WriteLiteral("\n</div>\n<div");

WriteLiteral(" class=\"col-md-2\"");

WriteLiteral(">\n");

#line 58 "..\..\Views\Settings\Scheduler.cshtml"
           // Links to the reset action with no route values; as with delete, it is a plain GET
           // link.
           Write(Html.ActionLink(Resources.SettingsActionSchedulerResetSequence, "SchedulerResetSequence", null, new { @class = "btn btn-danger" }));

#line default
#line hidden
WriteLiteral("\n</div>\n</div>\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<table");

WriteLiteral(" class=\"table table-striped\"");

WriteLiteral(">\n<thead>\n<tr>\n<th>");

#line 62 "..\..\Views\Settings\Scheduler.cshtml"
                       // The sequence table has no TimeAction column, so its header and row cells
                       // must stay in step: two data columns plus the button column.
                       Write(Html.DisplayNameFor(model => modelMetadata.IsActive));

#line default
#line hidden
WriteLiteral("</th>\n<th>");

#line 63 "..\..\Views\Settings\Scheduler.cshtml"
                       Write(Html.DisplayNameFor(model => modelMetadata.ActionName));

#line default
#line hidden
WriteLiteral("</th>\n<th");

WriteLiteral(" width=\"20%\"");

WriteLiteral(">&nbsp;</th>\n</tr>\n</thead>\n" +
"<tbody>\n");

#line 67 "..\..\Views\Settings\Scheduler.cshtml"
                       // Second pass over the same list, keeping the complement of the first
                       // loop's condition.
                       foreach (var item in Model)
                       {
                        
                        
                        #line default
                        #line hidden
                        
                        #line 68 "..\..\Views\Settings\Scheduler.cshtml"
                           // Only entries flagged IsSequential reach this table; an empty list or
                           // one with no sequential entries leaves just the header.
                           if (item.IsSequential)
                           {

                        
                        
                        #line default
                        #line hidden
WriteLiteral(" <tr>\n<td>");

                            
                            #line 71 "..\..\Views\Settings\Scheduler.cshtml"
                           Write(Html.DisplayFor(modelItem => item.IsActive));

                            
                            #line default
                            #line hidden
WriteLiteral("</td>\n<td>");

                            
                            #line 72 "..\..\Views\Settings\Scheduler.cshtml"
                           // The cells are written in the same order as the two header columns
                           // above.
                           Write(Html.DisplayFor(modelItem => item.ActionName));

                            
                            #line default
                            #line hidden
WriteLiteral("</td>\n<td");

WriteLiteral(" class=\"text-right\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"btn-group\"");

WriteLiteral(" role=\"group\"");

WriteLiteral(" aria-label=\"\"");

WriteLiteral(">\n");

                            
                            #line 74 "..\..\Views\Settings\Scheduler.cshtml"
                           Write(Html.ActionLink(Resources.ActionEdit, "SchedulerEdit", new { id = item.Id }, new { @class = "btn btn-primary btn-xs" }));

                            
                            #line default
                            #line hidden
WriteLiteral("\n");

                            
                            #line 75 "..\..\Views\Settings\Scheduler.cshtml"
                           Write(Html.ActionLink(Resources.ActionDelete, "SchedulerDelete", new { id = item.Id }, new { @class = "btn btn-danger btn-xs" }));

                            
                            #line default
                            #line hidden
WriteLiteral("\n</div>\n</td>\n" +
"</tr>\n");

                        
                        
                        #line default
                        #line hidden
                        
                        #line 81 "..\..\Views\Settings\Scheduler.cshtml"
                        }

                        
                        
                        #line default
                        #line hidden
                        
                        #line 82 "..\..\Views\Settings\Scheduler.cshtml"
                    }

                        
                        
                        #line default
                        #line hidden
// Closes the sequence pane and then the tab-content container opened before the time pane.
WriteLiteral(" </tbody>\n</table>\n</div>\n</div>\n</di" +
"v>\n</div>\n");

// Adds the validation and form script bundles to the layout's "Scripts" section, so they load
// wherever the layout renders that section.
DefineSection("Scripts", new System.Web.WebPages.SectionWriter(delegate() {
WriteLiteral("\n");

Write(Scripts.Render("~/bundles/jqueryval"));

WriteLiteral("\n");

Write(Scripts.Render("~/bundles/jform"));

WriteLiteral("\n");

}));
        }
    }
}
#pragma warning restore 1591
