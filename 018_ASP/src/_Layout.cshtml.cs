/*
 * Renders the Settings area layout, which is nested inside the shared site layout. It forwards the
 * child view's optional "styles" and "scripts" sections up to the outer layout. It writes a
 * Bootstrap row with a sidebar and a content column. The sidebar always links to the Settings
 * Index action, and links to thirteen more Settings actions only for users in the "admin" role.
 * The content column shows the page title, the flash messages and then the child view's body.
 */
namespace ASP {
    using Veltatec.WebConsole;
    using Veltatec.WebConsole.Global.Helpers;
    using MvcFlash.Core.Extensions;
    using Resources = Veltatec.WebConsole.Resources;
    
    
    /// <summary>
    /// Views that name "~/Views/Settings/_Layout.cshtml" as their layout resolve to this class
    /// through this virtual path.
    /// </summary>
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Settings/_Layout.cshtml")]
    public class _Page_Views_Settings__Layout_cshtml : System.Web.Mvc.WebViewPage<dynamic> {
        
        
        #line hidden
        public _Page_Views_Settings__Layout_cshtml() {
        }
        
        /// <summary>
        /// Casts the running HttpApplication to global_asax, so the cast throws
        /// InvalidCastException if the application object is of another type.
        /// </summary>
        protected global_asax ApplicationInstance {
            get {
                return ((global_asax)(this.Context.ApplicationInstance));
            }
        }
        
        /// <summary>
        /// Output is written strictly in call order, so the order of the Write and WriteLiteral
        /// calls below is the order of the resulting HTML.
        /// </summary>
        public override void Execute() {
            
            #line 2 "..\..\Views\Settings\_Layout.cshtml"
            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 3 "..\..\Views\Settings\_Layout.cshtml"
 
    // Because Layout is set, this page's whole output becomes the body of the shared layout. The
    // chain is child view, then this layout, then the shared layout.
    Layout = "~/Views/Shared/_Layout.cshtml";
    
            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 9 "..\..\Views\Settings\_Layout.cshtml"
  
    // Sections pass up only one layout level, so this page redefines "styles" to hand the child
    // view's content on to the shared layout. Passing false makes the section optional for child
    // views. Rendering it here also avoids the error ASP.NET raises when a section a child defines
    // is never rendered.
    DefineSection("styles", () => {
        
            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 11 "..\..\Views\Settings\_Layout.cshtml"
        Write(RenderSection("styles", false));
        
            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 12 "..\..\Views\Settings\_Layout.cshtml"
    });
        
            
            #line default
            #line hidden
WriteLiteral("\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<!-- left, vertical navbar -->\n<div");

WriteLiteral(" class=\"col-md-3\"");

WriteLiteral(">\n<nav");

WriteLiteral(" class=\"nav\"");

WriteLiteral(">\n<ul");

WriteLiteral(" class=\"nav nav-sidebar\"");

WriteLiteral(">\n");

            
            #line 17 "..\..\Views\Settings\_Layout.cshtml"
                
            
            #line default
            #line hidden
            
            #line 17 "..\..\Views\Settings\_Layout.cshtml"
           // Each link takes its label from the Resources.Resources localized strings and targets
           // an action on the Settings controller. This General link is written for every user.
           Write(Html.IconMenuLink(Resources.Resources.SettingsSidebarGeneral, "Index", "Settings"));
            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 18 "..\..\Views\Settings\_Layout.cshtml"
              
            
            #line default
            #line hidden
            
            #line 18 "..\..\Views\Settings\_Layout.cshtml"
               // IsInRole returns false for users without the role, so the thirteen links from
               // Console through ComponentTransformation are written only for members of "admin".
               if (User.IsInRole("admin")) {
            
            #line default
            #line hidden
            
            #line 19 "..\..\Views\Settings\_Layout.cshtml"
               Write(Html.IconMenuLink(Resources.Resources.SettingsSidebarConsole, "Console", "Settings"));
            
            #line default
            #line hidden
            
            #line 20 "..\..\Views\Settings\_Layout.cshtml"
               Write(Html.IconMenuLink(Resources.Resources.SettingsSidebarBot, "Bot", "Settings"));
            
            #line default
            #line hidden
            
            #line 21 "..\..\Views\Settings\_Layout.cshtml"
               Write(Html.IconMenuLink(Resources.Resources.SettingsSidebarModbus, "Modbus", "Settings"));
            
            #line default
            #line hidden
            
            #line 22 "..\..\Views\Settings\_Layout.cshtml"
               Write(Html.IconMenuLink(Resources.Resources.SettingsSidebarCalc, "Calc", "Settings"));
            
            #line default
            #line hidden
            
            #line 23 "..\..\Views\Settings\_Layout.cshtml"
               Write(Html.IconMenuLink(Resources.Resources.SettingsSidebarStartup, "Startup", "Settings"));
            
            #line default
            #line hidden
            
            #line 24 "..\..\Views\Settings\_Layout.cshtml"
               Write(Html.IconMenuLink(Resources.Resources.SettingsSidebarMixture, "Mixture", "Settings"));
            
            #line default
            #line hidden
            
            #line 25 "..\..\Views\Settings\_Layout.cshtml"
               Write(Html.IconMenuLink(Resources.Resources.SettingsSidebarScheduler, "Scheduler", "Settings"));
            
            #line default
            #line hidden
            
            #line 26 "..\..\Views\Settings\_Layout.cshtml"
               Write(Html.IconMenuLink(Resources.Resources.SettingsSidebarReport, "Report", "Settings"));
            
            #line default
            #line hidden
            
            #line 27 "..\..\Views\Settings\_Layout.cshtml"
               Write(Html.IconMenuLink(Resources.Resources.SettingsSidebarSchewhartOptions, "SchewhartOptions", "Settings"));
            
            #line default
            #line hidden
            
            #line 28 "..\..\Views\Settings\_Layout.cshtml"
               Write(Html.IconMenuLink(Resources.Resources.SettingsSidebarRelativeResponseTable, "RelativeResponseTable", "Settings"));
            
            #line default
            #line hidden
            
            #line 29 "..\..\Views\Settings\_Layout.cshtml"
               Write(Html.IconMenuLink(Resources.Resources.SettingsSidebarPUK, "PUK", "Settings"));
            
            #line default
            #line hidden
            
            #line 30 "..\..\Views\Settings\_Layout.cshtml"
               Write(Html.IconMenuLink(Resources.Resources.SettingsSidebarComponentGroup, "ComponentGroup", "Settings"));
            
            #line default
            #line hidden
            
            #line 31 "..\..\Views\Settings\_Layout.cshtml"
               Write(Html.IconMenuLink(Resources.Resources.SettingsSidebarComponentTransformations, "ComponentTransformation", "Settings"));
            
            #line default
            #line hidden
            
            #line 32 "..\..\Views\Settings\_Layout.cshtml"
           }
        
            
            #line default
            #line hidden
// Closes the list, the nav and the sidebar column, then opens the content column. Its col-md-9
// width plus the sidebar's col-md-3 fills the twelve-column Bootstrap row.
WriteLiteral(" </ul>\n</nav>\n</div>\n<!-- content -->\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<h2>");

            
            #line 40 "..\..\Views\Settings\_Layout.cshtml"
               // ViewBag.Title is dynamic. Write HTML-encodes the value before it is placed in the
               // heading.
               Write(ViewBag.Title);
            
            #line default
            #line hidden
WriteLiteral("</h2>\n<hr />\n<div>\n");

            
            #line 43 "..\..\Views\Settings\_Layout.cshtml"
               // The MvcFlash Html.Flash extension writes the pending flash messages under the
               // heading and above the view's own content.
               Write(Html.Flash());
            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n</div>\n");

            
            #line 46 "..\..\Views\Settings\_Layout.cshtml"
            // RenderBody inserts the child view's output at this point. ASP.NET throws if a layout
            // page never calls it.
            Write(RenderBody());
            
            #line default
            #line hidden
WriteLiteral("\n</div>\n</div>\n");

            
            #line 52 "..\..\Views\Settings\_Layout.cshtml"
 
    // The scripts section is forwarded after the body in the same way as styles: it is optional
    // for child views and is passed on for the shared layout to render.
    DefineSection("scripts", () => {
        
            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 54 "..\..\Views\Settings\_Layout.cshtml"
         Write(RenderSection("scripts", false));
        
            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 55 "..\..\Views\Settings\_Layout.cshtml"
    });
        
            
            #line default
            #line hidden
WriteLiteral("\n");

        }
    }
}
#pragma warning restore 1591
