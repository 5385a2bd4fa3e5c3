/*
 * Renders one intervention record as HTML: a striped two-column table with its date, user name and
 * code name, then an old-value block and a new-value block, each headed by a label in a coloured
 * alert box. Each value block shows the plain string when the matching object value is null.
 * Otherwise it switches on the intervention code, turns the object value (a Json.NET JToken) into
 * the matching view model, for most codes attaches name lookups from the current controller, and
 * hands it to DisplayFor to render. Codes not listed fall back to the string.
 */
#pragma warning disable 1591

namespace ASP
{
    using System.Linq;
    using System.Web.Mvc;
    using System.Web.Mvc.Html;
    /// <summary>
    /// Records the virtual path this page answers to. DisplayFor looks up display templates by
    /// model type name under DisplayTemplates, so this path is what ties the InterventionViewModel
    /// type to this page.
    /// </summary>
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Shared/DisplayTemplates/InterventionViewModel.cshtml")]
    public class _Page_Views_Shared_DisplayTemplates_InterventionViewModel_cshtml : System.Web.Mvc.WebViewPage<Veltatec.WebConsole.Models.ViewModels.InterventionViewModel>
    {
        /// <summary>
        /// Has no setup of its own; all the work happens in Execute when the view runs.
        /// </summary>
        public _Page_Views_Shared_DisplayTemplates_InterventionViewModel_cshtml()
        {
        }
        /// <summary>
        /// Gives typed access to the running application object. The cast throws
        /// InvalidCastException if Context.ApplicationInstance is not a global_asax, and nothing in
        /// Execute reads this property.
        /// </summary>
        protected global_asax ApplicationInstance
        {
            get
            {
                return ((global_asax)(Context.ApplicationInstance));
            }
        }
        /// <summary>
        /// Writes the whole page in document order: the summary table, the old-value header and
        /// body, a rule, then the new-value header and body. WriteLiteral emits markup unchanged,
        /// while Write HTML-encodes plain strings and passes MvcHtmlString results from the Html
        /// helpers through as they are.
        /// </summary>
        public override void Execute()
        {
WriteLiteral("\r\n");



    // The as-cast yields null instead of throwing when the current controller is not a
    // BaseController. Only the object-value branches read it, so the string-only paths still
    // render in that case. Any case that copies ComponentNamesInstance or FlowNamesInstance needs
    // a BaseController, or it throws NullReferenceException.
    var controller = ViewContext.Controller as Veltatec.WebConsole.Controllers.BaseController;

// The outer row and full-width column follow the Bootstrap grid and wrap a default panel that
// holds the summary table.
WriteLiteral("\r\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\r\n    <div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\r\n        <div");

WriteLiteral(" class=\"panel panel-default\"");

WriteLiteral(">\r\n            <div");

WriteLiteral(" class=\"panel-body\"");

WriteLiteral(">\r\n                <table");

WriteLiteral(" class=\"table table-striped\"");

WriteLiteral(">\r\n                    <thead>\r\n                    <tr>\r\n                        <th");

// Both header cells take half the width, so names and values split the table evenly.
WriteLiteral(" style=\"width: 50%;\"");

WriteLiteral(">");

            // Resource text goes through Write, so it is HTML-encoded before it reaches the header
            // cell.
            Write(Veltatec.WebConsole.Resources.Resources.TableTitleName);

WriteLiteral("</th>\r\n                        <th");

WriteLiteral(" style=\"width: 50%;\"");

WriteLiteral(">");

            Write(Veltatec.WebConsole.Resources.Resources.TableTitleValue);

WriteLiteral("</th>\r\n                    </tr>\r\n                    </thead>\r\n                    <tbody" +
">\r\n                    <tr>\r\n                        <td>");

            // DisplayNameFor takes the property's display name from its metadata for the left
            // column. DisplayFor on the next cell renders the value with the display template for
            // its type.
            Write(Html.DisplayNameFor(model => model.InterventionDate));

WriteLiteral("</td>\r\n                        <td>");

            Write(Html.DisplayFor(model => model.InterventionDate));

WriteLiteral("</td>\r\n                    </tr>\r\n                    <tr>\r\n                        <t" +
"d>");

            // The user row follows the same name/value pattern as the date row above it.
            Write(Html.DisplayNameFor(model => model.UserName));

WriteLiteral("</td>\r\n                        <td>");

            Write(Html.DisplayFor(model => model.UserName));

WriteLiteral("</td>\r\n                    </tr>\r\n                    <tr>\r\n                        <" +
"td>");

            // The code name row shows the readable form of the intervention; the switches below
            // use the InterventionCode value instead.
            Write(Html.DisplayNameFor(model => model.InterventionCodeName));

WriteLiteral("</td>\r\n                        <td>");

            Write(Html.DisplayFor(model => model.InterventionCodeName));

// Closes the summary table, its panel and its row before the old-value section starts. The literal
// strings must stay balanced with the openings written above, since nothing checks them.
WriteLiteral("</td>\r\n                    </tr>\r\n                    </tbody>\r\n                </table>" +
"\r\n            </div>\r\n        </div>\r\n\r\n    </div>\r\n</div>\r\n\r\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\r\n    <div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\r\n        <div");

WriteLiteral(" class=\"alert alert-info\"");

WriteLiteral(">\r\n            ");

            // LabelFor emits a label element with OldValue's display name. It is used only as the
            // section heading inside the info alert.
            Write(Html.LabelFor(model => model.OldValue));

WriteLiteral("\r\n        </div>\r\n    </div>\r\n</div>\r\n\r\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\r\n    <div");

// The OldValueData id marks the container for the old value. The new value uses NewValueData, so
// the two ids stay distinct on the page.
WriteLiteral(" id=\"OldValueData\"");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\r\n        ");

 // A null object value means only the string form is available, so the string is shown and the
 // switch is skipped. A non-null value with an unlisted code also ends up as the string, through
 // the default case.
 if (Model.OldObjectValue == null)
        {
            
           // DisplayFor on a string property renders it HTML-encoded through the default string
           // template.
           Write(Html.DisplayFor(model => model.OldValueString));

        }
        else
        {
            // Codes are grouped so that all actions on one kind of entity map to a single view
            // model type. Adding a code means adding it here and in the matching new-value switch,
            // or it falls to the default string display.
            switch (Model.InterventionCode)
            {
                case Veltatec.DataBase.Models.InterventionCode.CreateExternalComponent:
                case Veltatec.DataBase.Models.InterventionCode.UpdateExternalComponent:
                case Veltatec.DataBase.Models.InterventionCode.ExternalComponentStatus:
                {
                    // The cast assumes the object value is a Json.NET JToken; any other runtime
                    // type throws InvalidCastException. ToObject then deserializes it into a new
                    // ExternalComponentViewModel by matching JSON property names to the model's
                    // properties.
                    var modelExternalComponent =  ((Newtonsoft.Json.Linq.JToken) Model.OldObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.ExternalComponentViewModel>();
                    // The name lookups are not part of the stored JSON. They are copied from the
                    // controller onto the new instance after deserialization and before DisplayFor
                    // renders it.
                    modelExternalComponent.ComponentNamesInstance = controller.ComponentNamesInstance;
                    modelExternalComponent.FlowNamesInstance = controller.FlowNamesInstance;
                
WriteLiteral("                    ");

   // The lambda returns the local variable, not a member of Model. DisplayFor evaluates it and
   // picks the display template by the value's type, here ExternalComponentViewModel.
   Write(Html.DisplayFor(m => modelExternalComponent));

WriteLiteral("\r\n");

                    
                    // break ends the case, so only one model is written. The closing div after the
                    // switch follows in every branch.
                    break;
                }
                // Component-unit codes deserialize into ComponentUnitViewModel and get both the
                // component and the flow lookup.
                case Veltatec.DataBase.Models.InterventionCode.UploadComponentUnit:
                case Veltatec.DataBase.Models.InterventionCode.UploadComponentUnitStatus:
                case Veltatec.DataBase.Models.InterventionCode.SaveAsComponentUnit:
                {
                    var modelComponentUnit =  ((Newtonsoft.Json.Linq.JToken) Model.OldObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.ComponentUnitViewModel>();
                    modelComponentUnit.ComponentNamesInstance = controller.ComponentNamesInstance;
                    modelComponentUnit.FlowNamesInstance = controller.FlowNamesInstance;
                
WriteLiteral("                    ");

   Write(Html.DisplayFor(m => modelComponentUnit));

WriteLiteral("\r\n");

                    
                    break;
                }
                // Range codes follow the same pattern with ComponentRangeViewModel and both
                // lookups.
                case Veltatec.DataBase.Models.InterventionCode.UploadRange:
                case Veltatec.DataBase.Models.InterventionCode.UploadRangeStatus:
                case Veltatec.DataBase.Models.InterventionCode.SaveAsRange:
                {
                    var modelComponentRange =  ((Newtonsoft.Json.Linq.JToken) Model.OldObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.ComponentRangeViewModel>();
                    modelComponentRange.ComponentNamesInstance = controller.ComponentNamesInstance;
                    modelComponentRange.FlowNamesInstance = controller.FlowNamesInstance;
                
WriteLiteral("                    ");

   Write(Html.DisplayFor(m => modelComponentRange));

WriteLiteral("\r\n");

                    
                    break;
                }
                // Time-bias models get only the component lookup from the controller.
                case Veltatec.DataBase.Models.InterventionCode.UploadTimeBias:
                case Veltatec.DataBase.Models.InterventionCode.UploadTimeBiasStatus:
                case Veltatec.DataBase.Models.InterventionCode.SaveAsTimeBias:
                {
                    var modelComponentTimeBias =  ((Newtonsoft.Json.Linq.JToken) Model.OldObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.ComponentTimeBiasViewModel>();
                    modelComponentTimeBias.ComponentNamesInstance = controller.ComponentNamesInstance;
                
WriteLiteral("                   ");

   Write(Html.DisplayFor(m => modelComponentTimeBias));

WriteLiteral("\r\n");

                    
                    break;
                }
                // Mixture codes attach the component lookup to each concentration entry, not to
                // the mixture itself.
                case Veltatec.DataBase.Models.InterventionCode.UploadMixture:
                case Veltatec.DataBase.Models.InterventionCode.UploadMixtureStatus:
                case Veltatec.DataBase.Models.InterventionCode.SaveAsMixture:
                {
                    var modelMixture = ((Newtonsoft.Json.Linq.JToken) Model.OldObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.MixtureViewModel>();
                    // A payload without concentrations can leave the list null, and foreach over
                    // null would throw. An empty list just skips the loop.
                    if (modelMixture.Concentrations != null)
                    {
                        foreach (var item in modelMixture.Concentrations)
                        {
                            item.ComponentNamesInstance = controller.ComponentNamesInstance;
                        }
                    }

                
WriteLiteral("                    ");

   Write(Html.DisplayFor(m => modelMixture));

WriteLiteral("\r\n");

                    
                    break;
                }
                // Schedulers get only the flow lookup.
                case Veltatec.DataBase.Models.InterventionCode.UploadScheduler:
                case Veltatec.DataBase.Models.InterventionCode.UploadSchedulerStatus:
                case Veltatec.DataBase.Models.InterventionCode.SaveAsScheduler:
                {
                    var modelScheduler = ((Newtonsoft.Json.Linq.JToken) Model.OldObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.SchedulerViewModel>();
                    modelScheduler.FlowNamesInstance = controller.FlowNamesInstance;
                
WriteLiteral("                    ");

   Write(Html.DisplayFor(m => modelScheduler));

WriteLiteral("\r\n");

                    
                    break;
                }
                // A relative response table has up to three chromatograms and a list of response
                // factors. The table and each chromatogram get the flow lookup, and each factor
                // gets the component lookup.
                case Veltatec.DataBase.Models.InterventionCode.UploadRrTable:
                case Veltatec.DataBase.Models.InterventionCode.UploadRrTableStatus:
                case Veltatec.DataBase.Models.InterventionCode.SaveAsRrTable:
                {
                    var modelRRTable = ((Newtonsoft.Json.Linq.JToken) Model.OldObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.RelativeResponseTableViewModel>();
                    modelRRTable.FlowNamesInstance = controller.FlowNamesInstance;
                    // Each chromatogram is optional, so it is checked for null before its lookup
                    // is set. For example, a payload with only Chromatogram1 and two response
                    // factors sets flow names on the table and Chromatogram1 and component names
                    // on both factors. It skips Chromatogram2 and Chromatogram3.
                    if (modelRRTable.Chromatogram1 != null) modelRRTable.Chromatogram1.FlowNamesInstance = controller.FlowNamesInstance;
                    if (modelRRTable.Chromatogram2 != null) modelRRTable.Chromatogram2.FlowNamesInstance = controller.FlowNamesInstance;
                    if (modelRRTable.Chromatogram3 != null) modelRRTable.Chromatogram3.FlowNamesInstance = controller.FlowNamesInstance;
                    if (modelRRTable.ResponseFactors != null)
                    {
                        foreach (var item in modelRRTable.ResponseFactors)
                        {
                            item.ComponentNamesInstance = controller.ComponentNamesInstance;
                        }
                    }
                
WriteLiteral("                    ");

   Write(Html.DisplayFor(m => modelRRTable));

WriteLiteral("\r\n");

                    
                    break;
                }
                // Group codes deserialize into ComponentGroupViewModel and get only the component
                // lookup.
                case Veltatec.DataBase.Models.InterventionCode.UploadGroup:
                case Veltatec.DataBase.Models.InterventionCode.UploadGroupStatus:
                case Veltatec.DataBase.Models.InterventionCode.SaveAsGroup:
                {
                    var modelComponentGroup = ((Newtonsoft.Json.Linq.JToken) Model.OldObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.ComponentGroupViewModel>();
                    modelComponentGroup.ComponentNamesInstance = controller.ComponentNamesInstance;
                
WriteLiteral("                    ");

   Write(Html.DisplayFor(m => modelComponentGroup));

WriteLiteral("\r\n");

                    
                    break;
                }
                // Transformation codes get both lookups, like component units and ranges.
                case Veltatec.DataBase.Models.InterventionCode.UploadComponentTransformation:
                case Veltatec.DataBase.Models.InterventionCode.UploadComponentTransformationStatus:
                case Veltatec.DataBase.Models.InterventionCode.SaveAsComponentTransformation:
                {
                    var modelComponentTransformation = ((Newtonsoft.Json.Linq.JToken)Model.OldObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.ComponentTransformationViewModel>();
                    modelComponentTransformation.ComponentNamesInstance = controller.ComponentNamesInstance;
                    modelComponentTransformation.FlowNamesInstance = controller.FlowNamesInstance;
                
WriteLiteral("                    ");

   Write(Html.DisplayFor(m => modelComponentTransformation));

WriteLiteral("\r\n");

                    
                    break;
                }
                case Veltatec.DataBase.Models.InterventionCode.UploadExternalParameterSource:
                case Veltatec.DataBase.Models.InterventionCode.UploadExternalParameterSourceStatus:
                case Veltatec.DataBase.Models.InterventionCode.SaveAsExternalParameterSource:
                {
                    // External parameter sources deserialize into SensorViewModel and take no
                    // lookup from the controller. This case does not read controller and renders
                    // even when the cast at the top gave null.
                    var modelExternalParameterSource = ((Newtonsoft.Json.Linq.JToken)Model.OldObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.SensorViewModel>();
                
WriteLiteral("                    ");

   Write(Html.DisplayFor(m => modelExternalParameterSource));

WriteLiteral("\r\n");

                    
                    break;
                }
                // Flow meter codes deserialize into FlowMethodViewModel and get only the flow
                // lookup.
                case Veltatec.DataBase.Models.InterventionCode.UploadFlowMeter:
                case Veltatec.DataBase.Models.InterventionCode.UploadFlowMeterStatus:
                case Veltatec.DataBase.Models.InterventionCode.SaveAsFlowMeter:
                {
                    var modelFlowMethod = ((Newtonsoft.Json.Linq.JToken)Model.OldObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.FlowMethodViewModel>();
                    modelFlowMethod.FlowNamesInstance = controller.FlowNamesInstance;
                
WriteLiteral("                    ");

   Write(Html.DisplayFor(m => modelFlowMethod));

WriteLiteral("\r\n");

                    
                    break;
                }
                case Veltatec.DataBase.Models.InterventionCode.UploadSensorOptions:
                case Veltatec.DataBase.Models.InterventionCode.UploadSensorOptionsStatus:
                case Veltatec.DataBase.Models.InterventionCode.SaveAsSensorOptions:
                {
                    // Sensor options also use SensorViewModel with no lookups, so this group and
                    // the external parameter source group render with the same template.
                    var modelSensorOptions = ((Newtonsoft.Json.Linq.JToken)Model.OldObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.SensorViewModel>();
                
WriteLiteral("                    ");

   Write(Html.DisplayFor(m => modelSensorOptions));

WriteLiteral("\r\n");

                    
                    break;
                }
                // Any code not listed above shows the stored string even when an object value is
                // present. A new code renders as text until a case is added for it.
                default:
                
WriteLiteral("                    ");

   Write(Html.DisplayFor(model => model.OldValueString));

WriteLiteral("\r\n");

                    
                    break;
            }

        }

// Closes the OldValueData container and its row. A full-width hr then separates the old value from
// the new one.
WriteLiteral(" </div>\r\n</div>\r\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\r\n    <div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\r\n        <hr />\r\n    </div>\r\n</div>\r\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\r\n    <div");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\r\n        <div");

WriteLiteral(" class=\"alert alert-success\"");

WriteLiteral(">\r\n            ");

            // The NewValue label heads the new-value section inside a success alert, in the same
            // way the OldValue label heads the old one.
            Write(Html.LabelFor(model => model.NewValue));

WriteLiteral("\r\n        </div>\r\n    </div>\r\n</div>\r\n\r\n<div");

WriteLiteral(" class=\"row\"");

WriteLiteral(">\r\n    <div");

WriteLiteral(" id=\"NewValueData\"");

WriteLiteral(" class=\"col-md-12\"");

WriteLiteral(">\r\n        ");

 // The new-value block repeats the old-value logic against NewObjectValue and NewValueString. The
 // two switches are separate code, so a change to one is not picked up by the other.
 if (Model.NewObjectValue == null)
        {
            
           // When NewObjectValue is null, only the string form is rendered, the same as on the
           // old-value side.
           Write(Html.DisplayFor(model => model.NewValueString));

        }
        else
        {
            // Lists the same code groups and view models as the old-value switch, so both sides of
            // one intervention render with the same template.
            switch (Model.InterventionCode)
            {
                case Veltatec.DataBase.Models.InterventionCode.CreateExternalComponent:
                case Veltatec.DataBase.Models.InterventionCode.UpdateExternalComponent:
                case Veltatec.DataBase.Models.InterventionCode.ExternalComponentStatus:
                {
                    // Uses the same cast and deserialization as the old-value case, here on
                    // NewObjectValue. A new value that is not a JToken throws just as an old one
                    // would.
                    var modelExternalComponent =  ((Newtonsoft.Json.Linq.JToken) Model.NewObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.ExternalComponentViewModel>();
                    modelExternalComponent.ComponentNamesInstance = controller.ComponentNamesInstance;
                    modelExternalComponent.FlowNamesInstance = controller.FlowNamesInstance;
                
WriteLiteral("                    ");

   Write(Html.DisplayFor(m => modelExternalComponent));

WriteLiteral("\r\n");

                    
                    break;
                }
                // Component units again get both lookups before rendering.
                case Veltatec.DataBase.Models.InterventionCode.UploadComponentUnit:
                case Veltatec.DataBase.Models.InterventionCode.UploadComponentUnitStatus:
                case Veltatec.DataBase.Models.InterventionCode.SaveAsComponentUnit:
                {
                    var modelComponentUnit =  ((Newtonsoft.Json.Linq.JToken) Model.NewObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.ComponentUnitViewModel>();
                    modelComponentUnit.ComponentNamesInstance = controller.ComponentNamesInstance;
                    modelComponentUnit.FlowNamesInstance = controller.FlowNamesInstance;
                
WriteLiteral("                    ");

   Write(Html.DisplayFor(m => modelComponentUnit));

WriteLiteral("\r\n");

                    
                    break;
                }
                case Veltatec.DataBase.Models.InterventionCode.UploadRange:
                case Veltatec.DataBase.Models.InterventionCode.UploadRangeStatus:
                case Veltatec.DataBase.Models.InterventionCode.SaveAsRange:
                {
                    var modelComponentRange =  ((Newtonsoft.Json.Linq.JToken) Model.NewObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.ComponentRangeViewModel>();
                    modelComponentRange.ComponentNamesInstance = controller.ComponentNamesInstance;
                    modelComponentRange.FlowNamesInstance = controller.FlowNamesInstance;
                
WriteLiteral("                    ");

   Write(Html.DisplayFor(m => modelComponentRange));

WriteLiteral("\r\n");

                    
                    break;
                }
                // Time-bias models again get only the component lookup.
                case Veltatec.DataBase.Models.InterventionCode.UploadTimeBias:
                case Veltatec.DataBase.Models.InterventionCode.UploadTimeBiasStatus:
                case Veltatec.DataBase.Models.InterventionCode.SaveAsTimeBias:
                {
                    var modelComponentTimeBias =  ((Newtonsoft.Json.Linq.JToken) Model.NewObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.ComponentTimeBiasViewModel>();
                    modelComponentTimeBias.ComponentNamesInstance = controller.ComponentNamesInstance;
                
WriteLiteral("                   ");

   Write(Html.DisplayFor(m => modelComponentTimeBias));

WriteLiteral("\r\n");

                    
                    break;
                }
                case Veltatec.DataBase.Models.InterventionCode.UploadMixture:
                case Veltatec.DataBase.Models.InterventionCode.UploadMixtureStatus:
                case Veltatec.DataBase.Models.InterventionCode.SaveAsMixture:
                {
                    var modelMixture = ((Newtonsoft.Json.Linq.JToken) Model.NewObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.MixtureViewModel>();
                    // The null check on Concentrations guards the loop, as in the old-value
                    // branch.
                    if (modelMixture.Concentrations != null)
                    {
                        foreach (var item in modelMixture.Concentrations)
                        {
                            item.ComponentNamesInstance = controller.ComponentNamesInstance;
                        }
                    }

                
WriteLiteral("                    ");

   Write(Html.DisplayFor(m => modelMixture));

WriteLiteral("\r\n");

                    
                    break;
                }
                // Schedulers again get only the flow lookup.
                case Veltatec.DataBase.Models.InterventionCode.UploadScheduler:
                case Veltatec.DataBase.Models.InterventionCode.UploadSchedulerStatus:
                case Veltatec.DataBase.Models.InterventionCode.SaveAsScheduler:
                {
                    var modelScheduler = ((Newtonsoft.Json.Linq.JToken) Model.NewObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.SchedulerViewModel>();
                    modelScheduler.FlowNamesInstance = controller.FlowNamesInstance;
                
WriteLiteral("                    ");

   Write(Html.DisplayFor(m => modelScheduler));

WriteLiteral("\r\n");

                    
                    break;
                }
                case Veltatec.DataBase.Models.InterventionCode.UploadRrTable:
                case Veltatec.DataBase.Models.InterventionCode.UploadRrTableStatus:
                case Veltatec.DataBase.Models.InterventionCode.SaveAsRrTable:
                {
                    var modelRRTable = ((Newtonsoft.Json.Linq.JToken) Model.NewObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.RelativeResponseTableViewModel>();
                    modelRRTable.FlowNamesInstance = controller.FlowNamesInstance;
                    // As in the old-value branch, each optional chromatogram is checked for null
                    // before its flow lookup is set. The response factor list is checked before
                    // the loop.
                    if (modelRRTable.Chromatogram1 != null) modelRRTable.Chromatogram1.FlowNamesInstance = controller.FlowNamesInstance;
                    if (modelRRTable.Chromatogram2 != null) modelRRTable.Chromatogram2.FlowNamesInstance = controller.FlowNamesInstance;
                    if (modelRRTable.Chromatogram3 != null) modelRRTable.Chromatogram3.FlowNamesInstance = controller.FlowNamesInstance;
                    if (modelRRTable.ResponseFactors != null)
                    {
                        foreach (var item in modelRRTable.ResponseFactors)
                        {
                            item.ComponentNamesInstance = controller.ComponentNamesInstance;
                        }
                    }
                
WriteLiteral("                    ");

   Write(Html.DisplayFor(m => modelRRTable));

WriteLiteral("\r\n");

                    
                    break;
                }
                // Groups again get only the component lookup.
                case Veltatec.DataBase.Models.InterventionCode.UploadGroup:
                case Veltatec.DataBase.Models.InterventionCode.UploadGroupStatus:
                case Veltatec.DataBase.Models.InterventionCode.SaveAsGroup:
                {
                    var modelComponentGroup = ((Newtonsoft.Json.Linq.JToken) Model.NewObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.ComponentGroupViewModel>();
                    modelComponentGroup.ComponentNamesInstance = controller.ComponentNamesInstance;
                
WriteLiteral("                    ");

   Write(Html.DisplayFor(m => modelComponentGroup));

WriteLiteral("\r\n");

                    
                    break;
                }
                // Transformations again get both lookups.
                case Veltatec.DataBase.Models.InterventionCode.UploadComponentTransformation:
                case Veltatec.DataBase.Models.InterventionCode.UploadComponentTransformationStatus:
                case Veltatec.DataBase.Models.InterventionCode.SaveAsComponentTransformation:
                {
                    var modelComponentTransformation = ((Newtonsoft.Json.Linq.JToken)Model.NewObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.ComponentTransformationViewModel>();
                    modelComponentTransformation.ComponentNamesInstance = controller.ComponentNamesInstance;
                    modelComponentTransformation.FlowNamesInstance = controller.FlowNamesInstance;
                
WriteLiteral("                    ");

   Write(Html.DisplayFor(m => modelComponentTransformation));

WriteLiteral("\r\n");

                    
                    break;
                }
                case Veltatec.DataBase.Models.InterventionCode.UploadExternalParameterSource:
                case Veltatec.DataBase.Models.InterventionCode.UploadExternalParameterSourceStatus:
                case Veltatec.DataBase.Models.InterventionCode.SaveAsExternalParameterSource:
                {
                    // SensorViewModel again gets no lookups, so this case does not depend on the
                    // controller cast.
                    var modelExternalParameterSource = ((Newtonsoft.Json.Linq.JToken)Model.NewObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.SensorViewModel>();
                
WriteLiteral("                    ");

   Write(Html.DisplayFor(m => modelExternalParameterSource));

WriteLiteral("\r\n");

                    
                    break;
                }
                // Flow meters again use FlowMethodViewModel with only the flow lookup.
                case Veltatec.DataBase.Models.InterventionCode.UploadFlowMeter:
                case Veltatec.DataBase.Models.InterventionCode.UploadFlowMeterStatus:
                case Veltatec.DataBase.Models.InterventionCode.SaveAsFlowMeter:
                {
                    var modelFlowMethod = ((Newtonsoft.Json.Linq.JToken)Model.NewObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.FlowMethodViewModel>();
                    modelFlowMethod.FlowNamesInstance = controller.FlowNamesInstance;
                
WriteLiteral("                    ");

   Write(Html.DisplayFor(m => modelFlowMethod));

WriteLiteral("\r\n");

                    
                    break;
                }
                // Sensor options share SensorViewModel with the external parameter source case
                // above.
                case Veltatec.DataBase.Models.InterventionCode.UploadSensorOptions:
                case Veltatec.DataBase.Models.InterventionCode.UploadSensorOptionsStatus:
                case Veltatec.DataBase.Models.InterventionCode.SaveAsSensorOptions:
                {
                    var modelSensorOptions = ((Newtonsoft.Json.Linq.JToken)Model.NewObjectValue).ToObject<Veltatec.WebConsole.Models.ViewModels.SensorViewModel>();
                
WriteLiteral("                    ");

   Write(Html.DisplayFor(m => modelSensorOptions));

WriteLiteral("\r\n");

                    
                    break;
                }
                // Unlisted codes fall back to the new value's string form.
                default:
                
WriteLiteral("                    ");

   Write(Html.DisplayFor(model => model.NewValueString));

WriteLiteral("\r\n");

                    
                    break;
            }

        }

// Closes the NewValueData container and its row, which ends the page's markup.
WriteLiteral(" </div>\r\n</div>");

        }
    }
}
#pragma warning restore 1591
