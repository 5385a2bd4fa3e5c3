/*
 * Runs a GOST 31371.7-2008 calibration on one flow and then switches flows. Step keeps calling
 * RunLogic on NumberFlow until it returns a negative value, then switches to the flow chosen in
 * Initialization. RunProcessing is called per chromatogram: it collects the processed assay IDs
 * and asks the processor to check them as a set. At least three chromatograms are taken, and up to
 * five while the check keeps failing; errors are routed to OnCalibrationError.
 */
using System;
using System.Collections.Generic;
using Veltatec.DataBase.Models;
using Veltatec.Device;

namespace Veltatec.Logic
{
    public class CalibrationGost3137172008Logic : AnalysisLogic
    {
        /// <summary>
        /// Processed calibration assay IDs in arrival order; the set check receives the whole list,
        /// not only the latest three.
        /// </summary>
        private readonly List<Guid> _calibrationAssays;
        private bool _isFinished;
        private int _currentFlow;

        public CalibrationGost3137172008Logic(int flow) : base(flow)
        {
            _calibrationAssays = new List<Guid>();
            MainStageName = "Calibration";
            TotalChromatogramNumber = 3; // Требуется не меньше 3-ех
            IsCalibrationLogic = CalibrationLogicFlags.Calibration;
        }

        protected override int GetPurgeTime()
        {
            // Uses PurgeTimeEx while calibration chromatograms are still being run, and PurgeTime
            // once _isFinished is set for the flow switch.
            return (int)(_isFinished ? StartupOptions.PurgeTime.TotalMilliseconds : StartupOptions.PurgeTimeEx.TotalMilliseconds);
        }

        protected override long Step()
        {
            if (!_isFinished)
            {
                var res = RunLogic(NumberFlow, "Запуск градуировки");
                if (res >= 0)
                    return res;

                // From here on Step only switches flows, and the switch flags are cleared before
                // the first SwitchFlow call for the target flow.
                _isFinished = true;

                IsFlowSwitched = false;
                IsSwitchAttempted = false;
            }

            return SwitchFlow(_currentFlow, true);
        }

        protected override void OnLogicError(string message = "", ErrorCodeBot reason = ErrorCodeBot.Default)
        {
            OnCalibrationError(message, reason);
        }

        protected override void Initialization()
        {
            base.Initialization();

            _isFinished = false;

            // The target flow is the configured CalibrationSwitchToFlow, else the flow Preparation
            // reports, else 0. For example, a setting of -1 and a Preparation flow of -1 give flow
            // 0.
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
            if (State != StatusState.Busy)
                return -1;

            lock (_calibrationAssays)
            {
                try
                {
                    // Any exception from processing ends the calibration as failed, with State
                    // Error and the calibration error handler.
                    _calibrationAssays.Add(Processor.ProcessingChromatogram(NumberFlow, CurrentChromatogramId, Unit.Calibration, CurrentChromatogramTime));
                }
                catch (Exception exception)
                {
                    Logger.Error(exception.Message);
                    Logger.Error("Градуировка неудачна");
                    State = StatusState.Error;
                    OnLogicError();
                    return -1;
                }

                // Дополнительная для анализа хроматограмма
                if (_calibrationAssays.Count < 3)
                {
                    Logger.Info("Количество градуировочных хроматограмм меньше 3");
                    // With fewer than three IDs, the logic moves to the next chromatogram and
                    // resets state, and returning 0 keeps the run going instead of ending it.
                    CurrentChromatogramNumber++;
                    ResetLogicState();
                    return 0;
                }
                
                // Проверка градуировки
                var gradResult = Processor.Gost3137172008CalibrationAssayProcessing(NumberFlow, _calibrationAssays);

                if (gradResult)
                {
                    // Удачное завершение метода работы
                    Logger.Info("------------------------------");
                    Logger.Info("Градуировка удачна - завершена");
                    Logger.Info("------------------------------");
                    // Success also ends with State Error and -1, the same exit as the failure
                    // paths.
                    State = StatusState.Error;
                    return -1;
                }

                // Неудачное завершение метода работы
                if (_calibrationAssays.Count == 5)
                {
                    // Five IDs have been collected and the check still fails, so no more
                    // chromatograms are taken.
                    Logger.Error("Градуировка неудачна - достигнут лимит хроматограмм");
                    State = StatusState.Error;
                    OnLogicError();
                    return -1;
                }
                
                // A failed check with 3 or 4 IDs raises the total by one. So a failure at 3 gives
                // a total of 4, a failure at 4 gives 5, and a failure at 5 stops above.
                TotalChromatogramNumber++;
                CurrentChromatogramNumber++;
                ResetLogicState();
                return 0;
            }
        }
    }
}
