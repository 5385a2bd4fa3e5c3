/*
 * Runs one measurement for a flow as a state machine advanced by repeated Step calls. In
 * StatusState.None it checks methods, initialises the device, runs sample preparation and switches
 * the flow; RunAssay then moves through RunAssayBegin, RunAssayStart and RunAssayWait,
 * WaitForChromatogramFiles checks that .stg files arrived, and RunProcessing (empty here,
 * overridden by subclasses) computes results. Each stage returns a non-negative value while still
 * busy, which RunLogic passes straight back, and -1 when done or aborted. The protected fields
 * carry state between calls, starting from ResetLogicState, and the task row selected by DataIndex
 * records each stage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Device;
using Veltatec.Processor.Models;

namespace Veltatec.Logic;

public class AnalysisLogic : ChangeFlowLogic
{
    /// <summary>
    /// Stage files carry the method name before the first underscore, e.g. A_1.stg yields A.
    /// </summary>
    protected static char[] _fileNameSeparator = { '_' };
    protected StatusState State;                    //Текущее состояние логики
    /// <summary>
    /// Incremented on each 2000 retry in WaitForChromatogramFiles; ResetLogicState sets it back to
    /// zero.
    /// </summary>
    protected int ChromatogramsWaitingCyclesCnt;    //Кол-во циклов ожидания хроматограмм после окончания замера
    /// <summary>
    /// Set only when this logic started preparation, so the conflict check and Finalization can
    /// tell its own preparation from one already running.
    /// </summary>
    protected bool PreparationRequested;            //Запущена пробоподготовка
    /// <summary>
    /// Limits the external-data requests to one per measurement, although RunAssayStart is
    /// re-entered on every poll.
    /// </summary>
    protected bool ExternalParametersRequested;     //Запрошены вспомогательные данные для обработки
    protected bool LogicMessageShown;               //Выставлен стартовый текст в лог
    /// <summary>
    /// Set when flow was stopped before the assay; RunAssayWait restarts flow once and clears it.
    /// </summary>
    protected bool FlowStopped;                     //Были остановлены насосы аппаратуры
    protected string MainStageName;                 //Статус в главном этапе
    protected int CurrentChromatogramNumber;        //Текущее измерение
    protected int TotalChromatogramNumber;          //Общее количество выполняемых измерений
    /// <summary>
    /// -1 means the value has not yet been taken from the device.
    /// </summary>
    protected double CurrentPressure;               //Текущее значение давления
    protected Guid CurrentChromatogramId;           //Идентификатор пачки хроматограмм
    protected DateTime CurrentChromatogramTime;     //Время пачки хроматограмм
    protected DateTime CurrentStartTime;            //Время старта измерения
    /// <summary>
    /// Shifted into bit 8 and above of the channel flow value in RunAssay.
    /// </summary>
    protected int IsCalibrationLogic;               //Выполняется ли градуровочный или рабочий анализы
    /// <summary>
    /// -1 disables the calibration check in Initialization; any other value is cast to
    /// CalibrationFormula.
    /// </summary>
    protected int LogicCalibrationFormula;

    public AnalysisLogic(int flow) : base(flow, true)
    {
        // Runs first so the sentinels (-1 pressure, MinValue time, fresh batch id) are in place
        // before the first Step.
        ResetLogicState();
        LogicMessageShown = false;

        MainStageName = nameof(MeasurementCalculationStage.Measurement);

        CurrentChromatogramNumber = 1;
        TotalChromatogramNumber = 1;
        IsCalibrationLogic = 0;
        LogicCalibrationFormula = -1;
    }

    protected override long Step()
    {
        return RunLogic(NumberFlow, "Запуск измерения");
    }

    /// <summary>
    /// Each gate in the None branch may ask to be called again. A -1 without success (device not
    /// initialised, flow not switched) ends the task. State leaves None only after the flow is
    /// switched, so a repeated call restarts from the method check.
    /// </summary>
    protected virtual long RunLogic(int flow, string message)
    {
        long rs;
        if (State == StatusState.None)
        {
            if (GetMethodsList(flow).Count < 1)
            {
                OnLogicError($"Выполнение задания {LogicName} прервано из-за отсутствия привязанных к потоку методов и каналов",
                    ErrorCodeBot.NoMethodsAndChannelsAssignedToFlow);
                return -1;
            }

            rs = InitDevice(flow, true);
            if (rs >= 0) return rs;

            // A -1 from InitDevice is not by itself success; IsDeviceInit decides whether to
            // continue.
            if (!IsDeviceInit) return -1;

            try //Конфликтная ситуация, когда в Veltatec Control одновременно нажали на кнопку старта пробоподготовки и задания
            {
                // Preparation that is busy but was not started here belongs to another start, so
                // the task is aborted rather than sharing it.
                if (!PreparationRequested && Preparation.State != PreparationState.None)
                {
                    OnLogicError($"Пробоподготовка уже выполняется. Выполнение задания {LogicName} прервано",
                        ErrorCodeBot.PreparationAlreadyRunning);
                    return -1;
                }

                rs = RunPreparation();
                if (rs >= 0) return rs;

                if (Preparation.State == PreparationState.ErrorPreparation)
                {
                    OnLogicError($"Выполнение задания {LogicName} прервано из-за ошибки пробоподготовки", ErrorCodeBot.PreparationAlreadyRunning);
                    return -1;
                }

                // If the preparation leaves this at DateTime.MinValue, RunAssayStart fills in the
                // current time later.
                CurrentChromatogramTime = Preparation.CurrentChromatogramTime;
            }
            catch (Exception ex)
            {
                // An exception here is only logged, and execution continues with flow switching.
                Logger.Error(ex);
            }

            rs = SwitchFlow(flow, true);
            if (rs >= 0) return rs;

            if (!IsFlowSwitched) return -1;

            if (!LogicMessageShown)
            {
                Logger.Info("--------------------");
                Logger.Info(message);
                Logger.Info("--------------------");
                LogicMessageShown = true;
            }

            State = StatusState.RunAssayBegin;
            // Preparation is finalised here and the flag cleared, so Finalization does not
            // finalise it a second time.
            Preparation.Finalization();
            PreparationRequested = false;
            return 1000;
        }

        // From RunAssayBegin on, the three stages run in order on each Step.
        // WaitForChromatogramFiles and RunProcessing act only in RunProcessing, which RunAssay
        // sets after every channel has stopped.
        rs = RunAssay(flow);
        if (rs >= 0) return rs;

        rs = WaitForChromatogramFiles(flow);
        if (rs >= 0) return rs;

        rs = RunProcessing();
        if (rs >= 0) return rs;

        using (var db = DbFactory())
            db.Bridge.UpdateLastActionType(MainStageName);

        return -1;
    }

    protected virtual long RunAssay(int flow)
    {
        if (State == StatusState.RunAssayBegin)
        {
            Logger.Info("{0}: Переходим в режим запуска измерения", LogicName);
            State = StatusState.RunAssayStart;

            foreach (var method in GetMethodsList(flow))
                Device.SetChannelFlow(method.Key, (IsCalibrationLogic << 8) | (flow + 1));

            using (var db = DbFactory())
            {
                TaskData td = db.TaskData.SelectTaskDataById(DataIndex);
                if (td != null)
                {
                    td.PurgeTime = default;
                    td.PurgeStartedTime = default;
                    td.CurrentStage = nameof(MeasurementCalculationStage.ExternalParams);
                    td.CurrentChromatogramCounter = "";
                    db.TaskData.UpdateTaskData(td);
                }
                else
                    Logger.Error("Обновление этапа Получение внешних данных: задание {0} не найдено", LogicName);
            }

            //-----получим атмосферное давление (чтобы первое измерение всегда было корректным)------
            if (StartupOptions.PressureSourceId == Guid.Empty)
            {
                // Starts a device reading when there is no external pressure source;
                // CurrentPressure stays -1 until RunAssayStart copies the result.
                Device.ReadAtmospherePressure();
                CurrentPressure = -1; //после получения из сенсора
            }

            if (StartupOptions.IsStopFlowBeforeAnalysis) //необходимо остановить расход перед измерением для получения корректного результата
            {
                Preparation.StopFlow();
                FlowStopped = true;
            }

            return 1000;
        }

        // Checked on every later call while the device value is still negative, so a missing
        // pressure reading holds the assay here.
        if (StartupOptions.PressureSourceId == System.Guid.Empty && Device.AtmospherePressure < 0)
        {
            Device.ReadAtmospherePressure();
            return 1000;
        }

        if (Preparation.IsFlowStopping)
        {
            // A flow value below -1 during stopping is treated as a stop failure; State is reset
            // to None before the error is raised.
            if (Preparation.CurrentFlow < -1) //На этапе выполнения ошибки в процессе останова расхода
            {
                State = StatusState.None;
                OnLogicError($"Ошибка при остановке потока. Выполнение задания {LogicName} прервано", ErrorCodeBot.FlowStopError);
                return -1;
            }

            return 100;
        }

        if (State == StatusState.RunAssayStart)
        {
            if (StartupOptions.PressureSourceId == Guid.Empty && CurrentPressure < 0)
            {
                // Stored once under the batch id; afterwards CurrentPressure is non-negative and
                // this is skipped.
                CurrentPressure = Device.AtmospherePressure;
                using var db = DbFactory();
                db.Bridge.UpdateExternalParameter(CurrentChromatogramId.ToString(), CurrentPressure);
            }

            if (!ExternalParametersRequested)
            {
                ExternalParametersRequested = true;
                // All three requests run before the check, since &= evaluates each call; any
                // failure aborts the task.
                bool result = ExternalParameterProvider.GetExternalParametersForTransformations(CurrentChromatogramId, flow);
                if (StartupOptions.PressureSourceId != Guid.Empty)
                    result &= ExternalParameterProvider.GetExternalParameter(StartupOptions.PressureSourceId, CurrentChromatogramId.ToString());

                result &= ExternalParameterProvider.GetExternalComponents(CurrentChromatogramId, flow);

                if (!result)
                {
                    OnLogicError($"Выполнение задания {LogicName} прервано из-за ошибки получения внешних данных", ErrorCodeBot.ErrorGettingExternalData);
                    return -1;
                }
            }

            using (var db = DbFactory())
            {
                TaskData td = db.TaskData.SelectTaskDataById(DataIndex);
                if (td != null)
                {
                    td.CurrentStage = MainStageName;
                    // Shows progress such as 1/1 with the constructor defaults.
                    td.CurrentChromatogramCounter = $"{CurrentChromatogramNumber}/{TotalChromatogramNumber}";
                    db.TaskData.UpdateTaskData(td);
                }
                else
                    Logger.Error("Обновление счётчика хроматограмм: задание {0} не найдено", LogicName);
            }

            bool bAll = true;
            //----отправим компьютеры в режим готовности к измерению----
            foreach (var method in GetMethodsList(flow))
            {
                // Any channel not yet Running is sent StartAssay and the check repeats after 1000.
                // The state advances only when one pass finds every channel running, so StartAssay
                // may be sent again to a channel that is still starting.
                if (Device.IsAssayState(method.Key) != Veltatec.Device.StatusAssay.Running)
                {
                    Device.StartAssay(DataIndex, method.Key);
                    bAll = false;
                }
            }

            //----ждём готовности всех компьютеров к измерению и дожидаемся перегенерации стабилизации устройства----
            if (!bAll)
                return 1000;

            if (CurrentChromatogramTime == DateTime.MinValue) 
                CurrentChromatogramTime = DateTime.Now;

            // Anchors the flow-restart delay in RunAssayWait; there is no return after the state
            // change, so the wait checks begin in this same call.
            CurrentStartTime = DateTime.Now;
            Logger.Info("{0}: Переходим в режим ожидания измерения", LogicName);
            State = StatusState.RunAssayWait;
        }

        if (State == StatusState.RunAssayWait)
        {
            // Flow is restarted once NextSequentialTaskDelay has passed since the assay start,
            // even while channels are still measuring.
            if (FlowStopped && DateTime.Now >= CurrentStartTime + StartupOptions.NextSequentialTaskDelay)
            {
                FlowStopped = false;
                Preparation.StartFlow(flow);
            }

            //-----ждём завершения всех компьютеров с измерениями----
            if (!GetMethodsList(flow).All(method => !(Device.IsAssayState(method.Key) == Veltatec.Device.StatusAssay.Running)))
            {
                return 1000;
            }

            Logger.Info("{0}: Переходим в режим обработки измерений", LogicName);
            State = StatusState.RunProcessing;
            // The next Step finds State RunProcessing and goes on to the file check.
            return 2000;
        }

        return -1;
    }

    protected virtual long WaitForChromatogramFiles(int flow)
    {
        if (State == StatusState.RunProcessing)
        {
            using (var db = DbFactory())
            {
                TaskData td = db.TaskData.SelectTaskDataById(DataIndex);
                if (td != null)
                {
                    td.CurrentStage = nameof(MeasurementCalculationStage.Processing);
                    td.CurrentChromatogramCounter = "";
                    db.TaskData.UpdateTaskData(td);
                }
                else
                    Logger.Error("Обновление этапа Обработка данных: задание {0} не найдено", LogicName);
            }

            //----проверяем наличие всех файлов----
            string path = VeltatecInfoProvider.GetChromatogramStoragePath();
            // Every .stg file in the storage folder is counted, whichever batch produced it.
            string[] files = Directory.GetFiles(path, "*.stg");
            var methods = GetMethodsList(flow);
            int count = methods.Count;

            // Using a HashSet for faster contains lookup
            var methodsSet = methods.Select(y => y.Value).ToHashSet();

            // Counts matching files, not distinct methods, and compares that number with the
            // method count.
            if (files.Where(x =>
                        methodsSet.Contains(Path.GetFileName(x).Split(_fileNameSeparator, 2)[0])
                ).Count() < count) //меньше файлов, чем видов анализов
            {
                //если теряются файлы хроматограмм из-за неизвестных сбоев, можно увеличить время ожидания цикла или его кол-во 
                //(измерения завершены, но хроматограммы потеряны)
                ChromatogramsWaitingCyclesCnt++;
                // Shortfalls raise the counter to 1 through 14, with a 2000 return each. On the
                // 15th the error is raised and processing starts with whatever files exist.
                if (ChromatogramsWaitingCyclesCnt < 15)
                    return 2000;

                //не досчитались хроматограммы- старт обработки в любом случае
                OnLogicError($"{LogicName}: Количество файлов хроматограмм меньше числа каналов. Часть компонентов измерения будет отсутствовать.", ErrorCodeBot.FewChromatogramFiles);
            }
        }

        return -1;
    }

    protected virtual long RunPreparation()
    {
        // Only the first call, while preparation is idle, marks it as started here and sets the
        // Preparation stage on the task row.
        if (Preparation.State == PreparationState.None)
        {
            PreparationRequested = true;
            using (var db = DbFactory())
            {
                TaskData td = db.TaskData.SelectTaskDataById(DataIndex);
                if (td != null)
                {
                    td.CurrentStage = nameof(MeasurementCalculationStage.Preparation);
                    td.CurrentChromatogramCounter = "";
                    db.TaskData.UpdateTaskData(td);
                }
                else
                    Logger.Error("Обновление этапа Пробоподготовка: задание {0} не найдено", LogicName);
            }
        }

        // Run is called on every poll. Final or Error ends this stage with -1, and RunLogic then
        // checks which of the two it was.
        Preparation.Run();
        if (Preparation.State == PreparationState.FinalPreparation || Preparation.State == PreparationState.ErrorPreparation)
        {
            return -1;
        }

        return 2000;
    }

    protected virtual long RunProcessing()
    {
        // With no processing here, the base RunLogic finishes by recording the last action type;
        // subclasses such as AnalysisDemoLogic supply the processing.
        return -1;
    }

    protected virtual void ResetLogicState()
    {
        State = StatusState.None;
        ChromatogramsWaitingCyclesCnt = 0;
        ExternalParametersRequested = false;
        PreparationRequested = false;
        FlowStopped = false;
        CurrentPressure = -1;
        // A new Guid per reset gives each measurement batch its own key for external parameters.
        CurrentChromatogramId = Guid.NewGuid();
        // MinValue marks the time as unset for RunAssay.
        CurrentChromatogramTime = DateTime.MinValue;
    }

    protected override void Initialization()
    {
        base.Initialization();

        // If a formula is set and the processor has no active calibration for this flow,
        // IsNeedToRun is cleared and the error is raised.
        if (LogicCalibrationFormula >= 0)
        {
            if (!Processor.HasActiveCalibration(NumberFlow, (CalibrationFormula)LogicCalibrationFormula))
            {
                IsNeedToRun = false;
                OnLogicError($"{LogicName}: Отсутствует активная градуировка для данного потока и вида зависимости. Выполнение задания прервано.",
                    ErrorCodeBot.CalibrationCurveMissing);
            }
        }
    }

    protected override void Finalization()
    {
        base.Finalization();

        // Finalises only preparation started by this logic and not already finalised in RunLogic;
        // the null-conditional call allows for a missing Preparation.
        if (PreparationRequested)
            Preparation?.Finalization();
    }
}
