/*
 * Calibrates one mixture under the linear Gost53367_2009 scheme. Step repeats the measurement on
 * NumberFlow until a negative result, then switches to the flow chosen in Initialization.
 * RunProcessing processes each chromatogram in mg_m3 and collects its id. From the third id on,
 * the whole list goes to Gost533672009LinearCalibrationAssayProcessing, which decides success.
 */
using System;
using System.Collections.Generic;
using Veltatec.DataBase.Models;
using Veltatec.Device;
// ReSharper disable AssignNullToNotNullAttribute

namespace Veltatec.Logic
{
    public class CalibrationGost533672009LinearLogic : AnalysisLogic
    {
        #region Properties

        private readonly List<Guid> _calibrationAssays;
        private bool _isFinished;
        private int _currentFlow;

        #endregion

        public CalibrationGost533672009LinearLogic(int flow) : base(flow)
        {
            _calibrationAssays = new List<Guid>();
            MainStageName = "Calibration";
            // Three chromatograms are planned; the count rises by one for each later chromatogram
            // that fails processing.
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
                // A negative result ends calibration and clears the switch flags before the switch
                // to _currentFlow.
                _isFinished = true;
                IsFlowSwitched = false;
                IsSwitchAttempted = false;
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
            // A negative CalibrationSwitchToFlow is treated as unset: the preparation's current
            // flow is used, then 0 if that is also negative.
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
            if (State != StatusState.Working)
                return -1;
            lock (_calibrationAssays)
            {
                try
                {
                    _calibrationAssays.Add(Processor.ProcessingChromatogram(NumberFlow, CurrentChromatogramId, Unit.mg_m3, CurrentChromatogramTime, true));
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                    Logger.Error("Градуировка неудачна");
                    State = StatusState.Error;
                    OnLogicError();
                    return -1;
                }
                // With fewer than three ids no calculation is tried; only the counter advances.
                if (_calibrationAssays.Count < 3)
                {
                    Logger.Info("Количество градуировочных хроматограмм меньше 3");
                    CurrentChromatogramNumber++;
                    ResetLogicState();
                    return 0;
                }
                if (Processor.Gost533672009LinearCalibrationAssayProcessing(NumberFlow, _calibrationAssays))
                {
                    Logger.Info("------------------------------");
                    Logger.Info("Градуировка удачна - завершена");
                    Logger.Info("------------------------------");
                    // Success returns -1 with State Error but, unlike the failure paths, without
                    // calling OnLogicError.
                    State = StatusState.Error;//terminate service flow -1
                    return -1;
                }
                // Five is the limit. Failures at counts 3 and 4 raise the planned total to 5, and
                // a failing fifth ends calibration with an error.
                if (_calibrationAssays.Count == 5)
                {
                    Logger.Error("Градуировка неудачна - достигнут лимит хроматограмм");
                    State = StatusState.Error;
                    OnLogicError();
                    return -1;
                }
                TotalChromatogramNumber++;
                CurrentChromatogramNumber++;
                ResetLogicState();
                return 0;
            }
        }
    }
}
