/*
 * Runs a hardware watchdog through the Susi4 library. InitLib initializes the library, probes
 * watchdog indexes 0 to 2, and starts the first one whose capabilities can be read, using four
 * timing values from app settings. CheckAndPing applies the same automation and response-age rule
 * as the port-based workers and then triggers the chosen watchdog. StopWDog stops it. Failures
 * throw; CheckAndPing also clears IsStatusOk, so later pings return early.
 */
using System;
using System.Configuration;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Link;
using Veltatec.Tools;
using Susi4.APIs;

namespace Veltatec.Flow.Watchdog
{
    public class SusiWorker : IWatchdogWorker
    {
        private readonly ILogger _logger;
        private readonly Func<IDbService> _dbFactory;
        private readonly ILink _link;

        /// <summary>
        /// Chosen by InitLib. It stays 0 until then, so StopWDog called before InitLib targets
        /// index 0.
        /// </summary>
        private uint _wDogIndex;
        private readonly Status _status;
        private readonly object lockObject = new object();
        public bool IsStatusOk { get; private set; }

        public SusiWorker(ILink link, ILogger logger, Func<IDbService> dbFactory)
        {
            _link = link;
            _logger = logger;
            _dbFactory = dbFactory;
            IsStatusOk = false;

            _link.SignalResponse += SignalResponse;
            _status = new Status
            {
                LastTimeResponse = DateTime.Now,
                CheckPoints = 0
            };
        }

        /// <summary>
        /// Raised from the link's thread, hence the shared lock. Any channel's response refreshes
        /// the time.
        /// </summary>
        protected void SignalResponse(int channel, float value)
        {
            lock (lockObject)
            {
                _status.LastTimeResponse = DateTime.Now;
            }
        }

        public void InitLib()
        {
            // Must succeed before any SusiWDog call. A non-success status throws and is shown as
            // eight hex digits.
            var status = SusiLib.SusiLibInitialize();
            if (status != SusiStatus.SUSI_STATUS_SUCCESS)
            {
                throw new Exception(String.Format("Ошибка инициализации Susi, статус - 0x{0:X8}", status));
            }

            _logger.Info("Инициализация Susi - удачна");

            // A failed capability query logs and moves to the next index, but a failed start
            // throws at once without trying the remaining indexes.
            for (uint i = 0; i < 3; i++)
            {
                status = SusiWDog.SusiWDogGetCaps(i, 15, out var caps);
                if (status != SusiStatus.SUSI_STATUS_SUCCESS)
                {
                    _logger.Error("Ошибка получения ватчдога, номер {0} статус 0x{1:X8}", i, status);
                    continue;
                }

                _wDogIndex = i;

                // Settings are parsed only after an index answers, so a missing key throws only at
                // that point.
                var delay = uint.Parse(ConfigurationManager.AppSettings["DelayTime"]);
                var eventTime = uint.Parse(ConfigurationManager.AppSettings["EventTime"]);
                // Unlike the Axiomtek workers, ResetTime is passed on unchanged, without division
                // or clamping.
                var resetTime = uint.Parse(ConfigurationManager.AppSettings["ResetTime"]);
                var eventType = uint.Parse(ConfigurationManager.AppSettings["EventType"]);
                status = SusiWDog.SusiWDogStart(_wDogIndex, delay, eventTime, resetTime, eventType);
                if (status != SusiStatus.SUSI_STATUS_SUCCESS)
                {
                    throw new Exception(String.Format("Ошибка старта ватчдога, номер {0} статус 0x{1:X8}", i, status));
                }

                _logger.Info("Ватчдог запущен, номер {0}", i);

                IsStatusOk = true;
                return;
            }

            // Reached when none of the three indexes returns capabilities.
            throw new Exception("Ошибка Susi - Ватчдог не найден");
        }

        public void CheckAndPing()
        {
            // Once cleared, the flag stays false until InitLib succeeds again.
            if (!IsStatusOk) return;

            StartupOptions options;
            using (var db = _dbFactory())
            {
                // Read on every ping, so switching automation off resets the counter at the next
                // call.
                options = db.Option.SelectStartupOptions();
            }

            lock (lockObject)
            {
                if (options.IsAutomationEnabled)
                {
                    _link.SignalRequest((int)VeltatecChannelEnum.Dummy);

                    // Saturates at 90, so the response-age check starts after 90 consecutive
                    // automated pings.
                    if (_status.CheckPoints < 90) _status.CheckPoints++;

                    // If no response has arrived, the age counts from construction.
                    if (_status.CheckPoints == 90 && _status.LastTimeResponse < DateTime.Now.AddMinutes(-30))
                    {
                        IsStatusOk = false;
                        throw new Exception("Автоматизация работает 30 минут, но нет ответов от Veltatec");
                    }
                }
                else
                {
                    _status.CheckPoints = 0;
                }
            }

            // Triggered only after the automation check passes. The throws above skip this
            // trigger.
            var status = SusiWDog.SusiWDogTrigger(_wDogIndex);
            if (status != SusiStatus.SUSI_STATUS_SUCCESS)
            {
                IsStatusOk = false;
                throw new Exception(String.Format("Ошибка сообщения ватчдога со статусом 0x{0:X8}", status));
            }
        }

        /// <summary>
        /// Leaves IsStatusOk as it is, so CheckAndPing keeps triggering the stopped index.
        /// </summary>
        public void StopWDog()
        {
            var status = SusiWDog.SusiWDogStop(_wDogIndex);
            if (status != SusiStatus.SUSI_STATUS_SUCCESS)
            {
                throw new Exception(String.Format("Ошибка отключения ватчдога со статусом 0x{0:X8}", status));
            }
            _logger.Info("Ватчдог остановлен");
        }
    }
}
