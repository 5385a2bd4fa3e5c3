/*
 * Runs the processing stage of an analysis under the Gost3137172008 absolute-calibration scheme. A
 * Working run gives the current chromatogram's flow, id and time, with AssayType.Standard, to the
 * processor, and a false result is raised as a calculation error.
 */
using Veltatec.DataBase.Models;
using Veltatec.Device;

namespace Veltatec.Logic
{
    public class AnalysisGost3137172008AbsoluteCalibrationLogic : AnalysisLogic
    {
        public AnalysisGost3137172008AbsoluteCalibrationLogic(int numberFlow) : base(numberFlow)
        {
        }

        protected override long RunProcessing()
        {
            if (State == StatusState.Working)
            {
                Logger.Info("Стандартная обработка хроматограмм (абсолютная градуировка)");
                if (Processor.Gost3137172008AbsoluteCalibrationProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime, AssayType.Standard) == false)
                {
                    OnLogicError("Некорректное измерение", ErrorCodeBot.AnalysisProcessorCalculationError);
                }
            }
            Logger.Info("--------------------");
            Logger.Info("Измерение завершено");
            Logger.Info("--------------------");
            // Completed is set and -1 is returned whether or not processing ran or succeeded; a
            // run not in Working state only logs the closing banner.
            State = StatusState.Completed;
            return -1;
        }
    }
}
