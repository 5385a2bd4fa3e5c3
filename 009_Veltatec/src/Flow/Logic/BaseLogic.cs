using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Threading;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Flow.Device;
using Veltatec.Flow.Helpers;
using Veltatec.Flow.Processor;
using Veltatec.Tools;

namespace Veltatec.Flow.Logic
{
    /// <summary>
    /// Класс конечного автомата состояний
    /// </summary>
    public class BaseLogic : ILogic
    {
        /// <summary>
        /// Highest channel index scanned for MethodFlowNChannelM keys; channels above 32 are never
        /// configured.
        /// </summary>
        private const int ChannelCount = 32;

        protected ILogger Logger;
        protected IProcessor Processor;

        // маркер установки метода для задания
        private bool _isMethodSet;

        // маркер первоначальной установки метода для задания
        private bool _isMethodFirstSet;

        // маркер инициализации прибора
        private bool _isDeviceInit;

        // список сконфигурированных пар каналов и метода
        private List<KeyValuePair<int, string>> _methodsList;

        // номер потока, для которого построен _methodsList
        private int _methodsListFlow;

        /// <summary>
        /// Метод получения времени таймаута логики
        /// </summary>
        /// <returns>Результат получения времени таймаута логики</returns>
        protected virtual long GetLogicTimeout()
        {
            // Read in seconds; default 1200 s gives 1 200 000 ms for the whole job.
            var timeout = ConfigurationManager.AppSettings.GetValue("LogicTimeout", 1200L); // sec

            return timeout * 1000L; // msec
        }

        /// <summary>
        /// Функция обработки автомата
        /// </summary>
        /// <param name="device">Объект работы с прибором</param>
        /// <param name="preparation">Объект работы с пробоподготовкой</param>
        /// <param name="options">Настройки приложения из БД</param>
        /// <returns>Результат выполнения шага автомата</returns>
        protected virtual long Step(IDevice device, IPreparation preparation, StartupOptions options)
        {
            // автоматика выключена - дальше идти нельзя
            if (!options.IsAutomationEnabled)
            {
                // Step return contract: negative ends the job, zero repeats immediately, positive
                // is the sleep in milliseconds before the next step.
                return -1;
            }

            // инициализация прибора
            var initDevice = InitDevice(device, options, -1);

            return initDevice >= 0 ? initDevice : -1;
        }

        /// <summary>
        /// Старт автомата
        /// </summary>
        /// <param name="device">Объект работы с прибором</param>
        /// <param name="preparation">Объект работы с пробоподготовкой</param>
        /// <param name="logger">Объект журнала событий</param>
        /// <param name="processor">Объект обработки хроматограмм</param>
        /// <param name="dbFactory">Объект работы с БД</param>
        /// <param name="cts">Токен отмены задания</param>
        public void Run(IDevice device, IPreparation preparation, ILogger logger, IProcessor processor, Func<IDbService> dbFactory, CancellationTokenSource cts)
        {
            // Read once per run, so a config change applies only to the next job.
            var logicTimeout = GetLogicTimeout();

            try
            {
                // Resets per-run flags, so one logic instance can be run again.
                Initialization(device, preparation, logger, processor, dbFactory);

                StartupOptions options;
                using (var db = dbFactory())
                {
                    // Options are loaded once; changes in the database are not seen until the next
                    // run.
                    options = db.Option.SelectStartupOptions();
                }

                var stopWatch = new Stopwatch();
                stopWatch.Start();

                while (!cts.IsCancellationRequested)
                {
                    // The clock includes the sleeps returned by Step, so a long purge or
                    // conditioning wait counts toward the limit and ends the job with
                    // TimeoutException.
                    if (logicTimeout < stopWatch.ElapsedMilliseconds)
                    {
                        throw new TimeoutException("Превышено время выполнения задания");
                    }

                    var step = Step(device, preparation, options);
                    if (step < 0)
                    {
                        break;
                    }
                    if (step > 0)
                    {
                        // Sleep is not cancellable; cancellation is noticed only after the wait
                        // returns.
                        Thread.Sleep((int) step);
                    }
                }

                stopWatch.Stop();
            }
            finally
            {
                // Runs on cancel, normal end, timeout and any exception from Step.
                Finalization(device, preparation, logger, processor, dbFactory);
            }
        }

        /// <summary>
        /// Метод инициализации прибора
        /// </summary>
        /// <param name="device">Объект работы с прибором</param>
        /// <param name="options">Настройки приложения из БД</param>
        /// <param name="flow">Номер потока</param>
        /// <returns>Результат инициализации прибора</returns>
        protected long InitDevice(IDevice device, StartupOptions options, int flow)
        {
            // Returns a positive wait while the device needs attention; -1 means ready and the
            // caller may go on.
            if (!device.IsConnected)
            {
                Logger.Info("Прибор не подключен - ждем");

                device.Connect();

                // Connect is retried every second until it succeeds; this loop is bounded only by
                // the logic timeout.
                return 1000L;
            }

            if (device.IsError)
            {
                Logger.Error("Критическая ошибка в приборе");

                // A critical error forces a disconnect, so the next step goes through the
                // reconnect branch.
                device.Disconnect();

                return 1000L;
            }

            if (!_isDeviceInit)
            {
                // первоначальная установка методов пробоподготовки
                if (!_isMethodFirstSet && flow >= 0)
                {
                    var methods = GetMethodsList(flow);
                    foreach (var method in methods)
                    {
                        device.SetMethod(method.Key, method.Value); // чтобы не ждать секунды при запуске приложения
                    }

                    _isMethodFirstSet = true;

                    return 500L;
                }

                // установка номерного метода на каналы
                if (!_isMethodSet && flow >= 0)
                {
                    var methods = GetMethodsList(flow);
                    var count = methods.Count;
                    var setCount = 0;

                    // Methods not yet confirmed are sent again each 500 ms pass until all channels
                    // report them.
                    foreach (var method in methods)
                    {
                        // Compared with true so that a null (unknown) answer counts as not set.
                        if (device.IsSetMethod(method.Key, method.Value) == true)
                        {
                            setCount++;
                        }
                        else
                        {
                            device.SetMethod(method.Key, method.Value);
                        }
                    }

                    if (count != setCount)
                    {
                        Logger.Info("Установка методов на каналы - ждем");

                        return 500L;
                    }

                    _isMethodSet = true;
                    _isDeviceInit = true;

                    // Zero returns straight away so the next step reaches the readiness check
                    // without sleeping.
                    return 0L;
                }

                // Reached only when flow is negative: method setup is skipped and Prepare is
                // called on every step until the device is ready.
                device.Prepare();
            }

            if (!device.IsReady)
            {
                Logger.Info("Прибор не готов - ждем");

                return 500L;
            }

            return -1L;
        }

        /// <summary>
        /// Метод получения списка настроенных входных потоков пробоподготовки
        /// с методами пробоподготовки на анализирующих каналах
        /// </summary>
        /// <param name="flow">Номер входного потока пробоподготовки</param>
        /// <returns>Результат получения списка методов</returns>
        protected List<KeyValuePair<int, string>> GetMethodsList(int flow)
        {
            // The list is cached for the last flow asked for; a call with another flow builds it
            // again.
            if (_methodsList != null && _methodsListFlow == flow)
            {
                return _methodsList;
            }

            _methodsList = new List<KeyValuePair<int, string>>();
            _methodsListFlow = flow;

            for (var i = 0; i < ChannelCount; i++)
            {
                // Keys are 1-based: flow 0, channel index 2 reads "MethodFlow1Channel3". Channels
                // without a value are left out.
                var method = ConfigurationManager.AppSettings[string.Format("MethodFlow{0}Channel{1}", flow + 1, i + 1)];
                if (!string.IsNullOrEmpty(method))
                {
                    // The key is the 0-based channel index passed to the device.
                    _methodsList.Add(new KeyValuePair<int, string>(i, method));
                }
            }

            return _methodsList;
        }

        /// <summary>
        /// Метод инициализации объектов автомата
        /// </summary>
        /// <param name="device">Объект работы с прибором</param>
        /// <param name="preparation">Объект работы с пробоподготовкой</param>
        /// <param name="logger">Объект журнала событий</param>
        /// <param name="processor">Объект обработки хроматограмм</param>
        /// <param name="dbFactory">Объект работы с БД</param>
        protected virtual void Initialization(IDevice device, IPreparation preparation, ILogger logger, IProcessor processor, Func<IDbService> dbFactory)
        {
            Logger = logger;
            Processor = processor;

            // _methodsList is not reset here, so a cached list outlives re-runs.
            _isMethodSet = false;
            _isMethodFirstSet = false;
            _isDeviceInit = false;
        }

        /// <summary>
        /// Метод финализации объектов автомата
        /// </summary>
        /// <param name="device">Объект работы с прибором</param>
        /// <param name="preparation">Объект работы с пробоподготовкой</param>
        /// <param name="logger">Объект журнала событий</param>
        /// <param name="processor">Объект обработки хроматограмм</param>
        /// <param name="dbFactory">Объект работы с БД</param>
        protected virtual void Finalization(IDevice device, IPreparation preparation, ILogger logger, IProcessor processor, Func<IDbService> dbFactory)
        {
        }
    }
}
