namespace Veltatec.DataBase.Models
{
    /// <summary>
    /// Audit codes are grouped by hundreds: 1–11 user actions, 101+ calculation settings, 201+
    /// startup settings, 301+ mixtures, 401+ scheduler, 501+ response tables, 601 system time, 701+
    /// component groups, 801+ transformations and parameter sources, 901+ device settings. Logged
    /// values are stored, so never renumber a code.
    /// </summary>
    public enum InterventionCode
    {
        None = 0,

        UserAdd = 1,
        UserEdit = 2,
        UserDelete = 3,
        UserPasswordChange = 4,
        UserLogin = 5,
        UserLogout = 6,

        UserAddFailed = 7,
        UserEditFailed = 8,
        UserDeleteFailed = 9,
        UserPasswordChangeFailed = 10,
        UserLoginFailed = 11,

        CalcBurnoutTemperature = 101,
        CalcMeasureTemperature = 102,
        CalcCalculatedTime = 103,
        CalcIsAtmospherePressure = 104,
        CalcIsGlobalCalibration = 105,
        CalcIsMethaneByDifference = 106,
        CalcIsNormalization = 107,
        CalcExternalComponentAdd = 108,
        CalcExternalComponentEdit = 109,
        CalcExternalComponentDelete = 110,
        CalcIsIgnoreMissingComponents = 111,
        CalcComponentUnitAdd = 112,
        CalcComponentUnitEdit = 113,
        CalcComponentUnitDelete = 114,
        CalcIsUseProcessingTime = 115,
        CalcMainSubstance = 116,
        CalcComponentRangeAdd = 117,
        CalcComponentRangeEdit = 118,
        CalcComponentRangeDelete = 119,
        CalcIsIgnoreMeasuringRange = 120,
        CalcComponentTimeBiasAdd = 121,
        CalcComponentTimeBiasEdit = 122,
        CalcComponentTimeBiasDelete = 123,

        StartupIsAutomationEnabled = 201,
        StartupPurgeTime = 202,
        StartupPurgeTimeEx = 203,
        StartupConditioningTime = 204,
        StartupOnCalibrationErrorAction = 205,
        StartupEnableShutdownByHydrogenLevel = 206,
        StartupHydrogenLFLPercent = 207,
        StartupHydrogenMonitoringRate = 208,

        StartupIsSequentialMode = 209,
        StartupNextSequentialTaskDelay = 210,
        StartupPressureSourceId = 211,
        StartupHydrogenSourceId = 212,
        StartupIsStopFlowBeforeAnalysis = 213,
        StartupIsStopFlowOnIdle = 214,
        StartupIsRebootOnPowerError = 215,
        StartupIsAlwaysChangeFlowAtStart = 216,
        StartupIsSetMethodsOnChangeFlow = 217,

        MixtureAdd = 301,
        MixtureEdit = 302,
        MixtureDelete = 303,

        SchedulerAdd = 401,
        SchedulerEdit = 402,
        SchedulerDelete = 403,

        SchedulerFlowToggle = 404,

        RelativeResponseTableAdd = 501,
        RelativeResponseTableEdit = 502,
        RelativeResponseTableDelete = 503,

        SystemTimeChange = 601,

        ComponentGroupAdd = 701,
        ComponentGroupEdit = 702,
        ComponentGroupDelete = 703,

        ComponentTransformationAdd = 801,
        ComponentTransformationEdit = 802,
        ComponentTransformationDelete = 803,

        ExternalParameterSourceAdd = 804,
        ExternalParameterSourceEdit = 805,
        ExternalParameterSourceDelete = 806,

        BotMethodCooling = 901,
        BotMethodConditioning = 902,
        BotLogicTimeout = 903,
        BotConditioningTimeout = 904,
        BotLogicThreads = 905,
        BotLogicQueueSize = 906,
        BotPreparationType = 907,
        BotNetPreparationHostName = 908,
        BotNetPreparationPort = 909,
        BotNetPreparationStartAddress = 910,
        BotNetPreparationFlowCount = 911,
        BotNetPreparationLinear = 912,
        BotPollingRate = 913,
        BotCalibrationSwitchToFlow = 914,
        BotPathDatabaseDumps = 915,
        BotFlowMethodAdd = 916,
        BotFlowMethodEdit = 917,
        BotFlowMethodDelete = 918,
        BotSensorAdd = 919,
        BotSensorEdit = 920,
        BotSensorDelete = 921,
        BotDeviceID = 922,
        BotDeviceOwner = 923,
        BotVerificationServer = 924,
        BotVerificationOptionsAdd = 925,
        BotVerificationOptionsEdit = 926,
        BotVerificationOptionsDelete = 927,
        BotPUKDOType = 928,
        BotPUKDOSettings = 929
    }
}
