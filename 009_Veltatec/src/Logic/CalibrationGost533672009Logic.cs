/*
 * Calibrates with two cylinders, tracked by _phase: phase 0 measures on NumberFlow and phase 1 on
 * NumberFlow + 1, each collecting chromatogram ids in its own list. Step runs the measurement on
 * NumberFlow + _phase until a negative result, then switches to the flow chosen in Initialization.
 * Phase 0 moves on once Gost533672009CalibrationAssayCheck accepts its list. Phase 1 succeeds only
 * when its own check and Gost533672009CalibrationAssayProcessing over both lists pass. Each phase
 * needs three chromatograms and allows at most five.
 */
using System;
using System.Collections.Generic;
using Veltatec.DataBase.Models;
using Veltatec.Device;
// ReSharper disable AssignNullToNotNullAttribute

namespace Veltatec.Logic
{
    public class CalibrationGost533672009Logic : AnalysisLogic
    {
        #region Properties

        /// <summary>
        /// Holds the ids from the first cylinder; they are read again in phase 1 for the final
        /// calculation.
        /// </summary>
        private readonly List<Guid> _calibrationAssays0;
        private readonly List<Guid> _calibrationAssays1;
        private bool _isFinished;
        private int _currentFlow;
        /// <summary>
        /// Is 0 for the first cylinder and 1 for the second; any other value makes RunProcessing
        /// return -1.
        /// </summary>
        private int _phase;

        #endregion

        public CalibrationGost533672009Logic(int flow) : base(flow)
        {
            _calibrationAssays0 = new List<Guid>();
            _calibrationAssays1 = new List<Guid>();
            _phase = 0;
            MainStageName = "Calibration";
            // Three chromatograms are planned per phase; each failed check below the limit adds
            // one.
            TotalChromatogramNumber = 6;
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
                // Adding _phase selects the second cylinder's flow once phase 0 has passed.
                var r = RunLogic(NumberFlow + _phase, "Запуск градуировки");
                if (r >= 0)
                    return r;
                // A negative result ends calibration; the switch flags and _phase are reset before
                // switching to _currentFlow.
                _isFinished = true;
                IsFlowSwitched = false;
                IsSwitchAttempted = false;
                _phase = 0;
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
            // ActiveMixturesIdentityCheck(NumberFlow, 2) must pass. If it fails, _isFinished makes
            // Step skip measurement and the error goes through OnCalibrationError.
            if (Processor.ActiveMixturesIdentityCheck(NumberFlow, 2) == false)
            {
                Logger.Error("Градуировка прервана из-за неудачной проверки смеси");
                _isFinished = true;
                OnLogicError();
            }
        }

        protected override long RunProcessing()
        {
            if (State != StatusState.Working)
                return -1;
            if (_phase == 0)
            {
                lock (_calibrationAssays0)
                {
                    try
                    {
                        // Phase 0 processes on NumberFlow in mg_m3 with true as the last argument;
                        // an exception fails the calibration.
                        _calibrationAssays0.Add(
                            Processor.ProcessingChromatogram(NumberFlow, CurrentChromatogramId, Unit.mg_m3, CurrentChromatogramTime, true));
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.Message);
                        Logger.Error("Градуировка неудачна");
                        State = StatusState.Error;
                        OnLogicError();
                        return -1;
                    }
                    if (_calibrationAssays0.Count < 3)
                    {
                        Logger.Info("Количество градуировочных хроматограмм меньше 3");
                        CurrentChromatogramNumber++;
                        ResetLogicState();
                        return 0;
                    }
                    // Phase 0 checks with true and phase 1 with false, both against NumberFlow.
                    if (Processor.Gost533672009CalibrationAssayCheck(_calibrationAssays0, NumberFlow, true))
                    {
                        Logger.Info("Хроматограммы по первому баллону прошли проверку приемлемости. Переход ко второму баллону");
                        _phase++;
                        CurrentChromatogramNumber++;
                        ResetLogicState();
                        // Only the base setup is rerun, because this class's Initialization would
                        // also repeat the mixture check and reset _isFinished.
                        base.Initialization(); //reinit
                        return 0;
                    }
                    // Five is the per-phase limit: failures at counts 3 and 4 grow the planned
                    // total, and a failing fifth ends with an error.
                    if (_calibrationAssays0.Count == 5)
                    {
                        Logger.Error("Градуировка неудачна - достигнут лимит хроматограмм по первому баллону");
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
            else if (_phase == 1)
            {
                lock (_calibrationAssays1)
                {
                    try
                    {
                        // The second cylinder is processed on NumberFlow + 1.
                        _calibrationAssays1.Add(
                            Processor.ProcessingChromatogram(NumberFlow + 1, CurrentChromatogramId, Unit.mg_m3, CurrentChromatogramTime, true));
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.Message);
                        Logger.Error("Градуировка неудачна");
                        State = StatusState.Error;
                        OnLogicError();
                        return -1;
                    }
                    if (_calibrationAssays1.Count < 3)
                    {
                        Logger.Info("Количество градуировочных хроматограмм меньше 3");
                        CurrentChromatogramNumber++;
                        ResetLogicState();
                        return 0;
                    }
                    // The first list is locked as well because the final calculation reads both;
                    // the second list's lock is always taken first.
                    lock (_calibrationAssays0)
                    {
                        // Because of &&, the two-list calculation runs only when the second
                        // cylinder's own check passes.
                        if (Processor.Gost533672009CalibrationAssayCheck(_calibrationAssays1, NumberFlow, false)
                            && Processor.Gost533672009CalibrationAssayProcessing(NumberFlow, _calibrationAssays0, _calibrationAssays1))
                        {
                            Logger.Info("------------------------------");
                            Logger.Info("Градуировка удачна - завершена");
                            Logger.Info("------------------------------");
                            // Success returns -1 with State Error but does not call OnLogicError.
                            State = StatusState.Error;//terminate service flow -1
                            return -1;
                        }
                    }
                    if (_calibrationAssays1.Count == 5)
                    {
                        Logger.Error("Градуировка неудачна - достигнут лимит хроматограмм по второму баллону");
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
            else
            {
                return -1;
            }
        }
    }
}
