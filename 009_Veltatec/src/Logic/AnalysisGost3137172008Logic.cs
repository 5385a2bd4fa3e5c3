/*
 * Processes one chromatogram per run with the GOST 31371.7-2008 formula. While the logic is busy,
 * the processor checks the current chromatogram, and a false result raises IncorrectAssay before
 * the run ends.
 */
using Veltatec.DataBase.Models;
using Veltatec.Device;

namespace Veltatec.Logic
{
    public class AnalysisGost3137172008Logic : AnalysisLogic
    {
        public AnalysisGost3137172008Logic(int numberFlow) : base(numberFlow)
        {
            LogicCalibrationFormula = (int) CalibrationFormula.Gost31371_7_2008;
        }

        protected override long RunProcessing()
        {
            if (State == StatusState.Busy)
            {
                Logger.Info("Стандартная обработка хроматограмм");

                if (!Processor.Gost3137172008AssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime))
                    OnLogicError("Некорректное измерение", ErrorCodeBot.IncorrectAssay);
            }

            Logger.Info("--------------------");
            Logger.Info("Измерение завершено");
            Logger.Info("--------------------");

            // Reached on every path, including success and a non-busy state, so each run ends
            // after one chromatogram with -1.
            State = StatusState.Error;
            
            return -1;
        }
    }
}
