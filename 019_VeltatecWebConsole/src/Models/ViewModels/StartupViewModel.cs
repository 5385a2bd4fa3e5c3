/*
 * Form model for startup options, built from a StartupOptions record plus a list of sensors, with
 * display names and select lists derived from them. The hydrogen and pressure sources refer to
 * sensors by Guid. Guid.Empty means "none" for hydrogen and "embedded" for pressure, and both the
 * name getters and the select lists apply that mapping. The calibration-error enum is shown
 * through resource strings keyed by a prefix plus the member name. Both constructors leave Sensors
 * non-null, which the computed getters rely on because they dereference it without checking.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Veltatec.DataBase.Models;
using Veltatec.WebConsole.Resources;


namespace Veltatec.WebConsole.Models.ViewModels
{
    public class StartupViewModel
    {
        [Required]
        [Display(Name = "VmStartupIsAutomationEnabled", ResourceType = typeof(Resources.Resources))]
        public bool IsAutomationEnabled { get; set; }


        [Required]
        [Display(Name = "VmStartupIsSequentialMode", ResourceType = typeof(Resources.Resources))]
        public bool IsSequentialMode { get; set; }


        [Required]
        [Display(Name = "VmStartupPurgeTime", ResourceType = typeof(Resources.Resources))]
        public TimeSpan PurgeTime { get; set; }


        [Required]
        [Display(Name = "VmStartupPurgeTimeEx", ResourceType = typeof(Resources.Resources))]
        public TimeSpan PurgeTimeEx { get; set; }


        [Required]
        [Display(Name = "VmStartupConditioningTime", ResourceType = typeof(Resources.Resources))]
        public TimeSpan ConditioningTime { get; set; }

        [Required]
        [Display(Name = "VmStartupNextSequentialTaskDelay", ResourceType = typeof(Resources.Resources))]
        public TimeSpan NextSequentialTaskDelay { get; set; }

        [Display(Name = "VmStartupOnCalibrationErrorAction", ResourceType = typeof(Resources.Resources))]
        public OnCalibrationErrorAction OnCalibrationErrorAction { get; set; }

        /// <summary>
        /// Resolved again on each read from the current enum value, so it follows later changes to
        /// OnCalibrationErrorAction.
        /// </summary>
        public string OnCalibrationErrorActionName { get => GetOnCalibrationErrorActionName(OnCalibrationErrorAction.ToString()); }


        /// <summary>
        /// Model validation rejects values outside 1 to 100 inclusive.
        /// </summary>
        [Required]
        [Range(1d, 100d)]
        [Display(Name = "VmStartupHydrogenLFLPercent", ResourceType = typeof(Resources.Resources))]
        public double HydrogenLFLPercent { get; set; }


        [Required]
        [Display(Name = "VmStartupEnableShutdownByHydrogenLevel", ResourceType = typeof(Resources.Resources))]
        public bool EnableShutdownByHydrogenLevel { get; set; }


        /// <summary>
        /// Values below 1 fail model validation.
        /// </summary>
        [Required]
        [Range(1, Int32.MaxValue)]
        [Display(Name = "VmStartupHydrogenMonitoringRate", ResourceType = typeof(Resources.Resources))]
        public int HydrogenMonitoringRate { get; set; }


        [Required]
        [Display(Name = "VmStartupHydrogenSourceId", ResourceType = typeof(Resources.Resources))]
        public Guid HydrogenSourceId { get; set; }

        /// <summary>
        /// Guid.Empty is shown as the "none" text here.
        /// </summary>
        public string HydrogenSourceName { get => GetSourceName(HydrogenSourceId, emptyAsEmbedded: false); }


        [Required]
        [Display(Name = "VmStartupPressureSourceId", ResourceType = typeof(Resources.Resources))]
        public Guid PressureSourceId { get; set; }

        /// <summary>
        /// Guid.Empty is shown as the "embedded" text here, matching the first entry of
        /// PressureSourceIdSelectList.
        /// </summary>
        public string PressureSourceName { get => GetSourceName(PressureSourceId, emptyAsEmbedded: true); }
        

        [Required]
        [Display(Name = "VmStartupIsStopFlowBeforeAnalysis", ResourceType = typeof(Resources.Resources))]
        public bool IsStopFlowBeforeAnalysis { get; set; }


        [Required]
        [Display(Name = "VmStartupIsStopFlowOnIdle", ResourceType = typeof(Resources.Resources))]
        public bool IsStopFlowOnIdle { get; set; }


        [Required]
        [Display(Name = "VmStartupIsRebootOnPowerError", ResourceType = typeof(Resources.Resources))]
        public bool IsRebootOnPowerError { get; set; }


        [Required]
        [Display(Name = "VmStartupIsAlwaysChangeFlowAtStart", ResourceType = typeof(Resources.Resources))]
        public bool IsAlwaysChangeFlowAtStart { get; set; }


        [Required]
        [Display(Name = "VmStartupIsSetMethodsOnChangeFlow", ResourceType = typeof(Resources.Resources))]
        public bool IsSetMethodsOnChangeFlow { get; set; }


        public List<Sensor> Sensors { get; set; }

        /// <summary>
        /// For a non-empty id, the name of the first sensor in Sensors with that id is returned.
        /// When no sensor has that id, the literal "&lt;??&gt;" is returned, so an unmatched id
        /// still yields a string.
        /// </summary>
        public string GetSourceName(Guid sourceId, bool emptyAsEmbedded)
        {
            if (sourceId == Guid.Empty)
                return emptyAsEmbedded ? Resources.Resources.SensorEmbedded : Resources.Resources.SensorNone;
            else
                return Sensors.FirstOrDefault(x => x.Id == sourceId)?.Name ?? "<??>";
        }


        /// <summary>
        /// For a member X, the key is "VmStartupOnCalibrationErrorActionX", looked up in
        /// Resources.Culture. A missing resource returns the member name itself.
        /// </summary>
        private static string GetOnCalibrationErrorActionName(string typeName)
        {
            return Resources.Resources.ResourceManager.GetString($"VmStartupOnCalibrationErrorAction{typeName}", Resources.Resources.Culture) ?? typeName;
        }


        /// <summary>
        /// Built fresh on each read. Each item's Value holds the enum member name, so the posted
        /// value is that name, while Text holds the localized label.
        /// </summary>
        public static SelectList OnCalibrationErrorActionSelectList
        {
            get => new SelectList
            (
                Enum.GetNames(typeof(OnCalibrationErrorAction)).Select(x => new SelectListItem { Text = GetOnCalibrationErrorActionName(x), Value = x }).ToList(),
                "Value", "Text"
            );
        }


        /// <summary>
        /// Lists the sensors in their stored order after a leading "none" entry whose value is the
        /// Guid.Empty string. The initially selected value is the first item flagged Selected. A
        /// non-empty HydrogenSourceId that matches no sensor leaves nothing selected, because the
        /// Find returns null.
        /// </summary>
        public SelectList HydrogenSourceIdSelectList
        {
            get
            {
                var items = Sensors.Select(x => new SelectListItem { Text = x.Name, Value = x.Id.ToString(), Selected = x.Id == HydrogenSourceId }).ToList();

                items.Insert(0, new SelectListItem { Text = Resources.Resources.SensorNone, Value = Guid.Empty.ToString(), Selected = HydrogenSourceId == Guid.Empty });

                return new SelectList(items, "Value", "Text", items.Find(x => x.Selected)?.Value);
            }
        }


        /// <summary>
        /// Built the same way as the hydrogen list, except that the leading Guid.Empty entry is
        /// labelled "embedded", in line with GetSourceName for pressure.
        /// </summary>
        public SelectList PressureSourceIdSelectList
        {
            get
            {
                var items = Sensors.Select(x => new SelectListItem { Text = x.Name, Value = x.Id.ToString(), Selected = x.Id == PressureSourceId }).ToList();

                items.Insert(0, new SelectListItem { Text = Resources.Resources.SensorEmbedded, Value = Guid.Empty.ToString(), Selected = PressureSourceId == Guid.Empty });

                return new SelectList(items, "Value", "Text", items.Find(x => x.Selected)?.Value);
            }
        }


        /// <summary>
        /// Starts Sensors as an empty list, so the name and list getters do not fail when no
        /// sensors are supplied.
        /// </summary>
        public StartupViewModel()
        {
            Sensors = new List<Sensor>();
        }


        /// <summary>
        /// The record must be non-null, as its members are read without a check. A null sensor list
        /// is replaced by an empty one.
        /// </summary>
        public StartupViewModel(StartupOptions model, List<Sensor> sensors)
        {
            IsAutomationEnabled = model.IsAutomationEnabled;
            IsSequentialMode = model.IsSequentialMode;
            IsStopFlowBeforeAnalysis = model.IsStopFlowBeforeAnalysis;
            IsStopFlowOnIdle = model.IsStopFlowOnIdle;
            IsRebootOnPowerError = model.IsRebootOnPowerError;
            IsAlwaysChangeFlowAtStart = model.IsAlwaysChangeFlowAtStart;
            IsSetMethodsOnChangeFlow = model.IsSetMethodsOnChangeFlow;
            PurgeTime = model.PurgeTime;
            PurgeTimeEx = model.PurgeTimeEx;
            ConditioningTime = model.ConditioningTime;
            NextSequentialTaskDelay = model.NextSequentialTaskDelay;
            OnCalibrationErrorAction= model.OnCalibrationErrorAction;
            HydrogenLFLPercent = model.HydrogenLFLPercent;
            EnableShutdownByHydrogenLevel = model.EnableShutdownByHydrogenLevel;
            HydrogenMonitoringRate = model.HydrogenMonitoringRate;
            HydrogenSourceId = model.HydrogenSourceId;
            PressureSourceId = model.PressureSourceId;
            Sensors = sensors ?? new List<Sensor>();
        }


        /// <summary>
        /// Returns null for a null record, leaving the caller to handle the missing options.
        /// </summary>
        public static StartupViewModel Init(StartupOptions model, List<Sensor> sensors)
        {
            if (model == null)
                return null;

            return new StartupViewModel(model, sensors);
        }

    }
}
