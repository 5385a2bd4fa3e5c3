/*
 * Runs a two-phase calibration. Phase 0 measures on flow NumberFlow and phase 1 on NumberFlow + 1,
 * and each phase collects between three and six processed chromatograms. Phase 0 advances once
 * Gost347232021CalibrationAssayCheck accepts its series. Phase 1 finishes when its own series
 * passes that check and Gost347232021CalibrationAssayProcessing succeeds on both lists together.
 * Step calls RunLogic on NumberFlow + _phase until it returns a negative value, then switches to
 * the flow resolved in Initialization; Initialization also aborts up front if the active mixture
 * check fails.
 */
using System;
using System.Collections.Generic;
using Veltatec.DataBase.Models;
using Veltatec.Device;
using Newtonsoft.Json;
using System.Linq;

namespace Veltatec.Logic
{
    /// <summary>
    /// ГОСТ 34723.2-2021 Угловой коэффициент градуировочной характеристики
    /// </summary>
    public class CalibrationGost347232021Logic : AnalysisLogic
    {
        /// <summary>
        /// Phase 0 chromatogram ids. They are read again at the end of phase 1 for the combined
        /// processing.
        /// </summary>
        private readonly List<Guid> _calibrationAssays0;
        /// <summary>
        /// Phase 1 chromatogram ids, measured on NumberFlow + 1.
        /// </summary>
        private readonly List<Guid> _calibrationAssays1;
        private bool _isFinished;
        private int _currentFlow;
        /// <summary>
        /// 0 for the first series and 1 for the second. It selects both the flow RunLogic measures
        /// and the branch RunProcessing takes.
        /// </summary>
        private int _phase;

        public CalibrationGost347232021Logic(int flow) : base(flow)
        {
            _calibrationAssays0 = new List<Guid>();
            _calibrationAssays1 = new List<Guid>();
            _phase = 0;
            MainStageName = "Calibration";
            // Six is the three-chromatogram minimum for each phase. Every extra chromatogram in
            // either phase adds one.
            TotalChromatogramNumber = 6;
            IsCalibrationLogic = 1;
        }

        protected override int GetPurgeTime()
        {
            return (int)(_isFinished ? StartupOptions.PurgeTime : StartupOptions.PurgeTimeEx).TotalMilliseconds;
        }

        protected override long Step()
        {
            if (!_isFinished)
            {
                // Adding _phase to the flow means that after the phase change, the same call
                // measures NumberFlow + 1.
                var result = RunLogic(NumberFlow + _phase, "Запуск градуировки");
                if (result >= 0) return result;
                _isFinished = true;
                IsFlowSwitched = false;
                IsSwitchAttempted = false;
                // The phase is reset so a later run begins with the first series.
                _phase = 0;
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
            _currentFlow = BotOptions.CalibrationSwitchToFlow;
            if (_currentFlow < 0)
            {
                _currentFlow = Preparation.CurrentFlow;
                if (_currentFlow < 0)
                    _currentFlow = 0;
            }

            // проверка смесей
            if (!Processor.ActiveMixturesIdentityCheck(NumberFlow, 2))
            {
                // On failure the logic is marked finished before any measurement, so Step goes
                // directly to the flow switch. The error is reported through OnCalibrationError.
                Logger.Error("Градуировка прервана из-за неудачной проверки смеси");
                _isFinished = true;
                OnLogicError();
            }
        }


        protected override long RunProcessing()
        {
            if (State != StatusState.Analyze)
                return -1;

            // Each phase appends to its own list and has its own three-to-six limits.
            if (_phase == 0)
            {
                // ---определение заключительной хроматограммы в серии градуировочных хроматограмм---
                lock (_calibrationAssays0)
                {
                    try
                    {
                        _calibrationAssays0.Add(
                            Processor.ProcessingChromatogram(NumberFlow, CurrentChromatogramId,
                                DataBase.Models.Unit.Percent, CurrentChromatogramTime));
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e.Message);
                        Logger.Error("Градуировка неудачна");
                        State = StatusState.Wait;
                        OnLogicError();
                        return -1;
                    }

                    // The first two chromatograms of the phase only accumulate.
                    if (_calibrationAssays0.Count < 3)
                    {
                        Logger.Info("Количество градуировочных хроматограмм меньше 3");
                        CurrentChromatogramNumber++;
                        ResetLogicState();
                        return 0;
                    }

                    // ---Определение заключительной хроматограммы в серии
                    if (Processor.Gost347232021CalibrationAssayCheck(_calibrationAssays0, NumberFlow, true))
                    {
                        // The check receives true for this first series and false for the second.
                        Logger.Info("Хроматограммы по первому баллону прошли проверку приемлемости. Переход ко второму баллону");
                        _phase++;
                        CurrentChromatogramNumber++;
                        ResetLogicState();
                        // Only the base setup is rerun for the next phase. This class's override
                        // is not called, so the target flow and mixture check stay as they are.
                        base.Initialization();
                        return 0;
                    }

                    // Six failing attempts on the first series end the calibration without
                    // entering phase 1.
                    if (_calibrationAssays0.Count == 6)
                    {
                        Logger.Error("Градуировка неудачна - достигнут лимит хроматограмм по первому баллону");
                        State = StatusState.Wait;
                        OnLogicError();
                        return -1;
                    }

                    // Extends the planned total for one more chromatogram in this phase.
                    TotalChromatogramNumber++;
                    CurrentChromatogramNumber++;
                    ResetLogicState();
                    return 0;
                }
            }
            else if (_phase == 1)
            {
                // ---определение заключительной хроматограммы в серии градуировочных хроматограмм---
                lock (_calibrationAssays1)
                {
                    try
                    {
                        // Second-series chromatograms are processed against NumberFlow + 1.
                        _calibrationAssays1.Add(
                            Processor.ProcessingChromatogram(NumberFlow + 1, CurrentChromatogramId,
                                DataBase.Models.Unit.Percent, CurrentChromatogramTime));
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e.Message);
                        Logger.Error("Градуировка неудачна");
                        State = StatusState.Wait;
                        OnLogicError();
                        return -1;
                    }

                    // Counting restarts for the second series, so phase 1 also needs three
                    // chromatograms before any check.
                    if (_calibrationAssays1.Count < 3)
                    {
                        Logger.Info("Количество градуировочных хроматограмм меньше 3");
                        CurrentChromatogramNumber++;
                        ResetLogicState();
                        return 0;
                    }

                    // ---Определение заключительной хроматограммы в серии
                    lock (_calibrationAssays0)
                    {
                        // Short-circuit evaluation means the combined processing runs only when
                        // the second series passes its check. The lock guards the phase 0 list
                        // that processing reads.
                        if (Processor.Gost347232021CalibrationAssayCheck(_calibrationAssays1, NumberFlow, false) &&
                            Processor.Gost347232021CalibrationAssayProcessing(NumberFlow, _calibrationAssays0, _calibrationAssays1))
                        {
                            Logger.Info("------------------------------");
                            Logger.Info("Градуировка удачна - завершена");
                            Logger.Info("------------------------------");
                            State = StatusState.Wait;
                            return -1;
                        }
                    }

                    // Six attempts on the second series are the limit, whatever phase 0 needed.
                    if (_calibrationAssays1.Count == 6)
                    {
                        Logger.Error("Градуировка неудачна - достигнут лимит хроматограмм по второму баллону");
                        State = StatusState.Wait;
                        OnLogicError();
                        return -1;
                    }

                    // For example, phase 0 passing at four and phase 1 needing a fourth brings the
                    // total from 6 to 8.
                    TotalChromatogramNumber++;
                    CurrentChromatogramNumber++;
                    ResetLogicState();
                    return 0;
                }
            }

            // Any _phase value other than 0 or 1 stops processing.
            return -1;
        }
    }
}
