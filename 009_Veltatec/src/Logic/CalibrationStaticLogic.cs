/*
 * Calibrates on NumberFlow until StaticCalibrationAssayProcessing accepts the collected
 * chromatogram ids or five have been taken. Step repeats the measurement until a negative result,
 * then switches to the flow chosen in Initialization. Initialization also reads the _check value
 * that every processing call receives.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Veltatec.DataBase.Models;
using Veltatec.Device;
using Veltatec.Flow.Helpers;
using Veltatec.Tools;
// ReSharper disable AssignNullToNotNullAttribute

namespace Veltatec.Logic
{
    public class CalibrationStaticLogic : AnalysisLogic
    {
        #region Properties

        private readonly List<Guid> _calibrationAssays;
        private bool _isFinished;
        private int _currentFlow;

        /// <summary>
        /// Set in Initialization from section Calibration, key StaticCheck, with 10.0 given
        /// alongside, and passed unchanged to StaticCalibrationAssayProcessing.
        /// </summary>
        private double _check;

        #endregion

        public CalibrationStaticLogic(int flow) : base(flow)
        {
            _calibrationAssays = new List<Guid>();
            MainStageName = "Calibration";
            TotalChromatogramNumber = 3;
            IsCalibrationLogic = 1;
        }

        protected override int GetPurgeTime()
        {
            return (int)(_isFinished ? StartupOptions.PurgeTime.TotalMilliseconds : StartupOptions.PurgeTimeEx.TotalMilliseconds);
        }

        protected override long Step()
        {
            if (!_isFinished)
            {
                var r = RunLogic(NumberFlow, "Запуск градуировки");
                if (r >= 0)
                    return r;
                _isFinished = true;
            }
            return base.SwitchFlow(_currentFlow, true);
        }

        protected override void OnLogicError(string message = "", ErrorCodeBot reason = (ErrorCodeBot)0)
        {
            base.OnCalibrationError(message, reason);
        }

        protected override void Initialization()
        {
            base.Initialization();
            _isFinished = false;
            _currentFlow = BotOptions.CalibrationSwitchToFlow;
            if (_currentFlow < 0)
            {
                _currentFlow = Preparation.CurrentFlow;
                if (_currentFlow < 0)
                    _currentFlow = 0;
            }
            _check = ConfigurationManager.AppSettings.Get("Calibration", "StaticCheck", 10.0);
        }

        protected override long RunProcessing()
        {
            if (State != StatusState.Working)
                return -1;
            lock (_calibrationAssays)
            {
                try
                {
                    // Each chromatogram is processed in mg_m3 with false as the last argument; an
                    // exception fails the calibration.
                    _calibrationAssays.Add(Processor.ProcessingChromatogram(NumberFlow, CurrentChromatogramId, Unit.mg_m3, CurrentChromatogramTime, false));
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                    Logger.Error("Градуировка неудачна");
                    State = StatusState.Error;
                    OnLogicError();
                    return -1;
                }
                // There is no minimum count here: the assessment runs from the first chromatogram
                // onward.
                if (Processor.StaticCalibrationAssayProcessing(NumberFlow, _calibrationAssays, _check))
                {
                    Logger.Info("------------------------------");
                    Logger.Info("Градуировка удачна - завершена");
                    Logger.Info("------------------------------");
                    State = StatusState.Error;//terminate service flow -1
                    return -1;
                }
                // Five is the limit; the assessment above runs first, so a fifth chromatogram that
                // passes still succeeds.
                if (_calibrationAssays.Count == 5)
                {
                    Logger.Error("Градуировка неудачна - достигнут лимит хроматограмм");
                    State = StatusState.Error;
                    OnLogicError();
                    return -1;
                }
                // The planned total of 3 grows only for failures from the third chromatogram on;
                // for example, failing at 3 and 4 makes it 5.
                if (_calibrationAssays.Count >= 3)
                    TotalChromatogramNumber++;
                CurrentChromatogramNumber++;
                ResetLogicState();
                return 0;
            }
        }
    }
}
