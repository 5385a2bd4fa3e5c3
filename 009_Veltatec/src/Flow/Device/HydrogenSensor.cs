/*
 * Polls a hydrogen sensor over Modbus RTU on a serial port and turns its input registers into a
 * DataInput snapshot. It logs the concentration and records fault and excess-level alarms in the
 * database. Each Update call opens the port, reads nine registers starting at address 0 from the
 * configured slave, and closes the port before acting on the result. The two trigger fields carry
 * state between calls, so each alarm is stored once when it appears rather than on every poll.
 */
using System;
using System.Configuration;
using System.IO.Ports;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Flow.Helpers;
using Veltatec.Tools;
using Modbus.Device;

namespace Veltatec.Flow.Device
{
    public class HydrogenSensor : IHydrogenSensor
    {
        #region private fields
        private readonly ILogger _logger;
        private readonly Func<IDbService> _dbFactory;
        /// <summary>
        /// Serial and Modbus parameters are read once in the constructor, so changed settings only
        /// apply to a new instance.
        /// </summary>
        private readonly byte _slaveId;
        /// <summary>
        /// Set when a fault alarm has been recorded, and cleared by the first ready reading without
        /// a fault. With ready readings Fault true, true, false, true, database entries are written
        /// on the first and fourth.
        /// </summary>
        private bool _triggerFault;
        private bool _triggerExcessLevel;
        // ReSharper disable RedundantNameQualifier
        private readonly string _portName;
        private readonly Int32 _baudRate;
        private readonly Int32 _dataBits;
        private readonly Parity _parity;
        private readonly StopBits _stopBits;
        private readonly Int32 _readTimeout;
        private readonly Int32 _writeTimeout;
        // ReSharper restore RedundantNameQualifier
        #endregion

        public HydrogenSensor(ILogger logger, Func<IDbService> dbFactory)
        {
            _logger = logger;
            _dbFactory = dbFactory;
            // Each setting is looked up by key, with a typed default passed alongside.
            _slaveId = ConfigurationManager.AppSettings.GetValue("HydrogenSensorSlaveId", (byte)126);
            _portName = ConfigurationManager.AppSettings.GetValue("HydrogenSensorPortName", "COM3");
            _baudRate = ConfigurationManager.AppSettings.GetValue("HydrogenSensorBaudRate", 9600);
            _dataBits = ConfigurationManager.AppSettings.GetValue("HydrogenSensorDataBits", 8);
            _parity = ConfigurationManager.AppSettings.GetValue("HydrogenSensorParity", Parity.None);
            _stopBits = ConfigurationManager.AppSettings.GetValue("HydrogenSensorStopBits", StopBits.One);
            _readTimeout = ConfigurationManager.AppSettings.GetValue("HydrogenSensorReadTimeout", 500);
            _writeTimeout = ConfigurationManager.AppSettings.GetValue("HydrogenSensorWriteTimeout", 500);
            _triggerFault = false;
            _triggerExcessLevel = false;
        }

        public void Update()
        {
            DataInput info;
            try
            {
                // The port is created and opened on every call and disposed at the end of the
                // using block, so nothing stays open between polls.
                using (var port = new SerialPort(_portName))
                {
                    port.BaudRate = _baudRate;
                    port.DataBits = _dataBits;
                    port.Parity = _parity;
                    port.StopBits = _stopBits;
                    port.ReadTimeout = _readTimeout;
                    port.WriteTimeout = _writeTimeout;
                    port.Open();

                    var master = ModbusSerialMaster.CreateRtu(port);
                    // Nine registers are requested because ParseRegisters rejects anything
                    // shorter.
                    var registers = master.ReadInputRegisters(_slaveId, 0, 9);
                    info = ParseRegisters(registers);
                }
            }
            catch (TimeoutException)
            {
                // On a timeout the poll is abandoned and the alarm latches are left as they were.
                _logger.Error("Превышено время ожидания ответа от индикатора водорода");
                return;
            }
            catch (Exception ex)
            {
                // Only argument and I/O failures are logged and swallowed; any other exception
                // propagates to the caller.
                if (ex is ArgumentNullException || ex is ArgumentOutOfRangeException || ex is System.IO.IOException)
                {
                    _logger.Error(ex.Message);
                    return;
                }
                throw;
            }
            // A null snapshot (a missing or short register array) and a not-ready sensor both end
            // the call without touching the trigger flags, so the alarm state survives those
            // polls.
            if (info == null) return;
            if (!info.Ready) return;
            _logger.Info("Концентрация водорода {0}PPM", info.Concentration);
            if (info.Fault)
            {
                // Only the change from no fault to fault logs and writes error code 4. The
                // database service is created and disposed just for this write.
                if (!_triggerFault)
                {
                    _triggerFault = true;
                    _logger.Error("Неисправен индикатор водорода");
                    using (var dbService = _dbFactory())
                    {
                        dbService.ErrorMessage.InsertLog(new ErrorMessage
                        {
                            ErrorType = ErrorMessageType.Worker,
                            ErrorCode = 4
                        });
                    }
                }
            }
            else
            {
                // Clearing the latch re-arms the alarm, so the next fault is recorded again.
                _triggerFault = false;
            }
            if (info.ExcessLevel)
            {
                // Same edge-triggered pattern as the fault check, with error code 5.
                if (!_triggerExcessLevel)
                {
                    _triggerExcessLevel = true;
                    _logger.Error("Превышение концентрации водорода");
                    using (var dbService = _dbFactory())
                    {
                        dbService.ErrorMessage.InsertLog(new ErrorMessage
                        {
                            ErrorType = ErrorMessageType.Worker,
                            ErrorCode = 5
                        });
                    }
                }
            }
            else
            {
                _triggerExcessLevel = false;
            }
        }

        #region methods
        /// <summary>
        /// Register positions map to fields: 0 is concentration, 1 the excess-level flag, 2 the
        /// ready flag, 3 the fault flag, and 6 to 8 resistance, voltage and amperage. Any nonzero
        /// flag register counts as true, and registers 4 and 5 are not mapped. Returns null for a
        /// null array or one shorter than nine.
        /// </summary>
        public DataInput ParseRegisters(ushort[] registers)
        {
            if (registers == null) return null;
            if (registers.Length < 9) return null;
            return new DataInput
            {
                Concentration = registers[0],
                ExcessLevel = registers[1] != 0,
                Ready = registers[2] != 0,
                Fault = registers[3] != 0,
                Resistance = registers[6],
                Voltage = registers[7],
                Amperage = registers[8]
            };
        }
        #endregion
        #region inner class
        /// <summary>
        /// Holds raw register values with no scaling, so units are whatever the device reports.
        /// </summary>
        public class DataInput
        {
            public ushort Concentration { get; set; }
            public bool ExcessLevel { get; set; }
            public bool Ready { get; set; }
            public bool Fault { get; set; }
            public ushort Resistance { get; set; }
            public ushort Voltage { get; set; }
            public ushort Amperage { get; set; }
        }
        #endregion
    }
}
