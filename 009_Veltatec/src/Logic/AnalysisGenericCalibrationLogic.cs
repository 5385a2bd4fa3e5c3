/*
 * Runs the measurement step for a flow calibrated with a generic formula. While in the Processing
 * state it passes the current chromatogram to the processor's generic concentration routine and
 * raises a measurement error on failure. It then logs completion, moves to Completing and returns
 * -1.
 */
using Veltatec.DataBase.Models;
using Veltatec.Device;

namespace Veltatec.Logic
{
    /// <summary>
    /// Логика анализа стандартных градуировок
    /// </summary>
    public class AnalysisGenericCalibrationLogic : AnalysisLogic
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="numberFlow">Номер потока</param>
        public AnalysisGenericCalibrationLogic(int numberFlow) : base(numberFlow)
        {
        }

        /// <summary>
        /// Обработка текущей хроматограммы
        /// </summary>
        /// <returns>Время ожидания, 0 - процесс останавливается</returns>
        protected override long RunProcessing()
        {
            if (State == StatusState.Processing)
            {
                Logger.Info("Стандартная обработка хроматограмм (обычная градуировка)");
                // A false result is reported through OnLogicError with the Measure100 code, but
                // the completion log lines and the state change below still run.
                if (!Processor.GenericAssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime, AssayType.Conc))
                    OnLogicError("Некорректное измерение", ErrorCodeBot.Measure100);
            }

            Logger.Info("--------------------");
            Logger.Info("Измерение завершено");
            Logger.Info("--------------------");
            State = StatusState.Completing;
            return -1;
        }
    }
}
