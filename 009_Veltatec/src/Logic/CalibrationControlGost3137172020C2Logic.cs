/*
 * Checks an existing GOST 31371.7-2020 C.2 calibration on one flow by collecting chromatogram
 * results and passing them to the processor's calibration-control routine. Step runs RunLogic on
 * the flow until it yields a negative value, then switches to the flow chosen in Initialization.
 * RunProcessing appends each processed chromatogram to a list and waits until three exist. From
 * then on it evaluates the whole list after every addition, ending on success, on a definite
 * failure code, or at six chromatograms. Errors are routed through the calibration error path.
 */
using System;
using System.Collections.Generic;
using Veltatec.DataBase.Models;
using Veltatec.Device;

namespace Veltatec.Logic
{
    /// <summary>
    /// Контроль градуировки по ГОСТ 31371.7-2020 В.2
    /// </summary>
    public class CalibrationControlGost3137172020C2Logic : AnalysisLogic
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
        /// Текущий поток, на который переключиться после завершения контроля
        /// </summary>
        private int _currentFlow;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="flow">Номер потока</param>
        public CalibrationControlGost3137172020C2Logic(int flow) : base(flow)
        {
            _calibrationAssays = new List<Guid>();

            MainStageName = "Calibration";
            // Three chromatograms is the starting plan; RunProcessing raises this by one for each
            // extra chromatogram taken after an undecided check.
            TotalChromatogramNumber = 3;
            IsCalibrationLogic = 1;
            LogicCalibrationFormula = (int) CalibrationFormula.Gost31371_7_2020_C_2;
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
                // A non-negative result from RunLogic is passed straight back; only a negative one
                // ends the control stage and leads to the flow switch.
                var result = RunLogic(NumberFlow, "Запуск контроля градуировки");
                if (result >= 0)
                    return result;
                
                // Once finished, GetPurgeTime returns PurgeTime instead of PurgeTimeEx, and both
                // switch flags are cleared before the first SwitchFlow call.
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

            // The target flow is the CalibrationSwitchToFlow option if it is non-negative,
            // otherwise the preparation's current flow, otherwise flow 0. For example, option -1
            // with current flow 2 gives flow 2.
            _currentFlow = BotOptions.CalibrationSwitchToFlow;
            if (_currentFlow < 0)
            {
                _currentFlow = Preparation.CurrentFlow;
                if (_currentFlow < 0) _currentFlow = 0;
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
                int result;

                // Any exception while processing ends the control stage at once with a calibration
                // error; nothing is added to the list in that case.
                try
                {
                    _calibrationAssays.Add(Processor.ProcessingChromatogram(NumberFlow, CurrentChromatogramId, Unit.Conc, CurrentChromatogramTime));
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                    Logger.Error("Контроль градуировки неудачен");
                    State = StatusState.Completing;
                    OnLogicError();
                    return -1;
                }
                
                // With fewer than three results no evaluation is made. Only the current
                // chromatogram number advances, and TotalChromatogramNumber keeps its planned
                // value.
                if (_calibrationAssays.Count < 3)
                {
                    Logger.Info("Количество градуировочных хроматограмм меньше 3");
                    CurrentChromatogramNumber++;
                    ResetLogicState();
                    return 0;
                }

                // The result is read as three cases: 0 means control passed, 2 means it failed
                // outright, and any other value is undecided. An undecided result leads to another
                // chromatogram unless six are already held.
                result = Processor.Gost3137172020C2CalibrationControlAssayProcessing(NumberFlow, _calibrationAssays);

                if (result == 0)
                {
                    Logger.Info("Контроль градуировки удачен - завершён");
                    State = StatusState.Completing;
                    return -1;
                }

                if (result == 2)
                {
                    Logger.Error("Контроль градуировки неудачен");
                    State = StatusState.Completing;
                    OnLogicError();
                    return -1;
                }

                // Six is the hard limit. With the first evaluation at three results, at most four
                // evaluations happen: at 3, 4, 5 and 6.
                if (_calibrationAssays.Count == 6)
                {
                    Logger.Error("Контроль градуировки неудачен - достигнут лимит хроматограмм");
                    State = StatusState.Completing;
                    OnLogicError();
                    return -1;
                }
                
                // Each undecided result extends the plan by one, so TotalChromatogramNumber goes
                // 3, 4, 5, 6 as the list grows.
                TotalChromatogramNumber++;
                CurrentChromatogramNumber++;
                ResetLogicState();
                return 0;
            }
        }
    }
}
