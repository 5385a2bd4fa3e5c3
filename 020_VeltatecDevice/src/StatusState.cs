namespace Veltatec.Device
{
    /// <summary>
    /// Состояния запуска анализа
    /// </summary>
    public enum StatusState
    {
        /// <summary>
        /// Values are explicit, so reordering members keeps their numbers. Keep them stable
        /// wherever they are stored or compared as ints.
        /// </summary>
        StartAssay = 0,
        StartChannels = 1,
        WaitAssay = 2,
        Processing = 3,
        Stop = 4,
        // Names the logics use: idle and finished are Stop, the stages of a cycle in order.
        None = Stop,
        Start = Stop,
        Ready = Stop,
        Completing = Stop,
        Completed = Stop,
        Error = Stop,
        End = Stop,
        Wait = Stop,
        RunAssayBegin = StartAssay,
        RunAssayMethod = StartAssay,
        RunAssayStart = StartChannels,
        PrepareRunAssayMethod = StartChannels,
        RunAssayWait = WaitAssay,
        WaitRunAssayMethod = WaitAssay,
        RunProcessing = Processing,
        Running = Processing,
        Working = Processing,
        Busy = Processing,
        Analyze = Processing,
        AnalysisEnded = Processing,
        SerialDevicesWork = Processing,
    }
}
