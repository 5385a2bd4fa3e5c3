/*
 * Handles a manual measurement. RunPreparation drives sample preparation and records the
 * preparation stage on the task's database record while preparation is unconfigured. RunProcessing
 * then does the standard absolute-calibration processing and marks the run Completed.
 */
using System.Collections.Generic;
using Veltatec.DataBase.Models;
using Veltatec.Device;
using StageType = Veltatec.Processor.Models.MeasurementCalculationStage;

namespace Veltatec.Logic
{
    public class ManualAnalysisLogic : AnalysisLogic
    {
        public ManualAnalysisLogic(int numberFlow) : base(numberFlow)
        {
        }

        protected override long RunProcessing()
        {
            if (State == StatusState.Working)
            {
                Logger.Info("Ручное измерение. Стандартная обработка хроматограмм");
                if (Processor.AbsoluteCalibrationProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime) == false)
                {
                        OnLogicError("Некорректное измерение", ErrorCodeBot.AnalysisProcessorCalculationError);
                }
            }
            Logger.Info("--------------------");
            Logger.Info("Измерение завершено");
            Logger.Info("--------------------");
            // Completed is set and -1 is returned on every path, even after an error report.
            State = StatusState.Completed;
            return -1;
        }

        protected override long RunPreparation()
        {
            // While preparation is NotConfigured, the request flag is set and the task record
            // found by DataIndex gets the Preparation stage and an empty chromatogram counter; a
            // missing record is only logged.
            if (Preparation.State == PreparationState.NotConfigured)
            {
                using (var db = DbFactory())
                {
                    PreparationRequested = true;
                    TaskData data = db.TaskData.SelectTaskDataById(DataIndex);
                    if (data != null)
                    {
                        data.CurrentStage = StageType.Preparation.ToString();
                        data.CurrentChromatogramCounter = "";
                        db.TaskData.UpdateTaskData(data);
                    }
                    else
                    {
                        Logger.Error("Обновление этапа Пробоподготовка: задание {0} не найдено", DataIndex);
                    }
                }
            }      

            // Run is called on every pass with the same parameters. The method returns -1 once
            // preparation is Completed or in Error, and 2000 otherwise.
            Preparation.Run(Parameters);
            if (Preparation.State == PreparationState.Completed || Preparation.State == PreparationState.Error)
                return -1;
            return 2000;
        }

        /// <summary>
        /// This field is static, so every instance shares one dictionary, which sets SampleIndex to
        /// 1.
        /// </summary>
        protected static Dictionary<PreparationParameters, int> Parameters =
            new Dictionary<PreparationParameters, int> { { PreparationParameters.SampleIndex, 1 } };
    }
}
