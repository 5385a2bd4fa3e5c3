/*
 * Drives a hardware watchdog through the inpout port-I/O driver: InitLib arms it and each
 * CheckAndPing call re-arms it. LoadLib binds the 32-bit or 64-bit driver entry points. InitLib
 * must run before CheckAndPing or StopWDog can use them. While automation is enabled, each ping
 * also sends a dummy link request. If 90 pings pass with no link response for 30 minutes, the
 * worker clears IsStatusOk and throws, and later pings return without writing to the ports.
 */
using System;
using System.Configuration;
using System.Runtime.InteropServices;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Link;
using Veltatec.Tools;

namespace Veltatec.Flow.Watchdog
{
    public class Axiomtek312Worker : IWatchdogWorker
    {
        private readonly ILogger _logger;
        private readonly Func<IDbService> _dbFactory;
        private readonly ILink _link;
        private readonly Status _status;
        /// <summary>
        /// Timeout in seconds, clamped by InitLib to 20..65535 and written as two bytes.
        /// </summary>
        private ushort _resetTime;
        private readonly object lockObject = new object();

        public bool IsStatusOk { get; private set; }

        /// <summary>
        /// Set by LoadLib to whichever driver build loads in this process.
        /// </summary>
        private Func<uint> IsInpOutDriverOpen;
        private Action<short, short> OutA;

        [DllImport("inpout32.dll", EntryPoint = "IsInpOutDriverOpen")]
        static extern uint IsInpOutDriverOpen_x86();

        [DllImport("inpout32.dll", EntryPoint = "Out32")]
        static extern void Out_x86(short PortAddress, short Data);

        [DllImport("inpoutx64.dll", EntryPoint = "IsInpOutDriverOpen")]
        static extern uint IsInpOutDriverOpen_x64();

        [DllImport("inpoutx64.dll", EntryPoint = "Out32")]
        static extern void Out32_x64(short PortAddress, short Data);

        public Axiomtek312Worker(ILink link, ILogger logger, Func<IDbService> dbFactory)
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
        /// In a 64-bit process, calling the 32-bit import throws BadImageFormatException, which
        /// selects the x64 imports instead. Other load errors propagate.
        /// </summary>
        private void LoadLib()
        {
            try
            {
                IsInpOutDriverOpen_x86();
                IsInpOutDriverOpen = IsInpOutDriverOpen_x86;
                OutA = Out_x86;
            }
            catch (BadImageFormatException)
            {
                IsInpOutDriverOpen = IsInpOutDriverOpen_x64;
                OutA = Out32_x64;
            }
        }

        /// <summary>
        /// Runs on whatever thread raises the link event, so it takes the lock shared with
        /// CheckAndPing. A response on any channel counts.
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
            LoadLib();

            if (IsInpOutDriverOpen() == 0)
            {
                IsStatusOk = false;
                throw new Exception("Ошибка запуска ватчдога: драйвер не запущен");
            }

            // The setting is in milliseconds. For example, 300000 gives 300, and 5000 gives 5,
            // which is raised to 20. A missing key makes uint.Parse throw.
            uint resetTime = uint.Parse(ConfigurationManager.AppSettings["ResetTime"]) / 1000;
            if (resetTime < 20)
            {
                resetTime = 20;
            }
            else if (resetTime > ushort.MaxValue)
            {
                resetTime = ushort.MaxValue;
            }
            _resetTime = (ushort)resetTime;

            // Writes the low byte, then the high byte, then 1. For 300 the two bytes are 0x2C and
            // 0x01.
            OutA(-1520, (short)(_resetTime & 0xFF));
            OutA(-1519, (short)((_resetTime >> 8) & 0xFF));
            OutA(-1518, 0x01);

            IsStatusOk = true;
            _logger.Info("Инициализация ватчдога Axiomtek (312) - удачна");
        }

        public void CheckAndPing()
        {
            // Only InitLib sets IsStatusOk back to true, so after a failure pings stop until it
            // runs again.
            if (!IsStatusOk) return;

            StartupOptions options;
            // Options are read on every call, so switching automation on or off takes effect at
            // the next ping.
            using (var db = _dbFactory())
            {
                options = db.Option.SelectStartupOptions();
            }

            lock (lockObject)
            {
                if (options.IsAutomationEnabled)
                {
                    _link.SignalRequest((int)VeltatecChannelEnum.Dummy);

                    // The counter stops at 90. Turning automation off resets it to 0, so the
                    // response-age check needs 90 pings of continuous automation.
                    if (_status.CheckPoints < 90)
                        _status.CheckPoints++;

                    // If no response has ever arrived, the age is measured from construction time.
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

            if (IsInpOutDriverOpen() == 0)
            {
                IsStatusOk = false;
                throw new Exception("Ошибка сброса ватчдога: драйвер не запущен");
            }

            // Repeats the InitLib write sequence, preceded by the same 0 write that StopWDog uses.
            OutA(-1518, 0x00);
            OutA(-1520, (short)(_resetTime & 0xFF));
            OutA(-1519, (short)((_resetTime >> 8) & 0xFF));
            OutA(-1518, 0x01);
        }

        /// <summary>
        /// Leaves IsStatusOk unchanged, so a later CheckAndPing writes the arming sequence again.
        /// </summary>
        public void StopWDog()
        {
            if (IsInpOutDriverOpen() == 0)
            {
                throw new Exception("Ошибка отключения ватчдога: драйвер не запущен");
            }

            OutA(-1518, 0x00);
            _logger.Info("Ватчдог остановлен");
        }
    }
}
