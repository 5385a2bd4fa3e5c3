/*
 * Builds an editable form model of the web console options from a WebOptions record. Scalar
 * settings are copied straight across. Four lists (components, properties, flow names and
 * scheduler actions) are built so that entries named in the record are marked visible and the
 * remaining known entries are appended as hidden. Each row type pairs an identifier with a display
 * name and a Visible flag that a form can toggle. Scheduler actions in three named groups are
 * filtered out of the action list unless matching appSettings keys equal "1".
 */
using Veltatec.DataBase.Models;
using Veltatec.WebConsole.Global.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web;
using System.Web.Mvc;


namespace Veltatec.WebConsole.Models.ViewModels
{
    public class ConsoleComponentViewModel
    {
        public string NameId { get; set; }
        public string Name { get; set; }
        public bool Visible { get; set; }
    }


    public class ConsolePropertyViewModel
    {
        public string NameId { get; set; }
        public string Name { get; set; }
        public bool Visible { get; set; }
    }


    public class ConsoleFlowNameViewModel
    {
        public int FlowNumber { get; set; }
        public string Name { get; set; }
        public bool Visible { get; set; }
    }


    public class ConsoleActionViewModel
    {
        public string NameId { get; set; }
        public string Name { get; set; }
        public bool Visible { get; set; }
    }


    public class ConsoleViewModel
    {
        [Required]
        [Display(Name = "VmConsoleCultureName", ResourceType = typeof(Resources.Resources))]
        public string CultureName { get; set; }

        /// <summary>
        /// The select list is rebuilt on every read from CultureHelper.CulturesImplemented and
        /// depends on no instance state.
        /// </summary>
        public static SelectList CultureNameSelectList { get => new SelectList(CultureHelper.CulturesImplemented); }


        [Required]
        [Display(Name = "VmConsoleNumberOfDigits", ResourceType = typeof(Resources.Resources))]
        public int NumberOfDigits { get; set; }


        /// <summary>
        /// Values below 2 fail model validation.
        /// </summary>
        [Required]
        [Range(2, Int32.MaxValue)]
        [Display(Name = "VmConsoleHomeRefreshRate", ResourceType = typeof(Resources.Resources))]
        public int HomeRefreshRate { get; set; }


        [Required]
        [Display(Name = "VmConsoleRoundGOST", ResourceType = typeof(Resources.Resources))]
        public bool RoundGOST { get; set; }


        [Required]
        [Display(Name = "VmConsoleRoundPCPGOST", ResourceType = typeof(Resources.Resources))]
        public bool RoundPCPGOST { get; set; }


        [Required]
        [Display(Name = "VmConsoleHideGroupedComponents", ResourceType = typeof(Resources.Resources))]
        public bool HideGroupedComponents { get; set; }


        [Required]
        [Display(Name = "VmConsoleShowTransformedComponentsRawValues", ResourceType = typeof(Resources.Resources))]
        public bool ShowTransformedComponentsRawValues { get; set; }


        public bool EnableManualCalibrationActivation { get; set; }


        [Display(Name = "VmConsoleComponents", ResourceType = typeof(Resources.Resources))]
        public List<ConsoleComponentViewModel> Components { get; set; }


        [Display(Name = "VmConsoleProperties", ResourceType = typeof(Resources.Resources))]
        public List<ConsolePropertyViewModel> Properties { get; set; }


        [Display(Name = "VmConsoleFlowNames", ResourceType = typeof(Resources.Resources))]
        public List<ConsoleFlowNameViewModel> FlowNames { get; set; }


        [Display(Name = "VmConsoleActions", ResourceType = typeof(Resources.Resources))]
        public List<ConsoleActionViewModel> Actions { get; set; }


        /// <summary>
        /// The three action groups are compared by exact string match against action names.
        /// "VerificationPGH10001Demo" is in both the demo and verification groups, so it is kept
        /// only when both settings are on.
        /// </summary>
        private static readonly string[] demoActions = new string[] { "AnalysisDemo", "CalibrationDemo", "VerificationPGH10001Demo" };

        private static readonly string[] internalActions = new string[] { "Cooling", "EmergencyCooling", "ManualAnalysis" };

        private static readonly string[] verificationActions = new string[] { "VerificationPGH1000", "VerificationPGH10001", "VerificationPGH10001Demo" };


        public ConsoleViewModel() { }


        /// <summary>
        /// The record and its Components, Properties, FlowNames and Actions collections must be
        /// non-null, because they are used without checks. Init filters out a null record.
        /// </summary>
        public ConsoleViewModel(WebOptions model)
        {
            CultureName = model.CultureName;
            NumberOfDigits = model.NumberOfDigits;
            HomeRefreshRate = model.HomeRefreshRate;
            RoundGOST = model.RoundGOST;
            RoundPCPGOST = model.RoundPCPGOST;
            HideGroupedComponents = model.HideGroupedComponents;
            ShowTransformedComponentsRawValues = model.ShowTransformedComponentsRawValues;
            EnableManualCalibrationActivation = model.EnableManualCalibrationActivation;

            // The display name falls back to the raw id when no resource name exists for it.
            Components = model.Components.ConvertAll(x => new ConsoleComponentViewModel { NameId = x, Name = ComponentNames.GetResourcesName(x) ?? x, Visible = true });

            // Any component known to ComponentNames but absent from the record is added as hidden.
            // Matching is by exact, case-sensitive string comparison.
            foreach (var component in ComponentNames.GetResourcesList())
                if (!model.Components.Exists(x => x == component.Key))
                    Components.Add(new ConsoleComponentViewModel { NameId = component.Key, Name = component.Value, Visible = false });

            // true sorts after false, so descending order puts visible rows first, and each group
            // is then sorted by display name. This discards the record's own component order.
            Components = Components.OrderByDescending(x => x.Visible).ThenBy(x => x.Name).ToList();

            // Unlike components, visible properties keep the record's order. Only the hidden ones
            // are sorted, by NameId, and appended after them.
            Properties = model.Properties.ConvertAll(x => new ConsolePropertyViewModel { NameId = x, Name = PropertyNames.GetName(x), Visible = true });

            var notVisibleProperties = new List<ConsolePropertyViewModel>();

            foreach (var property in PropertyNames.GetResourcesList())
                if (!model.Properties.Exists(x => x == property.Key))
                    notVisibleProperties.Add(new ConsolePropertyViewModel { NameId = property.Key, Name = property.Value, Visible = false });

            Properties.AddRange(notVisibleProperties.OrderBy(x => x.NameId));

            // A flow is visible only when Second is exactly "1". For example, "0", "true" or null
            // all give a hidden flow.
            FlowNames = model.FlowNames.Select(x => new ConsoleFlowNameViewModel { FlowNumber = x.First, Name = x.Third, Visible = x.Second == "1" }).ToList();

            // Adds an empty, hidden placeholder for each number 0 to 31 that the record lacks. For
            // example, a record with flows 1 and 5 gets 30 placeholders, giving 32 rows. Numbers
            // outside 0–31 in the record are kept as they are.
            for (int i = 0; i < 32; i++)
                if (!FlowNames.Exists(x => x.FlowNumber == i))
                    FlowNames.Add(new ConsoleFlowNameViewModel { FlowNumber = i, Name = "", Visible = false });

            FlowNames = FlowNames.OrderBy(x => x.FlowNumber).ToList();

            // A missing key, or any value other than exactly "1", leaves the group switched off.
            string sValue = System.Configuration.ConfigurationManager.AppSettings["SchedulerDemoActions"];
            bool isShowDemo = sValue != null && sValue == "1";

            sValue = System.Configuration.ConfigurationManager.AppSettings["SchedulerInternalActions"];
            bool isShowInternal = sValue != null && sValue == "1";

            sValue = System.Configuration.ConfigurationManager.AppSettings["ShowVerificationPage"];
            bool isVerification = sValue != null && sValue == "1";

            // Visible actions come from the record, minus any action in a switched-off group. For
            // example, with only SchedulerDemoActions=1, "AnalysisDemo" stays, "Cooling" is
            // dropped, and "VerificationPGH10001Demo" is dropped by the verification filter.
            Actions = model.Actions.Where(x => isShowInternal || Array.IndexOf(internalActions, x) < 0)
                                   .Where(x => isShowDemo || Array.IndexOf(demoActions, x) < 0)
                                   .Where(x => isVerification || Array.IndexOf(verificationActions, x) < 0)
                                   .Select(x => new ConsoleActionViewModel { NameId = x, Name = ActionNames.GetActionName(x), Visible = true }).ToList();

            // The set is used only for membership tests against the record's actions, including
            // those just filtered out.
            var allActions = new HashSet<string>(model.Actions);

            // Every SchedulerAction member that the record lacks and that passes the same three
            // group filters is added as hidden. Record entries that are not enum members still
            // appear as visible.
            foreach (string action in Enum.GetNames(typeof(SchedulerAction)))
                if (!allActions.Contains(action) && (isShowDemo || Array.IndexOf(demoActions, action) < 0)
                                                 && (isShowInternal || Array.IndexOf(internalActions, action) < 0)
                                                 && (isVerification || Array.IndexOf(verificationActions, action) < 0))

                    Actions.Add(new ConsoleActionViewModel { NameId = action, Name = ActionNames.GetActionName(action), Visible = false });

            // Uses the same ordering as components: visible first, then by display name.
            Actions = Actions.OrderByDescending(x => x.Visible).ThenBy(x => x.Name).ToList();
        }


        /// <summary>
        /// Returns null for a null record instead of letting the constructor fail on it.
        /// </summary>
        public static ConsoleViewModel Init(WebOptions model)
        {
            if (model == null)
                return null;

            return new ConsoleViewModel(model);
        }

    }
}
