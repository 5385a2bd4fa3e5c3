/*
 * Backs the form that starts a scheduler action on a flow. It holds the chosen action, flow, point
 * count, mixture count, formula, verification detector and mixture, plus per-component calibration
 * checks. ActionCodeSelectList decides which actions can be picked by filtering the enum against
 * VisibleActions, two app settings and the requested action category, using three fixed name
 * arrays. The constructor that takes mixtures sorts them and derives one calibration check per
 * distinct component, while the parameterless one gives empty lists and the same defaults. The
 * other select lists are rebuilt on every read from fixed ranges, enums and localized names.
 */
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.WebConsole.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Configuration;
using System.Linq;
using System.Web.Mvc;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class SchedulerRunViewModel
    {
        /// <summary>
        /// These names are compared as text against SchedulerAction member names, so an entry
        /// matches only when spelled exactly like the enum member.
        /// </summary>
        private static readonly string[] calibrationActions = { "CalibrationGost3137172008", "CalibrationStatic", "CalibrationGost533672009", "CalibrationGost533672009Linear", "GenericCalibration", "CalibrationDemo", "CalibrationGost347232021", "CalibrationGost347232021Linear", "CalibrationGost3137172020B", "CalibrationGost3137172020C2", "CalibrationControlGost3137172020C2", "CalibrationGost352282024" };
        private static readonly string[] verificationActions = { "VerificationPGH1000", "VerificationPGH10001", "VerificationPGH10001Demo" };
        /// <summary>
        /// CalibrationDemo and VerificationPGH10001Demo are also in the calibration and
        /// verification arrays, so they must pass both the demo filter and their category filter.
        /// </summary>
        private static readonly string[] demoActions = { "AnalysisDemo", "CalibrationDemo", "VerificationPGH10001Demo" };

        /// <summary>
        /// Chooses which category of actions ActionCodeSelectList offers.
        /// </summary>
        public SchedulerRunActionTypes ActionTypes { get; set; }

        public SchedulerRunViewModel(FlowNames flowNamesInstance, List<string> visibleActions, SchedulerRunActionTypes actionTypes, List<MixtureViewModel> mixtures = null)
        {
            FlowNamesInstance = flowNamesInstance;
            ActionTypes = actionTypes;
            NumPoints = 3;
            Formula = 18;
            VisibleActions = visibleActions;

            // Without mixtures, both lists are set to empty rather than left null.
            if (mixtures == null)
            {
                CalibrationChecks = new List<Triple<string, string, double>>();
                Mixtures = new List<MixtureViewModel>();
            }
            else
            {
                // Ordering by IsActive puts inactive mixtures (false) before active ones, and each
                // group is sorted by flow number.
                Mixtures = mixtures.OrderBy(x => x.IsActive).ThenBy(x => x.FlowNumber).ToList();
                // Flattens the concentrations of every mixture, seeds each with 10 as its third
                // value, and keeps the first entry per NameId. For example, two mixtures that both
                // hold the same component yield a single check. This reads the unsorted mixtures
                // argument, so "first" follows the caller's order.
                CalibrationChecks = mixtures.SelectMany(x => x.Concentrations)
                    .Select(y => new Triple<string, string, double>(y.NameId, y.Name, 10)).GroupBy(z => z.First)
                    .Select(g => g.First()).ToList();
            }
        }

        /// <summary>
        /// Leaves FlowNamesInstance null and ActionTypes at its enum default.
        /// </summary>
        public SchedulerRunViewModel()
        {
            NumPoints = 3;
            Formula = 18;
            VisibleActions = new List<string>();
            CalibrationChecks = new List<Triple<string, string, double>>();
            Mixtures = new List<MixtureViewModel>();
        }

        /// <summary>
        /// Must be non-null when ActionCodeSelectList is read, because the filter calls Contains on
        /// it.
        /// </summary>
        public List<string> VisibleActions { get; set; }

        public FlowNames FlowNamesInstance { get; set; }

        [Required]
        [Display(Name = "VmSchedulerRunActionCode", ResourceType = typeof(Resources.Resources))]
        public SchedulerAction ActionCode { get; set; }

        [Display(Name = "VmSchedulerRunFlowNumber", ResourceType = typeof(Resources.Resources))]
        public int FlowNumber { get; set; }

        [Display(Name = "VmSchedulerRunNumPoints", ResourceType = typeof(Resources.Resources))]
        public int NumPoints { get; set; }

        [Display(Name = "VmSchedulerRunNumMixtures", ResourceType = typeof(Resources.Resources))]
        public int NumMixtures { get; set; }

        [Display(Name = "VmSchedulerRunFormula", ResourceType = typeof(Resources.Resources))]
        public int Formula { get; set; }

        [Display(Name = "VmVerificationResultsDetector", ResourceType = typeof(Resources.Resources))]
        public VerificationDetector Detector { get; set; }

        [Display(Name = "VmVerificationResultsMixture", ResourceType = typeof(Resources.Resources))]
        public VerificationMixture Mixture { get; set; }

        [Display(Name = "VmSchedulerRunCalibrationCheck", ResourceType = typeof(Resources.Resources))]
        public List<Triple<string, string, double>> CalibrationChecks { get; set; }

        public List<MixtureViewModel> Mixtures { get; set; }

        [Display(Name = "VmSchedulerRunIsPartialCalibration", ResourceType = typeof(Resources.Resources))]
        public bool IsPartialCalibration { get; set; }

        /// <summary>
        /// Looks up a resource named VmDetectorName plus the enum name in the resource culture.
        /// When no entry exists, it falls back to the raw name.
        /// </summary>
        private static string GetDetectorName(string detector)
        {
            return Resources.Resources.ResourceManager.GetString(string.Format("VmDetectorName{0}", detector),
                Resources.Resources.Culture) ?? detector;
        }

        private static string GetMixtureName(string mixture)
        {
            return Resources.Resources.ResourceManager.GetString(string.Format("VmMixtureName{0}", mixture),
                Resources.Resources.Culture) ?? mixture;
        }

        public SelectList ActionCodeSelectList
        {
            get
            {
                // Each setting counts as on only when its value is exactly "1"; a missing key or
                // any other value hides that group of actions.
                var demoActionsSetting = ConfigurationManager.AppSettings["SchedulerDemoActions"];
                var isDemo = (demoActionsSetting != null && demoActionsSetting == "1");

                var verificationActionsSetting = ConfigurationManager.AppSettings["ShowVerificationPage"];
                var isVerification = verificationActionsSetting != null && verificationActionsSetting == "1";

                // Keeps enum order. An action is listed only if it is in VisibleActions, is not a
                // demo action unless demo is on, and is not a verification action unless
                // verification is on. It must also fit ActionTypes: All keeps every remaining
                // name, Measurements drops calibration and verification names, Calibrations keeps
                // only calibration names, and any other value keeps only verification names.
                var items = Enum.GetNames(typeof(SchedulerAction))
                    .Where(x => VisibleActions.Contains(x))
                    .Where(x => isDemo || System.Array.IndexOf(demoActions, x) < 0)
                    .Where(x => isVerification || System.Array.IndexOf(verificationActions, x) < 0)
                .Where(x => ActionTypes == SchedulerRunActionTypes.All ||
                            (ActionTypes == SchedulerRunActionTypes.Measurements
                                ? !calibrationActions.Contains(x) && !verificationActions.Contains(x)
                                : ActionTypes == SchedulerRunActionTypes.Calibrations
                                    ? calibrationActions.Contains(x)
                                    : verificationActions.Contains(x)))
                    .Select(x => new SelectListItem
                    {
                        Text = ActionNames.GetActionName(x),
                        Value = x
                    }).ToList();
                return new SelectList(items, "Value", "Text");
            }
        }

        public SelectList FlowNumberSelectList
        {
            get
            {
                // Built the same way as the report flow list: from FlowNames when set, or else
                // values 0–31 shown as 1–32.
                var items = FlowNamesInstance != null
                    ? FlowNamesInstance.GetList().Select(x => new SelectListItem
                    {
                        Text = x.Value,
                        Value = x.Key.ToString(Resources.Resources.Culture)
                    }).ToList()
                    : Enumerable.Range(0, 32)
                        .Select(x => new SelectListItem
                        {
                            Text = (x + 1).ToString(Resources.Resources.Culture),
                            Value = x.ToString(Resources.Resources.Culture)
                        }).ToList();

                return new SelectList(items, "Value", "Text");
            }
        }

        public SelectList NumPointsSelectList
        {
            get
            {
                // Offers 1–10 points; the constructors' default of 3 lies within that range.
                var items = Enumerable.Range(1, 10)
                    .Select(x => new SelectListItem
                    {
                        Text = x.ToString(Resources.Resources.Culture),
                        Value = x.ToString(Resources.Resources.Culture)
                    }).ToList();

                return new SelectList(items, "Value", "Text");
            }
        }

        public SelectList NumMixturesSelectList
        {
            get
            {
                // Offers 1–5 mixtures, with value and text equal.
                var items = Enumerable.Range(1, 5)
                    .Select(x => new SelectListItem
                    {
                        Text = x.ToString(Resources.Resources.Culture),
                        Value = x.ToString(Resources.Resources.Culture)
                    }).ToList();

                return new SelectList(items, "Value", "Text");
            }
        }


        public SelectList FormulaSelectList
        {
            get
            {
                // 18 heads the list in its own group, while 28 and the generated entries share the
                // second group.
                var grp = new SelectListGroup() { Name = "Classic" };
                var sqgrp = new SelectListGroup() { Name = "Square" };
                var items = new List<SelectListItem>
                {
                    new SelectListItem { Text = FormulaNames.GetFormulaName(18), Value = "18", Group = grp },
                    new SelectListItem { Text = FormulaNames.GetFormulaName(28), Value = "28", Group = sqgrp }
                };
                // Adds formulas 0 through 17, since the range count 0x12 is 18. Together with 18
                // and 28, the list has 20 entries and no value repeats.
                items.AddRange(Enumerable.Range(0, 0x12)
                    .Select(x => new SelectListItem
                    {
                        Text = FormulaNames.GetFormulaName(x),
                        Value = x.ToString(Resources.Resources.Culture),
                        Group = sqgrp
                    }).ToList());

                return new SelectList(items, "Value", "Text");
            }
        }

        /// <summary>
        /// One entry per VerificationDetector member: the value is the member name and the text is
        /// its localized name, or the name itself.
        /// </summary>
        public static SelectList DetectorSelectList
        {
            get
            {
                var items = Enum.GetNames(typeof(VerificationDetector))
                .Select(x => new SelectListItem
                {
                    Text = GetDetectorName(x),
                    Value = x
                }).ToList();

                return new SelectList(items, "Value", "Text");
            }
        }

        /// <summary>
        /// Same pattern as DetectorSelectList, using VerificationMixture members and the
        /// VmMixtureName resources.
        /// </summary>
        public static SelectList MixtureSelectList
        {
            get
            {
                var items = Enum.GetNames(typeof(VerificationMixture))
                .Select(x => new SelectListItem
                {
                    Text = GetMixtureName(x),
                    Value = x
                }).ToList();

                return new SelectList(items, "Value", "Text");
            }
        }
    }
}
