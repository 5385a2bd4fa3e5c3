/*
 * Measurement logic for flows calibrated by the GOST 31371.7-2020 method B formula. The
 * constructor records that formula as the logic's calibration formula. In the Processing state,
 * RunProcessing sends the current chromatogram to the matching processor routine for concentration
 * and reports Measure100 on failure before marking the run Completing.
 */
using Veltatec.DataBase.Models;
using Veltatec.Device;

namespace Veltatec.Logic
{
    /// <summary>
    /// Логика анализа по ГОСТ 31371.7-2020
    /// </summary>
    public class AnalysisGost3137172020BLogic : AnalysisLogic
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="numberFlow">Номер потока</param>
        public AnalysisGost3137172020BLogic(int numberFlow) : base(numberFlow)
        {
            LogicCalibrationFormula = (int) CalibrationFormula.Gost31371_7_2020_B;
        }

        /// <summary>
        /// Обработка текущей хроматограммы
        /// </summary>
        /// <returns>Время ожидания, 0 - процесс останавливается</returns>
        protected override long RunProcessing()
        {
            // In any other state the processing call is skipped, but completion is still logged
            // and the state still becomes Completing.
            if (State == StatusState.Processing)
            {
                Logger.Info("Стандартная обработка хроматограмм");
                if (!Processor.Gost3137172020BAssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime, AssayType.Conc))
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
