/*
 * Turns scheduler jobs into logic objects and combines the current actions into a device task
 * bitmask. GetAction switches on the job's action and builds a new logic instance for it, passing
 * the job's flow number to most of them, and returns null for an unrecognized action.
 * GetDeviceTask takes the base class value and ORs in one bit per group of actions found in the
 * list: analyses, calibrations together with controls, and validation. All constructor
 * dependencies go straight to the base class.
 */
using Veltatec.Communication;
using Veltatec.DataBase;
using Veltatec.Device;
using Veltatec.Logic;
using Veltatec.Preparation;
using Veltatec.Processor;
using Veltatec.Sensor;
using Veltatec.Tools;
using Veltatec.DataBase.Models;
using System;
using System.Collections.Generic;

namespace Veltatec.Scheduler
{
    /// <summary>
    /// Задача планировщика
    /// </summary>
    public class SchedulerTask : SchedulerTaskBase
    {
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        /// <param name="logger">Логгер</param>
        /// <param name="processor">Обработчик хроматограмм</param>
        /// <param name="transferClient">Клиент передачи данных</param>
        /// <param name="dbFactory">Отложенное создание класса работы с базой данных</param>
        /// <param name="queue">Очередь задач</param>
        /// <param name="device">Газовый хроматограф</param>
        /// <param name="sensors">Датчики</param>
        /// <param name="veltatecInfoProvider">Провайдер информации о системе</param>
        /// <param name="preparation">Подготовка задач</param>
        /// <param name="externalParameterProvider">Провайдер внешних параметров</param>
        public SchedulerTask(ILogger logger, IProcessor processor, ITransferClient transferClient,
            Func<IDbService> dbFactory, ISchedulerQueue queue, IDevice device, ISensorList sensors,
            IVeltatecInfoProvider veltatecInfoProvider, IPreparation preparation, IExternalParameterProvider externalParameterProvider)
            : base(logger, processor, transferClient, dbFactory, queue, device, sensors, veltatecInfoProvider, preparation, externalParameterProvider) { }
        /// <summary>
        /// Действия над типом задачи
        /// </summary>
        /// <param name="job">Задача</param>
        /// <returns>Класс логики</returns>
        protected override ILogic GetAction(SchedulerJob job)
        {
            // A fresh logic object is created on each call, so no logic state carries over between
            // jobs; an action missing from the cases falls to default, and callers get null
            // instead of a logic object.
            switch (job.Action)
            {
                //Анализ смеси 3137172008
                case SchedulerAction.Analysis3137172008:
                    return new AnalysisGost3137172008Logic(job.Flow);

                // Калибровка 3137172008
                case SchedulerAction.Calibration3137172008:
                    return new CalibrationGost3137172008Logic(job.Flow);

                // Охлаждение ХА до заданной температуры
                case SchedulerAction.Cooling:
                    // Cooling receives a flag rather than a flow number: it is true only when the
                    // job's flow is negative, e.g. Flow = -1 gives true, while Flow = 0 or 3 gives
                    // false.
                    return new CoolingLogic(job.Flow < 0);
                //Кондиционирование
                case SchedulerAction.Conditioning:
                    // Conditioning, emergency cooling and stop-flow logic take no arguments, so
                    // the job's flow value is ignored for these actions.
                    return new ConditioningLogic();

                // Анализ смеси (дополнительно выполняется абсолютная калибровка)
                case SchedulerAction.AnalysisAbsoluteCalibration:
                    // AnalysisAbsoluteCalibration and the two GOST-specific absolute-calibration
                    // analyses each map to their own class, all keyed by the job's flow.
                    return new AnalysisAbsoluteCalibrationLogic(job.Flow);

                // Установка потоков
                case SchedulerAction.ChangeFlow:
                    // Changing flows passes the job's flow together with a fixed false second
                    // argument.
                    return new ChangeFlowLogic(job.Flow, false);

                // Статическая калибровка
                case SchedulerAction.CalibrationStatic:
                    return new CalibrationStaticLogic(job.Flow);

                // Control3137172008 has its own logic class here, while GetDeviceTask counts it
                // with the calibrations.
                case SchedulerAction.Control3137172008:
                    return new ControlGost3137172008Logic(job.Flow);

                // Калибровка 533672009
                case SchedulerAction.Calibration533672009:
                    return new CalibrationGost533672009Logic(job.Flow);

                // Анализ смеси 533672009
                case SchedulerAction.Analysis533672009:
                    return new AnalysisGost533672009Logic(job.Flow);
                // Анализ смеси 533672009 (дополнительно выполняется абсолютная калибровка)
                case SchedulerAction.AnalysisGost533672009AbsoluteCalibration:
                    return new AnalysisGost533672009AbsoluteCalibrationLogic(job.Flow);
                // Анализ смеси 3137172008 (дополнительно выполняется абсолютная калибровка)
                case SchedulerAction.AnalysisGost3137172008AbsoluteCalibration:
                    return new AnalysisGost3137172008AbsoluteCalibrationLogic(job.Flow);

                //Линейная калибровка 533672009
                case SchedulerAction.CalibrationLinear:
                    // The linear calibration and linear analysis actions without a standard in
                    // their names map to the 533672009 linear classes.
                    return new CalibrationGost533672009LinearLogic(job.Flow);

                //Анализ смеси 533672009 линейная калибровка
                case SchedulerAction.AnalysisLinear:
                    return new AnalysisGost533672009LinearLogic(job.Flow);

                //Ручной анализ
                case SchedulerAction.AnalysisManual:
                    return new ManualAnalysisLogic(job.Flow);

                //Калибровка
                case SchedulerAction.CalibrationUniversal:
                    return new CalibrationGenericLogic(job.Flow);

                //Анализ
                case SchedulerAction.AnalysisUniversal:
                    return new AnalysisGenericCalibrationLogic(job.Flow);

                //Демо поверка
                case SchedulerAction.VerificationDemo:
                    // The demo actions and the PGH10001 verification get logic objects here but
                    // have no case in GetDeviceTask, so they add no bits there.
                    return new VerificationDemoLogic(job.Flow);

                //Демо Анализ
                case SchedulerAction.AnalysisDemo:
                    return new AnalysisDemoLogic(job.Flow);

                //Демо Калибровка
                case SchedulerAction.CalibrationDemo:
                    return new CalibrationDemoLogic(job.Flow);
                //ПГХ-10-001
                case SchedulerAction.VerificationPGH10001:
                    return new VerificationPGH10001Logic(job.Flow);
                
                //Интенсивное охлаждение
                
                case SchedulerAction.EmergencyCooling:
                    return new EmergencyCoolingLogic();
                // Калибровка 347232021
                case SchedulerAction.Calibration347232021:
                    return new CalibrationGost347232021Logic(job.Flow);

                // Анализ смеси 347232021
                case SchedulerAction.Analysis347232021:
                    return new AnalysisGost347232021Logic(job.Flow);

                //Линейная калибровка 347232021
                case SchedulerAction.CalibrationLinear347232021:
                    return new CalibrationGost347232021LinearLogic(job.Flow);

                // Анализ смеси 347232021 линейная калибровка
                case SchedulerAction.AnalysisLinear347232021:
                    return new AnalysisGost347232021LinearLogic(job.Flow);
                
                // Калибровка 3137172020(Б)
                case SchedulerAction.Calibration3137172020B:
                    return new CalibrationGost3137172020BLogic(job.Flow);

                // Анализ смеси 3137172020(Б)
                case SchedulerAction.Analysis3137172020B:
                    return new AnalysisGost3137172020BLogic(job.Flow);

                // Калибровка 3137172020(C2)
                case SchedulerAction.Calibration3137172020C2:
                    return new CalibrationGost3137172020C2Logic(job.Flow);

                // Поверка 3137172020(C2)
                case SchedulerAction.Control3137172020C2:
                    // Control3137172020C2 is created through a calibration-control class and, like
                    // Control3137172008, sets the calibration bit in GetDeviceTask.
                    return new CalibrationControlGost3137172020C2Logic(job.Flow);

                // Анализ смеси 3137172020(C2)
                case SchedulerAction.Analysis3137172020C2:
                    return new AnalysisGost3137172020C2Logic(job.Flow);

                // Валидация 3137172020(C2)
                case SchedulerAction.Validation:
                    return new ValidationLogic(job.Flow);

                // Остановка потоков
                case SchedulerAction.StopFlow:
                    return new StopFlowLogic();
                
                // Калибровка 352282024
                case SchedulerAction.Calibration352282024:
                    return new CalibrationGost352282024Logic(job.Flow);

                // Анализ смеси 352282024
                case SchedulerAction.Analysis352282024:
                    // The Analysis352282024 action builds the logic that processes results with
                    // the GOST 35228-2024 formula.
                    return new AnalysisGost352282024Logic(job.Flow);

                //Неизвестное действие
                default:
                    // Null is returned for any SchedulerAction value without a case above, with no
                    // exception or log entry.
                    return null;
            }
        }
        /// <summary>
        /// Определение задачи
        /// </summary>
        /// <param name="currentTasks">Список задач</param>
        /// <returns>Локальная задача</returns>
        public override uint GetDeviceTask(List<SchedulerAction> currentTasks)
        {
            // The result starts from the base class value, so bits set there are kept; an empty
            // list returns that value unchanged.
            uint currentTask = base.GetDeviceTask(currentTasks);

            // Each listed action ORs its group bit in, so duplicates and order in the list do not
            // change the result; e.g. with a base value of 0, [Analysis352282024,
            // Calibration352282024, Analysis352282024] gives 2 | 4 = 6.
            foreach (var t in currentTasks)
            {
                switch (t)
                {
                    case SchedulerAction.AnalysisUniversal:
                    case SchedulerAction.AnalysisAbsoluteCalibration:
                    case SchedulerAction.AnalysisGost533672009AbsoluteCalibration:
                    case SchedulerAction.AnalysisGost3137172008AbsoluteCalibration:
                    case SchedulerAction.AnalysisLinear:
                    case SchedulerAction.AnalysisManual:
                    case SchedulerAction.Analysis3137172008:
                    case SchedulerAction.Analysis533672009:
                    case SchedulerAction.Analysis347232021:
                    case SchedulerAction.AnalysisLinear347232021:
                    case SchedulerAction.Analysis3137172020B:
                    case SchedulerAction.Analysis3137172020C2:
                    case SchedulerAction.Analysis352282024:
                        // Bit 2 is set by every analysis action listed here, including the manual,
                        // linear and absolute-calibration variants; AnalysisDemo is not among
                        // them.
                        currentTask |= 2;
                        break;

                    case SchedulerAction.Calibration3137172008:
                    case SchedulerAction.Calibration533672009:
                    case SchedulerAction.CalibrationUniversal:
                    case SchedulerAction.CalibrationStatic:
                    case SchedulerAction.CalibrationLinear:
                    case SchedulerAction.Calibration347232021:
                    case SchedulerAction.CalibrationLinear347232021:
                    case SchedulerAction.Calibration3137172020B:
                    case SchedulerAction.Calibration3137172020C2:
                    case SchedulerAction.Control3137172008:
                    case SchedulerAction.Control3137172020C2:
                    case SchedulerAction.Calibration352282024:
                        // Bit 4 is set by calibration and control actions alike, including static
                        // and linear calibrations; CalibrationDemo is not among them.
                        currentTask |= 4;
                        break;

                    case SchedulerAction.Validation:
                        // Bit 8 comes only from Validation.
                        currentTask |= 8;
                        break;
                }
            }

            // Actions with no case here, such as Cooling, ChangeFlow or StopFlow, leave the value
            // as it was; e.g. a base value of 1 and [Cooling, Validation] returns 1 | 8 = 9.
            return currentTask;
        }
    }
}
