/*
 * Runs a linear calibration on one flow by collecting processed chromatograms one at a time. From
 * the third chromatogram on, it asks the processor whether the whole series gives an acceptable
 * linear calibration, and it stops after six chromatograms if none does. Step drives measurement
 * through RunLogic until that returns a negative value, then switches to the flow chosen in
 * Initialization. RunProcessing handles each finished chromatogram: it returns 0 to request
 * another run after ResetLogicState, and -1 to stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veltatec.DataBase.Models;
using Veltatec.Device;
using Newtonsoft.Json;

namespace Veltatec.Logic
{
    public class CalibrationGost347232021LinearLogic : AnalysisLogic
    {
        /// <summary>
        /// Chromatogram ids returned by ProcessingChromatogram, in acquisition order; the list is
        /// also the lock object in RunProcessing.
        /// </summary>
        private readonly List<Guid> _calibrationAssays;
        /// <summary>
        /// Set once RunLogic reports a negative result. It switches the purge time to the normal
        /// value and makes Step go straight to the flow switch.
        /// </summary>
        private bool _isFinished;
        /// <summary>
        /// Flow to switch to once calibration ends, resolved in Initialization.
        /// </summary>
        private int _currentFlow;

        public CalibrationGost347232021LinearLogic(int flow) : base(flow)
        {
            _calibrationAssays = new List<Guid>();
            MainStageName = "Calibration";
            // Starts at three, the smallest series that can be evaluated, and grows by one for
            // each extra chromatogram.
            TotalChromatogramNumber = 3;
            IsCalibrationLogic = 1;
        }

        protected override int GetPurgeTime()
        {
            // Uses PurgeTimeEx while the series runs and PurgeTime afterwards, truncated to whole
            // milliseconds as an int.
            return (int)(_isFinished ? StartupOptions.PurgeTime : StartupOptions.PurgeTimeEx).TotalMilliseconds;
        }

        protected override long Step()
        {
            if (!_isFinished)
            {
                // A non-negative result is passed back unchanged, so calibration keeps running
                // until RunLogic returns a negative value.
                var result = RunLogic(NumberFlow, "Запуск градуировки");
                if (result >= 0) return result;
                _isFinished = true;
                // Both switch flags are cleared so the SwitchFlow call that follows starts without
                // earlier switch state.
                IsFlowSwitched = false;
                IsSwitchAttempted = false;
            }
            return SwitchFlow(_currentFlow, true);
        }

        protected override void OnLogicError(string message = "", ErrorCodeBot reason = ErrorCodeBot.None)
        {
            OnCalibrationError(message, reason);
        }

        protected override void Initialization()
        {
            base.Initialization();
            _isFinished = false;
            // Resolution order: CalibrationSwitchToFlow, then Preparation.CurrentFlow if the first
            // is negative, then 0. For example, -1 and 2 give flow 2, and -1 and -1 give flow 0.
            _currentFlow = BotOptions.CalibrationSwitchToFlow;
            if (_currentFlow < 0)
            {
                _currentFlow = Preparation.CurrentFlow;
                if (_currentFlow < 0)
                    _currentFlow = 0;
            }
        }

        protected override long RunProcessing()
        {
            // Chromatograms arriving outside the Analyze state are not processed and end the logic
            // with -1.
            if (State != StatusState.Analyze)
                return -1;

            lock (_calibrationAssays)
            {
                try
                {
                    _calibrationAssays.Add(
                        Processor.ProcessingChromatogram(NumberFlow, CurrentChromatogramId,
                            DataBase.Models.Unit.Percent, CurrentChromatogramTime));
                }
                catch (Exception e)
                {
                    Logger.Error(e.Message);
                    Logger.Error("Градуировка неудачна");
                    // A processing exception aborts the whole calibration and reports it through
                    // OnCalibrationError.
                    State = StatusState.Wait;
                    OnLogicError();
                    return -1;
                }

                // With one or two chromatograms the series only accumulates.
                // TotalChromatogramNumber is not raised here because those runs are already
                // counted in the initial three.
                if (_calibrationAssays.Count < 3)
                {
                    Logger.Info("Количество градуировочных хроматограмм меньше 3");
                    CurrentChromatogramNumber++;
                    ResetLogicState();
                    return 0;
                }

                // The full series is evaluated again each time, so a later chromatogram can make
                // the series pass.
                if (Processor.Gost347232021LinearCalibrationAssayProcessing(NumberFlow, _calibrationAssays))
                {
                    Logger.Info("------------------------------");
                    Logger.Info("Градуировка удачна - завершена");
                    Logger.Info("------------------------------");
                    State = StatusState.Wait;
                    return -1;
                }

                // Hard cap: if the evaluations at counts 3, 4, 5 and 6 all fail, calibration fails
                // with TotalChromatogramNumber at 6.
                if (_calibrationAssays.Count == 6)
                {
                    Logger.Error("Градуировка неудачна - достигнут лимит хроматограмм");
                    State = StatusState.Wait;
                    OnLogicError();
                    return -1;
                }

                // Raises the planned total so it always equals the number of chromatograms needed
                // so far plus this next one.
                TotalChromatogramNumber++;
                CurrentChromatogramNumber++;
                ResetLogicState();
                return 0;
            }
        }
    }
}
