/*
 * Simulates a measurement for one flow without driving the instrument. Instead of preparation,
 * flow switching and assay control, it records progress on the task row, copies one prerecorded
 * .stg chromatogram per method into chromatogram storage, blocks for 15 seconds and then runs the
 * calibration-specific processing. Step calls the overridden RunLogic until it returns -1, then
 * latches _isFinished so later Steps return -1 at once; the same flag switches GetPurgeTime from
 * PurgeTimeEx to PurgeTime. RunLogic sets State to RunProcessing, and RunProcessing sets it back
 * to None at its end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Device;
using Veltatec.Processor.Models;
using Veltatec.Sensor;

namespace Veltatec.Logic;

public class AnalysisDemoLogic : AnalysisLogic
{
    /// <summary>
    /// Only the low 8 bits of flow reach the base, e.g. 0x102 becomes 2, so any higher bits packed
    /// into the argument are dropped.
    /// </summary>
    public AnalysisDemoLogic(int flow) : base(flow & 0xFF)
    {
        _isFinished = false;
    }

    protected override int GetPurgeTime()
    {
        //Демо-анализ не занимает много времени, поэтому используем время продувки после окончания
        return (int)(_isFinished ? StartupOptions.PurgeTime.TotalMilliseconds : StartupOptions.PurgeTimeEx.TotalMilliseconds);
    }

    protected override long Step()
    {
        // Once RunLogic has reported -1 the flag stays set, so repeated Step calls neither repeat
        // the simulation nor copy more files.
        if (!_isFinished)
        {
            var waitPeriod = RunLogic(NumberFlow, "Запуск измерения");
            // A non-negative value means the stage is unfinished and is handed back unchanged to
            // the caller of Step.
            if (waitPeriod >= 0) return waitPeriod;

            _isFinished = true;
        }

        return -1;
    }

    private bool _isFinished;

    /// <summary>
    /// Skips every base stage (method check, device init, preparation, flow switch, assay, file
    /// wait) and goes straight to RunProcessing. Since RunProcessing in this class returns -1 on
    /// each path, the last action type is written after a single call, even when processing stopped
    /// early.
    /// </summary>
    protected override long RunLogic(int flow, string message)
    {
        // The banner appears only when starting from None; RunProcessing resets State to None at
        // its end, so a later run logs it again.
        if (State == StatusState.None)
        {
            Logger.Info("--------------------");
            Logger.Info(message);
            Logger.Info("--------------------");
        }

        State = StatusState.RunProcessing;
        long rs = RunProcessing();
        if (rs >= 0) return rs;

        using (var db = DbFactory())
            db.Bridge.UpdateLastActionType(MainStageName);

        return -1;
    }

    protected override long RunProcessing()
    {
        //----------имитация получения хроматограмм----------
        int sec = 15000;

        //-выбор последней актуальной градуировки для рассчёта готовых данных
        Calibration currCalibration;
        using (var db = DbFactory())
        {
            // Returns at once unless RunLogic has just set RunProcessing, so a call from any other
            // state does nothing.
            if (State != StatusState.RunProcessing) return -1;
            TaskData td = db.TaskData.SelectTaskDataById(DataIndex);
            if (td != null)
            {
                // sec is in milliseconds, so 15000 is stored as 15 seconds; the start time is
                // whole seconds since the Unix epoch in UTC.
                td.AnalysisTime = sec / 1000;
                td.AnalysisStartedTime = (long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
                td.CurrentStage = nameof(MeasurementCalculationStage.Measurement);
                td.CurrentChromatogramCounter = "1/1";
                db.TaskData.UpdateTaskData(td);
            }
            else
                Logger.Error("Обновление счётчика хроматограмм: задание {0} не найдено", DataIndex);

            // Stores 0.0 as the external parameter keyed by the batch id, in the slot where the
            // base logic stores the measured atmospheric pressure.
            db.Bridge.UpdateExternalParameter(CurrentChromatogramId.ToString(), 0.0);

            var option = db.Option.SelectCalcOptions();
            // May be null, which sends processing to the absolute-calibration branch further down.
            currCalibration = db.Calibration.SelectCurrentCalibration(NumberFlow, option.IsGlobalCalibration);
        }

        string[] methodsArray = GetMethodsList(NumberFlow).Select(y => y.Value).ToArray();

        var filesByMethod = new List<string[]>(methodsArray.Length);
        // Looks first in the fixed folder on drive C, then in a chrm folder relative to the
        // working directory; if neither exists the run ends with an error log and no processing.
        string path = @"C:\chrm";
        if (!Directory.Exists(path))
        {
            path = "chrm";
            if (!Directory.Exists(path))
            {
                Logger.Error("Не найдена папка chrm в каталоге с программой и в корне диска C:");
                return -1;
            }
        }

        //-все файлы в папке надо обработать
        foreach (string method in methodsArray)
        {
            // Files are matched by method-name prefix and .stg extension; a single method without
            // files stops the whole run before anything is copied.
            string[] names = Directory.GetFiles(path, method + "*.stg");
            if (names.Length == 0)
            {
                Logger.Error("Не найдены файлы хроматограмм для метода '" + method + "'");
                return -1;
            }

            Array.Sort(names);
            filesByMethod.Add(names);
        }

        //-определение случайное значение количества измерений
        int maxFileCount = filesByMethod.Min(x => x.Length);
        var rand = new Random();
        int count = rand.Next(maxFileCount);
        //--------выбор из всех файлов случайного по определённому номеру---------
        foreach (string[] tmFile in filesByMethod)
        {
            try
            {
                // The copy keeps the source file name. File.Copy without overwrite throws if the
                // target already exists, and that and any other failure is swallowed, so
                // processing still runs on whatever is already in storage.
                System.IO.File.Copy(tmFile[count], Path.Combine(VeltatecInfoProvider.GetChromatogramStoragePath(), Path.GetFileName(tmFile[count])));
            }
            catch
            {
                //ignore
            }
        }

        // Local time, unlike the UTC epoch seconds written to the task row; this value is passed
        // to whichever processor method runs below.
        CurrentChromatogramTime = DateTime.Now;
        // Blocks the calling thread for the whole simulated analysis time.
        Thread.Sleep(sec);
        //-------------обработка хроматограмм по настройкам диалога---------------
        Logger.Info("Стандартная обработка хроматограмм");

        bool bResult = true;

        if (currCalibration != null)
        {
            //-расчёт результатов по градуировке
            switch (currCalibration.Formula)
            {
                case CalibrationFormula.Linear:
                case CalibrationFormula.Quadratic:
                case CalibrationFormula.Cubic:
                case CalibrationFormula.ThreeHalfDegree:
                case CalibrationFormula.LogLinear:
                case CalibrationFormula.LogQuadratic:
                case CalibrationFormula.LogCubic:
                case CalibrationFormula.LogThreeHalfDegree:
                case CalibrationFormula.Sqrt:
                case CalibrationFormula.SqrtLinear:
                case CalibrationFormula.SqrtQuadratic:
                case CalibrationFormula.SqrtCubic:
                case CalibrationFormula.SqrtThreeHalfDegree:
                case CalibrationFormula.LinearWithFreeCoeff:
                case CalibrationFormula.QuadraticWithFreeCoeff:
                case CalibrationFormula.CubicWithFreeCoeff:
                case CalibrationFormula.ThreeHalfDegreeWithFreeCoeff:
                case CalibrationFormula.Quartic:
                case CalibrationFormula.QuarticWithFreeCoeff:
                case CalibrationFormula.Polynomial:
                    bResult = Processor.GenericAssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime);
                    break;

                case CalibrationFormula.Gost3137172008: // ГОСТ 31371.7-2008
                    bResult = Processor.Gost3137172008AssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime);
                    break;

                case CalibrationFormula.Gost533672009: // ГОСТ 53367-2009
                    bResult = Processor.Gost533672009AssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime);
                    break;

                case CalibrationFormula.Gost533672009Linear: // ГОСТ 53367-2009 линейная
                    bResult = Processor.Gost533672009LinearAssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime);
                    break;

                case CalibrationFormula.Gost347232021: // ГОСТ Р 34723-2021
                    bResult = Processor.Gost347232021AssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime);
                    break;

                case CalibrationFormula.Gost347232021Linear: // ГОСТ Р 34723-2021 линейная
                    bResult = Processor.Gost347232021LinearAssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime);
                    break;

                case CalibrationFormula.Gost3137172020B: // ГОСТ 31371.7-2020 (разд. B)
                    bResult = Processor.Gost3137172020BAssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime);
                    break;

                // The B, B1 and B2 variants all go to the same processor method.
                case CalibrationFormula.Gost3137172020B1: // ГОСТ 31371.7-2020 (разд. B) линейная
                    bResult = Processor.Gost3137172020BAssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime);
                    break;

                case CalibrationFormula.Gost3137172020B2: // ГОСТ 31371.7-2020 (разд. B) Точка на 0
                    bResult = Processor.Gost3137172020BAssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime);
                    break;

                case CalibrationFormula.Gost3137172020C2: // ГОСТ 31371.7-2020 (разд. С) Точка на 0
                    bResult = Processor.Gost3137172020C2AssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime);
                    break;

                case CalibrationFormula.Gost352282024: // ГОСТ 35228-2024
                    bResult = Processor.Gost352282024AssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime);
                    break;

                default:
                    bResult = Processor.AbsoluteCalibrationProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime);
                    break;
            }
        }
        else
        {
            bResult = Processor.AbsoluteCalibrationProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime);
        }

        // A failed calculation raises a logic error but does not end the method early: completion
        // is still logged and State is reset to None.
        if (!bResult)
        {
            OnLogicError("Некорректное измерение", ErrorCodeBot.InvalidMeasurement);
        }

        Logger.Info("--------------------");
        Logger.Info("Измерение завершено");
        Logger.Info("--------------------");
        State = StatusState.None;
        return -1;
    }
}
