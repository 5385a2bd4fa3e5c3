/*
 * Holds the live device state shown on the home page. All inputs are plain settable properties,
 * and the computed properties turn raw codes and keys from them into localized text at read time.
 * CurrentError, CurrentActions and CurrentStages must be set before ErrorMessage,
 * CurrentActionNames or CurrentStageNames are read, because those getters dereference them without
 * null checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Veltatec.DataBase;


namespace Veltatec.WebConsole.Models.ViewModels
{
    public class HomeViewModel
    {
        #region Properties

        #region Column2

        public string IpAddress { get; set; }

        public int DeviceMode { get; set; }

        public string DeviceModeName => VeltatecDeviceMode.GetMessage(DeviceMode);

        [Display(Name = nameof(Resources.Resources.VmErrorMessageMessage), ResourceType = typeof(Resources.Resources))]
        public string ErrorMessage => $"{CurrentError.Second} {Messages.GetMessage((ushort) (CurrentError.First / 100000), (ushort) (CurrentError.First % 100000))}";

        public List<string> CurrentActionNames
        {
            get
            {
                var list = new List<string>();
                foreach (var name in CurrentActions)
                {
                    // A blank entry shows as "—". Otherwise the key "VmSchedulerActionName" plus
                    // the name is looked up in the current resource culture;
                    // ResourceManager.GetString returns null for a missing key, so an unknown name
                    // is shown as is. The result keeps the order and count of CurrentActions.
                    list.Add(string.IsNullOrWhiteSpace(name) ? "—" : Resources.Resources.ResourceManager.GetString($"VmSchedulerActionName{name}", Resources.Resources.Culture) ?? name);
                }
                return list;
            }
        }

        public List<string> CurrentStageNames
        {
            get
            {
                var list = new List<string>();
                foreach (var name in CurrentStages)
                {
                    // Same rule as CurrentActionNames, with the key prefix "CurrentStage"; for
                    // example, "Idle" is looked up as "CurrentStageIdle".
                    list.Add(string.IsNullOrWhiteSpace(name) ? "—" : Resources.Resources.ResourceManager.GetString($"CurrentStage{name}", Resources.Resources.Culture) ?? name);
                }
                return list;
            }
        }

        #endregion

        #region Column3

        public List<ChromatogramViewModel> Chromatograms { get; set; }

        public List<SensorDataViewModel> Sensors { get; set; }

        public bool IsAutomationEnabled { get; set; }

        public List<int> AnalysisTimes { get; set; }

        public List<long> AnalysisStartedTimes { get; set; }

        public List<string> AnalysingFlows { get; set; }

        public Pair<int, DateTime> CurrentError { get; set; }

        public List<string> CurrentActions { get; set; }

        public long CurrentDeviceTime { get; set; }

        public List<string> CurrentStages { get; set; }

        public List<string> CurrentChromatogramCounters { get; set; }

        public List<int> PurgeTimes { get; set; }

        public List<long> PurgeStartedTimes { get; set; }

        #endregion

        #endregion
    }
}
