/*
 * Represents an externally supplied component value for display and editing: a component id, its
 * concentration, a target flow and the sensor it comes from. Readable names for the component,
 * flow and sensor are resolved from optional lookup objects and a sensor list. Each falls back to
 * resources, numbers or a placeholder when those are absent. The select-list properties feed the
 * edit form; with SerializationMode set, two of them return empty lists, and the lookups and
 * sensors are excluded from JSON. Init wraps an existing model, while the sensors-only constructor
 * prepares a blank entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web.Mvc;
using Veltatec.DataBase.Models;
using Newtonsoft.Json;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class ExternalComponentViewModel
    {
        /// <summary>
        /// When true, the component and flow drop-downs are replaced by empty lists, which skips
        /// the name lookups.
        /// </summary>
        public bool SerializationMode { get; set; }
        [JsonIgnore]
        public ComponentNames ComponentNamesInstance { get; set; }
        [JsonIgnore]
        public FlowNames FlowNamesInstance { get; set; }

        [Required]
        [Display(Name = nameof(Resources.Resources.VmCalcExternalComponentNameId), ResourceType = typeof(Resources.Resources))]
        public string NameId { get; set; }

        [Display(Name = nameof(Resources.Resources.VmCalcExternalComponentConcentration), ResourceType = typeof(Resources.Resources))]
        public double Concentration { get; set; }

        /// <summary>
        /// Tries the injected ComponentNames first, then the static resource names, and finally
        /// shows the raw id.
        /// </summary>
        [Display(Name = nameof(Resources.Resources.VmCalcExternalComponentName), ResourceType = typeof(Resources.Resources))]
        public string Name => ComponentNamesInstance?.GetName(NameId) ?? ComponentNames.GetResourcesName(NameId) ?? NameId;


        [Display(Name = nameof(Resources.Resources.VmRelativeResponseTableFlowNumber), ResourceType = typeof(Resources.Resources))]
        public int FlowNumber { get; set; }
        [Display(Name = nameof(Resources.Resources.VmRelativeResponseTableFlowNumber), ResourceType = typeof(Resources.Resources))]
        public string FlowName
        {
            get
            {
                // -1 is the "all flows" choice; any other value is zero-based, so flow 2 is shown
                // as "3" when no flow names are available.
                if (FlowNumber == -1)
                {
                    return Resources.Resources.VmTrendsFlowNumberAll;
                }
                return FlowNamesInstance?.GetName(FlowNumber) ?? (FlowNumber + 1).ToString(Resources.Resources.Culture);
            }
        }

        [Required]
        [Display(Name = nameof(Resources.Resources.VmCalcExternalComponentSourceId), ResourceType = typeof(Resources.Resources))]
        public Guid SourceId { get; set; }

        public string SourceName => GetSourceName(SourceId);

        [JsonIgnore]
        public List<Sensor> Sensors { get; set; }


        public string GetSourceName(Guid sourceId)
        {
            // An empty Guid means no sensor is assigned; an id not found in Sensors shows a fixed
            // placeholder.
            if (sourceId == Guid.Empty)
            {
                return Resources.Resources.SensorNone;
            }
            return Sensors.FirstOrDefault(x => x.Id == sourceId)?.Name ?? "<??>";
        }

        public SelectList NameIdSelectList
        {
            get
            {
                return SerializationMode
                    ? new SelectList(new List<KeyValuePair<string, string>>())
                    : new SelectList(
                        ComponentNamesInstance?.GetList(NameId, true) ?? ComponentNames.GetResourcesList(),
                        "Key",
                        "Value");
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

                var flowNumbers = FlowNamesInstance != null
                    ? FlowNamesInstance.GetList("").Select(x => new SelectListItem { Text = x.Value, Value = x.Key.ToString(Resources.Resources.Culture) }).ToList()
                    : Enumerable.Range(0, 32).Select(x => new SelectListItem { Text = (x + 1).ToString(Resources.Resources.Culture), Value = x.ToString(Resources.Resources.Culture) }).ToList();

                // The "all flows" entry goes first with value -1, so it lines up with the FlowName
                // check for -1.
                flowNumbers.Insert(0, new SelectListItem { Text = Resources.Resources.VmTrendsFlowNumberAll, Value = (-1).ToString(Resources.Resources.Culture) });
                return new SelectList(flowNumbers, "Value", "Text");
            }
        }

        public SelectList SourceIdSelectList
        {
            get
            {
                var items = Sensors.Select(x => new SelectListItem { Text = x.Name, Value = x.Id.ToString(), Selected = x.Id == SourceId }).ToList();
                // A "none" entry with the empty Guid goes first, so an unset SourceId selects it.
                items.Insert(0, new SelectListItem { Text = Resources.Resources.SensorNone, Value = Guid.Empty.ToString(), Selected = SourceId == Guid.Empty });
                // The selected value is passed explicitly from the first marked item; if SourceId
                // matches no entry, nothing is selected.
                return new SelectList(items, "Value", "Text", items.Find(x => x.Selected)?.Value);
            }
        }

        public ExternalComponentViewModel()
        {
            SerializationMode = false;
            Sensors = new List<Sensor>();
        }

        public ExternalComponentViewModel(List<Sensor> sensors, ComponentNames componentNames = null, FlowNames flowNames = null)
        {
            ComponentNamesInstance = componentNames;
            FlowNamesInstance = flowNames;
            SerializationMode = false;
            // A new entry defaults to all flows, whereas the parameterless constructor leaves
            // FlowNumber at 0.
            FlowNumber = -1;
            Sensors = sensors ?? new List<Sensor>();
        }

        public ExternalComponentViewModel(ExternalComponent model, List<Sensor> sensors, ComponentNames componentNames = null, FlowNames flowNames = null)
        {
            NameId = model.NameId;
            Concentration = model.Concentration;
            FlowNumber = model.FlowNumber;
            SourceId = model.SourceId;
            ComponentNamesInstance = componentNames;
            FlowNamesInstance = flowNames;

            SerializationMode = false;
            Sensors = sensors ?? new List<Sensor>();
        }

        public static ExternalComponentViewModel Init(ExternalComponent model, List<Sensor> sensors, ComponentNames componentNames = null, FlowNames flowNames = null)
        {
            if (model == null)
                return null;

            return new ExternalComponentViewModel(model, sensors, componentNames, flowNames);
        }
    }
}
