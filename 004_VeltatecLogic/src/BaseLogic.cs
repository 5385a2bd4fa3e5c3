/*
 * Drives one automation task as a polled state machine. Run stores the injected services and can
 * first wait for the device registration status. It then loads startup and bot options from a
 * fresh database service, resets per-run state through Initialization, and calls Step repeatedly
 * until Step returns a negative value, the cancellation token fires or the timeout elapses. Step
 * returns the milliseconds to wait before the next call, so subclasses express long operations as
 * short steps. InitDevice is the shared step that connects devices, installs channel methods and
 * prepares the devices, keeping its progress in private flags that Initialization clears.
 */
using Veltatec.Communication;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Device;
using Veltatec.Preparation;
using Veltatec.Processor;
using Veltatec.Sensor;
using Veltatec.Tools;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Veltatec.Logic
{
    /// <summary>
    /// Subclasses override Step, Initialization, Finalization and OnLogicError; the base Step only
    /// initializes devices, and only when automation is enabled.
    /// </summary>
    public class BaseLogic : ILogic
    {
        protected IDevice Device;

        protected IPreparation Preparation;

        protected ILogger Logger;

        protected IProcessor Processor;

        protected Func<IDbService> DbFactory;

        protected ITransferClient TransferClient;

        protected ISensorList Sensors;

        protected StartupOptions StartupOptions;

        protected BotOptions BotOptions;

        protected IVeltatecInfoProvider VeltatecInfoProvider;

        protected IExternalParameterProvider ExternalParameterProvider;

        /// <summary>
        /// Id of the task data row that progress and analysis time are written to.
        /// </summary>
        protected int DataIndex;

        /// <summary>
        /// Run sets this to true before Initialization; an override of Initialization can clear it
        /// to skip the Step loop while Finalization still runs.
        /// </summary>
        protected bool IsNeedToRun;

        /// <summary>
        /// True once the devices have been prepared; stays false when the connection attempt limit
        /// is hit, which subclasses treat as a reason to stop.
        /// </summary>
        protected bool IsDeviceInit;

        protected string LogicName = "";

        /// <summary>
        /// Progress flags for InitDevice's method setup: methods sent once, all methods confirmed
        /// on the channels, and assay times requested; each is set once per run and cleared only by
        /// Initialization.
        /// </summary>
        bool _isMethodSet = false;
        bool _isMethodFirstSet = false;
        bool _isMethodTimesRequested = false;

        /// <summary>
        /// Last analysis time written to the task data, so the row is only rewritten when the
        /// longest method time changes.
        /// </summary>
        int _currentAnalysisTime = 0;

        /// <summary>
        /// Per-run caches filled on first use by GetMethodsList and GetDeviceNumbersList.
        /// </summary>
        List<KeyValuePair<int, string>> _methodsList;
        List<int> _deviceNumbers;

        /// <summary>
        /// Connection attempts per device number. Initialization seeds it with zero for every
        /// device in the flow methods, and InitDevice indexes it directly, so a device missing here
        /// would throw.
        /// </summary>
        readonly Dictionary<int, int> _deviceConnectionAttempts = new Dictionary<int, int>();

        /// <summary>
        /// LogicTimeout counts seconds; for example, 600 gives 600000 ms for the Step loop.
        /// </summary>
        protected virtual long GetLogicTimeout() =>
            BotOptions.LogicTimeout * 1000;

        /// <summary>
        /// Returns -1 at once when automation is disabled; otherwise it returns InitDevice's wait
        /// until all devices are connected and prepared. With flow -1 the method-setting passes are
        /// skipped.
        /// </summary>
        protected virtual long Step()
        {
            if (!StartupOptions.IsAutomationEnabled)
                return -1L;
            long dt = InitDevice(-1, true);
            if (dt >= 0L)
                return dt;
            return -1L;
        }

        /// <summary>
        /// Step results: a positive value sleeps that many milliseconds, zero calls Step again at
        /// once, and a negative value ends the loop normally.
        /// </summary>
        public void Run(string logicName, int dataIndex, bool checkRegistration, IDevice device, IPreparation preparation, ILogger logger, IProcessor processor, Func<IDbService> dbFactory, ITransferClient transferClient, ISensorList sensors, IVeltatecInfoProvider veltatecInfoProvider, IExternalParameterProvider externalParameterProvider, CancellationTokenSource cts)
        {
            Device = device;
            Preparation = preparation;
            Logger = logger;
            Processor = processor;
            DbFactory = dbFactory;
            TransferClient = transferClient;
            Sensors = sensors;
            VeltatecInfoProvider = veltatecInfoProvider;
            ExternalParameterProvider = externalParameterProvider;

            DataIndex = dataIndex;
            LogicName = logicName;
            IsNeedToRun = true;

            // Polls RegistrationStatus every 100 ms for up to 10 s after the request. A timeout or
            // any other exception is only logged, and the task then proceeds only if the status
            // equals 1.
            if (checkRegistration)
            {
                try
                {
                    Device.GetRegistrationStatus();
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();
                    while (!cts.IsCancellationRequested)
                    {
                        if (stopwatch.ElapsedMilliseconds > 10000L)
                            throw new TimeoutException("Превышено время выполнения запроса статуса регистрации.");
                        if (Device.RegistrationStatus >= 0)
                            break;
                        Thread.Sleep(100);
                    }
                    stopwatch.Stop();
                    // Cancellation during the poll ends the task here, before the try block, so
                    // Finalization does not run.
                    if (cts.IsCancellationRequested)
                    {
                        Logger.Error("Выполнение задания {0} прервано.", LogicName);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                    Logger.Error("Ошибка при запросе статуса регистрации.");
                }

                if (Device.RegistrationStatus != 1)
                {
                    Logger.Error("Выполнение задания {0} прервано.", LogicName);
                    return;
                }
            }

            // The finally block runs Finalization even if loading options or Initialization
            // throws, but not after the early returns above.
            try
            {
                // Options are read before Initialization because it and every Step depend on
                // BotOptions and StartupOptions.
                using (IDbService dbService = dbFactory())
                {
                    StartupOptions = dbService.Option.SelectStartupOptions();
                    BotOptions = dbService.Option.SelectBotOptions();
                }

                Initialization();

                if (IsNeedToRun)
                {
                    long timeout = GetLogicTimeout();
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();
                    while (!cts.IsCancellationRequested)
                    {
                        // The timeout is checked only between Step calls, so a Step that blocks
                        // can run past it. Reaching it reports TearDownError and throws out of Run
                        // after Finalization.
                        if (timeout < stopwatch.ElapsedMilliseconds)
                        {
                            string msg = string.Format("Превышено время выполнения задания {0}", LogicName);
                            OnLogicError(msg, ErrorCodeBot.TearDownError);
                            throw new TimeoutException(msg);
                        }
                        long waitTime = Step();
                        if (waitTime < 0L)
                            break;
                        // Zero skips the sleep, so the next Step runs at once.
                        if (waitTime > 0L)
                            Thread.Sleep((int)waitTime);
                    }
                    stopwatch.Stop();
                    if (cts.IsCancellationRequested)
                        Logger.Error("Выполнение задания {0} прервано.", LogicName);
                }
            }
            finally
            {
                Finalization();
            }
        }

        /// <summary>
        /// Returns milliseconds to wait while work remains, and -1 when the devices are ready or
        /// the attempt limit is reached; callers tell the two -1 cases apart by IsDeviceInit. A
        /// negative flow addresses every device and skips the method-setting passes.
        /// </summary>
        protected long InitDevice(int flow, bool isMethodsRequired = true)
        {
            bool allInit = true;
            // The wait grows with the worst device's attempt count: attempts 1, 2 and 3 give waits
            // of 1000, 2000 and 3000 ms. A device still disconnected after five attempts aborts
            // the task on the next call.
            int maxConnectionAttempt = 1;

            foreach (int deviceNumber in GetDeviceNumbersList(flow))
            {
                if (!Device.IsConnected(deviceNumber))
                {
                    if (_deviceConnectionAttempts[deviceNumber] >= 5)
                    {
                        IsDeviceInit = false;
                        OnLogicError(string.Format("Прибор {0}: превышено количество попыток подключения.", deviceNumber + 1), ErrorCodeBot.VeltatecConnectionError);
                        return -1L;
                    }

                    Device.Connect(deviceNumber);
                    ++_deviceConnectionAttempts[deviceNumber];

                    if (_deviceConnectionAttempts[deviceNumber] > maxConnectionAttempt)
                        maxConnectionAttempt = _deviceConnectionAttempts[deviceNumber];

                    allInit = false;
                }
                else
                {
                    // A connected device gets its counter reset, so only consecutive failures
                    // count toward the limit.
                    _deviceConnectionAttempts[deviceNumber] = 0;
                }
            }

            // Method setup and preparation wait until every device of the flow is connected in the
            // same call.
            if (!allInit)
            {
                return 1000 * maxConnectionAttempt;
            }

            if (isMethodsRequired)
            {
                // Assay times are requested once per run; the replies are read later from
                // Device.MethodTimes.
                if (!_isMethodTimesRequested)
                {
                    var methodList = GetMethodsList(flow);
                    foreach (var item in methodList)
                        Device.GetMethodAssayTime(item.Value);
                    _isMethodTimesRequested = true;
                }

                if (!IsDeviceInit)
                {
                    // The first pass sends every method and waits 500 ms. Later passes check each
                    // channel, resend the missing ones, and keep returning 500 ms until all are
                    // confirmed.
                    if (!_isMethodFirstSet && flow >= 0)
                    {
                        var methodList = GetMethodsList(flow);
                        foreach (var item in methodList)
                            Device.SetMethod(item.Key, item.Value);
                        _isMethodFirstSet = true;
                        return 500L;
                    }
                    if (!_isMethodSet && flow >= 0)
                    {
                        var methodList = GetMethodsList(flow);
                        int cntMethods = methodList.Count;
                        int cntMethodsSet = 0;
                        foreach (var item in methodList)
                        {
                            if (Device.IsSetMethod(item.Key, item.Value) == true)
                            {
                                ++cntMethodsSet;
                            }
                            else
                            {
                                Device.SetMethod(item.Key, item.Value);
                            }
                        }
                        if (cntMethods != cntMethodsSet)
                        {
                            Logger.Info("Установка методов на каналы - ждем");
                            return 500L;
                        }
                    }
                    _isMethodSet = true;
                    IsDeviceInit = true;

                    // _deviceNumbers is already filled by the GetDeviceNumbersList call at the top
                    // of this method.
                    foreach (int deviceNumber in _deviceNumbers)
                        Device.Prepare(deviceNumber);

                    return 100L;
                }

                // After preparation every device must report ready; otherwise the next poll comes
                // in 500 ms.
                bool allReady = true;
                foreach (int deviceNumber in GetDeviceNumbersList(flow))
                {
                    if (!Device.IsReady(deviceNumber))
                        allReady = false;
                }
                if (!allReady)
                    return 500L;

                if (Sensors.IsFirstStart)
                    Sensors.Reset();

                // The analysis time is the longest assay time among this flow's methods. For
                // example, times 300, 420 and 900, where only the first two belong to the flow,
                // give 420.
                var methodTimes = Device.MethodTimes;
                var currentMethodsList = GetMethodsList(flow).Select<KeyValuePair<int, string>, string>((Func<KeyValuePair<int, string>, string>)(x => x.Value)).ToList<string>();
                int num = 0;
                foreach (var its in methodTimes)
                {
                    if (currentMethodsList.Contains(its.Key) && its.Value > num)
                        num = its.Value;
                }

                // The task data row is rewritten only on a change; a missing row is only logged.
                if (num != _currentAnalysisTime)
                {
                    _currentAnalysisTime = num;
                    using (IDbService dbService = DbFactory())
                    {
                        var taskData = dbService.TaskData.SelectTaskDataById(DataIndex);
                        if (taskData != null)
                        {
                            taskData.AnalysisTime = num;
                            dbService.TaskData.UpdateTaskData(taskData);
                        }
                        else
                            Logger.Error("Обновление времени метода: задание {0} не найдено", DataIndex);
                    }
                }
            }
            else if (!IsDeviceInit)
            {
                // Without method setup the devices are prepared once. The next call finds
                // IsDeviceInit set and returns -1.
                IsDeviceInit = true;

                foreach (int deviceNumber in _deviceNumbers)
                    Device.Prepare(deviceNumber);

                return 100L;
            }

            return -1L;
        }

        /// <summary>
        /// Builds the list once per run from flow methods whose Flow equals flow and whose Method
        /// is non-empty; the flow argument is ignored while the cache is set. Each key packs device
        /// and channel as device &lt;&lt; 8 | channel, so device 1, channel 3 gives 259.
        /// </summary>
        protected List<KeyValuePair<int, string>> GetMethodsList(int flow)
        {
            if (_methodsList != null)
                return _methodsList;
            _methodsList = BotOptions.FlowMethods.Where<FlowMethod>((Func<FlowMethod, bool>)(x => x.Flow == flow && !string.IsNullOrEmpty(x.Method))).Select<FlowMethod, KeyValuePair<int, string>>((Func<FlowMethod, KeyValuePair<int, string>>)(x => new KeyValuePair<int, string>((int)x.Device << 8 | (int)x.Channel, x.Method))).ToList<KeyValuePair<int, string>>();
            return _methodsList;
        }

        /// <summary>
        /// Distinct device numbers for the flow, or for every entry when flow is negative. It is
        /// cached like the method list, so the first caller's flow applies until Initialization.
        /// </summary>
        protected List<int> GetDeviceNumbersList(int flow)
        {
            if (_deviceNumbers != null)
                return _deviceNumbers;
            _deviceNumbers = BotOptions.FlowMethods.Where<FlowMethod>((Func<FlowMethod, bool>)(x => flow < 0 || x.Flow == flow)).Select<FlowMethod, int>((Func<FlowMethod, int>)(x => x.Device)).Distinct<int>().ToList<int>();
            return _deviceNumbers;
        }

        /// <summary>
        /// Resets all InitDevice progress so each Run starts from connecting. The caches are
        /// cleared before being dropped, which also empties any list a caller still holds.
        /// </summary>
        protected virtual void Initialization()
        {
            _isMethodSet = false;
            _isMethodFirstSet = false;
            IsDeviceInit = false;
            _isMethodTimesRequested = false;
            _methodsList?.Clear();
            _methodsList = (List<KeyValuePair<int, string>>)null;
            _deviceNumbers?.Clear();
            _deviceNumbers = (List<int>)null;
            _currentAnalysisTime = 0;
            _deviceConnectionAttempts.Clear();
            // Seeds a zero counter for every device named in the flow methods, which covers every
            // number GetDeviceNumbersList can return.
            foreach (int device in BotOptions.FlowMethods.Select<FlowMethod, int>((Func<FlowMethod, int>)(x => x.Device)).Distinct<int>())
                _deviceConnectionAttempts[device] = 0;
        }

        protected virtual void Finalization()
        {
        }

        /// <summary>
        /// Logs the message, stores an error row with reason as its code, and asks the transfer
        /// client to send errors. A send failure is logged and swallowed, while database failures
        /// propagate.
        /// </summary>
        protected virtual void OnLogicError(string message = "", ErrorCodeBot reason = ErrorCodeBot.NotError)
        {
            Logger.Error(message);
            using (IDbService dbService = DbFactory())
                dbService.ErrorMessage.InsertLog(new ErrorMessage()
                {
                    ErrorType = ErrorMessageType.Error,
                    ErrorCode = (ushort)reason
                });
            try
            {
                TransferClient.Send("has", "send_error", 0U, 0U);
            }
            catch (Exception ex)
            {
                Logger.Error("Ошибка Logic - сообщение об ошибке не отправлено");
                Logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Like OnLogicError, except an empty message is not logged and a non-positive reason
        /// becomes CalibrationError. It then reads the startup options and applies the configured
        /// action: turn off automation and announce the update, or turn off automation and request
        /// power-off. Any other setting does nothing more.
        /// </summary>
        protected void OnCalibrationError(string message = "", ErrorCodeBot reason = ErrorCodeBot.NotError)
        {
            if (!string.IsNullOrEmpty(message))
                Logger.Error(message);
            using (IDbService db = DbFactory())
            {
                db.ErrorMessage.InsertLog(new ErrorMessage()
                {
                    ErrorType = ErrorMessageType.Error,
                    ErrorCode = (ushort)((int)reason > 0 ? reason : ErrorCodeBot.CalibrationError)
                });
                try
                {
                    TransferClient.Send("has", "send_error", 0U, 0U);
                }
                catch (Exception ex)
                {
                    Logger.Error("Ошибка Logic - сообщение об ошибке не отправлено");
                    Logger.Error(ex.Message);
                }
                var startupOptions = db.Option.SelectStartupOptions();
                switch (startupOptions.OnCalibrationErrorAction)
                {
                    case OnCalibrationErrorAction.OnlyAutomationOff:
                        startupOptions.IsAutomationEnabled = false;
                        db.Option.UpdateStartupOptions(startupOptions);
                        Logger.Error("Автоматизация отключена из-за неприемлемой градуировки");
                        try
                        {
                            TransferClient.Send("has", "update_startup", 0U, 0U);
                            break;
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("Ошибка обновления статуса автоматизации");
                            Logger.Error(ex.Message);
                            break;
                        }
                    case OnCalibrationErrorAction.PowerOff:
                        startupOptions.IsAutomationEnabled = false;
                        db.Option.UpdateStartupOptions(startupOptions);
                        Logger.Error("Запущен процесс отключения прибора из-за неприемлемой градуировки");
                        try
                        {
                            TransferClient.Send("has", "sys_poweroff", 0U, 0U);
                            break;
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("Ошибка запуска процесса отключения прибора");
                            Logger.Error(ex.Message);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Records an error with the fixed code 300, then applies the same OnCalibrationErrorAction
        /// setting as OnCalibrationError, with its own log texts.
        /// </summary>
        protected void OnVerificationError(string message = "", ErrorCodeBot reason = ErrorCodeBot.NotError)
        {
            using (IDbService db = DbFactory())
            {
                db.ErrorMessage.InsertLog(new ErrorMessage()
                {
                    ErrorType = ErrorMessageType.Error,
                    ErrorCode = (ushort)300
                });
                try
                {
                    TransferClient.Send("has", "send_error", 0U, 0U);
                }
                catch (Exception ex)
                {
                    Logger.Error("Ошибка Logic - сообщение об ошибке не отправлено");
                    Logger.Error(ex.Message);
                }
                var startupOptions = db.Option.SelectStartupOptions();
                switch (startupOptions.OnCalibrationErrorAction)
                {
                    case OnCalibrationErrorAction.OnlyAutomationOff:
                        startupOptions.IsAutomationEnabled = false;
                        db.Option.UpdateStartupOptions(startupOptions);
                        Logger.Error("Автоматизация отключена из-за неудачной периодической онлайн-поверки");
                        try
                        {
                            TransferClient.Send("has", "update_startup", 0U, 0U);
                            break;
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("Ошибка обновления статуса автоматизации");
                            Logger.Error(ex.Message);
                            break;
                        }
                    case OnCalibrationErrorAction.PowerOff:
                        startupOptions.IsAutomationEnabled = false;
                        db.Option.UpdateStartupOptions(startupOptions);
                        Logger.Error("Запущен процесс отключения прибора из-за неудачной периодической онлайн-поверки");
                        try
                        {
                            TransferClient.Send("has", "sys_poweroff", 0U, 0U);
                            break;
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("Ошибка запуска процесса отключения прибора");
                            Logger.Error(ex.Message);
                            break;
                        }
                }
            }
        }
    }
}
