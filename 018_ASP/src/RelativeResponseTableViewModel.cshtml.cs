/*
 * Renders a model as a set of Bootstrap-styled HTML tables, writing fixed markup with WriteLiteral
 * and model values with Write, in the same order they appear in the page. Execute first writes a
 * two-column name/value summary of the model's basic properties. When IsManual is false, it then
 * writes one table for each of three chromatograms, and each filled row carries a button linking
 * to that analysis. When ResponseFactors is non-null, it ends with a coefficients table whose
 * column count depends on CalibrationType. Everything reads the one Model instance, and no state
 * is kept between requests.
 */
namespace ASP {
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Mvc.Html;
    using Veltatec.DataBase.Models;
    using Veltatec.WebConsole.Models.ViewModels;
    using Veltatec.WebConsole.Resources;
    
    /// <summary>
    /// The virtual path attribute ties this page class to the shared DisplayTemplates file named
    /// after RelativeResponseTableViewModel, which is how MVC finds it when a caller runs
    /// DisplayFor on a value of that type.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Shared/DisplayTemplates/RelativeResponseTableViewModel.cshtml")]
    public class _Page_Views_Shared_DisplayTemplates_RelativeResponseTableViewModel_cshtml : System.Web.Mvc.WebViewPage<Veltatec.WebConsole.Models.ViewModels.RelativeResponseTableViewModel> {
        public _Page_Views_Shared_DisplayTemplates_RelativeResponseTableViewModel_cshtml() {
        }
        /// <summary>
        /// Casts the running application object to global_asax, so it throws InvalidCastException
        /// if the application instance is of any other type.
        /// </summary>
        protected global_asax ApplicationInstance {
            get {
                return ((global_asax)(this.Context.ApplicationInstance));
            }
        }
        /// <summary>
        /// Streams the whole fragment in one pass. Because each Write call appends directly to the
        /// output, moving a call moves the markup it produces, and an unbalanced tag change here
        /// breaks the page layout below.
        /// </summary>
        public override void Execute() {
            // The summary panel is always written, whatever the state of the model.
            WriteLiteral("<div");

            WriteLiteral(" class=\"row\"");

            WriteLiteral(">\n<div");

            WriteLiteral(" class=\"col-md-12\"");

            WriteLiteral(">\n<div");

            WriteLiteral(" class=\"panel panel-default\"");

            WriteLiteral(">\n<div");

            WriteLiteral(" class=\"panel-body\"");

            WriteLiteral(">\n<table");

            WriteLiteral(" class=\"table table-striped\"");

            WriteLiteral(">\n<thead>\n<tr>\n<th");

            WriteLiteral(" style=\"width: 50%;\"");

            WriteLiteral(">");

            // Header captions come from the Resources class, so their text follows the current UI
            // culture rather than being fixed here.
            Write(Resources.TableTitleName);

            WriteLiteral("</th>\n<th");

            WriteLiteral(" style=\"width: 50%;\"");

            WriteLiteral(">");

            Write(Resources.TableTitleValue);

            WriteLiteral("</th>\n</tr>\n</thead>\n<tbody>\n<tr>\n<td>");

            // DisplayNameFor takes the label from the property's metadata, such as a display-name
            // attribute, or else the property name itself. DisplayFor renders the value through
            // any matching display template.
            Write(Html.DisplayNameFor(model => model.Name));

            WriteLiteral("</td>\n<td>");

            Write(Html.DisplayFor(model => model.Name));

            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");

            Write(Html.DisplayNameFor(model => model.Created));

            WriteLiteral("</td>\n<td>");

            Write(Html.DisplayFor(model => model.Created));

            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");

            Write(Html.DisplayNameFor(model => model.FlowNumber));

            WriteLiteral("</td>\n<td>");

            Write(Html.DisplayFor(model => model.FlowName));

            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");

            Write(Html.DisplayNameFor(model => model.IsManual));

            WriteLiteral("</td>\n<td>");

            Write(Html.DisplayFor(model => model.IsManual));

            WriteLiteral("</td>\n</tr>\n<tr>\n<td>");

            Write(Html.DisplayNameFor(model => model.IsActive));

            WriteLiteral("</td>\n<td>");

            Write(Html.DisplayFor(model => model.IsActive));

            WriteLiteral("</td>\n</tr>\n</tbody>\n</table>\n</div>\n</div>\n</div>\n</div>\n");

            // The three chromatogram tables are written only for non-manual records. For a manual
            // record the output goes straight from the summary panel to the coefficients section.
            if (!Model.IsManual) {
                WriteLiteral("<div");

                WriteLiteral(" class=\"row\"");

                WriteLiteral(">\n<div");

                WriteLiteral(" class=\"col-md-12\"");

                WriteLiteral(">\n<table");

                WriteLiteral(" class=\"table table-striped\"");

                WriteLiteral(">\n<thead>\n<tr>\n<th>");

                // These headers are written even when Chromatogram1 is null, because
                // DisplayNameFor reads the label from the expression's metadata and does not need
                // the value.
                Write(Html.DisplayNameFor(model => model.Chromatogram1.AssayDate));

                WriteLiteral("</th>\n<th>");

                Write(Html.DisplayNameFor(model => model.Chromatogram1.AssayTypeName));

                WriteLiteral("</th>\n<th>");

                Write(Html.DisplayNameFor(model => model.Chromatogram1.FlowNumber));

                WriteLiteral("</th>\n<th>&nbsp;</th>\n</tr>\n</thead>\n<tbody>\n<tr>\n");

                // A missing chromatogram still produces one row of four blank cells. This keeps
                // the body aligned with the four header columns, three labels plus the empty
                // button column.
                if (Model.Chromatogram1 != null) {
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

                    // The link targets the Details action of the Analyzes controller with this
                    // chromatogram's Id. ReturnUrl carries the current path and query, for example
                    // "/Responses/Details/7?tab=2", so the analysis page can link back here. The
                    // null test guards against Request.Url being null.
                    Write(Html.ActionLink(Resources.AnalyzesTitleShow, "Details", "Analyzes", new { Id = Model.Chromatogram1.Id, ReturnUrl = Request.Url != null ? Request.Url.PathAndQuery : null }, new { @class="btn btn-default" }));

                    WriteLiteral("\n</td>\n");
                } else {
                    // Each &nbsp; cell stands in for one of the four columns in the filled branch
                    // above.
                    WriteLiteral(" <td>&nbsp;</td>\n");

                    WriteLiteral("<td>&nbsp;</td>\n");

                    WriteLiteral("<td>&nbsp;</td>\n");

                    WriteLiteral("<td>&nbsp;</td>\n");
                }

                WriteLiteral(" </tr>\n</tbody>\n</table>\n</div>\n</div>\n");

                // The second table repeats the first one's structure for Chromatogram2. Any column
                // change has to be made in all three blocks so the tables stay consistent.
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

                WriteLiteral("</th>\n<th>&nbsp;</th>\n</tr>\n</thead>\n<tbody>\n<tr>\n");

                if (Model.Chromatogram2 != null) {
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

                    // Same link as for the first chromatogram, built from Chromatogram2's Id.
                    Write(Html.ActionLink(Resources.AnalyzesTitleShow, "Details", "Analyzes", new { Id = Model.Chromatogram2.Id, ReturnUrl = Request.Url != null ? Request.Url.PathAndQuery : null }, new { @class="btn btn-default" }));

                    WriteLiteral("\n</td>\n");
                } else {
                    WriteLiteral(" <td>&nbsp;</td>\n");

                    WriteLiteral("<td>&nbsp;</td>\n");

                    WriteLiteral("<td>&nbsp;</td>\n");

                    WriteLiteral("<td>&nbsp;</td>\n");
                }

                WriteLiteral(" </tr>\n</tbody>\n</table>\n</div>\n</div>\n");

                // The third table follows the same pattern for Chromatogram3.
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

                WriteLiteral("</th>\n<th>&nbsp;</th>\n</tr>\n</thead>\n<tbody>\n<tr>\n");

                if (Model.Chromatogram3 != null) {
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

                    // Same link as the other two, built from Chromatogram3's Id.
                    Write(Html.ActionLink(Resources.AnalyzesTitleShow, "Details", "Analyzes", new { Id = Model.Chromatogram3.Id, ReturnUrl = Request.Url != null ? Request.Url.PathAndQuery : null }, new { @class="btn btn-default" }));

                    WriteLiteral("\n</td>\n");
                } else {
                    WriteLiteral(" <td>&nbsp;</td>\n");

                    WriteLiteral("<td>&nbsp;</td>\n");

                    WriteLiteral("<td>&nbsp;</td>\n");

                    WriteLiteral("<td>&nbsp;</td>\n");
                }

                WriteLiteral(" </tr>\n</tbody>\n</table>\n</div>\n</div>\n");
            }

            WriteLiteral("\n");

            // A null ResponseFactors skips the whole coefficients panel. An empty but non-null
            // collection still writes the panel and headers, with an empty table body.
            if (Model.ResponseFactors != null)
            {
                // The first element is used only as a typed handle for the header lambdas. With an
                // empty list it is null, yet the headers still render, because DisplayNameFor gets
                // the labels from the declared property types and not from the instance.
                var subModelMetadata = Model.ResponseFactors.FirstOrDefault();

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

                // The panel heading is a localized caption taken from Resources.
                Write(Resources.SettingsTitleRelativeCoefficients);

                WriteLiteral("</div>\n</div>\n<div");

                WriteLiteral(" class=\"panel-body\"");

                WriteLiteral(">\n<table");

                WriteLiteral(" class=\"table table-striped table-bordered\"");

                WriteLiteral(">\n<thead>\n<tr>\n<th>");

                // The label comes from the item type's Name property metadata, so every column
                // header matches the per-row values written in the loop below.
                Write(Html.DisplayNameFor(model => subModelMetadata.Name));

                WriteLiteral("</th>\n<th>");

                Write(Html.DisplayNameFor(model => subModelMetadata.ByName));

                WriteLiteral("</th>\n<th>");

                Write(Html.DisplayNameFor(model => subModelMetadata.FactorK));

                WriteLiteral("</th>\n<th>");

                Write(Html.DisplayNameFor(model => subModelMetadata.MultiplierK));

                WriteLiteral("</th>\n");

                // The extra FactorN and MultiplierN headers appear only for the NonLinear
                // calibration type. The same test is repeated inside the row loop, and both must
                // change together or the body cells will no longer line up under the headers.
                if (Model.CalibrationType == CalibrationType.NonLinear)
                {
                    WriteLiteral(" <th>");

                    Write(Html.DisplayNameFor(model => subModelMetadata.FactorN));

                    WriteLiteral("</th>\n");

                    WriteLiteral("<th>");

                    Write(Html.DisplayNameFor(model => subModelMetadata.MultiplierN));

                    WriteLiteral("</th>\n");
                }

                WriteLiteral(" </tr>\n</thead>\n<tbody>\n");

                // Each response factor produces exactly one table row, in the collection's
                // enumeration order. With three factors and a NonLinear calibration, the body has
                // three rows of six cells each.
                foreach (var item in Model.ResponseFactors)
                {
                    WriteLiteral(" <tr>\n<td>");

                    // The lambda ignores its modelItem parameter and reads the captured loop
                    // variable, so DisplayFor renders this row's value with the template chosen
                    // for that property's type.
                    Write(Html.DisplayFor(modelItem => item.Name));

                    WriteLiteral("</td>\n<td>");

                    Write(Html.DisplayFor(modelItem => item.ByName));

                    WriteLiteral("</td>\n<td>");

                    Write(Html.DisplayFor(modelItem => item.FactorK));

                    WriteLiteral("</td>\n<td>");

                    Write(Html.DisplayFor(modelItem => item.MultiplierK));

                    WriteLiteral("</td>\n");

                    // This must match the header condition above so each row has the same number
                    // of cells as the header: six for NonLinear, four otherwise.
                    if (Model.CalibrationType == CalibrationType.NonLinear)
                    {
                        WriteLiteral(" <td>");

                        Write(Html.DisplayFor(modelItem => item.FactorN));

                        WriteLiteral("</td>\n");

                        WriteLiteral("<td>");

                        Write(Html.DisplayFor(modelItem => item.MultiplierN));

                        WriteLiteral("</td>\n");
                    }

                    // Closes the current factor's row before the loop moves on to the next item.
                    WriteLiteral(" </tr>\n");
                }

                // Closes the table and the panel's four nested containers opened before the loop,
                // in reverse order of opening.
                WriteLiteral(" </tbody>\n</table>\n</div>\n</div>\n</div>\n</div>\n");
            }
        }
    }
}
