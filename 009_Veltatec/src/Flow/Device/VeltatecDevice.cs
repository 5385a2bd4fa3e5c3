/*
 * Tracks the state of an analytical device through events raised by an ILink and forwards commands
 * to it. Link events update the mode, connection, readiness, error, flow, per-channel method and
 * per-channel assay state, and log them with texts from the lookup tables. Device mode and errors
 * are written to the database through short-lived services from the factory. Command methods log,
 * reset the matching local state to a pending value, then call the link, so callers poll
 * IsSetMethod, IsAssayState or AtmospherePressure until the answering event arrives.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Veltatec.Communication;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Flow.Link;
using Veltatec.Tools;

namespace Veltatec.Flow.Device
{
    /// <summary>
    /// Описывает прибор Хромос
    /// </summary>
    public class VeltatecDevice : IDevice
    {
        /// <summary>
        /// Holds the mode as last reported by the device. It can lie outside _deviceModeStrings,
        /// which only changes the log text.
        /// </summary>
        public int Mode
        {
            get
            {
                return _mode;
            }
            // Only writes take the lock on this instance; reads return the field directly, as in
            // the other state properties.
            private set
            {
                lock (this)
                {
                    _mode = value;
                }
            }
        }

        public bool IsConnected
        {
            get
            {
                return _isConnected;
            }
            private set
            {
                lock (this)
                {
                    _isConnected = value;
                }
            }
        }

        public bool IsInit
        {
            get
            {
                return _isInit;
            }
            private set
            {
                lock (this)
                {
                    _isInit = value;
                }
            }
        }

        public bool IsReady
        {
            get
            {
                return _isReady;
            }
            private set
            {
                lock (this)
                {
                    _isReady = value;
                }
            }
        }

        public bool IsError
        {
            get
            {
                return _isError;
            }
            private set
            {
                lock (this)
                {
                    _isError = value;
                    // Clearing IsError also resets _lastError to 0, so the next report of the same
                    // code is logged and stored again instead of being skipped as a repeat.
                    if (!value)
                    {
                        _lastError = 0;
                    }
                }
            }
        }

        public int CurrentFlow
        {
            get
            {
                return _currentFlow;
            }
            private set
            {
                lock (this)
                {
                    _currentFlow = value;
                }
            }
        }

        public float AtmospherePressure
        {
            get
            {
                return _atmospherePressure;
            }
            private set
            {
                lock (this)
                {
                    _atmospherePressure = value;
                }
            }
        }

        /// <summary>
        /// Indexed by mode number; DeviceModeChanged falls back to the raw number outside its
        /// range.
        /// </summary>
        private readonly string[] _deviceModeStrings =
        {
            "Прибор остановлен",
            "Подготовка к анализу",
            "Подготовка к поджигу",
            "Осуществляется поджиг",
            "Установка заданных температур и газов",
            "Прибор готов к записи",
            "Анализ",
            "Анализ",
            "Анализ",
            "Анализ",
            "Анализ",
            "Анализ",
            "Анализ",
            "Анализ",
            "Анализ",
            "Анализ",
            "Продувка",
            "Охлаждение прибора",
            "…",
            "Ошибка в приборе",
            "Ожидание ввода дозатором",
            "Режим экономии газа",
            "Режим подготовки после режима экономии",
            "Ожидание подачи газа"
        };

        /// <summary>
        /// Indexed by error code in ErrorSended; codes outside the array are logged as numbers.
        /// </summary>
        private readonly string[] _deviceErrorStrings =
        {
            "Перегрев", //0
            "Перегрев колонок",
            "Перегрев испарителя",
            "Перегрев испарителя 1",
            "Перегрев испарителя 2",
            "Перегрев детектора",
            "Перегрев детектора 1",
            "Перегрев детектора 2",
            "Обрыв ТСП",
            "Обрыв ТСП колонок",
            "Обрыв ТСП испарителя",
            "Обрыв ТСП испарителя 1",
            "Обрыв ТСП испарителя 2",
            "Обрыв ТСП детектора",
            "Обрыв ТСП детектора 1",
            "Обрыв ТСП детектора 2",
            "Короткое замыкание ТСП",
            "Короткое замыкание ТСП колонок",
            "Короткое замыкание ТСП испарителя",
            "Короткое замыкание ТСП испарителя 1",
            "Короткое замыкание ТСП испарителя 2",
            "Короткое замыкание ТСП детектора",
            "Короткое замыкание ТСП детектора 1",
            "Короткое замыкание ТСП детектора 2",
            "Невозможно подать газ 1",
            "Невозможно подать газ 2",
            "Невозможно подать газ 3",
            "Невозможно подать газ 4",
            "Невозможно подать газ 5",
            "Невозможно подать газ 6",
            "Невозможно подать газ 7",
            "Невозможно подать газ 8",
            "Невозможно подать водород",
            "Невозможно подать воздух",
            "Невозможно подать водород2",
            "Невозможно подать воздух2",
            "Сработала защита спирали ДТП",
            "Невозможно идентифицировать термостатируемый объект с ошибкой",
            "Ошибка кранов - невозможно переключиться",
            "Ошибка кранов - долгое переключение",
            "Ошибка кранов - кран заклинило",
            "Ошибка кранов - непонятный тип крана",
            "Внутренняя ошибка прибора - сбой АЦП температур",
            "Пропало пламя",
            "Ошибка ДАЖ",
            "Конфигурация температурных зон прибора не верна.",
            "Невозможно загрузить из прибора названия всех температурных зон",
            "Перегрев зоны 0",
            "Перегрев зоны 1",
            "Перегрев зоны 2",
            "Перегрев зоны 3",
            "Перегрев зоны 4",
            "Перегрев зоны 5",
            "Перегрев зоны 6",
            "Перегрев зоны 7",
            "Обрыв ТСП зоны 0",
            "Обрыв ТСП зоны 1",
            "Обрыв ТСП зоны 2",
            "Обрыв ТСП зоны 3",
            "Обрыв ТСП зоны 4",
            "Обрыв ТСП зоны 5",
            "Обрыв ТСП зоны 6",
            "Обрыв ТСП зоны 7",
            "Короткое замыкание ТСП зоны 0",
            "Короткое замыкание ТСП зоны 1",
            "Короткое замыкание ТСП зоны 2",
            "Короткое замыкание ТСП зоны 3",
            "Короткое замыкание ТСП зоны 4",
            "Короткое замыкание ТСП зоны 5",
            "Короткое замыкание ТСП зоны 6",
            "Короткое замыкание ТСП зоны 7",
            "Перегрев дополнительной зоны 0",
            "Перегрев дополнительной зоны 1",
            "Перегрев дополнительной зоны 2",
            "Перегрев дополнительной зоны 3",
            "Перегрев дополнительной зоны 4",
            "Обрыв ТСП дополнительной зоны 0",
            "Обрыв ТСП дополнительной зоны 1",
            "Обрыв ТСП дополнительной зоны 2",
            "Обрыв ТСП дополнительной зоны 3",
            "Обрыв ТСП дополнительной зоны 4",
            "Короткое замыкание ТСП дополнительной зоны 0",
            "Короткое замыкание ТСП дополнительной зоны 1",
            "Короткое замыкание ТСП дополнительной зоны 2",
            "Короткое замыкание ТСП дополнительной зоны 3",
            "Короткое замыкание ТСП дополнительной зоны 4",
            "Превышено максимальное давление газа",
            "Ошибка в приборе",
            "Плохая сеть 220В",
            "Невозможно поджечь пламя",
            "Msg-",
            "Ошибка связи",
            "Ошибка связи - данные не поступают",
            "Ошибка связи - ошибка CRC",
            "Поиск синхробайт",
            "Ошибка связи - параметр не записан"
        };

        private readonly Link.ILink _link;
        private readonly Tools.ILogger _logger;
        private readonly Func<IDbService> _dbFactory;
        private readonly ITransferClient _transferClient;

        private int _mode;
        private bool _isConnected;
        private bool _isInit;
        private bool _isReady;
        private bool _isError;
        /// <summary>
        /// Last error code stored, used to drop consecutive duplicate reports.
        /// </summary>
        private int _lastError;
        private int _currentFlow;
        private float _atmospherePressure;
        /// <summary>
        /// Per channel, holds null while a method change is pending. Otherwise it holds the value
        /// last reported by MethodChanged: a negative error code, or a value compared against the
        /// CRC32 of the method name.
        /// </summary>
        private readonly Dictionary<int, int?> _channelMethod;
        /// <summary>
        /// Per-channel assay state; None marks a start that was requested but not yet confirmed.
        /// </summary>
        private readonly Dictionary<int, StatusAssay> _assayState;

        public VeltatecDevice(Link.ILink link, Tools.ILogger logger, Func<IDbService> dbFactory, ITransferClient transferClient)
        {
            _link = link;
            _logger = logger;
            _dbFactory = dbFactory;
            _transferClient = transferClient;

            Mode = 0;
            IsConnected = false;
            IsInit = false;
            IsReady = false;
            IsError = false;
            CurrentFlow = -1;
            AtmospherePressure = float.NaN;
            _channelMethod = new Dictionary<int, int?>();
            _assayState = new Dictionary<int, StatusAssay>();

            // The database holds mode -1 from construction until the first DeviceModeChanged event
            // writes a real mode.
            using (var dbService = _dbFactory())
            {
                dbService.Option.UpdateDeviceMode(-1);
            }
            // Handlers are attached last, after every field and both dictionaries are initialised,
            // so an event raised right away finds them ready.
            _link.ErrorSended += ErrorSended;
            _link.DeviceModeChanged += DeviceModeChanged;
            _link.FlowChanged += FlowChanged;
            _link.ReadyChanged += ReadyChanged;
            _link.MethodChanged += MethodChanged;
            _link.ConnectionChanged += ConnectionChanged;
            _link.AssayChanged += AssayChanged;
            _link.AtmospherePressureResponse += AtmospherePressureResponse;
        }

        #region Private Methods
        private void ErrorSended(int error)
        {
            // A report equal to the previous code is ignored entirely, with no log and no database
            // entry. For example, errors 5, 5, 7, 5 produce three entries.
            if (error == _lastError)
                return;

            if (error >= 0 && error < _deviceErrorStrings.Length)
                _logger.Error("От хромоса - Ошибка прибора - {0}", _deviceErrorStrings[error]);
            else
                _logger.Error("От хромоса - Ошибка прибора - {0}", error);

            using (var dbService = _dbFactory())
            {
                dbService.ErrorMessage.InsertLog(new ErrorMessage
                {
                    ErrorType = ErrorMessageType.Device,
                    ErrorCode = (ushort)error
                });
            }

            _lastError = error;

            // Only code 87 raises IsError; other codes are logged and stored without changing it.
            if (error == 87)
            {
                IsError = true;
            }
        }
        private void ReadyChanged(bool ready)
        {
            _logger.Info("От хромоса - изменение готовности прибора - {0}", ready ? "готов" : "не готов");
            IsReady = ready;
            // When the device becomes ready, a clean_error request goes to the transfer client
            // with arguments 0, 0 and 1000. A failure is logged and swallowed, and IsReady stays
            // true.
            if (ready)
            {
                try
                {
                    _transferClient.Send("has", "clean_error", 0u, 0u, 1000);
                }
                catch (Exception e)
                {
                    _logger.Error("Ошибка Device - ошибки прибора не сброшены");
                    _logger.Error(e.Message);
                }
            }
        }
        private void FlowChanged(int number)
        {
            // Negative numbers are stored as the current flow too, and only logged as a warning.
            CurrentFlow = number;
            if (number < 0)
                _logger.Warning("От хромоса - ошибка переключения потока - {0}", number);
            else
                _logger.Info("От хромоса - поток переключен на {0}", number);
        }
        private void DeviceModeChanged(int deviceMode)
        {
            // The mode is stored even when no text exists for it.
            Mode = deviceMode;
            if (deviceMode >= 0 && deviceMode < _deviceModeStrings.Length)
                _logger.Info("От хромоса - изменение режима прибора - {0}", _deviceModeStrings[deviceMode]);
            else
                _logger.Info("От хромоса - изменение режима прибора - {0}", deviceMode);

            using (var dbService = _dbFactory())
            {
                if (deviceMode == 0x17)//23, Ожидание подачи газа
                {
                    dbService.ErrorMessage.InsertLog(new ErrorMessage
                    {
                        ErrorType = ErrorMessageType.Device,
                        ErrorCode = 10000
                    });
                }

                // The mode is written to the database on every change, after the optional error
                // row.
                dbService.Option.UpdateDeviceMode(deviceMode);
            }
        }
        private void MethodChanged(int channel, int value)
        {
            // Negative values are link error codes: -1 maps to the first text and -6 to the last,
            // while -7 or lower is not logged. The value is stored for the channel in either case.
            if (value < 0)
            {
                var error = new[] { "Прибор не найден", "Прибор не подключен", "Неправильный номер канала", "Канал занят", "Название метода не найдено", "Ошибка расчета crc32" };
                var ierr = Math.Abs(value) - 1;
                if (error.Length > ierr)
                    _logger.Warning("От хромоса - Канал {0}. {1} ({2})", channel + 1, error[ierr], value);
            }
            // This locks the dictionary itself, as SetMethod and IsSetMethod do,
            // so these writers are serialized against each other.
            lock (_channelMethod)
            {
                _channelMethod[channel] = value;
            }
        }
        private void ConnectionChanged(bool connected)
        {
            _logger.Info("От хромоса - изменение подключения прибора - {0}", connected ? "подключен" : "отключен");
            // IsInit is computed from the old IsConnected before it is updated. Initialisation
            // survives only if the connection state did not change, so a disconnect or reconnect
            // needs a new Prepare. Losing initialisation also clears readiness, and a disconnect
            // clears IsError, which resets _lastError.
            IsInit = IsConnected == connected && IsInit;
            IsReady = IsInit && IsReady;
            IsConnected = connected;
            IsError = connected && IsError;
            // Without initialisation all stored method results are dropped, so IsSetMethod returns
            // null until new MethodChanged events arrive.
            if (!IsInit)
                lock (_channelMethod)
                {
                    _channelMethod.Clear();
                }
        }
        private void AssayChanged(bool started, int channel)
        {
            // Negative channels are rejected before the state dictionary is touched.
            if (channel < 0)
            {
                _logger.Warning("От хромоса - изменение состояния анализа - неверный номер канала");
                return;
            }
            _logger.Info("От хромоса - изменение состояния анализа - {0} | канал {1}", started ? "запущен" : "остановлен", channel + 1);
            lock (_assayState)
            {
                _assayState[channel] = started ? StatusAssay.Started : StatusAssay.Stop;
            }
        }
        private void AtmospherePressureResponse(float value)
        {
            _logger.Info("От хромоса - атмосферное давление кгс/м2 {0}", value);
            AtmospherePressure = value;
        }
        #endregion

        #region IDevice Member
        public void Connect()
        {
            _link.ConnectDevice();
        }
        public void Disconnect()
        {
            _link.DisconnectDevice();
        }
        public void SetMethod(int channel, string methodName)
        {
            _logger.Info("Установка метода '{0}' на канал {1}", methodName, channel + 1);
            lock (_channelMethod)
            {
                // The entry is nulled before the link call, so IsSetMethod reports pending instead
                // of matching a value left from an earlier method.
                _channelMethod[channel] = null;
            }
            _link.ChangeMethod(channel, methodName);
        }
        /// <summary>
        /// Returns null when the channel has no entry or a change is pending. Returns true when the
        /// stored value equals the name's CRC32, and false for any other stored value.
        /// </summary>
        public bool? IsSetMethod(int channel, string methodName)
        {
            try
            {
                int? state;
                lock (_channelMethod)
                {
                    state = _channelMethod[channel];
                }
                if (!state.HasValue)
                    return null;
                // The name is encoded as Windows-1251 bytes, and the unsigned CRC32 is
                // reinterpreted as int without overflow checks, so it can be compared with the int
                // stored by MethodChanged.
                var crcMethodName = unchecked((int)Crc32.Compute(Encoding.GetEncoding(1251).GetBytes(methodName)));
                return state == crcMethodName && state != null;
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
        }
        public void Prepare()
        {
            _logger.Info("Запрос у хромоса начального состояния");
            _link.Prepare();
            // IsInit is set only after the link call returns, and stays true until
            // ConnectionChanged sees the connection state change.
            IsInit = true;
        }
        public void SwitchToFlow(int number)
        {
            _logger.Info("Переключение потока на - {0}", number);
            _link.SwitchToFlow(number);
        }
        public void StartAssay(int channel)
        {
            _logger.Info("Запуск анализа на канале {0}", channel + 1);
            lock (_assayState)
            {
                // Resetting to None before the link call lets IsAssayState tell a fresh start from
                // a Started or Stop left by a previous run.
                _assayState[channel] = StatusAssay.None;
            }
            _link.StartAssay(channel);
        }
        /// <summary>
        /// Unknown channels report None, the same as a pending start.
        /// </summary>
        public StatusAssay IsAssayState(int channel)
        {
            lock (_assayState)
            {
                try
                {
                    return _assayState[channel];
                }
                catch (KeyNotFoundException)
                {
                    return StatusAssay.None;
                }
            }
        }
        public void ReadAtmospherePressure()
        {
            // -1 marks a request in flight until AtmospherePressureResponse stores the reported
            // value; NaN means no request has been made since construction.
            AtmospherePressure = -1f;
            _link.AtmospherePressureRequest();
        }
        #endregion
    }
}
