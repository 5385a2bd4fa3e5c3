/*
 * Runs the processing stage of an analysis under the linear Gost53367_2009 formula. A Working run
 * gives the current chromatogram's flow, id and time, with AssayType.Standard, to
 * Gost533672009LinearAssayProcessing, and a false result is raised as a calculation error.
 */
using Veltatec.DataBase.Models;
using Veltatec.Device;

namespace Veltatec.Logic
{
    public class AnalysisGost533672009LinearLogic : AnalysisLogic
    {
        public AnalysisGost533672009LinearLogic(int numberFlow) : base(numberFlow)
        {
            // The formula is stored in the base property as its int value.
            LogicCalibrationFormula = (int) CalibrationFormula.Gost53367_2009Linear;
        }

        protected override long RunProcessing()
        {
            if (State == StatusState.Working)
            {
                Logger.Info("Стандартная обработка хроматограмм");
                if (Processor.Gost533672009LinearAssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime, AssayType.Standard) == false)
                {
                    OnLogicError("Некорректное измерение", ErrorCodeBot.AnalysisProcessorCalculationError);
                }
            }
            Logger.Info("--------------------");
            Logger.Info("Измерение завершено");
            Logger.Info("--------------------");
            State = StatusState.Completed;
            // Completed is set and -1 is returned on every path, even when processing failed or
            // was skipped.
            return -1;
        }
    }
}
