/*
 * Talks to a sample temperature indicator over a Modbus RTU serial link. The constructor reads the
 * port and device settings from the application config and writes the setpoint once. Each Update
 * call reads the device's input registers, logs the temperature and records fault and excess-level
 * conditions in the database. Every exchange opens and disposes its own SerialPort, so no port is
 * held between calls. The two trigger flags make each condition give one log entry and one
 * database record when it first appears, not one for every poll.
 */
using System;
using System.Configuration;
using System.IO;
using System.IO.Ports;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Flow.Helpers;
using Veltatec.Tools;
using Modbus.Device;

namespace Veltatec.Flow.Device
{
    /// <summary>
    /// Класс индикатора температуры пробы
    /// </summary>
    public class TempSensor : ITempSensor
    {
        private readonly ILogger _logger; // журнал событий

        private readonly Func<IDbService> _dbFactory; // фабрика работы с БД

        // адрес модбасс-slave
        private readonly byte _slaveId;

        // параметры последовательного порта
        private readonly string _portName;
        private readonly int _baudRate;
        private readonly int _dataBits;
        private readonly Parity _parity;
        private readonly StopBits _stopBits;

        // код уставки температуры пробы
        // расчетный код для градуса цельсия = 10
        private readonly ushort _tempLevel;

        // таймаут чтения из последовательного порта
        private readonly int _readTimeout;

        // таймаут записи в последовательный порт
        private readonly int _writeTimeout;

        // маркер установки записи в БД об ошибках устройства
        private bool _triggerFault;
        /// <summary>
        /// Same first-appearance marker as _triggerFault, used for the flag read from register 1.
        /// </summary>
        private bool _triggerExcessLevel;

        /// <summary>
        /// Инициализация объекта работы с индикатором температуры пробы
        /// </summary>
        /// <param name="logger">Объект журнала событий</param>
        /// <param name="dbFactory">Объект работы с БД</param>
        public TempSensor(ILogger logger, Func<IDbService> dbFactory)
        {
            _logger = logger;
            _dbFactory = dbFactory;

            // Each setting falls back to the given default when the key is missing or blank, or
            // when the converter reports a format or argument error.
            _slaveId = ConfigurationManager.AppSettings.GetValue("TempSensorSlaveId", (byte) 126);
            _portName = ConfigurationManager.AppSettings.GetValue("TempSensorPortName", "COM3");
            _baudRate = ConfigurationManager.AppSettings.GetValue("TempSensorBaudRate", 9600);
            _dataBits = ConfigurationManager.AppSettings.GetValue("TempSensorDataBits", 8);
            _parity = ConfigurationManager.AppSettings.GetValue("TempSensorParity", Parity.None);
            _stopBits = ConfigurationManager.AppSettings.GetValue("TempSensorStopBits", StopBits.One);
            _tempLevel = ConfigurationManager.AppSettings.GetValue("TempSensorLevel", (ushort) 70);
            _readTimeout = ConfigurationManager.AppSettings.GetValue("TempSensorReadTimeout", 500);
            _writeTimeout = ConfigurationManager.AppSettings.GetValue("TempSensorWriteTimeout", 500);

            _triggerFault = false;
            _triggerExcessLevel = false;

            // The setpoint is written only here. A logged communication failure still leaves the
            // object constructed, just without the setpoint, while any other exception escapes the
            // constructor.
            SetTemperature();
        }

        /// <summary>
        /// Установка значения температуры пробы
        /// </summary>
        private void SetTemperature()
        {
            try
            {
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
                    // Writes _tempLevel to holding register 0 of the slave.
                    master.WriteSingleRegister(_slaveId, 0, _tempLevel);
                }
            }
            catch (TimeoutException)
            {
                _logger.Error("Превышено время ожидания ответа от индикатора температуры пробы");
            }
            catch (Exception e)
            {
                // Only argument and I/O errors are logged and swallowed; any other exception is
                // rethrown unchanged.
                if (e is ArgumentNullException || e is ArgumentOutOfRangeException || e is IOException)
                {
                    _logger.Error(e.Message);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Метод обновления информации о температуре пробы
        /// </summary>
        public void Update()
        {
            DataInput input;
            try
            {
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
                    // Reads 9 input registers starting at address 0, of which ParseRegisters uses
                    // only registers 0 to 2.
                    input = ParseRegisters(master.ReadInputRegisters(_slaveId, 0, 9));
                }
            }
            catch (TimeoutException)
            {
                _logger.Error("Превышено время ожидания ответа от индикатора температуры пробы");
                return;
            }
            catch (Exception e)
            {
                if (e is ArgumentNullException || e is ArgumentOutOfRangeException || e is IOException)
                {
                    _logger.Error(e.Message);
                    return;
                }
                else
                {
                    throw;
                }
            }

            // Null here means the reply held fewer than 9 registers, so the poll is skipped and
            // the trigger flags keep their previous values.
            if (input == null)
            {
                return;
            }

            _logger.Info("Температура пробы {0}°C", input.Temperature);

            if (input.Fault)
            {
                // Logs and inserts the error record only on the first poll where the fault
                // appears. Later polls with the fault still set do nothing until a clear poll
                // resets the flag in the else branch. Example: polls with register 2 = 1, 1, 0, 1
                // produce two records.
                if (!_triggerFault)
                {
                    _triggerFault = true;

                    _logger.Error("Неисправен индикатор температуры пробы");

                    using (var db = _dbFactory())
                    {
                        // Code 6 is stored for the fault; code 7 below is stored for the register
                        // 1 condition.
                        db.ErrorMessage.InsertLog(new ErrorMessage()
                        {
                            ErrorType = ErrorMessageType.Error,
                            ErrorCode = 6
                        });
                    }
                }
            }
            else
            {
                _triggerFault = false;
            }

            if (input.ExcessLevel)
            {
                // Same first-appearance logic as the fault branch, driven by register 1.
                if (!_triggerExcessLevel)
                {
                    _triggerExcessLevel = true;

                    _logger.Error("Температура пробы ниже заданной");

                    using (var db = _dbFactory())
                    {
                        db.ErrorMessage.InsertLog(new ErrorMessage()
                        {
                            ErrorType = ErrorMessageType.Error,
                            ErrorCode = 7
                        });
                    }
                }
            }
            else
            {
                _triggerExcessLevel = false;
            }
        }

        /// <summary>
        /// Метод разбора регистров индикатора температуры пробы
        /// </summary>
        /// <param name="registers">Значения регистров</param>
        /// <returns>Результат разбора регистров</returns>
        public DataInput ParseRegisters(ushort[] registers)
        {
            if (registers == null)
            {
                return null;
            }
            // A short reply is treated like a null array, so the caller cannot tell the two apart.
            if (registers.Length < 9)
            {
                return null;
            }

            // Register 0 is taken as the raw temperature with no scaling, and any nonzero value in
            // registers 1 or 2 sets the matching flag.
            return new DataInput()
            {
                Temperature = registers[0],
                ExcessLevel = registers[1] != 0,
                Fault = registers[2] != 0,
            };
        }

        #region DataInput
        /// <summary>
        /// Holds one parsed poll: the raw temperature from register 0 and the two condition flags
        /// from registers 1 and 2.
        /// </summary>
        public class DataInput
        {
            public ushort Temperature { get; set; }

            public bool ExcessLevel { get; set; }

            public bool Fault { get; set; }
        }
        #endregion
    }
}
