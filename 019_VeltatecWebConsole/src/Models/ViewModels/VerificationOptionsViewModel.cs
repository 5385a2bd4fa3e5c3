/*
 * Edit model for verification options tied to a channel. It unpacks a keyed parameter set from the
 * stored VerificationOptions into typed properties: method names, device and detector identifiers,
 * numeric settings and two sensor references. It supplies dropdowns for channel, method, null
 * method and both sensors. Method choices come from `.mtd` files under the optional info
 * provider's path, as in FlowMethodViewModel. Sensor dropdowns and names are resolved against the
 * Sensors list given at construction, with Guid.Empty standing for no sensor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web.Mvc;
using Veltatec.DataBase.Models;
using Veltatec.Tools;
using Veltatec.WebConsole.Resources;
using Newtonsoft.Json;
using Directory = System.IO.Directory;
using Path = System.IO.Path;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class VerificationOptionsViewModel
    {
        /// <summary>
        /// When true, the channel and method list properties return empty lists, which keeps the
        /// method directory scan out of serialization. The two sensor lists are built either way.
        /// </summary>
        public bool SerializationMode { set; get; }

        [JsonIgnore]
        public IVeltatecInfoProvider VeltatecInfoProvider { set; get; }

        [Required]
        [Display(Name = "VmVerificationResultsChannelNum", ResourceType = typeof(Resources.Resources))]
        public Int32 ChannelNum { set; get; }

        [Display(Name = "VmVerificationResultsMethod", ResourceType = typeof(Resources.Resources))]
        public String Method { set; get; }

        [Display(Name = "VmVerificationResultsNullMethod", ResourceType = typeof(Resources.Resources))]
        public String NullMethod { set; get; }

        [Display(Name = "VmVerificationResultsColumn", ResourceType = typeof(Resources.Resources))]
        public String Column { set; get; }

        [Display(Name = "VmVerificationResultsDeviceNum", ResourceType = typeof(Resources.Resources))]
        public String DeviceNum { set; get; }

        [Display(Name = "VmVerificationResultsDetectorNum", ResourceType = typeof(Resources.Resources))]
        public String DetectorNum { set; get; }

        [Display(Name = "VmVerificationResultsVolume", ResourceType = typeof(Resources.Resources))]
        public Double Volume { set; get; }

        [Display(Name = "VmVerificationResultsConsumption", ResourceType = typeof(Resources.Resources))]
        public Double Consumption { set; get; }

        [Display(Name = "VmVerificationResultsDivision", ResourceType = typeof(Resources.Resources))]
        public Double Division { set; get; }

        [Display(Name = "VmVerificationResultsValveTemp", ResourceType = typeof(Resources.Resources))]
        public Double ValveTemp { set; get; }

        [Display(Name = "VmVerificationResultsValvePressure", ResourceType = typeof(Resources.Resources))]
        public Double ValvePressure { set; get; }

        [Display(Name = "VmVerificationResultsVoltage", ResourceType = typeof(Resources.Resources))]
        public Double Voltage { set; get; }

        [Display(Name = "VmVerificationResultsFrequency", ResourceType = typeof(Resources.Resources))]
        public Double Frequency { set; get; }

        [Display(Name = "VmVerificationResultsTemperatureSensorId", ResourceType = typeof(Resources.Resources))]
        public Guid TemperatureSensorId { set; get; }
        
        public String TemperatureSensorName => GetSourceName(TemperatureSensorId);

        [Display(Name = "VmVerificationResultsPressureSensorId", ResourceType = typeof(Resources.Resources))]
        public Guid PressureSensorId { set; get; }
        
        public String PressureSensorName => GetSourceName(PressureSensorId);

        /// <summary>
        /// Lookup table for GetSourceName and the sensor dropdowns; every constructor sets it to a
        /// non-null list.
        /// </summary>
        public List<Sensor> Sensors { set; get; }

        /// <summary>
        /// Guid.Empty maps to the localized SensorNone text. An id missing from Sensors, or a
        /// matched sensor with a null Name, yields "&lt;??&gt;".
        /// </summary>
        public String GetSourceName(Guid sourceId)
        {
            if (sourceId == Guid.Empty)
            {
                return Resources.Resources.SensorNone;
            }
            return Sensors.FirstOrDefault(x => x.Id == sourceId)?.Name ?? "<??>";
        }

        [JsonIgnore]
        public HashSet<String> Methods
        {
            get
            {
                // Starts from the current Method, or an empty string when it is null, so the saved
                // value is always among the choices.
                var items = new HashSet<String> {Method ?? ""};
                if (VeltatecInfoProvider != null)
                {
                    // Rescans the method directory on every access and strips the extension, so
                    // "X.mtd" becomes "X".
                    items.UnionWith(Directory
                        .GetFiles(VeltatecInfoProvider.GetMethodStoragePath(), "*.mtd")
                        .Select(file => Path.GetFileNameWithoutExtension(file))
                    );
                }
                return items;
            }
        }

        public SelectList ChannelSelectList
        {
            get
            {
                if (SerializationMode)
                {
                    return new SelectList(new List<KeyValuePair<String, String>>());
                }
                // Unlike FlowMethodViewModel, channels here are one-based: values and text are
                // both 1 to 8.
                return new SelectList(Enumerable.Range(1, 8)
                        .Select(x => new SelectListItem
                        {
                            Text = x.ToString(Resources.Resources.Culture),
                            Value = x.ToString(Resources.Resources.Culture),
                        })
                        .ToList(),
                    "Value", "Text"
                );
            }
        }

        public SelectList MethodSelectList
        {
            get
            {
                if (SerializationMode)
                {
                    return new SelectList(new List<KeyValuePair<String, String>>());
                }
                return new SelectList(Methods
                        .OrderBy(x => x)
                        .Select(x => new SelectListItem
                        {
                            Text = x,
                            Value = x,
                        })
                        .ToList(),
                    "Value", "Text"
                );
            }
        }

        public SelectList NullMethodSelectList
        {
            get
            {
                if (SerializationMode)
                {
                    return new SelectList(new List<KeyValuePair<String, String>>());
                }
                // Draws on the same Methods set as MethodSelectList, which contains the current
                // Method but not NullMethod. A NullMethod with no matching file therefore has no
                // entry of its own.
                return new SelectList(Methods
                        .OrderBy(x => x)
                        .Select(x => new SelectListItem
                        {
                            Text = x,
                            Value = x,
                        })
                        .ToList(),
                    "Value", "Text"
                );
            }
        }
        
        public SelectList TemperatureSensorIdSelectList
        {
            get
            {
                // Each sensor posts its Guid as a string, and Selected marks the one matching
                // TemperatureSensorId.
                var items = Sensors
                    .Select(x => new SelectListItem
                    {
                        Text = x.Name,
                        Value = x.Id.ToString(),
                        Selected = (x.Id == TemperatureSensorId)
                    })
                    .ToList();
                // A "none" entry carrying Guid.Empty is placed first and selected when no sensor
                // is set.
                items.Insert(0, new SelectListItem
                {
                    Text = Resources.Resources.SensorNone,
                    Value = Guid.Empty.ToString(),
                    Selected = TemperatureSensorId == Guid.Empty
                });
                // The selected value comes from the marked item. If TemperatureSensorId is neither
                // empty nor in Sensors, no item is marked, Find returns null, and nothing is
                // preselected.
                return new SelectList(items, "Value", "Text", items.Find(x => x.Selected)?.Value);
            }
        }

        public SelectList PressureSensorIdSelectList
        {
            get
            {
                // Same construction as the temperature list, matched against PressureSensorId.
                var items = Sensors
                    .Select(x => new SelectListItem
                    {
                        Text = x.Name,
                        Value = x.Id.ToString(),
                        Selected = (x.Id == PressureSensorId)
                    })
                    .ToList();
                // Leading "none" entry with Guid.Empty, selected when PressureSensorId is empty.
                items.Insert(0, new SelectListItem
                {
                    Text = Resources.Resources.SensorNone,
                    Value = Guid.Empty.ToString(),
                    Selected = PressureSensorId == Guid.Empty
                });
                // Null selected value when PressureSensorId names no known sensor.
                return new SelectList(items, "Value", "Text", items.Find(x => x.Selected)?.Value);
            }
        }
        
        
        /// <summary>
        /// Parameterless form for model binding; the empty Sensors list makes both sensor names
        /// resolve to SensorNone or "&lt;??&gt;".
        /// </summary>
        public VerificationOptionsViewModel()
        {
            SerializationMode = false;
            Sensors = new List<Sensor>();
        }

        public VerificationOptionsViewModel(IVeltatecInfoProvider veltatecInfo = null)
        {
            VeltatecInfoProvider = veltatecInfo;
            Sensors = new List<Sensor>();
        }
        
        /// <summary>
        /// Each value is read from model.Parameters under a key equal to the property name, with
        /// the second argument passed as the default. For example, Volume is read under "Volume"
        /// with 0. A null model throws; Init handles that case.
        /// </summary>
        public VerificationOptionsViewModel(VerificationOptions model, List<Sensor> sensors, IVeltatecInfoProvider veltatecInfo = null)
        {
            ChannelNum  = model.ChannelNum;
            Method      = model.Parameters.Get<String>("Method", "");
            NullMethod  = model.Parameters.Get<String>("NullMethod", "");
            Column      = model.Parameters.Get<String>("Column", "");
            DeviceNum   = model.Parameters.Get<String>("DeviceNum", "");
            DetectorNum = model.Parameters.Get<String>("DetectorNum", "");
            Volume      = model.Parameters.Get<Double>("Volume", 0d);
            Consumption = model.Parameters.Get<Double>("Consumption", 0d);
            Division    = model.Parameters.Get<Double>("Division", 0d);
            ValveTemp   = model.Parameters.Get<Double>("ValveTemp", 0d);
            ValvePressure = model.Parameters.Get<Double>("ValvePressure", 0d);
            Voltage       = model.Parameters.Get<Double>("Voltage", 0d);
            Frequency     = model.Parameters.Get<Double>("Frequency", 0d);
            TemperatureSensorId  = model.Parameters.Get<Guid>("TemperatureSensorId", Guid.Empty);
            PressureSensorId     = model.Parameters.Get<Guid>("PressureSensorId", Guid.Empty);
            
            SerializationMode = false;
            VeltatecInfoProvider = veltatecInfo;
            // A null sensors argument becomes an empty list, so GetSourceName and the sensor lists
            // can enumerate it.
            Sensors = sensors ?? new List<Sensor>();
        }
        
        public static VerificationOptionsViewModel Init(VerificationOptions model, List<Sensor> sensors, IVeltatecInfoProvider veltatecInfo = null)
        {
            // Returns null for a missing record. The sensors and provider arguments may be null
            // and are passed on as they are.
            if (model == null)
            {
                return null;
            }
            return new VerificationOptionsViewModel(model, sensors, veltatecInfo);
        }
    }
}
