/*
 * Renders the edit page for one relative response table: a posted form for its name, flow, manual
 * flag and active flag, three chromatogram slots when the table is not manual, a panel listing its
 * response factors, and a back link. Model.IsUsed switches the page to read-only: inputs become
 * hidden fields plus display text, and the choose, delete, create and per-row edit links are left
 * out. Model.IsManual decides whether factors come from three chosen chromatograms or are created
 * one by one. Execute writes everything in order, and the settings layout places the styles and
 * Scripts sections.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Mvc.Html;

#pragma warning disable 1591

namespace ASP
{
    /// <summary>
    /// The page is typed to RelativeResponseTableViewModel, so Model and every Html helper lambda
    /// below resolve against that view model.
    /// </summary>
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Settings/RelativeResponseTableEdit.cshtml")]
    public class _Page_Views_Settings_RelativeResponseTableEdit_cshtml : System.Web.Mvc.WebViewPage<Veltatec.WebConsole.Models.ViewModels.RelativeResponseTableViewModel>
    {
        public _Page_Views_Settings_RelativeResponseTableEdit_cshtml()
        {
        }
        /// <summary>
        /// Casts the running application object to global_asax; the cast throws
        /// InvalidCastException if the application instance is of any other type.
        /// </summary>
        protected global_asax ApplicationInstance
        {
            get
            {
                return (global_asax)Context.ApplicationInstance;
            }
        }
        /// <summary>
        /// Writes the whole page top to bottom; nothing is buffered or reordered except the two
        /// sections, which the layout set below renders where it chooses.
        /// </summary>
        public override void Execute()
        {
WriteLiteral("\n");

    // The layout reads ViewBag.Title, so it must be set here before the layout renders.
    ViewBag.Title = Veltatec.WebConsole.Resources.Resources.SettingsTitleRelativeResponseTableEdit;
    Layout = "~/Views/Settings/_Layout.cshtml";

// Adds the form stylesheet bundle to the layout's "styles" section instead of writing it inline in
// the body.
DefineSection("styles", () => {

WriteLiteral("\n");

Write(System.Web.Optimization.Styles.Render("~/Content/form"));

WriteLiteral("\n");

});

WriteLiteral("\n");


    // The warning banner appears only for a used table, matching the read-only branches further
    // down.
    if (Model.IsUsed)
    {

WriteLiteral(" <div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"alert-message alert-message-danger\"");

WriteLiteral(">\n<p>");

            Write(Veltatec.WebConsole.Resources.Resources.FlashingSettingsRelativeResponseTableReadonly);

WriteLiteral("</p>\n</div>\n</div>\n");

    }

WriteLiteral("\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n");

        // Null action and controller post back to the current action's URL; the using block writes
        // the closing form tag on dispose, so every posted field must be written inside it.
        using (Html.BeginForm(null, null, FormMethod.Post, new { @class = "form-horizontal", role = "form" }))
        {
            // Writes a hidden token field and a matching cookie that the receiving action can
            // compare.
            Write(Html.AntiForgeryToken());

            // With true, the summary lists only model-level errors; property errors appear beside
            // each field through ValidationMessageFor.
            Write(Html.ValidationSummary(true));

            // The posted Id tells the receiving action which table to update.
            Write(Html.HiddenFor(model => model.Id));

            // CalibrationType is not editable here, but it must round-trip so the posted model
            // still selects the NonLinear columns if the page is shown again.
            Write(Html.HiddenFor(model => model.CalibrationType));

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n");

            Write(Html.LabelFor(model => model.Name, new { @class = "control-label col-md-3" }));

WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n");


               // For a used table the name still posts back through the hidden field, but the user
               // only sees display text and cannot change it.
               if (!Model.IsUsed)
               {

            Write(Html.EditorFor(model => model.Name));


               }
               else
               {

            Write(Html.HiddenFor(model => model.Name));

            Write(Html.DisplayFor(model => model.Name));


               }


WriteLiteral(" ");

            Write(Html.ValidationMessageFor(model => model.Name));

WriteLiteral("\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n");

            Write(Html.LabelFor(model => model.Created, new { @class = "control-label col-md-3" }));

WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n");

            // Created is never editable; the hidden field carries it through the post so a
            // redisplayed page still shows it.
            Write(Html.HiddenFor(model => model.Created));

WriteLiteral("\n");

            Write(Html.DisplayFor(model => model.Created));

WriteLiteral("\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n");

            Write(Html.LabelFor(model => model.FlowNumber, new { @class = "control-label col-md-3" }));

WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n");

            // FlowName is posted in both branches, so if the page is shown again after a failed
            // post the read-only branch still has a flow name to display.
            Write(Html.HiddenFor(model => model.FlowName));

WriteLiteral("\n");


               if (!Model.IsUsed)
               {

            // The drop-down selects the entry whose value equals Model.FlowNumber, and its posted
            // value binds back to FlowNumber.
            Write(Html.DropDownListFor(model => model.FlowNumber,
                        Model.FlowNumberSelectList, new { @class = "form-control" }));


               }
               else
               {

            Write(Html.HiddenFor(model => model.FlowNumber));

            Write(Html.DisplayFor(model => model.FlowName));


               }

WriteLiteral(" ");

            Write(Html.ValidationMessageFor(model => model.FlowNumber));

WriteLiteral("\n<p");

WriteLiteral(" class=\"help-block\"");

WriteLiteral(">");

                            Write(Veltatec.WebConsole.Resources.Resources.VmMsgSchedulerFlowNumber);

WriteLiteral("</p>\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n");

            Write(Html.LabelFor(model => model.IsManual, new { @class = "control-label col-md-3" }));

WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-9\"");

WriteLiteral(">\n");

            // The manual flag cannot be changed on this page; posting it back keeps the IsManual
            // conditions below the same on a redisplay.
            Write(Html.HiddenFor(model => model.IsManual));

WriteLiteral("\n");

            Write(Html.DisplayFor(model => model.IsManual));

WriteLiteral("\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n");

            Write(Html.LabelFor(model => model.IsActive, new { @class = "control-label col-md-3" }));

WriteLiteral("\n<div");

WriteLiteral(" class=\"col-md-1\"");

WriteLiteral(">\n");

            // IsActive is the one field here that stays editable even when the table is used, and
            // the Save button below is shown in both cases.
            Write(Html.EditorFor(model => model.IsActive));

WriteLiteral("\n");

            Write(Html.ValidationMessageFor(model => model.IsActive));

WriteLiteral("\n</div>\n</div>\n");

WriteLiteral(" <div");

WriteLiteral(" class=\"form-group\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-offset-3 col-md-9\"");

WriteLiteral(">\n<input");

WriteLiteral(" type=\"submit\"");

// Writes the Save button's value attribute from the resource text, HTML-encoded; the integer pairs
// are source positions of the attribute's prefix, suffix and value.
WriteAttribute("value", Tuple.Create(" value=\"", 3830), Tuple.Create("\"", 3859)

            , Tuple.Create(Tuple.Create("", 3838), Tuple.Create<System.Object, System.Int32>(Veltatec.WebConsole.Resources.Resources.ActionSave
            , 3838), false)
);

WriteLiteral(" class=\"btn btn-primary\"");

WriteLiteral(" />\n&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;\n");

            // Deleting is offered only for an unused table; the link navigates to
            // RelativeResponseTableDelete with the table's id.
            if (!Model.IsUsed)
            {


            Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.ActionDelete,
                            "RelativeResponseTableDelete",
                            new { id = Model.Id, },
                            new
                            {
                                @class = "btn btn-danger",
                            }));


            }


WriteLiteral(" </div>\n</div>\n");

        }

WriteLiteral(" </div>\n</div>\n");


    // The three chromatogram slots are shown only for a table whose factors are derived from
    // chromatograms, not for a manual one.
    if (!Model.IsManual)
    {

WriteLiteral("<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<table");

WriteLiteral(" class=\"table table-striped\"");

WriteLiteral(">\n<thead>\n<tr>\n<th>");

        // DisplayNameFor reads the label from property metadata without evaluating the expression,
        // so the header renders even while Chromatogram1 is null.
        Write(Html.DisplayNameFor(model => model.Chromatogram1.AssayDate));

WriteLiteral("</th>\n<th>");

        Write(Html.DisplayNameFor(model => model.Chromatogram1.AssayTypeName));

WriteLiteral("</th>\n<th>");

        Write(Html.DisplayNameFor(model => model.Chromatogram1.FlowNumber));

WriteLiteral("</th>\n<th>&nbsp;</th>\n<th>&nbsp;</th>\n</tr>\n</thead>\n<tbody>\n<tr>\n");


    // Each row has five cells to match the five header columns: three data cells and a Details
    // cell when a chromatogram is set, or four blanks when it is not, followed by either the
    // choose link or a blank.
    if (Model.Chromatogram1 != null)
    {
WriteLiteral(" <td>");

Write(Html.DisplayFor(model => model.Chromatogram1.AssayDate));

WriteLiteral("</td>\n");

WriteLiteral("<td>");

            Write(Html.DisplayFor(model => model.Chromatogram1.AssayTypeName));

WriteLiteral("</td>\n");

WriteLiteral("<td>");

            Write(Html.DisplayFor(model => model.Chromatogram1.FlowName));

WriteLiteral("</td>\n");

WriteLiteral("<td");

WriteLiteral(" class=\"text-right\"");

WriteLiteral(">\n");

                // The referrer is this page's path and query, so the Details page can link back
                // here; it is null when Request.Url is null.
                Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.AnalyzesTitleShow, "Details",
                        new { id = Model.Chromatogram1.Id, referrer = Request.Url == null ? null : Request.Url.PathAndQuery, },
                        new { @class = "btn btn-default", }));

WriteLiteral("\n</td>\n");

    }
    else
    {
WriteLiteral(" <td>&nbsp;</td>\n");

WriteLiteral("<td>&nbsp;</td>\n");

WriteLiteral("<td>&nbsp;</td>\n");

WriteLiteral("<td>&nbsp;</td>\n");

    }


WriteLiteral(" ");


    // The choose link is left out for a used table, but a blank cell still keeps the column count
    // at five.
    if (!Model.IsUsed)
    {
WriteLiteral(" <td");

WriteLiteral(" class=\"text-right\"");

WriteLiteral(">\n");

                // chromatogramIndex tells the chooser which of the three slots (1, 2 or 3) to fill.
                // flow passes the table's current flow to that action.
                Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.SettingsTitleChooseChromatogram, "RelativeResponseTableSelectChromatogram",
                        new { relativeResponseTableId = Model.Id, chromatogramIndex = 1, flow = Model.FlowNumber, }, new { @class = "btn btn-info", }));

WriteLiteral("\n</td>\n");

    }
    else
    {

WriteLiteral(" <td>&nbsp;</td>\n");

    }


WriteLiteral(" </tr>\n</tbody>\n</table>\n</div>\n</div>\n");

// The second slot repeats the first exactly, reading Chromatogram2 and passing chromatogramIndex 2
// to the chooser.
WriteLiteral("<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<table");

WriteLiteral(" class=\"table table-striped\"");

WriteLiteral(">\n<thead>\n<tr>\n<th>");

        Write(Html.DisplayNameFor(model => model.Chromatogram2.AssayDate));

WriteLiteral("</th>\n<th>");

        Write(Html.DisplayNameFor(model => model.Chromatogram2.AssayTypeName));

WriteLiteral("</th>\n<th>");

        Write(Html.DisplayNameFor(model => model.Chromatogram2.FlowNumber));

WriteLiteral("</th>\n<th>&nbsp;</th>\n<th>&nbsp;</th>\n</tr>\n</thead>\n<tbody>\n<tr>\n");


    if (Model.Chromatogram2 != null)
    {
WriteLiteral(" <td>");

Write(Html.DisplayFor(model => model.Chromatogram2.AssayDate));

WriteLiteral("</td>\n");

WriteLiteral("<td>");

            Write(Html.DisplayFor(model => model.Chromatogram2.AssayTypeName));

WriteLiteral("</td>\n");

WriteLiteral("<td>");

            Write(Html.DisplayFor(model => model.Chromatogram2.FlowName));

WriteLiteral("</td>\n");

WriteLiteral("<td");

WriteLiteral(" class=\"text-right\"");

WriteLiteral(">\n");

                Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.AnalyzesTitleShow, "Details",
                        new { id = Model.Chromatogram2.Id, referrer = Request.Url == null ? null : Request.Url.PathAndQuery, },
                        new { @class = "btn btn-default", }));

WriteLiteral("\n</td>\n");

    }
    else
    {
WriteLiteral(" <td>&nbsp;</td>\n");

WriteLiteral("<td>&nbsp;</td>\n");

WriteLiteral("<td>&nbsp;</td>\n");

WriteLiteral("<td>&nbsp;</td>\n");

    }


WriteLiteral(" ");


    if (!Model.IsUsed)
    {
WriteLiteral(" <td");

WriteLiteral(" class=\"text-right\"");

WriteLiteral(">\n");

                Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.SettingsTitleChooseChromatogram, "RelativeResponseTableSelectChromatogram",
                        new { relativeResponseTableId = Model.Id, chromatogramIndex = 2, flow = Model.FlowNumber, }, new { @class = "btn btn-info", }));

WriteLiteral("\n</td>\n");

    }
    else
    {

WriteLiteral(" <td>&nbsp;</td>\n");

    }


WriteLiteral(" </tr>\n</tbody>\n</table>\n</div>\n</div>\n");

// The third slot repeats the same layout for Chromatogram3 with chromatogramIndex 3.
WriteLiteral("<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<table");

WriteLiteral(" class=\"table table-striped\"");

WriteLiteral(">\n<thead>\n<tr>\n<th>");

        Write(Html.DisplayNameFor(model => model.Chromatogram3.AssayDate));

WriteLiteral("</th>\n<th>");

        Write(Html.DisplayNameFor(model => model.Chromatogram3.AssayTypeName));

WriteLiteral("</th>\n<th>");

        Write(Html.DisplayNameFor(model => model.Chromatogram3.FlowNumber));

WriteLiteral("</th>\n<th>&nbsp;</th>\n<th>&nbsp;</th>\n</tr>\n</thead>\n<tbody>\n<tr>\n");


    if (Model.Chromatogram3 != null)
    {
WriteLiteral(" <td>");

Write(Html.DisplayFor(model => model.Chromatogram3.AssayDate));

WriteLiteral("</td>\n");

WriteLiteral("<td>");

            Write(Html.DisplayFor(model => model.Chromatogram3.AssayTypeName));

WriteLiteral("</td>\n");

WriteLiteral("<td>");

            Write(Html.DisplayFor(model => model.Chromatogram3.FlowName));

WriteLiteral("</td>\n");

WriteLiteral("<td");

WriteLiteral(" class=\"text-right\"");

WriteLiteral(">\n");

                Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.AnalyzesTitleShow, "Details",
                        new { id = Model.Chromatogram3.Id, referrer = Request.Url == null ? null : Request.Url.PathAndQuery, },
                        new { @class = "btn btn-default", }));

WriteLiteral("\n</td>\n");

    }
    else
    {
WriteLiteral(" <td>&nbsp;</td>\n");

WriteLiteral("<td>&nbsp;</td>\n");

WriteLiteral("<td>&nbsp;</td>\n");

WriteLiteral("<td>&nbsp;</td>\n");

    }


WriteLiteral(" ");


    if (!Model.IsUsed)
    {
WriteLiteral(" <td");

WriteLiteral(" class=\"text-right\"");

WriteLiteral(">\n");

                Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.SettingsTitleChooseChromatogram, "RelativeResponseTableSelectChromatogram",
                        new { relativeResponseTableId = Model.Id, chromatogramIndex = 3, flow = Model.FlowNumber, }, new { @class = "btn btn-info", }));

WriteLiteral("\n</td>\n");

    }
    else
    {

WriteLiteral(" <td>&nbsp;</td>\n");

    }


WriteLiteral(" </tr>\n</tbody>\n</table>\n</div>\n</div>\n");

    }
WriteLiteral("\n");


    // The first factor, or null for an empty list, is captured only so the header lambdas have a
    // typed expression; DisplayNameFor takes labels from that type's metadata, so headers render
    // even with no factors.
    var subModelMetadata = Model.ResponseFactors.FirstOrDefault();

WriteLiteral("\n<div");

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

    Write(Veltatec.WebConsole.Resources.Resources.SettingsTitleRelativeCoefficients);

WriteLiteral("</div>\n</div>\n<div");

WriteLiteral(" class=\"panel-body\"");

WriteLiteral(">\n");


     // Bulk editing of the factors is offered only when the table is unused, not manual, and all
     // three chromatogram slots are filled; if any slot is empty the link is left out.
     if (!Model.IsUsed && Model.Chromatogram1 != null && Model.Chromatogram2 != null && Model.Chromatogram3 != null && !Model.IsManual)
     {

WriteLiteral(" <div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n");

                Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.SettingsActionResponseFactorsEdit, "ResponseFactorsEdit",
                        new { relativeResponseTableId = Model.Id, }, new { @class = "btn btn-info", }));

WriteLiteral("\n</div>\n</div>\n");

     }

WriteLiteral(" ");


     // Manual tables get a create link instead, and it passes CalibrationType so the new factor
     // form knows which columns apply.
     if (!Model.IsUsed && Model.IsManual)
     {

WriteLiteral(" <div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n");

                Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.SettingsActionResponseFactorCreateManual, "ResponseFactorCreate",
                        new { relativeResponseTableId = Model.Id, calibrationType = Model.CalibrationType, }, new { @class = "btn btn-primary", }));

WriteLiteral("\n</div>\n</div>\n");

     }

WriteLiteral(" <div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<table");

WriteLiteral(" class=\"table table-striped table-bordered\"");

WriteLiteral(">\n<thead>\n<tr>\n<th>");

        Write(Html.DisplayNameFor(model => subModelMetadata.Name));

WriteLiteral("</th>\n<th>");

        Write(Html.DisplayNameFor(model => subModelMetadata.ByName));

WriteLiteral("</th>\n<th>");

        Write(Html.DisplayNameFor(model => subModelMetadata.FactorK));

WriteLiteral("</th>\n<th>");

        Write(Html.DisplayNameFor(model => subModelMetadata.MultiplierK));

WriteLiteral("</th>\n");


    // This condition must match the one inside the row loop. Otherwise NonLinear rows would have
    // more cells than the header has columns.
    if (Model.CalibrationType == Veltatec.DataBase.Models.CalibrationType.NonLinear)
    {
WriteLiteral(" <th>");

        Write(Html.DisplayNameFor(model => subModelMetadata.FactorN));

WriteLiteral("</th>\n");

WriteLiteral("<th>");

        Write(Html.DisplayNameFor(model => subModelMetadata.MultiplierN));

WriteLiteral("</th>\n");

    }

WriteLiteral(" ");

    // This extra header cell matches the button cell each row adds under the same condition;
    // changing one without the other misaligns the columns.
    if (!Model.IsUsed && Model.IsManual)
    {
WriteLiteral(" <th>&nbsp;</th>\n");
    }

WriteLiteral(" </tr>\n</thead>\n<tbody>\n");

    // An empty ResponseFactors list renders the header row with an empty body.
    foreach (var item in Model.ResponseFactors)
    {

WriteLiteral(" <tr>\n<td>");

Write(Html.DisplayFor(modelItem => item.Name));

WriteLiteral("</td>\n<td>");

Write(Html.DisplayFor(modelItem => item.ByName));

WriteLiteral("</td>\n<td>");

Write(Html.DisplayFor(modelItem => item.FactorK));

WriteLiteral("</td>\n<td>");

Write(Html.DisplayFor(modelItem => item.MultiplierK));

WriteLiteral("</td>\n");

        if (Model.CalibrationType == Veltatec.DataBase.Models.CalibrationType.NonLinear)
        {
WriteLiteral(" <td>");

Write(Html.DisplayFor(modelItem => item.FactorN));

WriteLiteral("</td>\n");

WriteLiteral("<td>");

Write(Html.DisplayFor(modelItem => item.MultiplierN));

WriteLiteral("</td>\n");

        }

WriteLiteral(" ");

        if (!Model.IsUsed && Model.IsManual)
        {
WriteLiteral(" <td");

WriteLiteral(" class=\"text-right\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"btn-group\"");

WriteLiteral(" role=\"group\"");

WriteLiteral(" aria-label=\"\"");

WriteLiteral(">\n");

                // Edit and Delete links both carry CalibrationType along with the factor id, the
                // same value the create link passes.
                Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.ActionEdit,
                        "ResponseFactorEdit", new { id = item.Id, calibrationType = Model.CalibrationType, },
                        new { @class = "btn btn-primary btn-xs", }));

WriteLiteral("\n");

                Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.ActionDelete,
                        "ResponseFactorDelete", new { id = item.Id, calibrationType = Model.CalibrationType},
                        new { @class = "btn btn-danger btn-xs", }));

WriteLiteral("\n</div>\n</td>\n");
        }

WriteLiteral(" </tr>\n");
    }

WriteLiteral(" </tbody>\n</table>\n</div>\n</div>\n</div>\n</div>\n</div>\n</div>\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\n<div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\n<p>\n");


     // The callback is used as the back link only when Url.IsLocalUrl accepts it, which keeps the
     // link from leading to another host; otherwise the link goes to the RelativeResponseTable
     // action.
     if (Request.QueryString["callback"] != null && Url.IsLocalUrl(Request.QueryString["callback"]))
     {

WriteLiteral(" <a");

WriteLiteral(" class=\"btn btn-info hidden-print\"");

// The callback value is HTML-encoded as it is written into the href attribute.
WriteAttribute("href", Tuple.Create(" href=\"", 17000), Tuple.Create("\"", 17039)

            , Tuple.Create(Tuple.Create("", 17007), Tuple.Create<System.Object, System.Int32>(Request.QueryString["callback"]
            , 17007), false)
);

WriteLiteral(">");

        Write(Veltatec.WebConsole.Resources.Resources.NavigationBack);

WriteLiteral("</a>\n");

    }
    else
    {

        Write(Html.ActionLink(Veltatec.WebConsole.Resources.Resources.NavigationBack,
                "RelativeResponseTable", null, new { @class = "btn btn-info", }));

    }


WriteLiteral(" </p> </div>\n</div>\n");

// Loads the jQuery validation bundle, which reads the validation attributes the editor and
// validation helpers write into the form, plus the jform bundle.
DefineSection("Scripts", () => {

WriteLiteral("\n");

Write(System.Web.Optimization.Scripts.Render("~/bundles/jqueryval"));

WriteLiteral("\n");

Write(System.Web.Optimization.Scripts.Render("~/bundles/jform"));

WriteLiteral("\n");

});

        }
    }
}
#pragma warning restore 1591
