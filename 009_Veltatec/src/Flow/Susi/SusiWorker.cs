/*
 * Feeds a hardware watchdog through the Susi library and stops feeding it when automation looks
 * stalled. InitLib must run first: it initializes the library, starts the first usable watchdog
 * and sets IsStatusOk. Repeated CheckAndPing calls then request a signal over the link while
 * automation is enabled. After 180 such calls, each check requires a SignalResponse within the
 * last 30 minutes before the watchdog is triggered. The link's response handler and CheckAndPing
 * share Status under a lock.
 */
using System;
using System.Configuration;
using Veltatec.DataBase;
using Veltatec.Flow.Link;
using Veltatec.Tools;
using Susi4.APIs;

namespace Veltatec.Flow.Susi
{
    class Status
    {
        public DateTime LastTimeResponse { get; set; }
        public uint CheckPoints { get; set; }
    }

    public class SusiWorker
    {
        #region Поля

        private readonly ILogger _logger;
        private readonly Func<IDbService> _dbFactory;
        private readonly ILink _link;
        private uint _wDogIndex;
        private readonly Status _status;
        public bool IsStatusOk { get; private set; }

        #endregion

        public SusiWorker(ILink link, ILogger logger, Func<IDbService> dbFactory)
        {
            _link = link;
            _logger = logger;
            _dbFactory = dbFactory;
            IsStatusOk = false;
            // A response on any channel refreshes the timestamp.
            _link.SignalResponse += SignalResponse;
            _status = new Status
            {
                LastTimeResponse = DateTime.Now,
                CheckPoints = (uint)0
            };
        }

        protected void SignalResponse(int channel, float value)
        {
            lock (_status)
            {
                _status.LastTimeResponse = DateTime.Now;
            }
        }

        /// <summary>
        /// Инициализация библиотеки
        /// </summary>
        public void InitLib()
        {            
            uint status = SusiLib.SusiLibInitialize();
            if (status != SusiStatus.SUSI_STATUS_SUCCESS)
            {             
                throw new Exception(string.Format("Ошибка инициализации Susi, статус - 0x{0:X8}", status));
            }
            _logger.Info("Инициализация Susi - удачна");

            
            // Tries indices 0 to 2 and uses the first whose capabilities can be read.
            for (uint i = 0; i < 3; i++)
            {
                uint maxTime;                
                status = SusiWDog.SusiWDogGetCaps(i, 15, out maxTime);
                if (status != SusiStatus.SUSI_STATUS_SUCCESS)
                {
                    _logger.Error("Ошибка получения ватчдога, номер {0} статус 0x{1:X8}", i, status);
                    continue;
                }

                _wDogIndex = i;                
                // A missing or non-numeric config key makes uint.Parse throw before the watchdog
                // starts.
                var delayTime = uint.Parse(ConfigurationManager.AppSettings["DelayTime"]); 
                var eventTime = uint.Parse(ConfigurationManager.AppSettings["EventTime"]); 
                var resetTime = uint.Parse(ConfigurationManager.AppSettings["ResetTime"]); 
                var eventType = uint.Parse(ConfigurationManager.AppSettings["EventType"]); 
                status = SusiWDog.SusiWDogStart(_wDogIndex, delayTime, eventTime, resetTime, eventType);
                if (status != SusiStatus.SUSI_STATUS_SUCCESS)
                {
                    throw new Exception(string.Format("Ошибка старта ватчдога, номер {0} статус 0x{1:X8}", i, status));
                }
                _logger.Info("Ватчдог запущен, номер {0}", i);
                IsStatusOk = true;
                return;
            }
            throw new Exception("Ошибка Susi - Ватчдог не найден");
        }

        /// <summary>
        /// Проверка работы автоматизации + сброс ватчдога
        /// </summary>
        public void CheckAndPing()
        {
            // Once this is false, nothing triggers the watchdog, so it runs out its configured
            // times.
            if (!IsStatusOk)
            {
                return;
            }
            Veltatec.DataBase.Models.StartupOptions startupOptions;
            // A fresh service on each call means a change to the automation flag is seen at the
            // next check.
            using (var dbService = _dbFactory())
            {
                startupOptions = dbService.Option.SelectStartupOptions();
            }

            lock (_status)
            {
                if (startupOptions.IsAutomationEnabled)
                {
                    _link.SignalRequest(0);
                    // The count stops at 180, so every later call with automation on runs the age
                    // check. If calls came every 10 seconds, the grace period would be 30 minutes.
                    if (_status.CheckPoints < 180)
                        _status.CheckPoints++;

                    if (_status.CheckPoints == 180)
                    {
                        if (_status.LastTimeResponse < DateTime.Now.AddMinutes(-30))
                        {
                            IsStatusOk = false;
                            throw new Exception("Автоматизация работает 30 минут, но нет ответов от Veltatec");
                        }
                    }
                }
                else
                {
                    // Re-enabling automation starts a fresh 180-call grace period.
                    _status.CheckPoints = 0;
                }

            }
            // Отсылаем сигнал, что все нормально
            uint status = SusiWDog.SusiWDogTrigger(_wDogIndex);
            // The watchdog is also fed while automation is disabled, as long as nothing above
            // threw.
            if (status != SusiStatus.SUSI_STATUS_SUCCESS)
            {
                IsStatusOk = false;
                throw new Exception(string.Format("Ошибка сообщения ватчдога со статусом 0x{0:X8}", status));
            }
        }

        /// <summary>
        /// Отключение Wdog
        /// </summary>
        public void StopWDog()
        {
            uint status = SusiWDog.SusiWDogStop(_wDogIndex);
            if (status != SusiStatus.SUSI_STATUS_SUCCESS)
            {
                throw new Exception(string.Format("Ошибка отключения ватчдога со статусом 0x{0:X8}", status));
            }
            _logger.Info("Ватчдог остановлен");
        }
    }
}
