/*
 * Runs a demonstration calibration without measuring. Each round waits 15 s, copies a randomly
 * chosen stored chromatogram file per method from a chrm folder into the chromatogram storage, and
 * hands it to the processor as the current chromatogram. Once three or more assays exist, the
 * collected set goes to one of two calibration checks chosen by the method names. Success ends the
 * run; five rounds without success report a calibration error. The whole procedure runs inside one
 * Step call, and errors are routed through OnCalibrationError.
 */
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Device;
using Veltatec.Processor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Veltatec.Logic
{
    public class CalibrationDemoLogic : AnalysisLogic
    {
        readonly List<Guid> _calibrationAssays;
        bool _isFinished;

        /// <summary>
        /// Keeps only the low 8 bits of flow, so 0x0102 becomes 2.
        /// </summary>
        public CalibrationDemoLogic(int flow)
          : base(flow & 0xFF)
        {
            _calibrationAssays = new List<Guid>();
            _isFinished = false;
            MainStageName = "Calibration";
            IsCalibrationLogic = 1;
        }

        /// <summary>
        /// Uses PurgeTimeEx while the calibration has not finished and PurgeTime afterwards.
        /// </summary>
        protected override int GetPurgeTime() =>
            (int)(_isFinished ? StartupOptions.PurgeTime.TotalMilliseconds : StartupOptions.PurgeTimeEx.TotalMilliseconds);

        /// <summary>
        /// With this class's RunProcessing, RunLogic always returns -1, so the first call runs the
        /// whole calibration and marks it finished.
        /// </summary>
        protected override long Step()
        {
            if (!_isFinished)
            {
                long dt = RunLogic(NumberFlow, "Запуск градуировки");
                if (dt >= 0L)
                    return dt;
                _isFinished = true;
            }
            return -1L;
        }

        /// <summary>
        /// Any error reported by this logic, including the Run timeout, triggers the configured
        /// calibration-error action.
        /// </summary>
        protected override void OnLogicError(string message = "", ErrorCodeBot reason = ErrorCodeBot.NotError) =>
            OnCalibrationError(message, reason);

        /// <summary>
        /// The banner is logged only when entering from Ready. The last action type is recorded
        /// once processing ends, whether it succeeded or not.
        /// </summary>
        protected override long RunLogic(int flow, string message)
        {
            if (State == StatusState.Ready)
            {
                Logger.Info("--------------------");
                Logger.Info(message);
                Logger.Info("--------------------");
            }
            State = StatusState.Running;
            long dt = RunProcessing();
            if (dt >= 0L)
                return dt;
            using (IDbService db = DbFactory())
                db.Bridge.UpdateLastActionType(MainStageName);
            return -1L;
        }

        protected override long RunProcessing()
        {
            // Method names double as file name prefixes: each method needs at least one file
            // matching its name followed by any text and .stg, sorted by name.
            string[] source = GetMethodsList(NumberFlow).Select<KeyValuePair<int, string>, string>((Func<KeyValuePair<int, string>, string>)(x => x.Value)).ToArray<string>();
            List<string[]> numArrayList = new List<string[]>(source.Length);
            // The absolute folder is tried first, then chrm relative to the current directory.
            string path = "C:\\chrm";
            if (!System.IO.Directory.Exists(path))
            {
                path = "chrm";
                if (!System.IO.Directory.Exists(path))
                {
                    Logger.Error("Не найдена папка chrm в каталоге с программой и в корне диска C:");
                    return -1L;
                }
            }
            foreach (string searchPattern in source)
            {
                string[] files = System.IO.Directory.GetFiles(path, searchPattern + "*.stg");
                if (files.Length == 0)
                {
                    Logger.Error("Не найдены файлы хроматограмм для метода '" + searchPattern + "'");
                    return -1L;
                }
                Array.Sort<string>(files);
                numArrayList.Add(files);
            }
            // The shortest file list length keeps a random index valid for every method; for
            // example, 4, 6 and 5 files allow indexes 0 to 3.
            int val2 = numArrayList.Select<string[], int>((Func<string[], int>)(x => x.Length)).Min();
            // Units depend on whether any method name contains the marker substring, which also
            // picks the calibration check below.
            bool flag = ((IEnumerable<string>)source).Any<string>((Func<string, bool>)(x => x.Contains("ПФД")));
            Unit unit = flag ? Unit.MilligramPerCubicMeter : Unit.MolePercent;
            Random random = new Random();
            // Simulated duration per chromatogram in milliseconds; the task data shows it as 15 s.
            int num = 15000;
            using (IDbService db = DbFactory())
            {
                // Processing goes on only while State is Running.
                if (State != StatusState.Running)
                    return -1L;

                TaskData taskData = db.TaskData.SelectTaskDataById(DataIndex);
                if (taskData != null)
                {
                    taskData.AnalysisTime = num / 1000;
                    taskData.AnalysisStartedTime = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
                    db.TaskData.UpdateTaskData(taskData);
                }
                else
                    Logger.Error("Обновление счётчика хроматограмм: задание {0} не найдено", DataIndex);

                // At most five rounds. The counter shows i against at least 3: 2/3 in round two,
                // 4/4 in round four.
                for (int i = 1; i <= 5; ++i)
                {
                    db.Bridge.UpdateExternalParameter(CurrentChromatogramId.ToString(), 0.0);
                    taskData = db.TaskData.SelectTaskDataById(DataIndex);
                    if (taskData != null)
                    {
                        taskData.AnalysisStartedTime = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
                        taskData.CurrentStage = "Calibration";
                        taskData.CurrentChromatogramCounter = string.Format("{0}/{1}", i, Math.Max(3, i));
                        db.TaskData.UpdateTaskData(taskData);
                    }
                    else
                        Logger.Error("Обновление счётчика хроматограмм: задание {0} не найдено", DataIndex);

                    // Blocks the thread 15 s per round, up to about 75 s in one Step, during which
                    // neither the cancellation token nor the Run timeout is checked.
                    Thread.Sleep(num);
                    int index = random.Next(val2);
                    // The same random index is used in every method's sorted list.
                    foreach (string[] strArray in numArrayList)
                    {
                        // A file with the same name already in storage is overwritten.
                        System.IO.File.Copy(strArray[index], System.IO.Path.Combine(VeltatecInfoProvider.GetChromatogramStoragePath(), System.IO.Path.GetFileName(strArray[index])), true);
                    }

                    Guid assay;
                    try
                    {
                        // Any processing exception ends the calibration as failed and reports it
                        // through OnCalibrationError.
                        assay = Processor.ProcessingChromatogram(NumberFlow, CurrentChromatogramId, unit, CurrentChromatogramTime, true);
                        _calibrationAssays.Add(assay);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.Message);
                        Logger.Error("Градуировка неудачна");
                        State = StatusState.Ready;
                        OnLogicError("", ErrorCodeBot.NotError);
                        return -1L;
                    }

                    // Below three assays, a fresh chromatogram id and an unset time start the next
                    // round.
                    if (_calibrationAssays.Count < 3)
                    {
                        Logger.Info("Количество градуировочных хроматограмм меньше 3");
                        CurrentChromatogramId = Guid.NewGuid();
                        CurrentChromatogramTime = DateTime.MinValue;
                    }
                    else
                    {
                        // From three assays on, all assays collected so far are checked each
                        // round; a failed check keeps them and adds another round.
                        if (flag && Processor.Gost533672009LinearCalibrationAssayProcessing(NumberFlow, _calibrationAssays) || !flag && Processor.Gost3137172008CalibrationAssayProcessing(NumberFlow, _calibrationAssays))
                        {
                            Logger.Info("------------------------------");
                            Logger.Info("Градуировка удачна - завершена");
                            Logger.Info("------------------------------");
                            State = StatusState.Ready;
                            return -1L;
                        }
                        CurrentChromatogramId = Guid.NewGuid();
                        CurrentChromatogramTime = DateTime.MinValue;
                    }
                }
            }
            // Reached only after five rounds without a passing check.
            Logger.Error("Градуировка неудачна - достигнут лимит хроматограмм");
            State = StatusState.Ready;
            OnLogicError("", ErrorCodeBot.NotError);
            return -1L;
        }
    }
}
