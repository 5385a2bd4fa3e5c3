/*
 * Drives a calibration over several mixtures, one at a time. Initialization loads the calibration
 * options and their mixtures from the database. RunProcessing files each chromatogram id under the
 * current mixture's Id and moves on once GenericCalibrationAssayCheck accepts that mixture's list;
 * the last mixture must also pass GenericCalibrationAssayProcessing over all collected ids. Step
 * measures on the current mixture's flow until a negative result ends calibration, then switches
 * to the flow chosen in Initialization. _currentMixture is the cursor both methods share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Device;
// ReSharper disable AssignNullToNotNullAttribute

namespace Veltatec.Logic
{
    public class CalibrationGenericLogic : AnalysisLogic
    {
        #region Properties

        /// <summary>
        /// Holds chromatogram ids keyed by Mixture.Id. Initialization adds one empty list per
        /// mixture, so RunProcessing can index it without checking.
        /// </summary>
        private readonly Dictionary<Guid, List<Guid>> _calibrationAssays;
        private bool _isFinished;
        private int _currentFlow;
        /// <summary>
        /// Index into _options.Mixtures. It advances only when a mixture passes its check and is
        /// reset to 0 when Step ends calibration.
        /// </summary>
        private int _currentMixture;
        private CalibrationOptions _options;

        #endregion

        /// <summary>
        /// Only the low eight bits of flow reach the base; for example, 0x0105 gives flow 5.
        /// </summary>
        public CalibrationGenericLogic(int flow) : base(flow & 0xff)
        {
            _calibrationAssays = new Dictionary<Guid, List<Guid>>();
            _currentMixture = 0;
            MainStageName = "Calibration";
            IsCalibrationLogic = 1;
        }

        /// <summary>
        /// PurgeTimeEx applies while calibration is running; PurgeTime applies once _isFinished is
        /// set.
        /// </summary>
        protected override int GetPurgeTime()
        {
            return (int) (_isFinished ? StartupOptions.PurgeTime.TotalMilliseconds : StartupOptions.PurgeTimeEx.TotalMilliseconds);
        }

        protected override long Step()
        {
            if (!_isFinished)
            {
                // The flow comes from the current mixture, so after _currentMixture advances, the
                // next run uses the next mixture's flow. A non-negative result is passed straight
                // back.
                var r = RunLogic(_options.Mixtures[_currentMixture].First.FlowNumber, "Запуск градуировки");
                if (r >= 0)
                    return r;
                // A negative result ends calibration: the switch flags are cleared and the cursor
                // is rewound before the switch to _currentFlow.
                _isFinished = true;
                IsFlowSwitched = false;
                IsSwitchAttempted = false;
                _currentMixture = 0;
            }
            return base.SwitchFlow(_currentFlow, true);
        }

        /// <summary>
        /// Every OnLogicError call on this object, including the argument-less ones in
        /// RunProcessing, goes to OnCalibrationError.
        /// </summary>
        protected override void OnLogicError(string message = "", ErrorCodeBot reason = (ErrorCodeBot)0)
        {
            base.OnCalibrationError(message, reason);
        }

        protected override void Initialization()
        {
            base.Initialization();
            using (var db = DbFactory())
            {
                _options = db.Bridge.SelectCalibrationOptions();
                if (_options != null && _options.MixturesIds != null && _options.MixturesIds.Length != 0)
                {
                    // Each id pair becomes its Mixture plus its string list. Ordering by IsActive
                    // puts inactive mixtures (false) first, then orders by FlowNumber.
                    _options.Mixtures = _options.MixturesIds.Select(x => new Pair<Mixture, List<string>>(db.Mixture.SelectMixtureById(x.First), x.Second))
                        .OrderBy(x => x.First.IsActive).ThenBy(x => x.First.FlowNumber).ToArray();
                }
            }
            // With no options or no mixtures, _isFinished makes Step skip measurement and go
            // straight to the flow switch.
            if (_options == null || _options.Mixtures == null || _options.Mixtures.Length == 0)
            {
                _isFinished = true;
            }
            else
            {
                _isFinished = false;
                MainStageName = "Calibration";
                // Sets the planned total; for example, NumPoints 3 with 2 mixtures gives 6. It
                // grows by one for each extra chromatogram a mixture needs.
                TotalChromatogramNumber = _options.NumPoints * _options.Mixtures.Length;
                for (int i = 0; i < _options.Mixtures.Length; i++)
                {
                    // Dictionary.Add throws if two mixtures share an Id.
                    _calibrationAssays.Add(_options.Mixtures[i].First.Id, new List<Guid>());
                }
            }

            // A negative CalibrationSwitchToFlow is treated as unset: the preparation's current
            // flow is used, then 0 if that is negative too.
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
            // Every mixture except the last (index Length - 1) goes through this branch.
            if (_currentMixture < _options.Mixtures.Length - 1)
            {
                lock (_calibrationAssays)
                {
                    try
                    {
                        // The chromatogram is processed in ppm_v with false as the last argument,
                        // and its id is added to the current mixture's list; an exception fails
                        // the whole calibration.
                        _calibrationAssays[_options.Mixtures[_currentMixture].First.Id].Add(
                            Processor.ProcessingChromatogram(_options.Mixtures[_currentMixture].First.FlowNumber, CurrentChromatogramId,
                                Unit.ppm_v, CurrentChromatogramTime, false));
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.Message);
                        Logger.Error("Градуировка неудачна");
                        State = StatusState.Error;
                        OnLogicError();
                        return -1;
                    }
                    // Below NumPoints no check is made yet; the counter advances and the logic
                    // state is reset for the next chromatogram.
                    if (_calibrationAssays[_options.Mixtures[_currentMixture].First.Id].Count < _options.NumPoints)
                    {
                        Logger.Info("Количество градуировочных хроматограмм меньше {0}", _options.NumPoints);
                        CurrentChromatogramNumber++;
                        ResetLogicState();
                        return 0;
                    }
                    if (Processor.GenericCalibrationAssayCheck(_calibrationAssays[_options.Mixtures[_currentMixture].First.Id], _options, _currentMixture))
                    {
                        Logger.Info("Хроматограммы по баллону {0} прошли проверку приемлемости. Переход к баллону {1}", _currentMixture + 1, _currentMixture + 2);
                        _currentMixture++;
                        CurrentChromatogramNumber++;
                        ResetLogicState();
                        // Only the base setup is rerun here, because this class's Initialization
                        // would reload the options and Add the same dictionary keys again.
                        base.Initialization(); //reinit
                        return 0;
                    }
                    // The limit is NumPoints + 2. With NumPoints 3, a failed check at counts 3 and
                    // 4 extends the plan, and a failing fifth ends calibration with an error.
                    if (_calibrationAssays[_options.Mixtures[_currentMixture].First.Id].Count == _options.NumPoints + 2)
                    {
                        Logger.Error("Градуировка неудачна - достигнут лимит хроматограмм по баллону {0}", _currentMixture + 1);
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
            else //last mixture
            {
                if (_currentMixture < _options.Mixtures.Length)
                {
                    lock (_calibrationAssays)
                    {
                        try
                        {
                            _calibrationAssays[_options.Mixtures[_currentMixture].First.Id].Add(
                                Processor.ProcessingChromatogram(_options.Mixtures[_currentMixture].First.FlowNumber, CurrentChromatogramId,
                                    Unit.ppm_v, CurrentChromatogramTime, false));
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex.Message);
                            Logger.Error("Градуировка неудачна");
                            State = StatusState.Error;
                            OnLogicError();
                            return -1;
                        }
                        if (_calibrationAssays[_options.Mixtures[_currentMixture].First.Id].Count < _options.NumPoints)
                        {
                            Logger.Info("Количество градуировочных хроматограмм меньше {0}", _options.NumPoints);
                            CurrentChromatogramNumber++;
                            ResetLogicState();
                            return 0;
                        }
                        // Because of &&, the processing over every mixture's ids runs only after
                        // the last mixture passes its own check.
                        if (Processor.GenericCalibrationAssayCheck(_calibrationAssays[_options.Mixtures[_currentMixture].First.Id], _options, _currentMixture)
                            && Processor.GenericCalibrationAssayProcessing(NumberFlow, _options, _calibrationAssays))
                        {
                            Logger.Info("------------------------------");
                            Logger.Info("Градуировка удачна - завершена");
                            Logger.Info("------------------------------");
                            // Success also returns -1 with State Error, but unlike the failure
                            // paths it does not call OnLogicError.
                            State = StatusState.Error;//terminate service flow -1
                            return -1;
                        }

                        if (_calibrationAssays[_options.Mixtures[_currentMixture].First.Id].Count == _options.NumPoints + 2)
                        {
                            Logger.Error("Градуировка неудачна - достигнут лимит хроматограмм по баллону {0}", _currentMixture + 1);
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
}
