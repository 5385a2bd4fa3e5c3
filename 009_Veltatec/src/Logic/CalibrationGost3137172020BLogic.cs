/*
 * Performs a GOST 31371.7-2020 method B calibration on one flow. Initialization checks the
 * calibration mixture for method B before any chromatogram is taken and raises a calibration error
 * if that check fails. Each processed chromatogram is appended to a list. From the third one on,
 * the whole list goes to the processor's method B calibration routine after every addition,
 * finishing on success or failing once six chromatograms give no success. When the calibration
 * stage ends, Step switches to the flow chosen during Initialization.
 */
using System;
using System.Collections.Generic;
using Veltatec.DataBase.Models;
using Veltatec.Device;
using Veltatec.Evaluation.CalcLib31371720;

namespace Veltatec.Logic
{
    /// <summary>
    /// Градуировка по ГОСТ 31371.7-2020
    /// </summary>
    public class CalibrationGost3137172020BLogic : AnalysisLogic
    {
        /// <summary>
        /// Список хроматограмм
        /// </summary>
        private readonly List<Guid> _calibrationAssays;

        /// <summary>
        /// Флаг завершение
        /// </summary>
        private bool _isFinished;

        /// <summary>
        /// Текущий поток, на który переключиться после завершения градуировки
        /// </summary>
        private int _currentFlow;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="flow">Номер потока</param>
        public CalibrationGost3137172020BLogic(int flow) : base(flow)
        {
            _calibrationAssays = new List<Guid>();

            MainStageName = "Calibration";
            // Three is the minimum before the first calibration attempt; each failed attempt below
            // six chromatograms adds one to this total.
            TotalChromatogramNumber = 3;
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
                // A non-negative result is handed back unchanged; only a negative one ends
                // calibration and leads on to the flow switch.
                var result = RunLogic(NumberFlow, "Запуск градуировки");
                if (result >= 0)
                    return result;
                
                _isFinished = true;
                IsFlowSwitched = false;
                IsSwitchAttempted = false;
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

            // The target flow is CalibrationSwitchToFlow if it is non-negative, otherwise the
            // current flow from preparation, otherwise flow 0.
            _currentFlow = BotOptions.CalibrationSwitchToFlow;
            if (_currentFlow < 0)
            {
                _currentFlow = Preparation.CurrentFlow;
                if (_currentFlow < 0) _currentFlow = 0;
            }

            // The mixture check runs after the target flow is chosen. On failure, _isFinished is
            // set and a calibration error is raised, while Initialization itself returns normally.
            var mixturesCheckSuccessful = Processor.Gost3137172020MixturesCheck(MethodType.B, NumberFlow);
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
            
            lock (_calibrationAssays)
            {
                // A processing exception ends calibration immediately with a calibration error;
                // the list is not extended in that case.
                try
                {
                    _calibrationAssays.Add(Processor.ProcessingChromatogram(NumberFlow, CurrentChromatogramId, Unit.Conc, CurrentChromatogramTime));
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                    Logger.Error("Градуировка неудачна");
                    State = StatusState.Completing;
                    OnLogicError();
                    return -1;
                }
				
                // No calibration is attempted until three chromatograms exist; only the current
                // chromatogram number advances.
                if (_calibrationAssays.Count < 3)
                {
                    Logger.Info("Количество градуировочных хроматограмм меньше 3");
                    CurrentChromatogramNumber++;
                    ResetLogicState();
                    return 0;
                }

                // Each attempt uses every chromatogram gathered so far, not just the newest three.
                // For example, on the fifth result the list passed holds five ids.
                var calibrationAssayProcessing = Processor.Gost3137172020BCalibrationAssayProcessing(NumberFlow, _calibrationAssays);
                if (calibrationAssayProcessing)
                {
                    Logger.Info("------------------------------");
                    Logger.Info("Градуировка удачна - завершена");
                    Logger.Info("------------------------------");
                    State = StatusState.Completing;
                    return -1;
                }

                // A false result at six chromatograms is final. Below six, the plan grows by one
                // and the logic state is reset so another chromatogram is taken.
                if (_calibrationAssays.Count == 6)
                {
                    Logger.Error("Градуировка неудачна - достигнут лимит хроматограмм");
                    State = StatusState.Completing;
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
