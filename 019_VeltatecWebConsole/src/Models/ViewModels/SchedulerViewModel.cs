/*
 * Holds one scheduled job for editing and display: six schedule time fields, an action code, a
 * flow number, and calibration or verification parameters, together with the select lists the form
 * offers. The constructor that takes a database Scheduler unpacks model.FlowNumber, which for
 * calibration and verification actions packs several byte-wide values into one int, and Init wraps
 * that constructor so a null model gives null. FlowNamesInstance supplies flow labels; without it
 * flows are labelled by their zero-based number plus one. ActionCodeSelectList filters by
 * VisibleActions and reads two app settings on every read, while SerializationMode makes
 * FlowNumberSelectList come back empty.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

using System.Web.Mvc;

using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.WebConsole.Resources;

namespace Veltatec.WebConsole.Models.ViewModels {

    public class SchedulerViewModel {

        /// <summary>
        /// Read only by FlowNumberSelectList, which returns an empty list while this is true so
        /// flow names are not looked up.
        /// </summary>
        public bool SerializationMode { get; set; }

        /// <summary>
        /// Not written to JSON, so after a round trip it is null and FlowName, ActionName and
        /// FlowNumberSelectList fall back to numeric flow labels.
        /// </summary>
        [JsonIgnore]
        public FlowNames FlowNamesInstance { get; set; }

        /// <summary>
        /// SchedulerAction member names that ActionCodeSelectList may offer; the parameterless
        /// constructor sets an empty list, which gives an empty action list, and the other
        /// constructors store the passed list as is, so callers must not pass null before the
        /// action list is read.
        /// </summary>
        public List<String> VisibleActions { get; set; }

        public Guid Id { get; set; }

        [Required]
        [Display(Name = "VmSchedulerIsActive", ResourceType = typeof(Resources.Resources))]
        public bool IsActive { get; set; }

        [Required]
        public bool IsSequential { get; set; }

        /// <summary>
        /// Each of the six time fields holds one field of a schedule expression as text;
        /// constructors default to "0" for seconds and "*" for the rest, so TimeAction reads "0 * *
        /// * * *".
        /// </summary>
        [Required]
        [Display(Name = "VmSchedulerSecondStr", ResourceType = typeof(Resources.Resources))]
        public String SecondStr { get; set; }

        [Required]
        [Display(Name = "VmSchedulerMinuteStr", ResourceType = typeof(Resources.Resources))]
        public String MinuteStr { get; set; }

        [Required]
        [Display(Name = "VmSchedulerHourStr", ResourceType = typeof(Resources.Resources))]
        public String HourStr { get; set; }

        [Required]
        [Display(Name = "VmSchedulerDayOfMonthStr", ResourceType = typeof(Resources.Resources))]
        public String DayOfMonthStr { get; set; }

        [Required]
        [Display(Name = "VmSchedulerMonthStr", ResourceType = typeof(Resources.Resources))]
        public String MonthStr { get; set; }

        [Required]
        [Display(Name = "VmSchedulerDayOfWeekStr", ResourceType = typeof(Resources.Resources))]
        public String DayOfWeekStr { get; set; }

        [Required]
        [Display(Name = "VmSchedulerActionCode", ResourceType = typeof(Resources.Resources))]
        public SchedulerAction ActionCode { get; set; }

        /// <summary>
        /// After the Scheduler constructor this holds only the low byte of model.FlowNumber for
        /// calibration and VerificationPGH10001 actions, and the whole value for every other
        /// action.
        /// </summary>
        [Display(Name = "VmSchedulerFlowNumber", ResourceType = typeof(Resources.Resources))]
        public int FlowNumber { get; set; }

        public String FlowName {
            get {
                // Zero-based index with a one-based fallback: with no flow names, or a null name
                // from GetName, flow 0 shows as "1".
                return FlowNamesInstance?.GetName(FlowNumber) ?? (FlowNumber + 1).ToString(Resources.Resources.Culture);
            }
        }

        [Display(Name = "VmSchedulerTimeAction", ResourceType = typeof(Resources.Resources))]
        public String TimeAction {
            get {
                // Joins the fields with single spaces in order second, minute, hour, day of month,
                // month, day of week.
                return String.Format(
                        "{0} {1} {2} {3} {4} {5}",
                        SecondStr, MinuteStr, HourStr, DayOfMonthStr, MonthStr, DayOfWeekStr);
            }
        }

        [Display(Name = "VmSchedulerActionName", ResourceType = typeof(Resources.Resources))]
        public String ActionName {
            get {
                var actionName = ActionNames.GetActionName(ActionCode.ToString());
                // Same flow label as FlowName, so flow 2 with no flow names gives "<action name> –
                // 3" with an en dash between.
                var flowName = FlowNamesInstance?.GetName(FlowNumber) ?? (FlowNumber + 1).ToString(Resources.Resources.Culture);
                return String.Format("{0} – {1}", actionName, flowName);
            }
        }

        /// <summary>
        /// Calibration parameters; constructors default them to 3 points, 1 mixture and formula 18,
        /// the first entry of FormulaSelectList.
        /// </summary>
        [Display(Name = "VmSchedulerRunNumPoints", ResourceType = typeof(Resources.Resources))]
        public int NumPoints { get; set; }

        [Display(Name = "VmSchedulerRunNumMixtures", ResourceType = typeof(Resources.Resources))]
        public int NumMixtures { get; set; }

        [Display(Name = "VmSchedulerRunFormula", ResourceType = typeof(Resources.Resources))]
        public int Formula { get; set; }

        [Display(Name = "VmSchedulerRunFormula", ResourceType = typeof(Resources.Resources))]
        public String FormulaName {
            get {
                return FormulaNames.GetFormulaName(Formula);
            }
        }

        /// <summary>
        /// Triples of component id, display name and a value; when built from mixtures each value
        /// is 10 and each id appears once.
        /// </summary>
        [Display(Name = "VmSchedulerRunCalibrationCheck", ResourceType = typeof(Resources.Resources))]
        public List<Triple<string, string, double>> CalibrationChecks { get; set; }
        /// <summary>
        /// Filled by the constructors ordered by IsActive, so inactive mixtures (false) come first,
        /// then by FlowNumber.
        /// </summary>
        public List<MixtureViewModel> Mixtures { get; set; }
        [Display(Name = "VmSchedulerRunIsPartialCalibration", ResourceType = typeof(Resources.Resources))]
        public bool IsPartialCalibration { get; set; }

        [Display(Name = "VmVerificationResultsChannelNum", ResourceType = typeof(Resources.Resources))]
        public int ChannelNum { get; set; }


        [Display(Name = "VmVerificationResultsDetector", ResourceType = typeof(Resources.Resources))]
        public Veltatec.DataBase.Models.VerificationDetector Detector { get; set; }

        [Display(Name = "VmVerificationResultsDetector", ResourceType = typeof(Resources.Resources))]
        public String DetectorName {
            get {
                return GetDetectorName(Detector.ToString());
            }
        }


        [Display(Name = "VmVerificationResultsMixture", ResourceType = typeof(Resources.Resources))]
        public Veltatec.DataBase.Models.VerificationMixture Mixture { get; set; }

        [Display(Name = "VmVerificationResultsMixture", ResourceType = typeof(Resources.Resources))]
        public String MixtureName {
            get {
                return GetMixtureName(Mixture.ToString());
            }
        }


        /// <summary>
        /// Looks up a resource named "VmDetectorName" plus the enum member name in the current
        /// resource culture, e.g. member "X" reads "VmDetectorNameX"; with no such resource the raw
        /// name is shown.
        /// </summary>
        static string GetDetectorName(string detector) {
            return Resources.Resources.ResourceManager.GetString(String.Format("VmDetectorName{0}", detector), Resources.Resources.Culture) ?? detector;
        }

        /// <summary>
        /// Same lookup as GetDetectorName with the "VmMixtureName" prefix.
        /// </summary>
        static string GetMixtureName(string mixture) {
            return Resources.Resources.ResourceManager.GetString(String.Format("VmMixtureName{0}", mixture), Resources.Resources.Culture) ?? mixture;
        }


        /// <summary>
        /// Hidden unless SchedulerDemoActions is "1"; VerificationPGH10001Demo is also in
        /// verificationActions, so it shows only when both settings are "1".
        /// </summary>
        static readonly string[] demoActions = { "AnalysisDemo", "CalibrationDemo", "VerificationPGH10001Demo" };

        static readonly string[] verificationActions = { "VerificationPGH1000", "VerificationPGH10001", "VerificationPGH10001Demo" };

        public SelectList ActionCodeSelectList {
            get {
                // Settings are read on every get, and a missing key counts the same as any value
                // other than "1".
                var demoStr = ConfigurationManager.AppSettings["SchedulerDemoActions"];
                bool isDemo = demoStr != null && demoStr == "1";
                demoStr = ConfigurationManager.AppSettings["ShowVerificationPage"];
                bool isVerification = demoStr != null && demoStr == "1";
                
                // Keeps enum declaration order, drops names not in VisibleActions, then applies
                // the demo and verification filters; Value is the enum member name so a posted
                // value binds back to SchedulerAction.
                return new SelectList(
                    Enum.GetNames(typeof(SchedulerAction))
                    .Where(x => VisibleActions.Contains(x))
                    .Where(x => isDemo || Array.IndexOf(demoActions, x) < 0)
                    .Where(x => isVerification || Array.IndexOf(verificationActions, x) < 0)
                    .Select(x => new SelectListItem() { Text = ActionNames.GetActionName(x), Value = x })
                    .ToList(),
                    "Value",
                    "Text"
                    );
            }
        }

        public SelectList FlowNumberSelectList {
            get {
                if (SerializationMode) return new SelectList(new List<KeyValuePair<string, string>>());

                // With flow names, each option's Value is the flow key and Text its name;
                // otherwise 32 options valued 0 to 31 are labelled 1 to 32.
                return new SelectList(
                    (FlowNamesInstance != null)
                    ? FlowNamesInstance.GetList()
                        .Select(x => new SelectListItem() { Text = x.Value, Value = x.Key.ToString(Resources.Resources.Culture) })
                        .ToList()
                    : Enumerable.Range(0, 32)
                        .Select(x => new SelectListItem() { Text = (x + 1).ToString(Resources.Resources.Culture), Value = x.ToString(Resources.Resources.Culture) })
                        .ToList(),
                    "Value",
                    "Text"
                    );
            }
        }

        public SelectList NumPointsSelectList {
            get {
                // Offers 1 to 10 points.
                return new SelectList(
                    Enumerable.Range(1, 10)
                    .Select(x => new SelectListItem() { Text = x.ToString(Resources.Resources.Culture), Value = x.ToString(Resources.Resources.Culture) })
                    .ToList(),
                    "Value",
                    "Text"
                    );
            }
        }

        public SelectList NumMixturesSelectList {
            get {
                // Offers 1 to 5 mixtures.
                return new SelectList(
                    Enumerable.Range(1, 5)
                    .Select(x => new SelectListItem() { Text = x.ToString(Resources.Resources.Culture), Value = x.ToString(Resources.Resources.Culture) })
                    .ToList(),
                    "Value",
                    "Text"
                    );
            }
        }

        public SelectList FormulaSelectList {
            get {
                // Formula 18 is the only item in the first group; the second group gets 28
                // followed by 0 to 17, giving 20 items with no number repeated because Range(0,
                // 18) stops at 17.
                var grp1 = new SelectListGroup() { Name = "Classic" };
                var grp2 = new SelectListGroup() { Name = "Square" };
                var lst = new List<SelectListItem>() {
                        new SelectListItem() { Text = FormulaNames.GetFormulaName(18), Value = "18", Group = grp1 },
                        new SelectListItem() { Text = FormulaNames.GetFormulaName(28), Value = "28", Group = grp2 }
                    };
                lst.AddRange(
                    Enumerable.Range(0, 18)
                    .Select(x => new SelectListItem() { Text = FormulaNames.GetFormulaName(x), Value = x.ToString(Resources.Resources.Culture), Group = grp2 })
                    .ToList());

                return new SelectList(lst, "Value", "Text");
            }
        }

        public SelectList ChannelNumSelectList {
            get {
                // Offers channels 1 to 5, matching the default ChannelNum of 1.
                return new SelectList(
                    Enumerable.Range(1, 5)
                    .Select(x => new SelectListItem() { Text = x.ToString(Resources.Resources.Culture), Value = x.ToString(Resources.Resources.Culture) })
                    .ToList(),
                    "Value",
                    "Text"
                    );
            }
        }

        /// <summary>
        /// Static, so it needs no instance; one option per VerificationDetector member, valued by
        /// member name and labelled through GetDetectorName.
        /// </summary>
        public static SelectList DetectorSelectList {
            get {
                return new SelectList(
                    Enum.GetNames(typeof(VerificationDetector))
                    .Select(x => new SelectListItem() { Text = GetDetectorName(x) , Value = x })
                    .ToList(),
                    "Value",
                    "Text"
                    );
            }
        }

        /// <summary>
        /// One option per VerificationMixture member, labelled through GetMixtureName.
        /// </summary>
        public static SelectList MixtureSelectList {
            get {
                return new SelectList(
                    Enum.GetNames(typeof(VerificationMixture))
                    .Select(x => new SelectListItem() { Text = GetMixtureName(x), Value = x })
                    .ToList(),
                    "Value",
                    "Text"
                    );
            }
        }


        /// <summary>
        /// Defaults for an empty form; FlowNamesInstance stays null, so flow labels are numeric.
        /// </summary>
        public SchedulerViewModel() {
            IsActive = true;
            IsSequential = false;

            SecondStr = "0";
            MinuteStr = "*";
            HourStr = "*";
            DayOfMonthStr = "*";
            MonthStr = "*";
            DayOfWeekStr = "*";

            NumPoints = 3;
            NumMixtures = 1;
            Formula = 18;

            ChannelNum = 1;

            VisibleActions = new List<string>();

            CalibrationChecks = new List<Triple<string, string, double>>();
            Mixtures = new List<MixtureViewModel>();
        }


        /// <summary>
        /// Defaults for a new schedule with the given flow names and visible actions; optional
        /// mixtures fill Mixtures and seed CalibrationChecks.
        /// </summary>
        public SchedulerViewModel(FlowNames flowNames, List<String> visibleActions, List<MixtureViewModel> mixtures = null) {

            IsActive = true;
            IsSequential = false;

            SecondStr = "0";
            MinuteStr = "*";
            HourStr = "*";
            DayOfMonthStr = "*";
            MonthStr = "*";
            DayOfWeekStr = "*";

            FlowNamesInstance = flowNames;

            NumPoints = 3;
            NumMixtures = 1;
            Formula = 18;

            ChannelNum = 1;

            VisibleActions = visibleActions;

            if (mixtures == null) {
                CalibrationChecks = new List<Triple<string, string, double>>();
                Mixtures = new List<MixtureViewModel>();
            } else {
                Mixtures = mixtures.OrderBy(x => x.IsActive).ThenBy(x => x.FlowNumber).ToList();
                // Takes every concentration of every mixture with a default value of 10 and keeps
                // the first entry per NameId, so two mixtures sharing a component id yield one
                // check carrying the first mixture's name.
                CalibrationChecks = mixtures
                    .SelectMany(x => x.Concentrations)
                    .Select(y => new Triple<string, string, double>(y.NameId, y.Name, 10))
                    .GroupBy(z => z.First)
                    .Select(g => g.First())
                    .ToList();
            }
        }


        /// <summary>
        /// Copies a stored schedule and unpacks FlowNumber according to ActionCode; NumMixtures and
        /// CalibrationChecks are settled at the end from the mixtures argument.
        /// </summary>
        public SchedulerViewModel(Veltatec.DataBase.Models.Scheduler model, FlowNames flowNames, List<String> visibleActions, List<MixtureViewModel> mixtures = null) {
            Id = model.Id;
            IsActive = model.IsActive;
            IsSequential = model.IsSequential;

            SecondStr = model.SecondStr;
            MinuteStr = model.MinuteStr;
            HourStr = model.HourStr;
            DayOfMonthStr = model.DayOfMonthStr;
            MonthStr = model.MonthStr;
            DayOfWeekStr = model.DayOfWeekStr;

            ActionCode = model.ActionCode;

            // Parameters is either a CalibrationOptions object or a JObject (as from JSON)
            // converted with ToObject; any other non-null type fails the cast.
            CalibrationOptions model2 = null;
            if (model.Parameters != null) {
                if (model.Parameters.GetType() == typeof(Veltatec.DataBase.Models.CalibrationOptions)) {
                    model2 = (Veltatec.DataBase.Models.CalibrationOptions)model.Parameters;
                } else {
                    model2 = ((Newtonsoft.Json.Linq.JObject)model.Parameters).ToObject<Veltatec.DataBase.Models.CalibrationOptions>();
                }
            }

            if (model.ActionCode == SchedulerAction.Calibration || model.ActionCode == SchedulerAction.CalibrationDemo) {
                if (model2 == null) {
                    // Without options, FlowNumber packs bits 0–7 flow, 8–15 formula, 16–23
                    // mixtures and 24–31 points: 0x03011802 gives flow 2, formula 0x18 = 24, 1
                    // mixture and 3 points.
                    Formula = (model.FlowNumber >> 8) & 0xff;
                    NumMixtures = (model.FlowNumber >> 16) & 0xff;
                    NumPoints = (model.FlowNumber >> 24);
                } else {
                    Formula = model2.Formula;
                    NumPoints = model2.NumPoints;
                    // This value and the unpacked mixture count above are overwritten below from
                    // the mixtures argument.
                    NumMixtures = 1;
                    IsPartialCalibration = model2.IsPartial;
                }
                FlowNumber = model.FlowNumber & 0xff;
                ChannelNum = 1;
            } else if (model.ActionCode == SchedulerAction.VerificationPGH10001 || model.ActionCode == SchedulerAction.VerificationPGH10001Demo) {
                // Verification packs byte 0 flow, byte 1 channel, byte 2 mixture and byte 3
                // detector: 0x02010300 gives flow 0, channel 3, mixture 1 and detector 2, cast to
                // their enums.
                FlowNumber = model.FlowNumber & 0xff;
                ChannelNum = (model.FlowNumber >> 8) & 0xff;
                Mixture = (VerificationMixture)((model.FlowNumber >> 16) & 0xff);
                Detector = (VerificationDetector)((model.FlowNumber >> 24) & 0xff);

                // These parameters are not packed for verification, so they take the usual
                // defaults.
                NumPoints = 3;
                Formula = 18;
                NumMixtures = 1;
            } else {
                // All other actions, VerificationPGH1000 included, use the whole value as the flow
                // index.
                FlowNumber = model.FlowNumber;

                NumPoints = 3;
                NumMixtures = 1;
                Formula = 18;

                ChannelNum = 1;
            }

            FlowNamesInstance = flowNames;

            VisibleActions = visibleActions;

            // NumMixtures is replaced on every path: 0 with no mixtures, else the mixture count,
            // so 4 mixtures passed for a calibration packed with 1 gives 4.
            if (mixtures == null) {
                CalibrationChecks = new List<Triple<string, string, double>>();
                Mixtures = new List<MixtureViewModel>();
                NumMixtures = 0;
            } else {
                Mixtures = mixtures.OrderBy(x => x.IsActive).ThenBy(x => x.FlowNumber).ToList();
                NumMixtures = Mixtures.Count;
                // Checks saved in the options take precedence, each named through ComponentNames
                // with the key as fallback; only with no options are they rebuilt from the
                // mixtures with a value of 10.
                CalibrationChecks = model2?.CalibrationChecks.Select(x => new Triple<string, string, double>(x.Key, ComponentNames.GetResourcesName(x.Key) ?? x.Key, x.Value)).ToList();
                if (CalibrationChecks == null) CalibrationChecks = mixtures
                    .SelectMany(x => x.Concentrations)
                    .Select(y => new Triple<string, string, double>(y.NameId, y.Name, 10))
                    .GroupBy(z => z.First)
                    .Select(g => g.First())
                    .ToList();
            }

        }

        /// <summary>
        /// Returns null for a null model so callers can map optional records without a separate
        /// check.
        /// </summary>
        public static SchedulerViewModel Init(Veltatec.DataBase.Models.Scheduler model, FlowNames flowNames, List<String> visibleActions, List<MixtureViewModel> mixtures = null) {
            if (model == null) {
                return null;
            } else {
                return new SchedulerViewModel(model, flowNames, visibleActions, mixtures);
            }
        }
    }
}
