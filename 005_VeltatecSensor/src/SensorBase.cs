/*
 * Keeps one sensor's last accepted reading and its fault and range-excess state, polling the
 * device through overridable request functions. Init, Update and Reset each take the same
 * per-instance lock and run their request function only when the matching ...Required flag is set.
 * PerformRequest records success in a field that ProcessData reads next. Update then passes the
 * new CurrentValue through a dead-time filter into the published output and calls ProcessData.
 * ProcessData raises or clears the fault and excess states as they change, and each time one is
 * raised it writes an error record to the database and sends a transfer message. Subclasses supply
 * the device values, flags, error codes and log formats.
 */
using System;
using Veltatec.Communication;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Tools;

namespace Veltatec.Sensor
{
    public class SensorBase : ISensor
    {
        /// <summary>
        /// Serializes Init, Update and Reset on one instance, so a request and the state changes
        /// that follow it are not interleaved with another of these calls on the same sensor.
        /// </summary>
        private readonly object deviceLock = new object();

        private readonly ILogger Logger;
        private readonly Func<IDbService> DbFactory;
        private readonly ITransferClient TransferClient;

        /// <summary>
        /// Set by PerformRequest and read by the ProcessData that follows it in Update; ProcessData
        /// treats a failed request the same as a device fault.
        /// </summary>
        private bool _requestSuccess;
        /// <summary>
        /// Edge flags: while one is set, a repeated fault or excess is not logged, stored or sent
        /// again; ProcessData clears it when the condition goes away.
        /// </summary>
        private bool _faultTriggered;
        private bool _excessTriggered;
        /// <summary>
        /// 0 while the sensor is healthy, FaultErrorCode while a fault or failed request stands,
        /// and ExcessErrorCode while only the excess condition holds.
        /// </summary>
        private ushort _currentErrorCode;

        /// <summary>
        /// Minimum number of seconds between two accepted changes of the output value; 0 turns the
        /// filter off.
        /// </summary>
        private readonly int _deadTime;
        private readonly SensorSafeZoneType _safeZoneType;
        private readonly double _setPoint;
        private readonly double _setPoint2;

        /// <summary>
        /// Time of the last accepted change or last unchanged reading; DateTime.MinValue lets the
        /// next change pass the dead-time check at once.
        /// </summary>
        private DateTime _lastChangeTime;
        private double _outputValue;

        /// <summary>
        /// Уникальный идентификатор
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Флаг принадлежности списку опроса
        /// </summary>
        public bool IsPolling { get; }

        /// <summary>
        /// Номер запроса в списке опроса
        /// </summary>
        public int PollingId { get; }

        /// <summary>
        /// Наименование 
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Единица измерения
        /// </summary>
        public string Unit { get; }

        /// <summary>
        /// Формат строки для записи в журнал
        /// </summary>
        protected virtual string InfoString => "Показание датчика '{0}': {1}";

        /// <summary>
        /// Формат строки для записи в журнал
        /// </summary>
        protected virtual string ExcessString => "Выход из диапазона измерения датчика '{0}'";

        /// <summary>
        /// Код ошибки неисправности
        /// </summary>
        protected virtual ushort FaultErrorCode => 19;

        /// <summary>
        /// Код ошибки выхода из диапазона
        /// </summary>
        protected virtual ushort ExcessErrorCode => 20;

        /// <summary>
        /// Наличие стадии инициализации
        /// </summary>
        protected virtual bool InitRequired => false;

        /// <summary>
        /// Наличие стадии обновления
        /// </summary>
        protected virtual bool UpdateRequired => true;

        /// <summary>
        /// Наличие стадии сброса
        /// </summary>
        protected virtual bool ResetRequired => false;

        /// <summary>
        /// Флаг превышения
        /// </summary>
        public virtual bool Excess => false;

        /// <summary>
        /// Флаг неисправности
        /// </summary>
        public virtual bool Fault => false;

        /// <summary>
        /// Датчик в рабочей готовности
        /// </summary>
        protected virtual bool Ready => true;

        /// <summary>
        /// Тип устройства
        /// </summary>
        public virtual SensorType Type => default(SensorType);

        /// <summary>
        /// Выходное значение устройства
        /// </summary>
        public double Param1 => _outputValue;

        /// <summary>
        /// Значение устройства
        /// </summary>
        protected virtual double CurrentValue => 0;

        public ushort CurrentErrorCode => _currentErrorCode;


        /// <summary>
        /// Copies the configuration from the database model; the output starts at 0 and all states
        /// are cleared until Init or Update runs.
        /// </summary>
        public SensorBase(DataBase.Models.Sensor sensor,
                          int pollingId,
                          ILogger logger,
                          Func<IDbService> dbFactory,
                          ITransferClient transferClient)
        {
            Id = sensor.Id;
            IsPolling = sensor.IsPolling;
            PollingId = pollingId;
            Name = sensor.Name;
            Unit = sensor.Unit;

            Logger = logger;
            DbFactory = dbFactory;
            TransferClient = transferClient;

            _deadTime = sensor.DeadTime;
            _safeZoneType = sensor.SafeZoneType;
            _setPoint = sensor.SetPoint;
            _setPoint2 = sensor.SetPoint2;

            _lastChangeTime = DateTime.MinValue;
            _faultTriggered = false;
            _excessTriggered = false;
            _currentErrorCode = 0;
            _outputValue = 0;
        }


        /// <summary>
        /// Инициализация
        /// </summary>
        public void Init()
        {
            lock (deviceLock)
            {
                if (InitRequired)
                    PerformRequest(InitRequestFunction);

                // Init adopts the current value without running ProcessData, so no log, fault or
                // excess handling happens here, even if the request failed.
                _outputValue = CurrentValue;
                _lastChangeTime = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Обновление
        /// </summary>
        public void Update()
        {
            lock (deviceLock)
            {
                // With UpdateRequired false, Update does nothing at all: no request, no new output
                // and no state change.
                if (UpdateRequired)
                {
                    PerformRequest(UpdateRequestFunction);

                    if (_deadTime == 0)
                    {
                        _outputValue = CurrentValue;
                        ProcessData();
                    }
                    else
                    {
                        var dt = DateTime.Now;
                        var currentValue = CurrentValue;

                        // A changed value is accepted only when at least _deadTime seconds have
                        // passed since _lastChangeTime. With a dead time of 5 s and output 10
                        // accepted at t=0, a reading of 12 at t=3 is dropped and ProcessData isn't
                        // called; a reading of 12 at t=6 is accepted. A change dropped inside the
                        // window leaves the output, states and error code untouched.
                        if (currentValue != _outputValue && (dt - _lastChangeTime).TotalSeconds >= _deadTime)
                        {
                            _outputValue = currentValue;
                            _lastChangeTime = dt;
                            ProcessData();
                        }
                        else if (currentValue == _outputValue)
                        {
                            _lastChangeTime = dt;
                            ProcessData();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Сброс
        /// </summary>
        public void Reset()
        {
            lock (deviceLock)
            {
                if (ResetRequired)
                    PerformRequest(ResetRequestFunction);

                // Like Init, Reset adopts the value without processing it and re-arms the
                // dead-time filter.
                _outputValue = CurrentValue;
                _lastChangeTime = DateTime.MinValue;
            }
        }

        protected virtual bool InitRequestFunction(object source)
        {
            return true;
        }


        protected virtual bool UpdateRequestFunction(object source)
        {
            return true;
        }

        protected virtual bool ResetRequestFunction(object source)
        {
            return true;
        }

        /// <summary>
        /// The base version returns true without calling requestFunction, so in this class every
        /// request counts as successful and no device is touched.
        /// </summary>
        protected virtual bool Communicate(Func<object, bool> requestFunction)
        {
            return true;
        }


        protected void LogError(string message, params object[] args)
        {
            Logger.Error(message, args);
        }

        protected void LogInfo(string message, params object[] args)
        {
            Logger.SensorInfo(message, args);
        }

        /// <summary>
        /// Turns any exception from Communicate into a failed request after logging it, so device
        /// errors don't make Init, Update or Reset throw; timeouts get their own message.
        /// </summary>
        private void PerformRequest(Func<object, bool> requestFunction)
        {
            try
            {
                _requestSuccess = Communicate(requestFunction);
            }
            catch (TimeoutException)
            {
                Logger.Error("Датчик '" + Name + "': превышено время ожидания ответа");
                _requestSuccess = false;
            }
            catch (Exception e)
            {
                Logger.Error("Датчик '" + Name + "': ошибка при опросе – " + e.Message);
                _requestSuccess = false;
            }
        }

        /// <summary>
        /// A fault takes precedence: a failed request or Fault sets FaultErrorCode and skips the
        /// excess check, leaving _excessTriggered as it was.
        /// </summary>
        private void ProcessData()
        {
            if (_requestSuccess)
            {
                // A successful reading from a device that isn't ready is ignored: nothing is
                // logged and neither the states nor the error code change.
                if (!Ready) return;

                Logger.SensorInfo(InfoString, Name, _outputValue);
            }

            if (!_requestSuccess || Fault)
            {
                _currentErrorCode = FaultErrorCode;

                if (!_faultTriggered)
                {
                    _faultTriggered = true;

                    // After a failed request PerformRequest has already logged the reason, so this
                    // message is written only when the device itself reports a fault.
                    if (_requestSuccess)
                        Logger.Error("Неисправен датчик '{0}'", Name);

                    // The database insert is not inside a try, so its exceptions leave ProcessData
                    // and the Update that called it, and the transfer message below is then not
                    // sent.
                    using (var dbService = DbFactory.Invoke())
                    {
                        dbService.ErrorMessage.InsertLog(new ErrorMessage()
                        {
                            ErrorType = ErrorMessageType.OneError,
                            ErrorCode = _currentErrorCode
                        });
                    }

                    try
                    {
                        // A send failure is only logged; _faultTriggered stays set, so later
                        // updates do not send the message again.
                        TransferClient.Send("has", "send_error");
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Ошибка Bot - сообщение об ошибке не отправлено");
                        Logger.Error(e.Message);
                    }
                }
            }
            else
            {
                if (_faultTriggered)
                {
                    // Recovery logs the value and sends clean_error once, on the first good update
                    // after the fault.
                    Logger.Info(InfoString, Name, _outputValue);

                    try
                    {
                        TransferClient.Send("has", "clean_error");
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Ошибка Sensor - ошибки датчика не сброшены");
                        Logger.Error(e.Message);
                    }
                }

                // The code is reset to 0 here before the excess check may set ExcessErrorCode.
                _faultTriggered = false;
                _currentErrorCode = 0;

                // Excess comes from the device flag or from the configured safe zone; either one
                // alone raises it.
                if (Excess || !InSafeZone())
                {
                    _currentErrorCode = ExcessErrorCode;

                    if (!_excessTriggered)
                    {
                        _excessTriggered = true;

                        Logger.Info(InfoString, Name, _outputValue);
                        Logger.Error(ExcessString, Name);

                        using (var dbService = DbFactory.Invoke())
                        {
                            dbService.ErrorMessage.InsertLog(new ErrorMessage()
                            {
                                ErrorType = ErrorMessageType.OneError,
                                ErrorCode = _currentErrorCode
                            });
                        }

                        try
                        {
                            TransferClient.Send("has", "send_error");
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Ошибка Bot - сообщение об ошибке не отправлено");
                            Logger.Error(e.Message);
                        }
                    }
                }
                else
                {
                    if (_excessTriggered)
                    {
                        Logger.Info(InfoString, Name, _outputValue);

                        try
                        {
                            TransferClient.Send("has", "clean_error");
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Ошибка Sensor - ошибки датчика не сброшены");
                            Logger.Error(e.Message);
                        }
                    }

                    _excessTriggered = false;
                    _currentErrorCode = 0;
                }
            }
        }

        /// <summary>
        /// Checks the output against the configured set points. With Between, SetPoint 10 and
        /// SetPoint2 20, a value of 15 is inside and 25 is outside; Outside reverses this. Equal
        /// and NotEqual compare doubles exactly. Any other zone type counts as safe, so only the
        /// Excess flag can raise an excess.
        /// </summary>
        private bool InSafeZone()
        {
            switch (_safeZoneType)
            {
                case SensorSafeZoneType.LessThan:
                    return _outputValue < _setPoint;

                case SensorSafeZoneType.MoreThan:
                    return _outputValue > _setPoint;

                case SensorSafeZoneType.LessThanOrEqual:
                    return _outputValue <= _setPoint;

                case SensorSafeZoneType.MoreThanOrEqual:
                    return _outputValue >= _setPoint;

                case SensorSafeZoneType.Equal:
                    return _outputValue == _setPoint;

                case SensorSafeZoneType.NotEqual:
                    return _outputValue != _setPoint;

                case SensorSafeZoneType.Between:
                    return _outputValue >= _setPoint && _outputValue <= _setPoint2;

                case SensorSafeZoneType.Outside:
                    return _outputValue < _setPoint || _outputValue > _setPoint2;

                default:
                    return true;
            }
        }
    }
}
