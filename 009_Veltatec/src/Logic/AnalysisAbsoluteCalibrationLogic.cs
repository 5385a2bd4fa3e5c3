/*
 * Runs the processing stage of an ordinary analysis. While the run is Working, it passes the
 * current chromatogram's flow, id and time to AbsoluteCalibrationProcessing and reports a false
 * result through OnLogicError.
 */
using Veltatec.DataBase.Models;
using Veltatec.Device;

namespace Veltatec.Logic
{
    public class AnalysisAbsoluteCalibrationLogic : AnalysisLogic
    {
        public AnalysisAbsoluteCalibrationLogic(int numberFlow) : base(numberFlow)
        {
        }

        protected override long RunProcessing()
        {
            if (State == StatusState.Working)
            {
                Logger.Info("Стандартная обработка хроматограмм");
                if (Processor.AbsoluteCalibrationProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime) == false)
                {
                        OnLogicError("Некорректное измерение", ErrorCodeBot.AnalysisProcessorCalculationError);
                }
            }
            Logger.Info("--------------------");
            Logger.Info("Измерение завершено");
            Logger.Info("--------------------");
            // State becomes Completed on every path, even after an error report, and -1 is always
            // returned.
            State = StatusState.Completed;
            return -1;
        }

    }
}
