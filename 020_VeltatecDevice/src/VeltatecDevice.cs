/*
 * Tracks the state of one or more devices reached through an ILink. Link events become cached
 * per-device and per-channel state, log entries, database updates and ITransferClient
 * notifications, and public calls become link requests. Requests and replies are asynchronous: a
 * public method records what it expects (a pending flow, a queued method name, an expected DO
 * state, a null method marker), sends the request, and the matching handler later completes or
 * advances that record. Flow switching through valve boards is a step-by-step state machine in
 * UpdatePUKState, re-entered from ValveChanged after each valve reply. Writes to shared state
 * mostly happen under deviceLock, and a FileSystemWatcher keeps a CRC32 table of method files
 * current.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Link;
using Veltatec.Tools;
using Veltatec.Communication;

namespace Veltatec.Device
{
    /// <summary>
    /// Device numbers are zero-based and logged plus one. A channel packs the device number into
    /// bits 8 and up and the channel index into the low 8 bits, so channel 0x0102 is logged as
    /// device 2, channel 3.
    /// </summary>
    public class VeltatecDevice : IDevice
    {
        private readonly ILink _link;
        private readonly ILogger _logger;
        private readonly Func<IDbService> _dbFactory;
        private readonly ITransferClient _transferClient;
        private readonly IVeltatecInfoProvider _veltatecInfoProvider;

        /// <summary>
        /// Single monitor shared by the handlers and public methods. Monitor locks are reentrant,
        /// so UpdatePUKState, FlowChanged and SetPUKDO can be called while the caller already holds
        /// it.
        /// </summary>
        private readonly object deviceLock = new object();

        /// <summary>
        /// -1 means no flow is active. -2 is set when valve tables for a PUK switch are missing.
        /// Other negative values come from failed switch or valve replies.
        /// </summary>
        private int _currentFlow;
        /// <summary>
        /// Only the setter takes deviceLock; reads of this and the other scalar properties are not
        /// synchronised.
        /// </summary>
        public int CurrentFlow
        {
            get => _currentFlow;
            private set { lock (deviceLock) _currentFlow = value; }
        }

        private int _registrationStatus;
        private float _atmospherePressure;

        /// <summary>
        /// Keyed by device number. It becomes true only when a ConnectionChanged event reports the
        /// device connected, because Connect and Disconnect store nothing but false.
        /// </summary>
        private readonly Dictionary<int, bool> _connectionState;
        /// <summary>
        /// Readiness per device, forced to false whenever the device loses its initialisation in
        /// ConnectionChanged.
        /// </summary>
        private readonly Dictionary<int, bool> _readyState;
        /// <summary>
        /// Set by Prepare and kept across a ConnectionChanged only if the connection state did not
        /// change.
        /// </summary>
        private readonly Dictionary<int, bool> _initState;
        /// <summary>
        /// Last reported error per device. int.MinValue means none; the value drives both duplicate
        /// suppression in ErrorSended and HasErrors.
        /// </summary>
        private readonly Dictionary<int, int> _errorCode;
        private readonly Dictionary<int, int> _deviceMode;
        /// <summary>
        /// Keyed by packed channel. Null means a SetMethod request is waiting for its reply, a
        /// negative value is a failure code, and any other value is compared with the method-name
        /// CRC in IsSetMethod.
        /// </summary>
        private readonly Dictionary<int, int?> _channelMethod;
        private readonly Dictionary<int, StatusAssay> _assayState;
        /// <summary>
        /// Assay time in seconds per method name. It is 0 while a request is pending and stays 0 if
        /// the request failed.
        /// </summary>
        private readonly Dictionary<string, int> _methodTimes;

        public float AtmospherePressure
        {
            get => _atmospherePressure;
            private set { lock (deviceLock) _atmospherePressure = value; }
        }

        public int RegistrationStatus
        {
            get => _registrationStatus;
            private set { lock (deviceLock) _registrationStatus = value; }
        }

        public int VeltatecVersion
        {
            get => _veltatecVersion;
            private set { lock (deviceLock) _veltatecVersion = value; }
        }

        public int VeltatecAccessLevel
        {
            get => _veltatecAccessLevel;
            private set { lock (deviceLock) _veltatecAccessLevel = value; }
        }

        public bool IsFlowStopping => _isFlowStopping;

        /// <summary>
        /// Exposes the live dictionary, so callers read it without deviceLock.
        /// </summary>
        public Dictionary<string, int> MethodTimes => _methodTimes;

        public VeltatecDevice(ILink link, ILogger logger, Func<IDbService> dbFactory,
            ITransferClient transferClient, IVeltatecInfoProvider veltatecInfoProvider)
        {
            _link = link;
            _logger = logger;
            this._dbFactory = dbFactory;
            _transferClient = transferClient;
            _veltatecInfoProvider = veltatecInfoProvider;

            // -1 marks "not yet received". ReadAtmospherePressure and GetRegistrationStatus reset
            // to -1 before each request, so a caller can poll until a reply replaces it.
            CurrentFlow = -1;
            AtmospherePressure = -1;
            RegistrationStatus = -1;
            VeltatecVersion = -1;
            VeltatecAccessLevel = 0;
            _connectionState = new Dictionary<int, bool>();
            _readyState = new Dictionary<int, bool>();
            _initState = new Dictionary<int, bool>();
            _errorCode = new Dictionary<int, int>();
            _deviceMode = new Dictionary<int, int>();
            _channelMethod = new Dictionary<int, int?>();
            _assayState = new Dictionary<int, StatusAssay>();
            _methodTimes = new Dictionary<string, int>();

            _requestedPUKFlow = -1;
            _requestedPUKNumber = -1;
            _isPUKClosing = true;
            _isFlowStopping = false;

            _methodTimeQueue = new Queue<string>();
            _flowNumberIndices = new Dictionary<int, int>();
            _analysisStartedTimeIndices = new Dictionary<int, int>();
            _currentValveDOStates = new Dictionary<int, int>();
            _expectedValveDOStates = new Dictionary<int, int>();
            _gaseData = new Dictionary<int, GaseData[]>();
            _methodsChecksums = new Dictionary<string, uint>();

            // Resets the persisted device mode to -1 before any DeviceModeChanged event can store
            // a real mode.
            using (var db = _dbFactory())
                db.Bridge.UpdateDeviceMode(-1);

            // Handlers are attached only after every dictionary and queue exists, so no handler
            // can run against an uninitialised field.
            _link.ErrorSended += ErrorSended;
            _link.DeviceModeChanged += DeviceModeChanged;
            _link.FlowChanged += FlowChanged;
            _link.ReadyChanged += ReadyChanged;
            _link.MethodChanged += MethodChanged;
            _link.ConnectionChanged += ConnectionChanged;
            _link.AssayChanged += AssayChanged;
            _link.AtmospherePressureResponse += AtmospherePressureResponse;
            _link.ValveChanged += ValveChanged;
            _link.ValveDOChanged += ValveDOChanged;
            _link.ValveSwitched += ValveSwitched;
            _link.RegistrationStatusResponse += RegistrationStatusResponse;
            _link.MethodAssayTimeResponse += MethodAssayTimeResponse;
            _link.VeltatecVersionResponse += VeltatecVersionResponse;
            _link.GaseDataReceived += GaseDataReceived;
            _link.VeltatecAccessLevelMessage += VeltatecAccessLevelMessage;

            // A full scan fills the checksum table before the watcher starts, so later watcher
            // events only patch single entries.
            FillMethodsChecksums();
            _methodsWatcher = new FileSystemWatcher(_veltatecInfoProvider.GetMethodStoragePath());
            _methodsWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Attributes | NotifyFilters.Size | NotifyFilters.CreationTime | NotifyFilters.Security;
            _methodsWatcher.Changed += OnMethodsChange;
            _methodsWatcher.Created += OnMethodsChange;
            _methodsWatcher.Deleted += OnMethodsChange;
            _methodsWatcher.Renamed += OnMethodsChange;
            _methodsWatcher.Error += OnMethodsWatcherError;
            // Watches only .mtd files, but in all subdirectories, while the full scan in
            // FillMethodsChecksums reads only the top-level folder.
            _methodsWatcher.Filter = "*.mtd";
            _methodsWatcher.IncludeSubdirectories = true;
            _methodsWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// An error equal to the one already stored for the device is ignored. A device repeating
        /// the same code therefore produces one log line, one database row and one notification
        /// until ReadyChanged resets the stored code to int.MinValue.
        /// </summary>
        private void ErrorSended(int device, int error)
        {
            lock (deviceLock)
            {
                if (error == _errorCode.GetOrDefault(device, int.MinValue))
                    return;
                _logger.Error($"От хромоса - Ошибка прибора {device + 1} - {_deviceErrorStrings.GetOrDefault(error, error.ToString())}");
                _errorCode[device] = error;
            }

            // Codes are narrowed to ushort for the log row; every code listed in
            // _deviceErrorStrings fits.
            using (var db = _dbFactory())
                db.ErrorMessage.InsertLog(new ErrorMessage { ErrorType = ErrorMessageType.Device, ErrorCode = (ushort)error });


            // A failed send is logged and swallowed, so the database row above still stands and
            // the handler returns normally.
            try
            {
                // Codes 89 and 1001, which share the same text in _deviceErrorStrings, are sent
                // with extra info 1; every other code sends 0.
                int extra_info = 0;
                switch (error)
                {
                    case 89:
                    case 1001:
                        extra_info = 1;
                        break;
                }

                _transferClient.Send("has", "send_error", (uint)extra_info, 0);
            }
            catch (Exception ex)
            {
                _logger.Error("Ошибка Device - сообщение об ошибке не отправлено");
                _logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Marking a device ready also clears its stored error. This re-arms ErrorSended for that
        /// code and removes the device from HasErrors.
        /// </summary>
        private void ReadyChanged(int device, bool ready)
        {
            _logger.Info($"От хромоса - изменение готовности прибора {device + 1} - {(ready ? "готов" : "не готов")}");

            bool all;
            lock (deviceLock)
            {
                _readyState[device] = ready;
                if (ready)
                    _errorCode[device] = int.MinValue;
                // The current device was just inserted, so the dictionary is never empty here.
                // clean_error is sent each time every known device reports ready, for example once
                // devices 0 and 1 are both true, and the send runs outside the lock.
                all = _readyState.Values.All(x => x);
            }

            if (all)
            {
                try
                {
                    _transferClient.Send("has", "clean_error", 0, 0);
                }
                catch (Exception ex)
                {
                    _logger.Error("Ошибка Device - ошибки прибора не сброшены");
                    _logger.Error(ex.Message);
                }
            }
        }

        /// <summary>
        /// Negative numbers are error replies and are stored as the current flow. Non-negative
        /// numbers are switch confirmations, which also record the analysed flow on the task bound
        /// to that flow by SwitchToFlow, SwitchToFlowPUK or UpdateFlowData.
        /// </summary>
        private void FlowChanged(int number)
        {
            CurrentFlow = number;
            if (number < 0)
            {
                // The text is looked up by the positive code. Numbers -1 to -4 also mark device 0
                // as disconnected, while -8 and lower only log.
                _logger.Warning($"От хромоса - ошибка переключения потока - {_deviceStreamErrorStrings.GetOrDefault(-number, number.ToString())}");
                if (-number < 5)
                    lock (deviceLock)
                        _connectionState[0] = false;
            }
            else
            {
                _logger.Info($"От хромоса - поток переключен на {number + 1}");
                lock (deviceLock)
                {
                    // The flow-to-task binding is kept after use, so a later confirmation of the
                    // same flow updates the same task again unless it is rebound.
                    if (_flowNumberIndices.TryGetValue(number, out int dataIndex))
                        using (var db = _dbFactory())
                        {
                            var data = db.TaskData.SelectTaskDataById(dataIndex);
                            if (data != null)
                            {
                                data.AnalysingFlow = number;
                                db.TaskData.UpdateTaskData(data);
                            }
                            else
                                _logger.Error($"Обновление измеряемого потока: Задание {dataIndex} не найдено");
                        }
                }
            }
        }

        /// <summary>
        /// Modes outside the _deviceModeStrings range are logged as raw numbers but are still
        /// stored and persisted.
        /// </summary>
        private void DeviceModeChanged(int device, int deviceMode)
        {
            _deviceMode[device] = deviceMode;
            if (deviceMode >= 0 && deviceMode < _deviceModeStrings.Length)
                _logger.Info($"От хромоса - изменение режима прибора {device + 1} - {_deviceModeStrings[deviceMode]}");
            else
                _logger.Info($"От хромоса - изменение режима прибора {device + 1} - {deviceMode}");

            using (var db = _dbFactory())
            {
                // Mode 21 is treated as a device fault: it is logged to the database as error code
                // 100 and reported through send_error. HasErrors also counts it for a connected
                // device that is not ready.
                if (deviceMode == 21)
                {
                    db.ErrorMessage.InsertLog(new ErrorMessage
                    {
                        ErrorType = ErrorMessageType.Device,
                        ErrorCode = 100
                    });

                    try
                    {
                        _transferClient.Send("has", "send_error", 0, 0);
                    }
                    catch (Exception ex)
                    {
                        _logger.Error("Ошибка Device - сообщение об ошибке не отправлено");
                        _logger.Error(ex.Message);
                    }
                }

                // The persisted mode is updated on every change, including mode 21 and unknown
                // values.
                db.Bridge.UpdateDeviceMode(deviceMode);
            }
        }

        /// <summary>
        /// A negative value is a failure code. Any other value is the reply that IsSetMethod
        /// compares with the method-name CRC32.
        /// </summary>
        private void MethodChanged(int channel, int value)
        {
            if (value < 0)
            {
                var errors = new[]
                {
                    "Прибор не найден",
                    "Прибор не подключен",
                    "Неправильный номер канала",
                    "Канал занят",
                    "Название метода не найдено",
                    "Ошибка чтения метода"
                };

                // -1 maps to the first text and -6 to the last. A code below -6 fails the length
                // check and is not logged, but it is still stored below.
                var errorIndex = Math.Abs(value) - 1;
                if (errors.Length > errorIndex)
                    _logger.Warning(
                        $"От хромоса - задание метода - Прибор {(channel >> 8) + 1}. Канал {(channel & 0xFF) + 1}. {errors[errorIndex]} ({value})");
                
                // Codes -1 and -2 mark the channel's device (channel >> 8) as disconnected.
                if (errorIndex < 2)
                    lock (deviceLock)
                        _connectionState[channel >> 8] = false;
            }

            // The value is stored in every case, replacing the null marker written by SetMethod.
            lock (deviceLock)
                _channelMethod[channel] = value;
        }

        /// <summary>
        /// Initialisation survives only if the reported state equals the stored one and the device
        /// was already initialised; readiness then survives only with initialisation. For example,
        /// a device stored as connected and initialised that now reports disconnected loses both
        /// flags, and its channel methods are dropped, so IsSetMethod returns null for them.
        /// </summary>
        private void ConnectionChanged(int device, bool connected)
        {
            _logger.Info($"От хромоса - изменение подключения прибора {device + 1} - {(connected ? "подключен" : "отключен")}");

            lock (deviceLock)
            {
                _initState[device] = _connectionState.GetOrDefault(device, false) == connected && _initState.GetOrDefault(device, false);
                _readyState[device] = _initState[device] && _readyState.GetOrDefault(device, false);
                _connectionState[device] = connected;
                // DO tracking is cleared for all devices, not just this one, which also stops any
                // pending DO retries in ValveDOChanged.
                _currentValveDOStates.Clear();
                _expectedValveDOStates.Clear();
                // ToList takes a snapshot of the matching keys first, because removing entries
                // while enumerating Keys would throw.
                if (!_initState[device])
                    _channelMethod.Keys
                        .Where(x => (x >> 8) == device)
                        .ToList()
                        .ForEach(x => _channelMethod.Remove(x));
            }
        }

        /// <summary>
        /// A negative channel only logs a warning and changes no state.
        /// </summary>
        private void AssayChanged(bool started, int channel)
        {
            if (channel < 0)
            {
                _logger.Warning("От хромоса - изменение состояния измерения - неверный номер канала");
            }
            else
            {
                _logger.Info(
                    $"От хромоса - изменение состояния измерения - {(started ? "запущен" : "остановлен")} | прибор {(channel >> 8) + 1} | канал {(channel & 0xFF) + 1}");

                lock (deviceLock)
                {
                    // A start for a channel with a bound task stamps AnalysisStartedTime on that
                    // task as Unix seconds in UTC, and the binding is kept. A stop drops the
                    // binding, so a later start does not overwrite that task.
                    _assayState[channel] = started ? StatusAssay.Start : StatusAssay.Stop;
                    if (_analysisStartedTimeIndices.TryGetValue(channel, out int dataIndex))
                    {
                        if (started)
                        {
                            using (var db = _dbFactory())
                            {
                                var data = db.TaskData.SelectTaskDataById(dataIndex);
                                if (data != null)
                                {
                                    data.AnalysisStartedTime = (long)DateTime.UtcNow
                                        .Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
                                    db.TaskData.UpdateTaskData(data);
                                }
                                else
                                    _logger.Error($"Обновление времени старта измерения: Задание {dataIndex} не найдено");
                            }
                        }
                        else
                            _analysisStartedTimeIndices.Remove(channel);
                    }
                }
            }
        }

        /// <summary>
        /// The raw reading is divided by this coefficient before it is logged and stored. A raw 1.0
        /// becomes about 98.07, and 10.0 about 980.7.
        /// </summary>
        private static readonly double _pressureTokPaCoefficient = 0.010197162;
        private void AtmospherePressureResponse(float value)
        {
            value = (float)(value / _pressureTokPaCoefficient);
            _logger.Info($"От хромоса - атмосферное давление кПа {value}");
            AtmospherePressure = value;
        }

        /// <summary>
        /// Link valves are zero-based while the PUK arrays are indexed from 1, so the number is
        /// shifted up first. The reply is acted on only if it is for the valve last requested by
        /// UpdatePUKState, while a switch or stop is in progress, and the index fits the array.
        /// </summary>
        private void ValveChanged(int valve, int state)
        {
            valve += 1;
            _logger.Info($"VeltatecFlapMessage << {valve} {state}");
            if (_requestedPUKNumber == valve && ((_requestedPUKFlow >= 0) || _isFlowStopping) && (valve < _currentPUKState.Length && valve >= 0))
            {
                // A negative state ends the step sequence. CurrentFlow becomes state - 1 (state -2
                // gives -3), and states -1 and -2 also mark device 0 as disconnected.
                if (state < 0)
                {
                    _logger.Error($"От хромоса - Ошибка ПУК - {_devicePUKErrorStrings[-state]}");
                    if (-state < 3)
                        lock (deviceLock)
                            _connectionState[0] = false;
                    CurrentFlow = state - 1;
                }
                else
                {
                    // A successful reply updates the cached valve state and moves the state
                    // machine to its next step, which may send the next valve command.
                    _currentPUKState[valve] = state;
                    UpdatePUKState();
                }
            }
        }

        /// <summary>
        /// The packed id holds the DO index in bits 0–3, the PUK in bits 4–7 and the device in bits
        /// 8 and up, so 0x0213 is logged as DO 4 of PUK 2 on device 3. States 0 and 1 address one
        /// DO; 2 or more mean all DOs of that PUK set to state &amp; 1.
        /// </summary>
        private void ValveDOChanged(int valveDO, int state)
        {
            if (state < 0)
            {
                _logger.Error($"От хромоса - Ошибка DO ПУК - {_devicePUKErrorStrings[-state]}");
            }
            else
            {
                if (state < 2)
                {
                    _logger.Info(
                        $"От хромоса - Состояние DO {(valveDO & 0xF) + 1} прибора {(valveDO >> 8) + 1} ПУК {((valveDO >> 4) & 0xF) + 1} изменено на {state}");
                }
                else
                {
                    _logger.Info(
                        $"От хромоса - Состояние всех DO прибора {(valveDO >> 8) + 1} ПУК {((valveDO >> 4) & 0xF) + 1} изменено на {state & 1}");
                }
            }

            // The reply is stored, including a negative error code, which never matches a target.
            // The first expected state that the current table does not match is then re-sent, one
            // per reply, so pending DO settings are retried until each is confirmed. break ends
            // the loop right after that call.
            lock (deviceLock)
            {
                _currentValveDOStates[valveDO] = state;
                foreach (var current in _expectedValveDOStates)
                    if (!_currentValveDOStates.ContainsKey(current.Key) || _currentValveDOStates[current.Key] != current.Value)
                    {
                        SetPUKDO(current.Key, current.Value);
                        break;
                    }
            }
        }

        private void ValveSwitched(int valve, int state)
        {
        }

        /// <summary>
        /// Any value other than 1 is logged as an error. The -1 written by GetRegistrationStatus
        /// stays until this reply arrives.
        /// </summary>
        private void RegistrationStatusResponse(int value)
        {
            RegistrationStatus = value;
            if (value != 1)
                _logger.Error("Программа не зарегистрирована или срок регистрации истёк.");
        }

        /// <summary>
        /// Replies carry no method name, so each one completes the oldest queued request and
        /// replies must arrive in request order. A reply with nothing queued is dropped. On an
        /// error reply the time stays at the 0 written by GetMethodAssayTime.
        /// </summary>
        private void MethodAssayTimeResponse(int time)
        {
            lock (deviceLock)
                if (_methodTimeQueue.Count > 0)
                {
                    var method = _methodTimeQueue.Dequeue();
                    if (time < 0)
                    {
                        _logger.Error($"От хромоса - Ошибка запроса времени метода '{method}' - {_deviceMethodTimeErrorStrings[-time]}");
                        return;
                    }
                    _logger.Info($"От хромоса - время метода '{method}' = {time} сек.");
                    _methodTimes[method] = time;
                }
        }

        private int _veltatecVersion;
        private int _veltatecAccessLevel;
        private void VeltatecVersionResponse(int accessLevel, int version)
        {
            // The upper 16 bits hold the major version and the lower 16 the minor, so 0x00030005
            // is logged as 3.5.
            _logger.Info($"Версия ПО Хромос {version >> 16}.{version & 0xFFFF}");
            VeltatecVersion = version;
            VeltatecAccessLevel = accessLevel;
        }

        private void VeltatecAccessLevelMessage(int accessLevel)
        {
            VeltatecAccessLevel = accessLevel;
        }

        /// <summary>
        /// The flat array carries seven values per sensor in a fixed order, so 14 values become two
        /// GaseData entries. The new array replaces the device's previous set, and GetGaseData
        /// returns that same array.
        /// </summary>
        private void GaseDataReceived(Link.VeltatecGaseData gaseData)
        {
            var sensorInfoLength = gaseData.Data.Length;
            var infos = new GaseData[sensorInfoLength / 7];
            for (var i = 0; i < sensorInfoLength; i += 7)
                infos[i / 7] = new GaseData
                {
                    Mode = (GazeRezhim)gaseData.Data[i],
                    Set = gaseData.Data[i + 1],
                    Measured = gaseData.Data[i + 2],
                    Consumption = gaseData.Data[i + 3],
                    FlapVoltage = gaseData.Data[i + 4],
                    PressureIn = gaseData.Data[i + 5],
                    PressureOut = gaseData.Data[i + 6]
                };
            _logger.SensorInfo($"РГП прибор {gaseData.deviceNumber + 1}: {string.Join(", ", infos.Select((x, i) => $"{i + 1}. {x}"))}");

            lock (deviceLock)
                _gaseData[gaseData.deviceNumber] = infos;
        }

        /// <summary>
        /// Returns early if the device is already connected. Otherwise it stores false and asks the
        /// link; only a later ConnectionChanged sets the state to true.
        /// </summary>
        public void Connect(int device)
        {
            lock (deviceLock)
            {
                if (_connectionState.GetOrDefault(device, false))
                    return;
                _connectionState[device] = false;
            }

            _link.ConnectDevice(device);
        }

        /// <summary>
        /// The state is set to false before the link call, so IsConnected reports false at once.
        /// </summary>
        public void Disconnect(int device)
        {
            lock (deviceLock)
                _connectionState[device] = false;

            _link.DisconnectDevice(device);
        }

        /// <summary>
        /// Devices never seen count as disconnected, and likewise as not ready in IsReady.
        /// </summary>
        public bool IsConnected(int device) => _connectionState.GetOrDefault(device, false);

        public bool IsReady(int device) => _readyState.GetOrDefault(device, false);

        /// <summary>
        /// Writing null first makes IsSetMethod return null until MethodChanged stores the link's
        /// reply for this channel.
        /// </summary>
        public void SetMethod(int channel, string methodName)
        {
            _logger.Info($"Установка метода '{methodName}' на прибор {(channel >> 8) + 1}, канал {(channel & 0xFF) + 1}");
            lock (deviceLock)
                _channelMethod[channel] = null;
            _link.ChangeMethod(channel, methodName);
        }

        /// <summary>
        /// Returns null while nothing or a pending null is stored for the channel. Otherwise it
        /// returns whether the stored reply equals the CRC32 of the name encoded in code page 1251,
        /// read as a signed int, so a negative failure code gives false unless it equals that hash.
        /// </summary>
        public bool? IsSetMethod(int channel, string methodName)
        {
            int? calculatedError;
            lock (deviceLock)
            {
                try
                {
                    calculatedError = _channelMethod[channel];
                }
                catch (KeyNotFoundException)
                {
                    return null;
                }
            }
            if (!calculatedError.HasValue) return null;
            // The uint checksum is reinterpreted bit for bit, so a CRC of 0xFFFFFFFF compares as
            // -1.
            var hashError = BitConverter.ToInt32(BitConverter.GetBytes(Crc32.Compute(Encoding.GetEncoding(1251).GetBytes(methodName))),0);

            return calculatedError == hashError;

        }

        /// <summary>
        /// Marks the device initialised without waiting for a reply; ConnectionChanged keeps that
        /// flag only while the connection state stays the same.
        /// </summary>
        public void Prepare(int device)
        {
            _logger.Info($"Запрос у хромоса начального состояния прибора {device + 1}");
            _link.Prepare(device);
            _initState[device] = true;
        }

        /// <summary>
        /// The task is bound before the request is sent, so the FlowChanged confirmation can find
        /// it.
        /// </summary>
        public void SwitchToFlow(int dataIndex, int number)
        {
            lock (deviceLock)
                _flowNumberIndices[number] = dataIndex;
            _logger.Info($"Переключение потока на - {number + 1}");
            _link.SwitchToFlow(number);
        }

        /// <summary>
        /// Resetting to None makes a caller polling IsAssayState wait for this start's AssayChanged
        /// instead of seeing an earlier Start or Stop. The binding lets that event stamp the start
        /// time, and the channel is split back into device and index for the link.
        /// </summary>
        public void StartAssay(int dataIndex, int channel)
        {
            _logger.Info($"Запуск измерения на приборе {(channel >> 8) + 1}, канал {(channel & 0xFF) + 1}");
            lock (deviceLock)
            {
                _assayState[channel] = StatusAssay.None;
                _analysisStartedTimeIndices[channel] = dataIndex;
            }

            _link.StartAssay(channel >> 8, channel & 0xFF);
        }

        /// <summary>
        /// None covers both a start still waiting for its event and a channel never used.
        /// </summary>
        public StatusAssay IsAssayState(int channel)
        {
            lock (deviceLock)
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

        /// <summary>
        /// -1 marks the value as stale until AtmospherePressureResponse stores the converted
        /// reading.
        /// </summary>
        public void ReadAtmospherePressure()
        {
            AtmospherePressure = -1;
            _link.AtmospherePressureRequest();
        }

        /// <summary>
        /// Target valve states for the requested flow, indexed from 1 like the other two arrays;
        /// index 0 is never read.
        /// </summary>
        private int[] _expectedPUKState;
        /// <summary>
        /// Valve states used for closing; the closing pass of a switch and the stop pass drive
        /// valves toward these.
        /// </summary>
        private int[] _closedPUKState;
        /// <summary>
        /// Last known valve states, updated from ValveChanged replies.
        /// </summary>
        private int[] _currentPUKState;
        /// <summary>
        /// True while the closing pass of a switch is still running.
        /// </summary>
        private bool _isPUKClosing;
        /// <summary>
        /// True while the stop pass started by StopFlowPUK is closing valves.
        /// </summary>
        private bool _isFlowStopping;
        /// <summary>
        /// Flow being switched to, or -1 when no switch is pending. Valve replies are ignored while
        /// it is -1 and no stop is running.
        /// </summary>
        private int _requestedPUKFlow;
        /// <summary>
        /// 1-based valve whose reply is awaited, or -1 when none.
        /// </summary>
        private int _requestedPUKNumber;
        /// <summary>
        /// Binds the task, resets the state machine to its closing pass and loads the three valve
        /// tables for the flow from PUK options, then runs the first step. GetPUKStates returns the
        /// closed, expected and current arrays in that order.
        /// </summary>
        public void SwitchToFlowPUK(int dataIndex, int number)
        {
            lock (deviceLock)
            {
                _flowNumberIndices[number] = dataIndex;

                _logger.Info($"Переключение потока на - {number + 1}");
                _requestedPUKFlow = number;
                _requestedPUKNumber = -1;
                _isPUKClosing = true;

                PUKOptions pukOptions;
                using (var db = _dbFactory())
                {
                    pukOptions = db.Option.SelectPUKOptions();
                }
                var puk = pukOptions.GetPUKStates(number);
                _closedPUKState = puk[0];
                _expectedPUKState = puk[1];
                _currentPUKState = puk[2];
                // If any table is missing the switch is abandoned, and the flow is set to -2
                // through the field because the lock is already held.
                if (_closedPUKState == null || _expectedPUKState == null || _currentPUKState == null)
                {
                    _logger.Error("Не настроена привязка клапанов к потокам. Переключение потоков через ПУК невозможно.");
                    _currentFlow = -2;
                    return;
                }

                UpdatePUKState();
            }
        }

        /// <summary>
        /// Each call runs one step and returns after sending a single valve command; ValveChanged
        /// calls it again with the reply, so a sequence takes one round trip per valve. The stop
        /// pass closes every valve that differs from the closed table. A switch first closes
        /// differing valves whose target is not 1, then sets each valve to its target, then
        /// confirms through FlowChanged. Valve i is sent to the link as i - 1.
        /// </summary>
        private void UpdatePUKState()
        {
            lock (deviceLock)
            {
                if (_isFlowStopping)
                {
                    for (int i = 1; i < _currentPUKState.Length; i++)
                        if (_closedPUKState[i] != _currentPUKState[i])
                        {
                            _logger.Info($"VeltatecFlapRequestMessage >> {i} {_closedPUKState[i]}");
                            _requestedPUKNumber = i;
                            _link.SetValveState(i - 1, _closedPUKState[i]);
                            return;
                        }

                    // No valve differs any more, so the stop is complete: the flow goes back to -1
                    // and the pending request is cleared.
                    _isFlowStopping = false;
                    _logger.Info($"Поток {_currentFlow + 1} остановлен");
                    _currentFlow = -1;
                    _requestedPUKFlow = -1;
                    _requestedPUKNumber = -1;
                    return;
                }

                if (_isPUKClosing)
                {
                    for (int i = 1; i < _currentPUKState.Length; i++)
                        if (_closedPUKState[i] != _currentPUKState[i] && _expectedPUKState[i] != 1)
                        {
                            _logger.Info($"VeltatecFlapRequestMessage >> {i} {_closedPUKState[i]}");
                            _requestedPUKNumber = i;
                            _link.SetValveState(i - 1, _closedPUKState[i]);
                            return;
                        }

                    _isPUKClosing = false;
                }

                for (int i = 1; i < _currentPUKState.Length; i++)
                    if (_expectedPUKState[i] != _currentPUKState[i])
                    {
                        _logger.Info($"VeltatecFlapRequestMessage >> {i} {_expectedPUKState[i]}");
                        _requestedPUKNumber = i;
                        _link.SetValveState(i - 1, _expectedPUKState[i]);
                        return;
                    }

                // FlowChanged sets CurrentFlow and writes AnalysingFlow to the bound task. The
                // pending request is cleared afterwards, so later valve replies are ignored.
                FlowChanged(_requestedPUKFlow);
                _requestedPUKFlow = -1;
                _requestedPUKNumber = -1;
            }
        }

        /// <summary>
        /// -1 marks the status as stale until RegistrationStatusResponse stores the reply.
        /// </summary>
        public void GetRegistrationStatus()
        {
            RegistrationStatus = -1;
            _link.RegistrationStatusRequest();
        }

        private readonly Queue<string> _methodTimeQueue;

        /// <summary>
        /// The name is queued and its time reset before sending, so the nameless reply is matched
        /// to this request in order; the time reads 0 until then.
        /// </summary>
        public void GetMethodAssayTime(string methodName)
        {
            _logger.Info($"Запрос времени метода '{methodName}'");
            lock (deviceLock)
            {
                _methodTimeQueue.Enqueue(methodName);
                _methodTimes[methodName] = 0;
            }
            _link.MethodAssayTimeRequest(methodName);
        }

        public void SetChannelFlow(int channel, int flow)
        {
            _link.SetChannelFlow(channel, flow);
        }

        /// <summary>
        /// Does nothing when the device is not connected or the DO is already known to be in the
        /// requested state. Otherwise it marks the DO pending (-1) and records the target, which
        /// ValveDOChanged re-sends until a reply matches. State 3, for example, sets all DOs of
        /// that PUK to 1.
        /// </summary>
        public void SetPUKDO(int valveDO, int state)
        {
            if (!IsConnected(valveDO >> 8))
            {
                return;
            }
            lock (deviceLock)
            {
                if (_currentValveDOStates.ContainsKey(valveDO) && _currentValveDOStates[valveDO] == state)
                {
                    return;
                }
                _currentValveDOStates[valveDO] = -1;
                _expectedValveDOStates[valveDO] = state;
            }
            if (state < 2)
            {
                _logger.Info(
                    $"Установка состояния DO {(valveDO & 0xF) + 1} прибора {(valveDO >> 8) + 1} ПУК {((valveDO >> 4) & 0xF) + 1} на {state}");
            }
            else
            {
                _logger.Info(
                    $"Установка состояния всех DO прибора {(valveDO >> 8) + 1} ПУК {((valveDO >> 4) & 0xF) + 1} на {state & 1}");
            }
            _link.SetValveDOState(valveDO, state);
        }

        /// <summary>
        /// Returns -1 both for an unknown DO and for one with a request pending.
        /// </summary>
        public int GetPUKDOState(int valveDO)
        {
            lock (deviceLock)
            {
                try
                {
                    return _currentValveDOStates[valveDO];
                }
                catch (KeyNotFoundException)
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Clearing the expected table also stops any retries from ValveDOChanged.
        /// </summary>
        public void ResetPUKDOStates()
        {
            lock (deviceLock)
            {
                _currentValveDOStates.Clear();
                _expectedValveDOStates.Clear();
            }
        }

        public void GetVeltatecVersion()
        {
            _link.VeltatecVersionRequest();
        }

        /// <summary>
        /// A device counts only if it is connected, not ready, and has either a stored error code
        /// or mode 21. Disconnected devices and ready devices never count.
        /// </summary>
        public bool HasErrors()
        {
            lock (deviceLock)
            {
                return _connectionState.Any(x => x.Value && !_readyState.GetOrDefault(x.Key, false) &&
                    (_errorCode.GetOrDefault(x.Key, int.MinValue) != int.MinValue ||
                     _deviceMode.GetOrDefault(x.Key, 0) == 21));
            }
        }

        /// <summary>
        /// Task id per flow number, read by FlowChanged to record the analysed flow.
        /// </summary>
        private readonly Dictionary<int, int> _flowNumberIndices;
        /// <summary>
        /// Task id per packed channel, set by StartAssay and removed when that channel's assay
        /// stops.
        /// </summary>
        private readonly Dictionary<int, int> _analysisStartedTimeIndices;
        /// <summary>
        /// Last reported DO state per packed DO id, or -1 while a request is pending.
        /// </summary>
        private readonly Dictionary<int, int> _currentValveDOStates;
        /// <summary>
        /// Target DO states that ValveDOChanged keeps re-sending until confirmed.
        /// </summary>
        private readonly Dictionary<int, int> _expectedValveDOStates;
        /// <summary>
        /// Latest sensor array per device, replaced on each GaseDataReceived.
        /// </summary>
        private readonly Dictionary<int, GaseData[]> _gaseData;

        /// <summary>
        /// Returns null for a device with no sensor data yet.
        /// </summary>
        public GaseData[] GetGaseData(int device)
        {
            lock (deviceLock)
            {
                return _gaseData.GetOrDefault(device, null);
            }
        }

        /// <summary>
        /// Keyed by file name without extension; 0 marks a method that is deleted, unreadable or
        /// was never found.
        /// </summary>
        private readonly Dictionary<string, uint> _methodsChecksums;

        /// <summary>
        /// With no path it rebuilds the whole table from the top level of the storage folder. With
        /// a path it updates one entry, storing 0 for a deleted file or a failed read. An
        /// IOException is stored silently, while other exceptions are also logged. The work runs
        /// under deviceLock, so link handlers wait while files are read.
        /// </summary>
        private void FillMethodsChecksums(string filepath = "", WatcherChangeTypes changeType = WatcherChangeTypes.All)
        {
            lock (deviceLock)
            {
                string method = "";
                if (!string.IsNullOrEmpty(filepath))
                {
                    if (changeType != WatcherChangeTypes.Deleted)
                    {
                        try
                        {
                            method = Path.GetFileNameWithoutExtension(filepath);
                            _methodsChecksums[method] = Crc32.Compute(File.ReadAllBytes(filepath));
                        }
                        catch (IOException)
                        {
                            _methodsChecksums[method] = 0;
                        }
                        catch (Exception e)
                        {
                            _methodsChecksums[method] = 0;
                            _logger.Error(e);
                        }

                        // Only single-file updates log the new checksum, in hex.
                        _logger.Info(string.Format("Контрольная сумма метода {0}: {1:X}", method, _methodsChecksums[method]));
                    }
                    else
                    {
                        _methodsChecksums[Path.GetFileNameWithoutExtension(filepath)] = 0;
                        return;
                    }
                }
                else
                {
                    _methodsChecksums.Clear();
                    foreach (var s in Directory.GetFiles(_veltatecInfoProvider.GetMethodStoragePath(), "*.mtd"))
                    {
                        try
                        {
                            method = Path.GetFileNameWithoutExtension(s);
                            _methodsChecksums[method] = Crc32.Compute(File.ReadAllBytes(s));
                        }
                        catch (IOException)
                        {
                            _methodsChecksums[method] = 0;
                        }
                        catch (Exception e)
                        {
                            _methodsChecksums[method] = 0;
                            _logger.Error(e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 for unknown names and reads the table without the lock.
        /// </summary>
        public uint GetMethodChecksum(string method)
        {
            return _methodsChecksums.GetOrDefault(method, 0u);
        }

        public void ResetCurrentFlow()
        {
            CurrentFlow = -1;
        }

        /// <summary>
        /// Starts the stop pass only when a flow is active, no switch is pending and the valve
        /// tables are loaded; otherwise it does nothing.
        /// </summary>
        public void StopFlowPUK()
        {
            lock (deviceLock)
            {
                if (_currentFlow >= 0 && _requestedPUKFlow < 0 && _closedPUKState != null && _currentPUKState != null)
                {
                    _logger.Info($"Остановка потока {_currentFlow + 1}");
                    _isFlowStopping = true;
                    UpdatePUKState();
                }
            }
        }

        /// <summary>
        /// Runs only when no flow is active and none is pending. It reuses the valve tables loaded
        /// by the last SwitchToFlowPUK and binds no task; flow only sets the number FlowChanged
        /// reports when the sequence ends.
        /// </summary>
        public void StartFlowPUK(int flow)
        {
            lock (deviceLock)
            {
                if (_currentFlow < 0 && _requestedPUKFlow < 0)
                {
                    if (_closedPUKState == null || _expectedPUKState == null || _currentPUKState == null)
                    {
                        _logger.Error("Не настроена привязка клапанов к потокам. Запуск потока через ПУК невозможен.");
                        return;
                    }

                    _logger.Info($"Запуск потока {flow + 1}");
                    _isFlowStopping = false;
                    _isPUKClosing = true;
                    _requestedPUKFlow = flow;
                    UpdatePUKState();
                }
            }
        }

        /// <summary>
        /// Rebinds the current flow to another task and replays FlowChanged, so that task records
        /// AnalysingFlow. With no active flow (-1), FlowChanged takes its negative branch instead.
        /// </summary>
        public void UpdateFlowData(int dataIndex)
        {
            lock (deviceLock)
                _flowNumberIndices[_currentFlow] = dataIndex;
            FlowChanged(_currentFlow);
        }

        /// <summary>
        /// On rename, every flow-method link that names the old file (without extension) is pointed
        /// at the new name, and options are saved only if a link changed. Every event then updates
        /// the checksum entry for the event's path.
        /// </summary>
        private void OnMethodsChange(object sender, FileSystemEventArgs e)
        {
            if (e.ChangeType == WatcherChangeTypes.Renamed)
            {
                var renameEventArgs = e as RenamedEventArgs;

                bool methodLinksEdited = false; 
                using (var db = _dbFactory())
                {
                    var botOptions = db.Option.SelectBotOptions();
                    foreach (var flowMethod in botOptions.FlowMethods)
                    {
                        if (flowMethod.Method == Path.GetFileNameWithoutExtension(renameEventArgs.OldName))
                        {
                            flowMethod.Method = Path.GetFileNameWithoutExtension(e.Name);
                            methodLinksEdited = true;
                        }
                    }
                    if (methodLinksEdited)
                    {
                        db.Option.UpdateBotOptions(botOptions);
                    }
                }

                string methodLinksEditInfo = methodLinksEdited ? ". Привязки методов к каналам и потокам актуализированы" : "";
                _logger.Info("Метод " + renameEventArgs.OldName + " переименован в " + e.Name + methodLinksEditInfo);
            }
            else
            {
                _logger.Info($"Изменение в метод {e.Name}: {e.ChangeType}");
            }

            FillMethodsChecksums(e.FullPath, e.ChangeType);
        }

        /// <summary>
        /// Logs the error and builds a new watcher with the same filter, notify flags and handlers
        /// as the constructor's.
        /// </summary>
        private void OnMethodsWatcherError(object sender, ErrorEventArgs e)
        {
            _logger.Error(e.GetException().Message);
            _methodsWatcher = new FileSystemWatcher(_veltatecInfoProvider.GetMethodStoragePath());
            _methodsWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Attributes | NotifyFilters.Size | NotifyFilters.CreationTime | NotifyFilters.Security;
            _methodsWatcher.Changed += OnMethodsChange;
            _methodsWatcher.Created += OnMethodsChange;
            _methodsWatcher.Deleted += OnMethodsChange;
            _methodsWatcher.Renamed += OnMethodsChange;
            _methodsWatcher.Error += OnMethodsWatcherError;
            _methodsWatcher.Filter = "*.mtd";
            _methodsWatcher.IncludeSubdirectories = true;
            _methodsWatcher.EnableRaisingEvents = true;
        }

        private FileSystemWatcher _methodsWatcher;

        /// <summary>
        /// Indexed by device mode; DeviceModeChanged checks the range before indexing.
        /// </summary>
        private static readonly string[] _deviceModeStrings =
        {
            "Прибор остановлен",
            "Подготовка к измерению",
            "Подготовка к поджигу",
            "Осуществляется поджиг",
            "Установка заданных температур и газов",
            "Прибор готов к записи",
            "Измерение (T1)",
            "Измерение (V12)",
            "Измерение (T2)",
            "Измерение (V23)",
            "Измерение (T3)",
            "Измерение (V34)",
            "Измерение (T4)",
            "Измерение (V45)",
            "Измерение (T5)",
            "Остановка измерения",
            "Продувка",
            "Охлаждение прибора",
            "Резерв (устар.)",
            "Ошибка в приборе",
            "Ожидание ввода дозатором",
            "Ожидание подачи газа"
        };

        /// <summary>
        /// Keyed by device error code; codes not listed are logged as the number itself.
        /// </summary>
        private static readonly Dictionary<int, string> _deviceErrorStrings = new Dictionary<int, string>
        {
            { 0, "Неизвестная ошибка"},
            { 1, "Перегрев"},
            { 2, "Перегрев колонок"},
            { 3, "Перегрев испарителя"},
            { 4, "Перегрев испарителя 1"},
            { 5, "Перегрев испарителя 2"},
            { 6, "Перегрев детектора"},
            { 7, "Перегрев детектора 1"},
            { 8, "Перегрев детектора 2"},
            { 9, "Обрыв ТСП"},
            { 10, "Обрыв ТСП колонок"},
            { 11, "Обрыв ТСП испарителя"},
            { 12, "Обрыв ТСП испарителя 1"},
            { 13, "Обрыв ТСП испарителя 2"},
            { 14, "Обрыв ТСП детектора"},
            { 15, "Обрыв ТСП детектора 1"},
            { 16, "Обрыв ТСП детектора 2"},
            { 17, "Короткое замыкание ТСП"},
            { 18, "Короткое замыкание ТСП колонок"},
            { 19, "Короткое замыкание ТСП испарителя"},
            { 20, "Короткое замыкание ТСП испарителя 1"},
            { 21, "Короткое замыкание ТСП испарителя 2"},
            { 22, "Короткое замыкание ТСП детектора"},
            { 23, "Короткое замыкание ТСП детектора 1"},
            { 24, "Короткое замыкание ТСП детектора 2"},
            { 25, "Невозможно подать газ 1"},
            { 26, "Невозможно подать газ 2"},
            { 27, "Невозможно подать газ 3"},
            { 28, "Невозможно подать газ 4"},
            { 29, "Невозможно подать газ 5"},
            { 30, "Невозможно подать газ 6"},
            { 31, "Невозможно подать газ 7"},
            { 32, "Невозможно подать газ 8"},
            { 33, "Невозможно подать водород"},
            { 34, "Невозможно подать воздух"},
            { 35, "Невозможно подать водород2"},
            { 36, "Невозможно подать воздух2"},
            { 37, "Сработала защита спирали ДТП"},
            { 38, "Невозможно идентифицировать термостатируемый объект с ошибкой"},
            { 39, "Ошибка кранов - невозможно переключиться"},
            { 40, "Ошибка кранов - долгое переключение"},
            { 41, "Ошибка кранов - кран заклинило"},
            { 42, "Ошибка кранов - непонятный тип крана"},
            { 43, "Внутренняя ошибка прибора - сбой АЦП температур"},
            { 44, "Пропало пламя"},
            { 45, "Ошибка ДАЖ"},
            { 46, "Конфигурация температурных зон прибора не верна."},
            { 47, "Невозможно загрузить из прибора названия всех температурных зон"},
            { 48, "Перегрев зоны 0"},
            { 49, "Перегрев зоны 1"},
            { 50, "Перегрев зоны 2"},
            { 51, "Перегрев зоны 3"},
            { 52, "Перегрев зоны 4"},
            { 53, "Перегрев зоны 5"},
            { 54, "Перегрев зоны 6"},
            { 55, "Перегрев зоны 7"},
            { 56, "Обрыв ТСП зоны 0"},
            { 57, "Обрыв ТСП зоны 1"},
            { 58, "Обрыв ТСП зоны 2"},
            { 59, "Обрыв ТСП зоны 3"},
            { 60, "Обрыв ТСП зоны 4"},
            { 61, "Обрыв ТСП зоны 5"},
            { 62, "Обрыв ТСП зоны 6"},
            { 63, "Обрыв ТСП зоны 7"},
            { 64, "Короткое замыкание ТСП зоны 0"},
            { 65, "Короткое замыкание ТСП зоны 1"},
            { 66, "Короткое замыкание ТСП зоны 2"},
            { 67, "Короткое замыкание ТСП зоны 3"},
            { 68, "Короткое замыкание ТСП зоны 4"},
            { 69, "Короткое замыкание ТСП зоны 5"},
            { 70, "Короткое замыкание ТСП зоны 6"},
            { 71, "Короткое замыкание ТСП зоны 7"},
            { 72, "Перегрев дополнительной зоны 0"},
            { 73, "Перегрев дополнительной зоны 1"},
            { 74, "Перегрев дополнительной зоны 2"},
            { 75, "Перегрев дополнительной зоны 3"},
            { 76, "Перегрев дополнительной зоны 4"},
            { 77, "Обрыв ТСП дополнительной зоны 0"},
            { 78, "Обрыв ТСП дополнительной зоны 1"},
            { 79, "Обрыв ТСП дополнительной зоны 2"},
            { 80, "Обрыв ТСП дополнительной зоны 3"},
            { 81, "Обрыв ТСП дополнительной зоны 4"},
            { 82, "Короткое замыкание ТСП дополнительной зоны 0"},
            { 83, "Короткое замыкание ТСП дополнительной зоны 1"},
            { 84, "Короткое замыкание ТСП дополнительной зоны 2"},
            { 85, "Короткое замыкание ТСП дополнительной зоны 3"},
            { 86, "Короткое замыкание ТСП дополнительной зоны 4"},
            { 87, "Превышено максимальное давление газа"},
            { 88, "Ошибка в приборе"},
            { 89, "Плохая сеть 220В"},
            { 90, "Невозможно поджечь пламя"},
            { 91, "Msg-"},
            { 92, "Ошибка связи"},
            { 93, "Ошибка связи - данные не поступают"},
            { 94, "Ошибка связи - ошибка CRC"},
            { 95, "Поиск синхробайт"},
            { 96, "Ошибка связи - параметр не записан"},
            { 97, "Проверка целостности ПО Хромос не пройдена"},
            { 1000, "Ошибка в приборе"},
            { 1001, "Плохая сеть 220В"},
            { 1002, "Невозможно поджечь пламя"},
            { 2000, "Msg-"},
            { 2001, "Ошибка связи"},
            { 2002, "Ошибка связи - данные не поступают"},
            { 2003, "Ошибка связи - ошибка CRC"},
            { 2004, "Поиск синхробайт"},
            { 2005, "Ошибка связи - параметр не записан"}
        };
        /// <summary>
        /// Indexed by the negated state from ValveChanged and ValveDOChanged. Entry 0 is empty
        /// because error states start at -1.
        /// </summary>
        private static readonly string[] _devicePUKErrorStrings =
        {
            "",
            "Прибор не найден",
            "Прибор не подключен",
            "Неверный тип прибора",
            "Плата клапанов не найдена",
            "Неверный номер клапана",
            "Клапан на ПУК используется для проведения измерения",
            "Неверно задано состояние клапана",
            "Клапан на ПУК недоступен",
            "Неверное состояние DO"
        };
        /// <summary>
        /// Indexed by the negated time from MethodAssayTimeResponse; entry 0 is empty for the same
        /// reason.
        /// </summary>
        private static readonly string[] _deviceMethodTimeErrorStrings =
        {
            "",
            "Метод не найден",
            "Ошибка чтения метода"
        };
        /// <summary>
        /// Keyed by the negated flow number from FlowChanged; codes not listed are logged as the
        /// number.
        /// </summary>
        private static readonly Dictionary<int, string> _deviceStreamErrorStrings = new Dictionary<int, string>
        {
            { 3, "Невозможно подключиться к данному прибору"},
            { 4, "Нет такого прибора"},
            { 8, "Прибор не поддерживает переключение потоков"},
            { 9, "Номер потока слишком большой"},
            { 10, "Конфигурация названий Т.Зон не верна"},
            { 11, "Нет сопротивления 820 Ом в зоне Клапан-1"},
        };
    }
}
