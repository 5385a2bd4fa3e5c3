/*
 * Performs a GOST 31371.7-2020 C.2 calibration with two mixtures in sequence, tracked by _phase.
 * In phase 0, results from NumberFlow are collected, and from the fifth one on each addition
 * triggers an acceptability check of the first mixture. Acceptance moves to phase 1, where
 * chromatograms are processed under NumberFlow + 1 and checked the same way. Once the second
 * mixture is accepted, both lists go to the final C.2 routine, whose result decides success. Each
 * phase gives up at seven chromatograms, and errors use the calibration error path.
 */
using System;
using System.Collections.Generic;
using Veltatec.DataBase.Models;
using Veltatec.Device;
using Veltatec.Evaluation.CalcLib31371720;

namespace Veltatec.Logic
{
    /// <summary>
    /// Градуировка по ГОСТ 31371.7-2020 В.2
    /// </summary>
    public class CalibrationGost3137172020C2Logic : AnalysisLogic
    {
        /// <summary>
        /// Список хроматограмм
        /// </summary>
        private readonly List<Guid> _calibrationAssays0;
        
        /// <summary>
        /// Holds result ids for the second mixture and is filled only in phase 1;
        /// _calibrationAssays0 holds those for the first.
        /// </summary>
        private readonly List<Guid> _calibrationAssays1;
        
        /// <summary>
        /// Флаг завершение
        /// </summary>
        private bool _isFinished;

        /// <summary>
        /// Текущий поток, на který переключиться после завершения градуировки
        /// </summary>
        private int _currentFlow;

        /// <summary>
        /// Selects the mixture: 0 for the first, 1 for the second. Step adds it to NumberFlow, and
        /// any other value makes RunProcessing return -1.
        /// </summary>
        private int _phase;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="flow">Номер потока</param>
        public CalibrationGost3137172020C2Logic(int flow) : base(flow)
        {
            _calibrationAssays0 = new List<Guid>();
            _calibrationAssays1 = new List<Guid>();
            _phase = 0;

            MainStageName = "Calibration";
            // Ten is the starting plan, five chromatograms per mixture; each rejected check in
            // either phase adds one.
            TotalChromatogramNumber = 10;
            IsCalibrationLogic = 1;
        }

        /// <summary>
        /// Возвращает время ожидакания после окончания обработки хроматограммы
        /// </summary>
        /// <returns>Время ожидания в мс</returns>
        protected override int GetPurgeTime() => _isFinished ? (int) StartupOptions.PurgeTime.TotalMilliseconds : (int) StartupOptions.PurgeTimeEx.TotalMilliseconds;

        /// <summary>
        /// Шаг логики обработки текущей хроматограммы
        /// </summary>
        /// <returns>Возвращаемое значение, 0 - ожидание</returns>
        protected override long Step()
        {
            // Пока не завершено выполняем обработку текущей хроматограммы
            if (!_isFinished)
            {
                // RunLogic targets NumberFlow + _phase, so phase 1 runs on the next flow number.
                // For example, NumberFlow 3 gives flow 3 and then flow 4.
                var result = RunLogic((int) NumberFlow + _phase, "Запуск градуировки");
                if (result >= 0)
                    return result;
                
                // _phase is set back to 0 once the calibration stage ends, whichever way it ended.
                _isFinished = true;
                IsFlowSwitched = false;
                IsSwitchAttempted = false;
                _phase = 0;
            }

            return SwitchFlow(_currentFlow, true);
        }

        /// <summary>
        /// Вызывается при ошибке в логики
        /// </summary>
        /// <param name="message">Сообщения об ошибки</param>
        /// <param name="reason"></param>
        protected override void OnLogicError(string message = "", ErrorCodeBot reason = default)
        {
            OnCalibrationError(message, reason);
        }

        /// <summary>
        /// Выполняет инициализацию логики в начале работы Step()
        /// </summary>
        protected override void Initialization()
        {
            base.Initialization();

            _isFinished = false;

            _currentFlow = BotOptions.CalibrationSwitchToFlow;
            if (_currentFlow < 0)
            {
                _currentFlow = Preparation.CurrentFlow;
                if (_currentFlow < 0) _currentFlow = 0;
            }

            // The mixture check uses method C_2 and runs before the first chromatogram. On failure
            // the calibration is marked finished and a calibration error is raised.
            var mixturesCheckSuccessful = Processor.Gost3137172020MixturesCheck(MethodType.C_2, NumberFlow);
            if (!mixturesCheckSuccessful)
            {
                Logger.Error("Градуировка прервана из-за неудачной проверки смеси");
                _isFinished = true;
                OnLogicError();
            }
        }

        /// <summary>
        /// Обработка текущей хроматограммы
        /// </summary>
        /// <returns>Время ожидания, 0 - процесс останавливается</returns>
        protected override long RunProcessing()
        {
            if (State != StatusState.Processing)
                return -1;

            if (_phase == 0)
            {
                lock (_calibrationAssays0)
                {
                    try
                    {
                        // Phase 0 records results under NumberFlow itself. An exception here ends
                        // calibration with a calibration error and adds nothing to the list.
                        _calibrationAssays0.Add(Processor.ProcessingChromatogram(NumberFlow, CurrentChromatogramId, Unit.Conc, CurrentChromatogramTime));
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.Message);
                        Logger.Error("Градуировка неудачна");
                        State = StatusState.Completing;
                        OnLogicError();
                        return -1;
                    }
                
                    // Расчёты только с количеством больше или равным 5
                    if (_calibrationAssays0.Count < 5)
                    {
                        // With fewer than five results the check is skipped and the plan is left
                        // unchanged, since its starting ten already counts five per mixture.
                        Logger.Info("Количество градуировочных хроматограмм меньше 5");
                        CurrentChromatogramNumber++;
                        ResetLogicState();
                        return 0;
                    }
                    
                    // Проверка приемлемости
                    var hromatogramCheck = Processor.Gost3137172020C2CalibrationAssayCheck(_calibrationAssays0, NumberFlow, firstMixture: true);
                    
                    // Обработка
                    if (hromatogramCheck)
                    {
                        // On acceptance the phase advances, the state is reset, and only
                        // base.Initialization is called again. This class's override, with its
                        // target-flow choice and mixture check, is not repeated.
                        Logger.Info("Хроматограммы по первому баллону прошли проверку приемлемости. Переход ко второму баллону");
                        _phase++;
                        CurrentChromatogramNumber++;
                        ResetLogicState();
                        base.Initialization();
                        return 0;
                    }

                    // The first mixture stops at seven results, so checks happen at 5, 6 and 7,
                    // making at most three checks.
                    if (_calibrationAssays0.Count == 7)
                    {
                        Logger.Error("Градуировка неудачна - достигнут лимит хроматограмм по первому баллону");
                        State = StatusState.Completing;
                        OnLogicError();
                        return -1;
                    }
                        
               
                    // A rejection below seven grows the plan by one. For example, two rejections
                    // raise it from 10 to 12.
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
                        // Phase 1 processes chromatograms under NumberFlow + 1, while the checks
                        // below still receive NumberFlow.
                        _calibrationAssays1.Add(Processor.ProcessingChromatogram(NumberFlow + 1, CurrentChromatogramId, Unit.Conc, CurrentChromatogramTime));
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.Message);
                        Logger.Error("Градуировка неудачна");
                        State = StatusState.Completing;
                        OnLogicError();
                        return -1;
                    }
                
                    // Расчёты только с количеством больше или равным 5
                    if (_calibrationAssays1.Count < 5)
                    {
                        Logger.Info("Количество градуировочных хроматограмм меньше 5");
                        CurrentChromatogramNumber++;
                        ResetLogicState();
                        return 0;
                    }

                    // The first mixture's list is locked as well because the final processing
                    // reads both lists.
                    lock (_calibrationAssays0)
                    {
                        // Проверка приемлемости
                        var hromatogramCheck = Processor.Gost3137172020C2CalibrationAssayCheck(_calibrationAssays1, NumberFlow, firstMixture: false);
                        
                        // Обработка
                        if (hromatogramCheck)
                        {
                            // Both lists are passed on only after the second mixture is accepted.
                            // A false result here fails calibration at once, with no further
                            // chromatograms taken, even below seven.
                            var calibrationAssayProcessing = Processor.Gost3137172020C2CalibrationAssayProcessing(NumberFlow, _calibrationAssays0, _calibrationAssays1);
                            if (calibrationAssayProcessing)
                            {
                                Logger.Info("------------------------------");
                                Logger.Info("Градуировка удачна - завершена");
                                Logger.Info("------------------------------");
                                State = StatusState.Completing;
                                return -1;
                            }

                            Logger.Error("Градуировка неудачна");
                            State = StatusState.Completing;
                            OnLogicError();
                            return -1;
                        }
                    }
                    
                    // This is reached only when the second-mixture check rejects; seven is the
                    // limit here, as for the first mixture.
                    if (_calibrationAssays1.Count == 7)
                    {
                        Logger.Error("Градуировка неудачна - достигнут лимит хроматограмм по второму баллону");
                        State = StatusState.Completing;
                        OnLogicError();
                        return -1;
                    }
                        
                    // A rejection below seven adds one to the plan and resets the state for the
                    // next second-mixture chromatogram.
                    TotalChromatogramNumber++;
                    CurrentChromatogramNumber++;
                    ResetLogicState();
                    return 0;
                }
            }
            
            else
                return -1;
        }
    }
}
