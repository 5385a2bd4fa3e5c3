/*
 * Error codes laid out in numeric bands, 0–21, 100–109, then the single codes 200, 300 and 400,
 * followed by alias names that only reuse those values.
 */
namespace Veltatec.DataBase.Models
{
    public enum ErrorCodeBot
    {
        Reserved0 = 0,
        Reserved1 = 1,
        IntegrityCheckFailed = 2,
        UnexpectedShutdown = 3,
        HydrogenSensorFault = 4,
        HydrogenSensorExcess = 5,
        TempSensorFault = 6,
        TempSensorExcess = 7,
        FlowmeterSensorFault = 8,
        FlowmeterSensorExcess = 9,
        FASWSensorFault = 10,
        FASWSensorExcess = 11,
        KongPrimaSensorFault = 12,
        KongPrimaSensorExcess = 13,
        CalibrationError = 14,
        MIDA15SensorFault = 15,
        MIDA15SensorExcess = 16,
        Korund001MRSSensorFault = 17,
        Korund001MRSSensorExcess = 18,
        GenericSensorFault = 19,
        GenericSensorExcess = 20,
        IntegrityCheckFixedFailed = 21,

        LogicErrorDefectChromatogram = 100,
        LogicErrorPreparation = 101,
        LogicErrorExternalParameters = 102,
        LogicErrorChromatogramFiles = 103,
        LogicErrorNoMethodsChannelsForFlow = 104,
        LogicErrorNoActiveCalibration = 105,
        LogicErrorDeviceConnection = 106,
        LogicErrorFlowSwitching = 107,
        LogicErrorTimeout = 108,
        LogicErrorComponentTime = 109,

        HydrogenLFLPercentShutdown = 200,

        VerificationError = 300,

        ValidationError = 400,
        /// <summary>
        /// From here on no new values appear: None, NoneError, NotError and Default are all 0,
        /// which is also default(ErrorCodeBot).
        /// </summary>
        None = Reserved0,
        NoneError = Reserved0,
        NotError = Reserved0,
        Default = Reserved0,
        /// <summary>
        /// Many names share one code, e.g. AnalysisProcessorCalculationError, IncorrectAssay,
        /// InvalidMeasurement and Measure100 all equal 100, and TearDownError equals 108;
        /// Enum.ToString on such a value may return any of its names, and a switch cannot list two
        /// of them as separate case labels.
        /// </summary>
        AnalysisProcessorCalculationError = LogicErrorDefectChromatogram,
        IncorrectAssay = LogicErrorDefectChromatogram,
        InvalidMeasurement = LogicErrorDefectChromatogram,
        Measure100 = LogicErrorDefectChromatogram,
        PreparationAlreadyRunning = LogicErrorPreparation,
        ErrorGettingExternalData = LogicErrorExternalParameters,
        ExternalParameterError = LogicErrorExternalParameters,
        FewChromatogramFiles = LogicErrorChromatogramFiles,
        NotEnoughFiles = LogicErrorChromatogramFiles,
        NoMethodsAndChannelsAssignedToFlow = LogicErrorNoMethodsChannelsForFlow,
        CalibrationCurveMissing = LogicErrorNoActiveCalibration,
        VeltatecConnectionError = LogicErrorDeviceConnection,
        ErrorSwitchFlow = LogicErrorFlowSwitching,
        FlowStopError = LogicErrorFlowSwitching,
        TearDownError = LogicErrorTimeout,
    }
}
