/*
 * Edits one component's allowed lower and upper range, for one flow or for all flows with -1.
 * Display names resolve through optional component and flow name sources, falling back to resource
 * names or raw values. SerializationMode lets callers turn off building the drop-down lists. The
 * JsonIgnore name sources keep those helpers out of Json.NET output.
 */
using Veltatec.DataBase.Models;
using Veltatec.WebConsole.Global;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class ComponentRangeViewModel
    {
        [Required]
        [Display(Name = "VmCalcComponentUnitName", ResourceType = typeof(Resources.Resources))]
        public string NameId { get; set; }

        [Display(Name = "VmCalcComponentRangeLowerRange", ResourceType = typeof(Resources.Resources))]
        public double LowerRange { get; set; }

        [Display(Name = "VmCalcComponentRangeUpperRange", ResourceType = typeof(Resources.Resources))]
        [Comparison("LowerRange", ComparisonType.GreaterThanOrEqualTo, ErrorMessageResourceName = "VmRangeError", ErrorMessageResourceType = typeof(Resources.Resources))]
        public double UpperRange { get; set; }

        [JsonIgnore]
        public ComponentNames ComponentNamesInstance { get; set; }

        [JsonIgnore]
        public FlowNames FlowNamesInstance { get; set; }

        [Display(Name = "VmCalcComponentUnitName", ResourceType = typeof(Resources.Resources))]
        public string Name
        { get { return ComponentNamesInstance?.GetName(NameId) ?? ComponentNames.GetResourcesName(NameId)  ?? NameId; } }

        [Display(Name = "VmRelativeResponseTableFlowNumber", ResourceType = typeof(Resources.Resources))]
        public int FlowNumber { get; set; }

        [Display(Name = "VmRelativeResponseTableFlowNumber", ResourceType = typeof(Resources.Resources))]
        public string FlowName
        {
            get
            {
                // -1 is the "all flows" marker, also used as the first entry of
                // FlowNumberSelectList.
                if (FlowNumber == -1)
                {
                    return Resources.Resources.VmTrendsFlowNumberAll;
                }
                return FlowNamesInstance?.GetName(FlowNumber) ?? (FlowNumber + 1).ToString(Resources.Resources.Culture);
            }
        }

        /// <summary>
        /// When true, both select-list properties return empty lists and do not touch the name
        /// sources.
        /// </summary>
        public bool SerializationMode { get; set; }

        public SelectList NameIdSelectList
        {
            get
            {
               if (SerializationMode)
                {
                    return new SelectList(new List<KeyValuePair<string, string>>());
                }
                // The instance list takes NameId, so the current selection is passed to it;
                // without an instance the static resource list is used.
                return new SelectList(ComponentNamesInstance?.GetList(NameId, false) ?? ComponentNames.GetResourcesList(), "Key", "Value");
            }
        }

        public SelectList FlowNumberSelectList
        {
            get
            {
                if (SerializationMode)
                {
                    return new SelectList(new List<KeyValuePair<string, string>>());
                }
                // Same rule as for flow names: a named list when a source is present, otherwise 32
                // flows shown one-based. "All" is put first with value -1.
                var selectList = (FlowNamesInstance != null) ? FlowNamesInstance.GetList("").Select(x => new SelectListItem() { Text = x.Value, Value = x.Key.ToString(Resources.Resources.Culture) }).ToList() :
                                                               Enumerable.Range(0, 32).Select(x => new SelectListItem() { Text = (x + 1).ToString(Resources.Resources.Culture), Value = x.ToString(Resources.Resources.Culture) }).ToList();
                selectList.Insert(0, new SelectListItem() { Text = Resources.Resources.VmTrendsFlowNumberAll, Value = (-1).ToString(Resources.Resources.Culture) });
                return new SelectList(selectList, "Value", "Text");
            }
        }

        /// <summary>
        /// C# picks this constructor for a call with no arguments over the one with all-optional
        /// parameters, so FlowNumber stays 0 here, not -1.
        /// </summary>
        public ComponentRangeViewModel() {
            SerializationMode = false;
        }

        public ComponentRangeViewModel(ComponentNames componentNames = null, FlowNames flowNames = null)
        {
            ComponentNamesInstance = componentNames;
            FlowNamesInstance = flowNames;
            SerializationMode = false;
            // A new range starts as "all flows".
            FlowNumber = -1;
        }

        public ComponentRangeViewModel(ComponentRange model, ComponentNames componentNames = null, FlowNames flowNames = null)
        {
            // Copies FlowNumber from the model, so -1 is kept only if the model holds it.
            NameId = model.NameId;
            LowerRange = model.LowerRange;
            UpperRange = model.UpperRange;
            FlowNumber = model.FlowNumber;
            ComponentNamesInstance = componentNames;
            FlowNamesInstance = flowNames;
            SerializationMode = false;
        }

        public static ComponentRangeViewModel Init(ComponentRange model, ComponentNames componentNames = null, FlowNames flowNames = null)
        {
            if (model == null) return null;
            return new ComponentRangeViewModel(model, componentNames, flowNames);
        }
    }

}
