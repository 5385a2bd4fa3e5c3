namespace Veltatec.ModBus
{
    /// <summary>
    /// LT to RNG are comparison functions; RNG tests a value against a range.
    /// </summary>
    public enum ModbusParamFuncType
    {
        None,
        AVG,
        AVG_Hour_Current,
        AVG_Day_Current,
        AVG_Hour_Closed,
        AVG_Day_Closed,
        LT,  //Less Then         <
        GT,  //Greater Then      >
        EQ,  //Equal             ==
        LTE, //Less Or Equal     <=
        GTE, //Greater Or Equal  >=
        RNG, //Range 
    }
    
    /// <summary>
    /// The numeric values follow declaration order, so inserting a member shifts every later value.
    /// </summary>
    public enum ModbusParamInternalType
    {
        None,
        Component,
        UComponent,
        ComponentArea,
        ComponentTime,
        ComponentWidthAtHalfHeight,
        ComponentHeight,
        ComponentRangeMin,
        ComponentRangeMax,
        RawComponent,
        RawUComponent,
        Property,
        UProperty,
        AssayDate,
        AssayType,
        AvgFromDate,
        Mixture,
        Error,
        Device,
        SystemDate,
        Intervention,
        ErrorMessage,
        Signal,
        IsArchiveMode,
        ContractHour,
        Sensor,
        Preparation,
        VaporPhaseSampler,
        MethodChecksum,
        InParam,
        IsAuditDone,
        Lat
    }

    /// <summary>
    /// Filling state of the sample preparation, sent with "preparation_setstate".
    /// </summary>
    public enum PreparationStatus
    {
        Filling = 1,
        Filled = 2
    }

    /// <summary>
    /// Result of an external validation, written by the master to InParam.ValidationResult.
    /// </summary>
    public enum ExternalValidationResult
    {
        Failure = 2
    }
}
