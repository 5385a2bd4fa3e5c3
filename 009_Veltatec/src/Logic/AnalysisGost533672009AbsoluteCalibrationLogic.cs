/*
 * Runs the processing stage of an analysis under the Gost533672009 absolute-calibration scheme. A
 * Working run gives the current chromatogram's flow, id and time, with AssayType.Standard, to the
 * processor, and a false result is raised as a calculation error.
 */
using Veltatec.DataBase.Models;
using Veltatec.Device;

namespace Veltatec.Logic
{
    public class AnalysisGost533672009AbsoluteCalibrationLogic : AnalysisLogic
    {
        public AnalysisGost533672009AbsoluteCalibrationLogic(int numberFlow) : base(numberFlow)
        {
        }

        protected override long RunProcessing()
        {
            if (State == StatusState.Working)
            {
                Logger.Info("Стандартная обработка хроматограмм");
                if (Processor.Gost533672009AbsoluteCalibrationProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime, AssayType.Standard) == false)
                {
                    OnLogicError("Некорректное измерение", ErrorCodeBot.AnalysisProcessorCalculationError);
                }
            }
            Logger.Info("--------------------");
            Logger.Info("Измерение завершено");
            Logger.Info("--------------------");
            // Completed is set and -1 is returned on every path, including after an error report;
            // a run not in Working state only logs the closing banner.
            State = StatusState.Completed;
            return -1;
        }
    }
}
