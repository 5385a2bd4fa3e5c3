/*
 * Wraps a component unit record for MVC forms. It pairs the stored ids (NameId, Unit, FlowNumber)
 * with display strings and dropdown lists built from optional ComponentNames and FlowNames
 * lookups. Each display property tries the injected lookup first, then falls back to resource text
 * or the raw value, so the model still renders when no lookup was passed. Init and the model
 * constructor copy a ComponentUnit in, and SerializationMode switches the name and flow dropdowns
 * to empty lists.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web.Mvc;
using Veltatec.DataBase.Models;
using Veltatec.WebConsole.Resources;
using Newtonsoft.Json;
using Unit = Veltatec.DataBase.Models.Unit;

namespace Veltatec.WebConsole.Models.ViewModels
{
    /// <summary>
    /// The component unit view model.
    /// </summary>
    public class ComponentUnitViewModel
    {
        /// <summary>
        /// When true, NameIdSelectList and FlowNumberSelectList return empty lists and do not query
        /// the lookups.
        /// </summary>
        public bool SerializationMode { get; set; }

        /// <summary>
        /// Excluded from JSON, so after deserialization these are null and the display properties
        /// use their fallbacks.
        /// </summary>
        [JsonIgnore] public ComponentNames ComponentNamesInstance { get; set; }
        [JsonIgnore] public FlowNames FlowNamesInstance { get; set; }

        /// <summary>
        /// Gets or Sets NameId
        /// </summary>
        [Display(Name = "VmCalcComponentUnitName", ResourceType = typeof(Resources.Resources))]
        [Required]
        public string NameId { get; set; }

        /// <summary>
        ///  Gets or Sets Unit
        /// </summary>
        [Display(Name = "VmCalcComponentUnitUnit", ResourceType = typeof(Resources.Resources))]
        [Required]
        public Unit Unit { get; set; }
        [Display(Name = "VmCalcComponentUnitUnit", ResourceType = typeof(Resources.Resources))]
        public string UnitName => UnitNames.GetUnitName(Unit.ToString());


        /// <summary>
        /// Falls back from the instance lookup to the resource names, and finally to the bare
        /// NameId.
        /// </summary>
        [Display(Name = "VmCalcComponentUnitName", ResourceType = typeof(Resources.Resources))]
        public string Name => ComponentNamesInstance?.GetName(NameId) ?? ComponentNames.GetResourcesName(NameId) ?? NameId;

        [Display(Name = "VmRelativeResponseTableFlowNumber", ResourceType = typeof(Resources.Resources))]
        public int FlowNumber { get; set; }
        /// <summary>
        /// A FlowNumber of -1 means all flows. Other numbers are zero-based, so with no FlowNames
        /// lookup a FlowNumber of 0 shows as "1".
        /// </summary>
        [Display(Name = "VmRelativeResponseTableFlowNumber", ResourceType = typeof(Resources.Resources))]
        public string FlowName => FlowNumber == -1 ? Resources.Resources.VmTrendsFlowNumberAll: FlowNamesInstance?.GetName(FlowNumber) ?? (FlowNumber + 1).ToString(Resources.Resources.Culture);


        /// <summary>
        /// Uses the instance list when a ComponentNames was given, otherwise the resource list.
        /// Items bind by Key and show Value.
        /// </summary>
        public SelectList NameIdSelectList => SerializationMode ? new SelectList(new List<KeyValuePair<string, string>>()) : new SelectList(ComponentNamesInstance?.GetList(NameId, true) ?? ComponentNames.GetResourcesList(), "Key", "Value");
        /// <summary>
        /// Builds one item per Unit enum name. The value posted back is the name, and the text
        /// comes from UnitNames.
        /// </summary>
        public static SelectList UnitSelectList => new SelectList((from x in System.Enum.GetNames(typeof(Unit)) select new SelectListItem { Text = UnitNames.GetUnitName(x), Value = x }).ToList(), "Value", "Text");
        /// <summary>
        /// Without FlowNames, offers 32 flows with values 0 to 31 shown as 1 to 32. In either case
        /// an "all" item with value -1 is put first, matching how FlowName handles -1.
        /// </summary>
        public SelectList FlowNumberSelectList => SerializationMode ? new SelectList(new List<KeyValuePair<string, string>>()) : new SelectList((FlowNamesInstance != null ? (from x in FlowNamesInstance.GetList("")select new SelectListItem { Text = x.Value, Value = x.Key.ToString(Resources.Resources.Culture) } ).ToList() : ( from x in System.Linq.Enumerable.Range(0, 32) select new SelectListItem { Text = (x+1).ToString(Resources.Resources.Culture), Value = x.ToString(Resources.Resources.Culture) } ).ToList() ).Prepend(new SelectListItem { Text = Resources.Resources.VmTrendsFlowNumberAll, Value = (-1).ToString(Resources.Resources.Culture) }).ToList(), "Value", "Text");

        /// <summary>
        /// Leaves FlowNumber at 0 and Unit at its enum default, unlike the optional-argument
        /// constructor, which sets -1 and Percent.
        /// </summary>
        public ComponentUnitViewModel() { SerializationMode = false; }
        /// <summary>
        /// The constructor.
        /// </summary>
        public ComponentUnitViewModel(ComponentNames componentNames = null, FlowNames flowNames = null)
        {
            ComponentNamesInstance = componentNames;
            FlowNamesInstance = flowNames;
            SerializationMode = false;
            // Starts on the "all flows" entry that FlowNumberSelectList puts first.
            FlowNumber = -1;
            Unit = Unit.Percent;
        }

        public ComponentUnitViewModel(ComponentUnit model, ComponentNames componentNames = null, FlowNames flowNames = null)
        {
            NameId = model.NameId;
            Unit = model.Unit;
            FlowNumber = model.FlowNumber;

            ComponentNamesInstance = componentNames;
            FlowNamesInstance = flowNames;
            SerializationMode = false;
        }

        /// <summary>
        /// The init method.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <returns>
        /// The <see cref="ComponentUnitViewModel"/>.
        /// </returns>
        public static ComponentUnitViewModel Init(ComponentUnit model, ComponentNames componentNames = null, FlowNames flowNames = null)
        {
            return model == null ? null : new ComponentUnitViewModel(model, componentNames, flowNames);
        }
    }
}
