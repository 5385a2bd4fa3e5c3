/*
 * Presents a Sensor entity as one flat form model covering every sensor type. The constructor
 * reads the common columns directly. It pulls each protocol setting (Modbus TCP, Modbus RTU, the
 * dummy sensor and the 4–20 mA scaling range) from the entity's Parameters store, passing a
 * default for each key. Data annotations limit the numeric ranges. Comparison attributes require
 * SetPoint2 to be at least SetPoint and Rs420ValueMax to be at least Rs420ValueMin.
 * SensorTypeName, SafeZoneTypeName and Description are recomputed on each read from the current
 * property values. Description uses SensorType to choose which settings to list.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.IO.Ports;
using Veltatec.DataBase.Models;
using Veltatec.Tools;
using Veltatec.WebConsole.Global;
using Veltatec.WebConsole.Resources;

namespace Veltatec.WebConsole.Models.ViewModels
{
  /// <inheritdoc />
  public class SensorViewModel
  {
    /// <summary>
    ///   Id
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    ///   Имя сенсора
    /// </summary>
    [Display(Name = "VmSensorName", ResourceType = typeof(Resources.Resources))]
    public string Name { get; set; }

    /// <summary>
    ///   Строковый идентификатор сенсора
    /// </summary>
    [Display(Name = "VmSensorNameId", ResourceType = typeof(Resources.Resources))]
    public string NameId { get; set; }

    /// <summary>
    ///   Тип датчика
    /// </summary>
    [Display(Name = "VmSensorType", ResourceType = typeof(Resources.Resources))]
    public SensorType SensorType { get; set; }

    /// <summary>
    ///   Название типа сенсора
    /// </summary>
    [Display(Name = "VmSensorType", ResourceType = typeof(Resources.Resources))]
    public string SensorTypeName => SensorNames.GetTypeName((int)SensorType);

    /// <summary>
    ///   Единица измерения сенсора
    /// </summary>
    [Display(Name = "VmSensorUnit", ResourceType = typeof(Resources.Resources))]
    public string Unit { get; set; }

    /// <summary>
    ///   Включение опроса сенсора.
    /// </summary>
    [Display(Name = "VmSensorIsPolling", ResourceType = typeof(Resources.Resources))]
    public bool IsPolling { get; set; }
    
    /// <summary>
    /// Мертвое время в секундах
    /// </summary>
    [Range(0, int.MaxValue)]
    [Display(Name = "VmSensorDeadTime", ResourceType = typeof(Resources.Resources))]
    public int DeadTime { get; set; }

    /// <summary>
    ///   Тип безопасной зоны сенсора
    /// </summary>
    [Display(Name = "VmSensorSafeZoneType", ResourceType = typeof(Resources.Resources))]
    public SensorSafeZoneType SafeZoneType { get; set; }

    /// <summary>
    ///   Имя типа безопасной зоны для сенсора
    /// </summary>
    [Display(Name = "VmSensorSafeZoneType", ResourceType = typeof(Resources.Resources))]
    public string SafeZoneTypeName => SensorNames.GetSafeZoneTypeName(SafeZoneType.ToString());

    /// <summary>
    ///   Граница безопастной зоны сенсора
    /// </summary>
    [Display(Name = "VmSensorSetPoint", ResourceType = typeof(Resources.Resources))]
    public double SetPoint { get; set; }

    /// <summary>
    ///   Граница безопастной зоны сенсора
    /// </summary>
    [Comparison("SetPoint", ComparisonType.GreaterThanOrEqualTo, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "VmRangeError")]
    [Display(Name = "VmSensorSetPoint2", ResourceType = typeof(Resources.Resources))]
    public double SetPoint2 { get; set; }

    /// <summary>
    ///   Modbus: Идентификатор устройства
    /// </summary>
    [Range(0, 255)]
    [Display(Name = "VmModbusSlaveId", ResourceType = typeof(Resources.Resources))]
    public byte SlaveId { get; set; }

    /// <summary>
    ///   ModbusTcp: Хост
    /// </summary>
    [Display(Name = "VmModbusTcpHost", ResourceType = typeof(Resources.Resources))]
    public string Host { get; set; }

    /// <summary>
    ///   ModbusTcp: Порт
    /// </summary>
    [Range(0, int.MaxValue, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "VmModbusTcpPortError")]
    [Display(Name = "VmModbusTcpPort", ResourceType = typeof(Resources.Resources))]
    public int Port { get; set; }

    /// <summary>
    ///   ModbusTcp: Обратка слов
    /// </summary>
    [Display(Name = "VmModbusByteOrder", ResourceType = typeof(Resources.Resources))]
    public Veltatec.DataBase.Models.ByteOrder ByteOrder { get; set; }

    /// <summary>
    ///   ModbusRtu: COM порт
    /// </summary>
    [Display(Name = "VmModbusComPort", ResourceType = typeof(Resources.Resources))]
    public string PortName { get; set; }

    /// <summary>
    ///   ModbusRtu: Скорость
    /// </summary>
    [Display(Name = "VmModbusComBaudRate", ResourceType = typeof(Resources.Resources))]
    public int BaudRate { get; set; }

    /// <summary>
    ///   ModbusRtu: Биты данных
    /// </summary>
    [Range(5, 8, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "VmModbusRtuComDataBitsError")]
    [Display(Name = "VmModbusComDataBits", ResourceType = typeof(Resources.Resources))]
    public int DataBits { get; set; }

    /// <summary>
    ///   ModbusRtu: Четность
    /// </summary>
    [Display(Name = "VmModbusComParity", ResourceType = typeof(Resources.Resources))]
    public Parity Parity { get; set; }

    /// <summary>
    ///   ModbusRtu: Стоп биты
    /// </summary>
    [Display(Name = "VmModbusComStopBits", ResourceType = typeof(Resources.Resources))]
    public StopBits StopBits { get; set; }

    /// <summary>
    ///   ModbusRtu: Использовать управление приемо-передачей через RTS
    /// </summary>
    [Display(Name = "VmSensorUseRTSControl", ResourceType = typeof(Resources.Resources))]
    public bool UseRTSControl { get; set; }

    /// <summary>
    ///   ModbusRtu: Управление конвертером v2
    /// </summary>
    [Display(Name = "VmSensorConfigureConverterV2", ResourceType = typeof(Resources.Resources))]
    public bool ConfigureConverterV2 { get; set; }

    /// <summary>
    ///   ModbusRtu: Время ожидания чтения ответа от конвертера
    /// </summary>
    [Display(Name = "VmSensorReadTimeout", ResourceType = typeof(Resources.Resources))]
    public int ReadTimeout { get; set; }

    /// <summary>
    ///   ModbusRtu: Время ожидания записи запроса на конвертер
    /// </summary>
    [Display(Name = "VmSensorWriteTimeout", ResourceType = typeof(Resources.Resources))]
    public int WriteTimeout { get; set; }

    /// <summary>
    ///   Фиктивный датчик: Уровень
    /// </summary>
    [Display(Name = "VmSensorLevel", ResourceType = typeof(Resources.Resources))]
    public double Level { get; set; }

    /// <summary>
    ///   Фиктивный датчик: Значение
    /// </summary>
    [Display(Name = "VmSensorValue", ResourceType = typeof(Resources.Resources))]
    public double Value { get; set; }

    /// <summary>
    ///   Фиктивный датчик: Таймаут переключения
    /// </summary>
    [Display(Name = "VmSensorTimeout", ResourceType = typeof(Resources.Resources))]
    public int Timeout { get; set; }

    /// <summary>
    ///   ModbusRegisterType
    /// </summary>
    [Display(Name = "VmModbusRegisterType", ResourceType = typeof(Resources.Resources))]
    public Veltatec.DataBase.Models.ModbusRegisterType RegisterType { get; set; }

    /// <summary>
    ///   ModbusTcp: Стартовый адрес
    /// </summary>
    [Range(0, 65535, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "VmModbusTcpPortError")]
    [Display(Name = "VmModbusStartAddress", ResourceType = typeof(Resources.Resources))]
    public ushort StartAddress { get; set; }

    /// <summary>
    ///   ModbusParameterType
    /// </summary>
    [Display(Name = "VmModbusParameterType", ResourceType = typeof(Resources.Resources))]
    public Veltatec.DataBase.Models.ModbusParameterType ParameterType { get; set; }

    /// <summary>
    ///   RS420: Значение при токе 4mA
    /// </summary>
    [Display(Name = "VmModbusRs420ValueMin", ResourceType = typeof(Resources.Resources))]
    public double Rs420ValueMin { get; set; }
    
    /// <summary>
    ///   RS420: Значение при токе 20mA
    /// </summary>
    [Comparison("Rs420ValueMin", ComparisonType.GreaterThanOrEqualTo, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "VmRangeError")]
    [Display(Name = "VmModbusRs420ValueMax", ResourceType = typeof(Resources.Resources))]
    public double Rs420ValueMax { get; set; }

    /// <summary>
    ///   Описание сенсора
    /// </summary>
    [Display(Name = "VmSensorDescription", ResourceType = typeof(Resources.Resources))]
    public string Description
    {
      // The summary is computed from the current property values, so it follows any values set
      // after construction.
      get
      {
        // SensorNames receives the integer value of the enum, the same lookup that SensorTypeName
        // performs.
        var typeName = SensorNames.GetTypeName((int)SensorType);

        switch (SensorType)
        {
          case SensorType.ModbusTcp:
            return string.Join(", ", typeName, Host, Port, SlaveId, RegisterType, StartAddress, ParameterType);
          case SensorType.ModbusRtu:
            // The RTU summary lists the COM port name in place of host and port; baud rate and the
            // framing settings are not included.
            return string.Join(", ", typeName, PortName, SlaveId, RegisterType, StartAddress, ParameterType);
          case SensorType.Dummy:
            // A dummy sensor is summarised by its type name and its Value only.
            return string.Join(", ", typeName, Value);
          default:
            // Every other SensorType value, including any outside the named cases, shows only the
            // type name.
            return typeName;
        }
      }
    }

    /// <inheritdoc />
    public SensorViewModel()
    {
    }

    /// <inheritdoc />
    public SensorViewModel(Sensor model)
    {
      // model and model.Parameters must be non-null, since both are dereferenced below.
      Id = model.Id;
      Name = model.Name;
      NameId = model.NameId;
      SensorType = model.Type;
      Unit = model.Unit;
      IsPolling = model.IsPolling;
      DeadTime = model.DeadTime;
      SafeZoneType = model.SafeZoneType;
      // Both set points are copied as stored; the constructor does not check the Comparison rule
      // between them.
      SetPoint = model.SetPoint;
      SetPoint2 = model.SetPoint2;
      // Each Parameters.Get call passes a key and a default written in the target property's type,
      // so the SlaveId and StartAddress defaults are literals cast to byte and ushort.
      SlaveId = model.Parameters.Get("SlaveId", (byte)1);
      // TCP defaults are the loopback host and port 502, the registered Modbus TCP port.
      Host = model.Parameters.Get("Host", "127.0.0.1");
      Port = model.Parameters.Get("Port", 502);
      // RTU defaults are COM3, 9600 baud, 8 data bits, no parity and one stop bit; 8 lies inside
      // the 5 to 8 Range on DataBits.
      PortName = model.Parameters.Get("PortName", "COM3");
      BaudRate = model.Parameters.Get("BaudRate", 9600);
      DataBits = model.Parameters.Get("DataBits", 8);
      Parity = model.Parameters.Get("Parity", Parity.None);
      StopBits = model.Parameters.Get("StopBits", StopBits.One);
      // Read and write timeouts share a default of 500.
      ReadTimeout = model.Parameters.Get("ReadTimeout", 500);
      WriteTimeout = model.Parameters.Get("WriteTimeout", 500);
      // RTS control and converter v2 configuration default to off.
      UseRTSControl = model.Parameters.Get("UseRTSControl", false);
      ConfigureConverterV2 = model.Parameters.Get("ConfigureConverterV2", false);
      // Dummy sensor defaults: Level 10, Timeout 30 and Value 0.
      Level = model.Parameters.Get("Level", 10d);
      Timeout = model.Parameters.Get("Timeout", (ushort)30);
      Value = model.Parameters.Get("Value", 0d);
      // Register defaults: input registers, LowHigh byte order, start address 0 and float values.
      RegisterType = model.Parameters.Get("RegisterType", Veltatec.DataBase.Models.ModbusRegisterType.InputRegisters);
      ByteOrder = model.Parameters.Get("ByteOrder", Veltatec.DataBase.Models.ByteOrder.LowHigh);
      StartAddress = model.Parameters.Get("StartAddress", (ushort)0);
      ParameterType = model.Parameters.Get("ParameterType", Veltatec.DataBase.Models.ModbusParameterType.Float);
      // The scaling range defaults to 0 and 100, which satisfy the rule that Rs420ValueMax must be
      // at least Rs420ValueMin.
      Rs420ValueMin = model.Parameters.Get("Rs420ValueMin", 0d);
      Rs420ValueMax = model.Parameters.Get("Rs420ValueMax", 100d);
    }

    /// <inheritdoc />
    public static SensorViewModel Init(Sensor model)
    {
      // A null entity yields null instead of an exception.
      return model == null ? null : new SensorViewModel(model);
    }
  }
}
