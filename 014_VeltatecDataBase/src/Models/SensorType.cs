namespace Veltatec.DataBase.Models
{
    /// <summary>
    /// Тип датчика
    /// </summary>
    public enum SensorType
    {
        /// <summary>
        /// Не установлен
        /// </summary>
        None,
        /// <summary>
        /// Константа
        /// </summary>
        Constant,
        /// <summary>
        /// ModbusTCP
        /// </summary>
        ModbusTCP,
        /// <summary>
        /// ModbusRTU
        /// </summary>
        ModbusRTU,
        /// <summary>
        /// Температура
        /// </summary>
        Temperature,
        /// <summary>
        /// Водород
        /// </summary>
        Hydrogen,
        /// <summary>
        /// Расходомер
        /// </summary>
        Flowmeter,
        /// <summary>
        /// ВИП-2МР-4М Кольчуга
        /// </summary>
        KongPrima,
        /// <summary>
        /// ФАСВт точка росы
        /// </summary>
        FASWDewPoint,
        /// <summary>
        /// ФАСВ расчетная точка росы
        /// </summary>
        FASWCalculatedDewPoint,
        /// <summary>
        /// МИДА-15
        /// </summary>
        MIDA15,
        /// <summary>
        /// Корунд-001МРС
        /// </summary>
        Korund001MRS,
        ADC12 = FASWDewPoint,
        ADC24 = FASWCalculatedDewPoint,
        Dummy = Constant,
        ModbusTcp = ModbusTCP,
        ModbusRtu = ModbusRTU,
        Switch = ModbusRTU,
        Temp = Temperature,
        Analytical = Hydrogen,
        FlowMeter = Flowmeter,
        HydrocarbonDewpoint = KongPrima,
        FASW_DP = FASWDewPoint,
        DewPointTemperature = FASWDewPoint,
        FASW_DCP = FASWCalculatedDewPoint,
        DewPointTemperatureReduced = FASWCalculatedDewPoint,
        Mida15 = MIDA15,
        Korund001 = Korund001MRS,
    }
}
