/*
 * Measurement logic for flows calibrated by the linear variant of the GOST 34723-2021 formula. The
 * constructor stores that formula as the logic's calibration formula. RunProcessing sends the
 * current chromatogram to the linear routine for concentration results, flags Measure100 on
 * failure, and always ends in Completing.
 */
using Veltatec.DataBase.Models;
using Veltatec.Device;

namespace Veltatec.Logic
{
    /// <summary>
    /// Логика анализа по ГОСТ 34723-2021 линейной методике
    /// </summary>
    public class AnalysisGost347232021LinearLogic : AnalysisLogic
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="numberFlow">Номер потока</param>
        public AnalysisGost347232021LinearLogic(int numberFlow) : base(numberFlow)
        {
            LogicCalibrationFormula = (int) CalibrationFormula.Gost34723_2021_Linear;
        }

        /// <summary>
        /// Обработка текущей хроматограммы
        /// </summary>
        /// <returns>Время ожидания, 0 - процесс останавливается</returns>
        protected override long RunProcessing()
        {
            // The processing call only happens in the Processing state; the log lines, the
            // Completing state and the -1 return follow in every case.
            if (State == StatusState.Processing)
            {
                Logger.Info("Стандартная обработка хроматограмм");
                if (!Processor.Gost347232021LinearAssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime, AssayType.Conc))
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
