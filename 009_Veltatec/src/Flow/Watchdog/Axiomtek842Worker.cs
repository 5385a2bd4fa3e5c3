/*
 * Drives a hardware watchdog through the inpout port-I/O driver by writing fixed sequences of
 * values that alternate between two ports. InitLib binds the 32-bit or 64-bit driver entry points,
 * clamps the configured timeout and writes the arming sequence. Each CheckAndPing repeats that
 * exact sequence. While automation is enabled, a ping also sends a dummy link request. After 90
 * pings with no link response for 30 minutes, the worker clears IsStatusOk, throws, and stops
 * writing on later pings. StopWDog and CheckAndPing rely on the delegates that InitLib sets.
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
    public class Axiomtek842Worker : IWatchdogWorker
    {
        private readonly ILogger _logger;
        private readonly Func<IDbService> _dbFactory;
        private readonly ILink _link;
        private readonly Status _status;
        /// <summary>
        /// Timeout in seconds, clamped by InitLib to 20..255 so that it fits in the single value
        /// written to the port.
        /// </summary>
        private short _resetTime;
        private readonly object lockObject = new object();

        public bool IsStatusOk { get; private set; }

        /// <summary>
        /// Set by LoadLib to the driver build that loads in this process.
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

        public Axiomtek842Worker(ILink link, ILogger logger, Func<IDbService> dbFactory)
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
        /// In a 64-bit process, calling the 32-bit import throws BadImageFormatException and the
        /// x64 imports are chosen. Any other exception propagates out of InitLib.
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
        /// Called from the link's event thread, so it shares the lock with CheckAndPing. A response
        /// on any channel refreshes the time.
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

            // The setting is in milliseconds. For example, 60000 gives 60, 400000 gives 400, which
            // is cut to 255, and 10000 gives 10, which is raised to 20. A missing key throws.
            uint resetTime = uint.Parse(ConfigurationManager.AppSettings["ResetTime"]) / 1000;
            if (resetTime < 20)
            {
                resetTime = 20;
            }
            else if (resetTime > 255)
            {
                resetTime = 255;
            }
            _resetTime = (short)resetTime;

            // Ten writes in a fixed order. 0x87 goes twice to the first port before the paired
            // writes, and the last write carries the timeout. CheckAndPing repeats this sequence
            // unchanged.
            OutA(0x2E, unchecked((short)0x87));
            OutA(0x2E, unchecked((short)0x87));
            OutA(0x2E, 0x07);
            OutA(0x2F, 0x08);
            OutA(0x2E, 0x30);
            OutA(0x2F, 0x01);
            OutA(0x2E, unchecked((short)0xF0));
            OutA(0x2F, 0x00);
            OutA(0x2E, unchecked((short)0xF1));
            OutA(0x2F, _resetTime);

            IsStatusOk = true;
            _logger.Info("Инициализация ватчдога Axiomtek (842) - удачна");
        }

        public void CheckAndPing()
        {
            // After a failure has cleared the flag, nothing is written until InitLib runs again.
            if (!IsStatusOk) return;

            StartupOptions options;
            // Options are re-read on every ping, so an automation toggle applies on the next call.
            using (var db = _dbFactory())
            {
                options = db.Option.SelectStartupOptions();
            }

            lock (lockObject)
            {
                if (options.IsAutomationEnabled)
                {
                    _link.SignalRequest((int)VeltatecChannelEnum.Dummy);

                    // Saturates at 90 and resets when automation is off, so the age check needs 90
                    // consecutive automated pings.
                    if (_status.CheckPoints < 90)
                        _status.CheckPoints++;

                    // The age is measured from construction time if no response ever arrived.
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

            // Checked before the writes, so a lost driver clears the flag and throws instead of
            // writing to unbound ports.
            if (IsInpOutDriverOpen() == 0)
            {
                IsStatusOk = false;
                throw new Exception("Ошибка сброса ватчдога: драйвер не запущен");
            }

            OutA(0x2E, unchecked((short)0x87));
            OutA(0x2E, unchecked((short)0x87));
            OutA(0x2E, 0x07);
            OutA(0x2F, 0x08);
            OutA(0x2E, 0x30);
            OutA(0x2F, 0x01);
            OutA(0x2E, unchecked((short)0xF0));
            OutA(0x2F, 0x00);
            OutA(0x2E, unchecked((short)0xF1));
            OutA(0x2F, _resetTime);
        }

        /// <summary>
        /// Does not clear IsStatusOk. A later ping rewrites the full arming sequence.
        /// </summary>
        public void StopWDog()
        {
            if (IsInpOutDriverOpen() == 0)
            {
                throw new Exception("Ошибка отключения ватчдога: драйвер не запущен");
            }

            // The first five writes match InitLib, and the sixth is 0x00 where arming writes 0x01.
            OutA(0x2E, unchecked((short)0x87));
            OutA(0x2E, unchecked((short)0x87));
            OutA(0x2E, 0x07);
            OutA(0x2F, 0x08);
            OutA(0x2E, 0x30);
            OutA(0x2F, 0x00);
            _logger.Info("Ватчдог остановлен");
        }
    }
}
