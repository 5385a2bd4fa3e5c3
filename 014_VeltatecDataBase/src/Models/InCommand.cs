/*
 * Incoming commands numbered 0–23, where Unknown (0) is the default value; of the names declared
 * after None, only 19–23 add new numbers.
 */
namespace Veltatec.DataBase.Models
{
    public enum InCommand
    {
        Unknown = 0,

        StartAnalysis = 1,
        StartCalibration = 2,
        StartValidation = 3,

        PreparationStarted = 4,
        PreparationComplete = 5,
        PreparationError = 6,

        EnableAutomation = 7,
        DisableAutomation = 8,

        SetAutomationModeSequential = 9,
        SetAutomationModeTimeBased = 10,

        EnableFlowInSequence = 11,
        DisableFlowInSequence = 12,

        EnableAllFlowsInSequence = 13,
        DisableAllFlowsInSequence = 14,

        ResetSequence = 15,

        SetAnalysisTime = 16,
        ValidationFailure = 17,

        StartManualAnalysis = 18,
        /// <summary>
        /// None is only another name for Unknown (0).
        /// </summary>
        None = Unknown,
        AutomationStartCheckingProperties = 19,
        AutomationStartWashing = 20,
        PreparationStartFilling = 21,
        PreparationStopFilling = 22,
        PreparationSycnTime = 23,
        PreparationStart = PreparationStarted,
        /// <summary>
        /// The Automation* and SequenceScheduler* names reuse earlier numbers, e.g.
        /// AutomationSetNonSequential equals SetAutomationModeTimeBased (10) and PreparationStart
        /// equals PreparationStarted (4), so a switch cannot have both names of a pair as case
        /// labels, and Enum.ToString may return either name.
        /// </summary>
        AutomationStartAnalysis = StartAnalysis,
        AutomationStartCalibration = StartCalibration,
        AutomationEnableAutomation = EnableAutomation,
        AutomationDisableAutomation = DisableAutomation,
        AutomationSetSequential = SetAutomationModeSequential,
        AutomationSetNonSequential = SetAutomationModeTimeBased,
        AutomationSequenceReset = ResetSequence,
        SequenceSchedulerEnableFlow = EnableFlowInSequence,
        SequenceSchedulerDisableFlow = DisableFlowInSequence,
        SequenceSchedulerEnableAllFlows = EnableAllFlowsInSequence,
        SequenceSchedulerDisableAllFlows = DisableAllFlowsInSequence,
    }
}
