/*
 * Processes a finished gas-mixture analysis for one flow: the constructor sets the GOST 35228-2024
 * calibration formula, and RunProcessing, once the state is AnalysisEnded, passes the current
 * chromatogram id and time to the processor and then sets the state to End.
 */
using Veltatec.DataBase.Models;
using Veltatec.Device;

namespace Veltatec.Logic
{
    /// <summary>
    /// Анализ смеси газов ГОСТ 35228-2024
    /// </summary>
    public class AnalysisGost352282024Logic : AnalysisLogic
    {
        /// <summary>
        /// Логика
        /// </summary>
        /// <param name="numberFlow">Номер потока</param>
        public AnalysisGost352282024Logic(int numberFlow) : base(numberFlow)
        {
            LogicCalibrationFormula = (int) CalibrationFormula.Gost35228_2024;
        }
        
        #region private methods

        /// <summary>
        /// Обработка результатов анализа
        /// </summary>
        /// <returns>Задержка выполнения задачи</returns>
        protected override long RunProcessing()
        {
            // Any other state returns -1 at once, which is the same value returned after
            // processing.
            if (State != StatusState.AnalysisEnded)
                return -1;

            Logger.Info("Стандартная обработка хроматограмм");
            if (!Processor.Gost352282024AssayProcessing(NumberFlow,
                CurrentChromatogramId, CurrentChromatogramTime))
            {
                // A failed processing call only raises a logic error; the state still moves to End
                // below.
                OnLogicError("Некорректное измерение");
            }
            Logger.Info("--------------------");
            Logger.Info("Измерение завершено");
            Logger.Info("--------------------");
            State = StatusState.End;
            return -1;
        }

        #endregion
    }
}
