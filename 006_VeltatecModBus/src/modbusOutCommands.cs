using System.Linq;

namespace Veltatec.Modbus
{
    /// <summary>
    /// Identifiers of commands that can be performed by a Veltatec analyzer.
    /// </summary>
    public enum InCommand
    {
        /// <summary>
        /// Unrecognised incoming command (planned by security reasons, if wrong commands are possible)
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Performs analysis of the sample supplied in a syringe
        /// </summary>
        StartAnalysis = 1,

        /// <summary>
        /// Performs analysis of a calibration sample, supplied in a syringe
        /// </summary>
        StartCalibration = 2,

        /// <summary>
        /// Preparation started message
        /// </summary>
        PreparationStarted = 3,

        /// <summary>
        /// Preparation completed successfully
        /// </summary>
        PreparationComplete = 4,

        /// <summary>
        /// Preparation ended with an error
        /// </summary>
        PreparationError = 5,

        /// <summary>
        /// Enables sequential sample analysis automation (deprecated)
        /// </summary>
        EnableAutomation = 6,

        /// <summary>
        /// Disables sequential sample analysis automation
        /// </summary>
        DisableAutomation = 7,

        /// <summary>
        /// Sets automation mode to sequential (default mode after power on)
        /// </summary>
        SetAutomationModeSequential = 8,

        /// <summary>
        /// Sets automation mode to time-based
        /// </summary>
        SetAutomationModeTimeBased = 9,

        /// <summary>
        /// Enables a flow to participate in the sample analysis sequence (for sequential mode)
        /// </summary>
        EnableFlowInSequence = 10,

        /// <summary>
        /// Disables a flow from participating in the sample analysis sequence (for sequential mode)
        /// </summary>
        DisableFlowInSequence = 11,

        /// <summary>
        /// Enables all flows to participate in the sample analysis sequence
        /// </summary>
        EnableAllFlowsInSequence = 12,

        /// <summary>
        /// Disables all flows from participating in the sample analysis sequence
        /// </summary>
        DisableAllFlowsInSequence = 13,

        /// <summary>
        /// Resets the sequence to the first flow
        /// </summary>
        ResetSequence = 14,

        /// <summary>
        /// Sets the analysis time between samples in seconds
        /// </summary>
        SetAnalysisTime = 15,
    }

    /// <summary>
    /// Identifiers of outgoing commands that are published during analysis.
    /// </summary>
    public enum OutCommand
    {
        /// <summary>
        /// Command name not recognised.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Command to start preparation
        /// </summary>
        StartPreparation = 1,

        /// <summary>
        /// Notifies that the analysis is completed.
        /// </summary>
        AnalysisEnded = 2,

        /// <summary>
        /// Command to start manual preparation
        /// </summary>
        StartManualPreparation = 3,
    }

    /// <summary>
    /// Identifies stages of startup sequence.
    /// </summary>
    public enum PreparationState
    {
        /// <summary>
        /// The enum has no inline notes, so the meaning of each stage is taken from its name alone;
        /// do not renumber, since the values are fixed.
        /// </summary>
        NotStarted = 0,
        /// <summary>
        /// Starting comes between NotStarted and Started.
        /// </summary>
        Starting = 1,
        Started = 2,
        /// <summary>
        /// Completed and Error are the two end stages of a preparation run.
        /// </summary>
        Completed = 3,
        /// <summary>
        /// Error is the failed end stage of preparation.
        /// </summary>
        Error = 4
    }
}
