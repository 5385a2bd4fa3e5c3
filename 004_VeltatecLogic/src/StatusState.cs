namespace Veltatec.Logic
{
    /// <summary>
    /// State of a logic's cycle: None, then the assay stages in order, then processing and the end.
    /// The logics name the same states in several ways.
    /// </summary>
    public enum StatusState
    {
        None,
        RunAssayBegin,
        RunAssayStart,
        RunAssayWait,
        RunProcessing,
        Completed,
        Start = None,
        Ready = None,
        RunAssayMethod = RunAssayBegin,
        PrepareRunAssayMethod = RunAssayStart,
        WaitRunAssayMethod = RunAssayWait,
        Processing = RunProcessing,
        Busy = RunProcessing,
        Working = RunProcessing,
        Running = RunProcessing,
        Analyze = RunProcessing,
        AnalysisEnded = RunProcessing,
        SerialDevicesWork = RunProcessing,
        Completing = Completed,
        Error = Completed,
        End = Completed,
        Wait = Completed
    }

    public static class CalibrationLogicFlags
    {
        /// <summary>
        /// IsCalibrationLogic of a calibration: bit 8 of the channel flow value.
        /// </summary>
        public const int Calibration = 1;
    }
}
