/*
 * Publishes the analyzer's database state over Modbus. It runs one optional TCP slave and any
 * number of RTU slaves, fills their data stores from a map of groups, params and commands, and
 * turns writes from the master into commands and settings. Start builds the map and servers, sizes
 * the averaging and journal state for each slot, and fills registers through Update. After that,
 * DataStoreRead recomputes the values a master reads, and DataStoreWrittenTo mirrors writes
 * between shared stores, fires commands on rising edges and applies setting registers. When
 * _separateDataStores is set, each server owns the slot in _avgParams and _interrParams that
 * matches its position in _servers; otherwise every server shares slot 0.
 */
using Veltatec.Communication;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Device;
using Veltatec.ModBus;
using Veltatec.Preparation;
using Veltatec.Tools;
using Modbus.Data;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO.Ports;
using System.Linq;

namespace Veltatec.Modbus
{
    public partial class Modbus : IModbus
    {
        /// <summary>
        /// Receives Modbus start/stop messages, intervention-sending failures and the sampler state
        /// changes decoded in DataStoreWrittenTo.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Each call yields a fresh database context, and every method disposes it with a using
        /// block, so no context outlives one operation.
        /// </summary>
        private readonly Func<IDbService> _dbFactory;
        /// <summary>
        /// Carries notifications such as "update_startup", "scheduler_runjob" and
        /// "validation_failure" to the "has" target after a Modbus-driven change.
        /// </summary>
        private readonly ITransferClient _transferClient;
        private readonly IPreparation _preparation;
        private readonly IDevice _device;
        /// <summary>
        /// Built in Start from "modbus.xml". Its Load() result decides whether the slot state below
        /// must be rebuilt.
        /// </summary>
        private ModbusMap _map;
        /// <summary>
        /// GetErrorCode only reports errors logged after this moment, and CleanError moves it
        /// forward to now.
        /// </summary>
        private DateTime _startDateTime;
        /// <summary>
        /// One dictionary per data-store slot, keyed by group flow. It holds the averaging windows
        /// and the archive-mode flag for that flow.
        /// </summary>
        private readonly List<Dictionary<int, AvgParams>> _avgParams;
        /// <summary>
        /// One entry per data-store slot, holding the error and intervention journal pointers,
        /// counts and the current rows shown to the master.
        /// </summary>
        private readonly List<IntervErrorParams> _interrParams;
        /// <summary>
        /// List order matters: TCP first, then enabled RTU ports in option order. With separate
        /// stores this index is the slot index.
        /// </summary>
        private readonly List<ModbusBase> _servers = new List<ModbusBase>();
        /// <summary>
        /// Resolved from application settings in Start and sent with "scheduler_runjob" when the
        /// analysis or calibration command arrives.
        /// </summary>
        private SchedulerAction _startAnalysisAction;
        private SchedulerAction _startCalibrationAction;
        /// <summary>
        /// Time of day at which the averaging day starts. It defaults to 10 hours and is replaced
        /// from the calc options or the ContractHour register.
        /// </summary>
        private TimeSpan _calcTime;
        /// <summary>
        /// Last sampler state, last sampler error and last validation result seen in holding
        /// registers, kept so that only changes are logged or acted on.
        /// </summary>
        private int _VPSState, _VPSError, _lastValidationResult;
        /// <summary>
        /// Taken from the Modbus options in Start. When false, all servers share slot 0 and writes
        /// to one store are copied to the others.
        /// </summary>
        private bool _separateDataStores;
        /// <summary>
        /// Last known on/off state of each command coil or holding register. The key is Address *
        /// 10 + (int)DataType, so address 12 with a type value of 3 gives key 123. Comparing
        /// against this state makes commands fire once per rising edge.
        /// </summary>
        private readonly Dictionary<int, bool> _commandStore;
        /// <summary>
        /// Maps single sampler error bit values to log text. A combined value with no entry, such
        /// as 3, is logged as its number through GetOrDefault.
        /// </summary>
        private static readonly Dictionary<int, string> _VPSErrorStrings = new Dictionary<int, string>() {{ 0, "Ошибка сброшена" },
            {1, "Срабатывание датчика наполнения ПФП вне стадии налива" }, {2, "Превышение установленной delta T вне термостатирования" },
            {4, "Превышение временного интервала для наполнения ПФП" }, {8, "Превышение установленной delta T для термостатирования" },
            {16, "Утечка нефти при термостатировании" }, {32, "Не произошел слив нефти" }, {64, "Аварийное завершение цикла по команде" } };
        /// <summary>
        /// Maps sampler state bit values to log text. Unknown or combined values fall back to the
        /// number itself.
        /// </summary>
        private static readonly Dictionary<int, string> _VPSStatusStrings = new Dictionary<int, string>() {{ 1, "Инициализация" },
            {2, "Ожидание" }, {4, "Ошибка" }, {8, "Промывка" }, {16, "Наполнение" }, {32, "Завершение наполнения" },
            {64, "Термостатирование" }, {128, "Задержка" }, {256, "Слив" }, {512, "Ручное наполнение" } };
        /// <summary>
        /// Splits mixture parameter names like "2.Ro" or "2.ExpiryDate.x" in GetDataMixt.
        /// </summary>
        private static readonly char[] _separator = new[] { '.' };
        /// <summary>
        /// Replaced with fresh sensor rows on every master read when the map has sensors.
        /// </summary>
        private List<SensorData> _sensorsData;
        /// <summary>
        /// Stays null until Start loads it from the database, unless a caller sets it first.
        /// GetAutomationStatus reads it without a null check.
        /// </summary>
        public StartupOptions StartupOptions { get; set; } = null;
        public uint CurrentDeviceTask { get; set; } = 0;
        public uint SystemAccess { get; set; } = 0;
        public uint WebAccess { get; set; } = 0;

        public Modbus(ILogger logger, Func<IDbService> dbFactory, ITransferClient transferClient,
            IPreparation preparation, IDevice device)
        {
            _logger = logger;
            _dbFactory = dbFactory;
            _transferClient = transferClient;
            _preparation = preparation;
            _device = device;
            // Errors logged before construction are ignored by GetErrorCode until CleanError
            // resets this.
            _startDateTime = DateTime.Now;
            _map = null;
            _avgParams = new List<Dictionary<int, AvgParams>>();
            _interrParams = new List<IntervErrorParams>();
            _separateDataStores = false;
            // Fallback averaging-day start used until Update reads the calc options.
            _calcTime = new TimeSpan(10, 0, 0);
            _VPSState = 0;
            _VPSError = 0;
            _lastValidationResult = 0;
            _commandStore = new Dictionary<int, bool>();
            _sensorsData = new List<SensorData>();
            StartupOptions = null;
            CurrentDeviceTask = 0;
            // Both stay null until Update builds the mixtures and a master read fetches gas data.
            // GetCurrentMixture and GetDataMixt return nothing while _mixtures is null.
            _mixtures = null;
            _gaseData = null;
        }

        #region Block 1 (HasData)

        /// <summary>
        /// Returns the code of the newest error of the given type logged since _startDateTime, or 0
        /// when there is none.
        /// </summary>
        private ushort GetErrorCode(ErrorMessageType errorMessageType)
        {
            using (var db = _dbFactory())
            {
                var err = db.ErrorMessage.SelectLastError(_startDateTime, errorMessageType);
                return err != null ? err.ErrorCode : (ushort)0;
            }
        }
        /// <summary>
        /// Reads the device mode from the bridge table and clamps negative values to 0, so a ushort
        /// register never receives a wrapped value.
        /// </summary>
        private ushort GetDeviceMode()
        {
            using (var db = _dbFactory())
            {
                // Режим
                var mode = db.Bridge.SelectDeviceMode();
                return (ushort)(mode < 0 ? 0 : mode);
            }
        }
        /// <summary>
        /// Encodes the automation flag as 1 or 0 for a register.
        /// </summary>
        private ushort GetAutomationStatus()
        {
            return (ushort)(StartupOptions.IsAutomationEnabled ? 1 : 0);
        }
        /// <summary>
        /// Returns the 1-based flow of the first current task whose analysis has started, or 0 when
        /// none is analysing. A flow index of 2 is published as 3.
        /// </summary>
        private ushort GetCurrentFlow()
        {
            using (var db = _dbFactory())
            {
                var task = db.TaskData.SelectCurrentTasks().Find(x => x.AnalysisStartedTime > 0);
                var idx = task != null ? task.AnalysingFlow : -1;
                return (ushort)(idx + 1);
            }
        }
        /// <summary>
        /// Publishes the last sequence flow shifted by one in the same way, so a stored -1 becomes
        /// 0.
        /// </summary>
        private ushort GetLastSequenceFlow()
        {
            using (var db = _dbFactory())
            {
                var flow = db.Bridge.SelectLastSequenceFlow();
                return (ushort)(flow + 1);
            }
        }

        #endregion

        #region Block 2 (HasData&HasMethodEnable)

        /// <summary>
        /// Refreshes one slot's error count and the error text at its current row. The count starts
        /// at StartErrorDateTime, and the row pointer is passed minus one, so row 1 maps to 0.
        /// </summary>
        private void UpdateError(int ds_idx = 0)
        {
            using (var db = _dbFactory())
            {
                _interrParams[ds_idx].ErrorCount = db.ErrorMessage.SelectErrorCount(_interrParams[ds_idx].StartErrorDateTime);
                _interrParams[ds_idx].ErrorMessage = db.ErrorMessage.SelectError(_interrParams[ds_idx].StartErrorDateTime,
                    _interrParams[ds_idx].ErrorRow - 1);
            }
        }
        /// <summary>
        /// Same as UpdateError for the intervention journal of one slot, using
        /// StartInterventionDateTime and InterventionRow.
        /// </summary>
        private void UpdateIntervention(int ds_idx = 0)
        {
            using (var db = _dbFactory())
            {
                _interrParams[ds_idx].InterventionCount = db.Intervention.SelectInterventionCount(_interrParams[ds_idx].StartInterventionDateTime);
                _interrParams[ds_idx].Intervention = db.Intervention.SelectInterventionLite(_interrParams[ds_idx].StartInterventionDateTime,
                    _interrParams[ds_idx].InterventionRow - 1);
            }
        }
        /// <summary>
        /// Switches automation on or off only when the stored flag differs. It records the change
        /// as an intervention by user "Modbus", saves it, then notifies the "has" target. Send
        /// failures are only logged, so the saved change stays in place.
        /// </summary>
        private void ToggleAutomation(bool toggle_on)
        {
            using (var db = _dbFactory())
            {
                var options = db.Option.SelectStartupOptions();
                if (options.IsAutomationEnabled != toggle_on)
                {
                    db.Intervention.InsertIntervention(new Intervention()
                    {
                        InterventionDate = DateTime.Now,
                        InterventionCode = InterventionCode.IS_AUTOMATION_ENABLED_From_To,
                        OldValue = options.IsAutomationEnabled ? 1 : 0,
                        NewValue = toggle_on ? 1 : 0,
                        InterventionValueType = InterventionValueType.Boolean,
                        UserName = "Modbus"
                    });
                    options.IsAutomationEnabled = toggle_on;
                    db.Option.UpdateStartupOptions(options);
                    try
                    {
                        _transferClient.Send("has", "update_startup");
                        _transferClient.Send("has", "send_intervention");
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex);
                    }
                }
            }
        }
        /// <summary>
        /// Same pattern as ToggleAutomation for sequential mode, except that only
        /// "send_intervention" is announced afterwards.
        /// </summary>
        private void ToggleAutomationMode(bool is_sequential)
        {
            using (var db = _dbFactory())
            {
                var options = db.Option.SelectStartupOptions();
                if (options.IsSequentialMode != is_sequential)
                {
                    db.Intervention.InsertIntervention(new Intervention()
                    {
                        InterventionDate = DateTime.Now,
                        InterventionCode = InterventionCode.IS_SEQUENTIAL_MODE_From_To,
                        OldValue = options.IsSequentialMode ? 1 : 0,
                        NewValue = is_sequential ? 1 : 0,
                        InterventionValueType = InterventionValueType.Boolean,
                        UserName = "Modbus"
                    });
                    options.IsSequentialMode = is_sequential;
                    db.Option.UpdateStartupOptions(options);
                    try
                    {
                        _transferClient.Send("has", "send_intervention");
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex);
                    }
                }
            }
        }
        /// <summary>
        /// Enables or disables the sequential scheduler row for one flow. Only the low byte of
        /// FlowNumber is compared, so FlowNumber 0x0103 matches flow 3.
        /// </summary>
        private void ToggleFlow(int flow, bool toggle_on)
        {
            using (var db = _dbFactory())
            {
                var sched = db.Scheduler.SelectScheduler();
                var row = sched.FirstOrDefault(x => x.IsSequential && (x.FlowNumber & 0xFF) == flow);
                // When no row matches, the null-coalescing falls back to toggle_on, the comparison
                // is false, and nothing is written or sent.
                if ((row?.IsActive ?? toggle_on) != toggle_on)
                {
                    db.Intervention.InsertIntervention(new Intervention()
                    {
                        InterventionDate = DateTime.Now,
                        InterventionCode = InterventionCode.SCHEDULER_IS_ACTIVE_From_To,
                        OldValue = row.IsActive ? 1 : 0,
                        NewValue = toggle_on ? 1 : 0,
                        InterventionValueType = InterventionValueType.Boolean,
                        UserName = "Modbus"
                    });
                    row.IsActive = toggle_on;
                    db.Scheduler.UpdateScheduler(row);
                    try
                    {
                        _transferClient.Send("has", "scheduler_update");
                        _transferClient.Send("has", "send_intervention");
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex);
                    }
                }
            }
        }
        /// <summary>
        /// Applies the same toggle to every sequential scheduler row. Each changed row gets its own
        /// intervention.
        /// </summary>
        private void ToggleAllFlows(bool toggle_on)
        {
            var has_toggle = false;
            using (var db = _dbFactory())
            {
                var sched = db.Scheduler.SelectScheduler();
                foreach (var row in sched.Where(x => x.IsSequential))
                {
                    if ((row?.IsActive ?? toggle_on) != toggle_on)
                    {
                        db.Intervention.InsertIntervention(new Intervention()
                        {
                            InterventionDate = DateTime.Now,
                            InterventionCode = InterventionCode.SCHEDULER_IS_ACTIVE_From_To,
                            OldValue = row.IsActive ? 1 : 0,
                            NewValue = toggle_on ? 1 : 0,
                            InterventionValueType = InterventionValueType.Boolean,
                            UserName = "Modbus"
                        });
                        row.IsActive = toggle_on;
                        db.Scheduler.UpdateScheduler(row);
                        has_toggle = true;
                    }
                }
            }
            // Notifications go out once, after the loop and after the context is disposed, and
            // only when at least one row actually changed.
            if (has_toggle)
            {
                try
                {
                    _transferClient.Send("has", "scheduler_update");
                    _transferClient.Send("has", "send_intervention");
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                }
            }
        }
        /// <summary>
        /// Returns 1 when the sequential scheduler row for this flow (matched on the low byte) is
        /// active, and 0 when it is inactive or missing.
        /// </summary>
        private ushort GetFlowIsActive(int flow)
        {
            using (var db = _dbFactory())
            {
                var sched = db.Scheduler.SelectScheduler();
                var row = sched.FirstOrDefault(x => x.IsSequential && (x.FlowNumber & 0xFF) == flow);
                return (ushort)(row?.IsActive ?? false ? 1 : 0);
            }
        }
        /// <summary>
        /// Returns 1 when any current task is analysing this flow, whether or not analysis has
        /// started yet.
        /// </summary>
        private ushort GetFlowIsOnline(int flow)
        {
            using (var db = _dbFactory())
            {
                var task = db.TaskData.SelectCurrentTasks().FindIndex(x => x.AnalysingFlow == flow);
                return (ushort)(task != -1 ? 1 : 0);
            }
        }
        /// <summary>
        /// Active mixture rows keyed by the mixture numbers listed in the map. It is rebuilt on
        /// every Update and only contains numbers that have an active row.
        /// </summary>
        private Dictionary<int, Mixture> _mixtures;
        /// <summary>
        /// Latest gas data from the device, fetched in DataStoreRead when the map has these params.
        /// </summary>
        private GaseData[] _gaseData;
        /// <summary>
        /// Returns the map key of the mixture whose FlowNumber equals the flow of the first current
        /// task that has started purge or analysis. It returns 0 when no task qualifies, no mixture
        /// matches, or Update has not yet built _mixtures.
        /// </summary>
        private ushort GetCurrentMixture()
        {
            if (_mixtures == null)
            {
                return 0;
            }
            using (var db = _dbFactory())
            {
                var task = db.TaskData.SelectCurrentTasks().Find(x => x.PurgeStartedTime > 0 || x.AnalysisStartedTime > 0);
                var flow_number = task != null ? task.AnalysingFlow : -1;
                if (flow_number < 0)
                {
                    return 0;
                }
                foreach (var kv in _mixtures)
                {
                    if (kv.Value.FlowNumber == flow_number)
                    {
                        return (ushort)kv.Key;
                    }
                }
                return 0;
            }
        }

        #endregion

        #region Block 3 (HasMethodEnable)

        /// <summary>
        /// Moves the error cut-off to now, so GetErrorCode returns 0 until a newer error is logged.
        /// </summary>
        public void CleanError()
        {
            _startDateTime = DateTime.Now;
        }
        /// <summary>
        /// Recomputes and writes register values. flow &lt; 0 covers every group with a
        /// non-negative flow. ds_idx &lt; 0 updates every slot; otherwise only that slot's journal
        /// pointers and averaging windows are refreshed. Callers pass a slot only when stores are
        /// separate.
        /// </summary>
        public void Update(int flow = -1, int ds_idx = -1)
        {
            bool all = ds_idx < 0;
            ds_idx = ds_idx < 0 ? 0 : ds_idx;
            // When Load() reports a changed map, all slot state is rebuilt. Averaging dictionaries
            // get one fresh entry per group flow, which also drops archive mode. Journal pointers
            // restart at now with the same slot count. Every command coil and holding register is
            // marked off again.
            if (_map.Load())
            {
                foreach (var avg in _avgParams)
                {
                    avg.Clear();
                    foreach (var x in _map.Groups)
                    {
                        avg.Add(x.Flow, new AvgParams());
                    }
                }
                var dateTimeNow = DateTime.Now;
                var count = _interrParams.Count;
                _interrParams.Clear();
                for (int i = 0; i < count; i++)
                {
                    _interrParams.Add(new IntervErrorParams(dateTimeNow));
                }
                _commandStore.Clear();
                foreach (var group in _map.Groups)
                {
                    foreach (var x in group.Commands)
                    {
                        if (x.DataType == ModbusDataType.HoldingRegister || x.DataType == ModbusDataType.Coil)
                        {
                            _commandStore[x.Address * 10 + (int)x.DataType] = false;
                        }
                    }
                }
            }
            if (all)
            {
                for (int i = 0; i < _interrParams.Count; i++)
                {
                    UpdateError(i);
                    UpdateIntervention(i);
                }
            }
            else
            {
                UpdateError(ds_idx);
                UpdateIntervention(ds_idx);
            }
            using (var db = _dbFactory())
            {
                var cap = db.Option.SelectCalcOptions();
                // A missing calc-options row falls back to the 10-hour default.
                _calcTime = cap?.CalculatedTime ?? new TimeSpan(10, 0, 0);
                // Adding one second means a call made exactly at the day start already counts that
                // moment as reached.
                var dateTimeNow = DateTime.Now.AddSeconds(1);
                var dateFrom = dateTimeNow.Date.AddHours(_calcTime.Hours).AddMinutes(_calcTime.Minutes).AddSeconds(_calcTime.Seconds);
                // The day start is today's time when that time has passed, otherwise yesterday's.
                // With 10:00 and a call at 08:30, dateFrom becomes yesterday at 10:00.
                if (dateFrom > dateTimeNow)
                {
                    dateFrom = dateFrom.AddDays(-1);
                }

                // Rebuilt fresh each call, so a mixture that is no longer active disappears from
                // the registers.
                _mixtures = new Dictionary<int, Mixture>();
                foreach (var x in _map.Mixtures)
                {
                    var row = db.Mixture.SelectActiveMixture(x);
                    if (row != null)
                        _mixtures[x] = row;
                }
                foreach (var group in _map.Groups)
                {
                    // Groups with a negative flow are never refreshed here; Alarm, SendError and
                    // SendCommand address those directly.
                    if (group.Flow >= 0)
                    {
                        if (flow < 0 || group.Flow == flow)
                        {
                            // In the all-slots case every slot's windows are recomputed, but the
                            // queries and values below read slot ds_idx, which is 0 here.
                            if (all)
                            {
                                foreach (var avg in _avgParams)
                                {
                                    var curr = avg[group.Flow];
                                    // The current hour window starts at the top of the hour: a
                                    // call at 08:30 gives 08:00.
                                    curr.AvgFromHourCurrent = dateTimeNow.Date.AddHours(dateTimeNow.Hour);
                                    avg[group.Flow].AvgFromDayCurrent = dateFrom;
                                    // In archive mode the closed windows keep the start points a
                                    // master wrote through DataStoreWrittenTo. In online mode they
                                    // follow one hour or one day behind the current ones.
                                    if (!avg[group.Flow].IsArchiveMode)
                                    {
                                        // With the current hour at 08:00, the closed hour becomes
                                        // 07:00. The query below then spans 07:00 to 07:59:59.
                                        avg[group.Flow].AvgFromHourClosed = avg[group.Flow].AvgFromHourCurrent.AddHours(-1);
                                        avg[group.Flow].AvgFromDayClosed = avg[group.Flow].AvgFromDayCurrent.AddDays(-1);
                                    }
                                }
                            }
                            else
                            {
                                var curr = _avgParams[ds_idx][group.Flow];
                                curr.AvgFromHourCurrent = dateTimeNow.Date.AddHours(dateTimeNow.Hour);
                                _avgParams[ds_idx][group.Flow].AvgFromDayCurrent = dateFrom;
                                if (!_avgParams[ds_idx][group.Flow].IsArchiveMode)
                                {
                                    _avgParams[ds_idx][group.Flow].AvgFromHourClosed = _avgParams[ds_idx][group.Flow].AvgFromHourCurrent.AddHours(-1);
                                    _avgParams[ds_idx][group.Flow].AvgFromDayClosed = _avgParams[ds_idx][group.Flow].AvgFromDayCurrent.AddDays(-1);
                                }
                            }

                            var chromg = db.Chromatogram.SelectChromatogramWithPeaks(AssayType.Default, group.Flow);
                            MiddleChromatogram middle_hour_current = null;
                            MiddleChromatogram middle_day_current = null;
                            MiddleChromatogram middle_hour_closed = null;
                            MiddleChromatogram middle_day_closed = null;
                            MiddleChromatogram middle_simple = null;
                            // Each average is queried only when the group maps a param for it, so
                            // unused windows cost no database query.
                            if (group.HasAvgHourCurrent == true)
                            {
                                middle_hour_current = db.Chromatogram.SelectChromatogramMiddle(
                                    _avgParams[ds_idx][group.Flow].AvgFromHourCurrent,
                                    dateTimeNow,
                                    group.Flow);
                            }
                            if (group.HasAvgDayCurrent == true)
                            {
                                middle_day_current = db.Chromatogram.SelectChromatogramMiddle(
                                    _avgParams[ds_idx][group.Flow].AvgFromDayCurrent,
                                    dateTimeNow,
                                    group.Flow);
                            }
                            if (group.HasAvgHourClosed == true)
                            {
                                middle_hour_closed = db.Chromatogram.SelectChromatogramMiddle(
                                    _avgParams[ds_idx][group.Flow].AvgFromHourClosed,
                                    _avgParams[ds_idx][group.Flow].AvgFromHourClosed.AddHours(1).AddSeconds(-1),
                                    group.Flow);
                            }
                            // The closed day spans from its start to one second before the next
                            // day start.
                            if (group.HasAvgDayClosed == true)
                            {
                                middle_day_closed = db.Chromatogram.SelectChromatogramMiddle(
                                    _avgParams[ds_idx][group.Flow].AvgFromDayClosed,
                                    _avgParams[ds_idx][group.Flow].AvgFromDayClosed.AddDays(1).AddSeconds(-1),
                                    group.Flow);
                            }
                            if (group.HasAvgSimple == true)
                            {
                                middle_simple = db.Chromatogram.SelectChromatogramMiddleWithPeaks(
                                    AssayType.Default,
                                    2);
                            }

                            // Picks a value source per param by its function and internal type.
                            // The averaging functions read the matching window, Mixture types read
                            // GetDataMixt, and everything else falls to the four-argument GetData
                            // with the group's latest chromatogram. Writing is scoped to one slot
                            // unless all slots are being refreshed.
                            DataIterator(group.Flow, all ? -1 : ds_idx, x => Switch(x.Func == ModbusParamFuncType.AVG_Hour_Current,
                                () => GetDataAvg(middle_hour_current, x.Name, x.InternalType, _avgParams[ds_idx][group.Flow].AvgFromHourCurrent),
                                () => Switch(x.Func == ModbusParamFuncType.AVG_Day_Current,
                                () => GetDataAvg(middle_day_current, x.Name, x.InternalType, _avgParams[ds_idx][group.Flow].AvgFromDayCurrent),
                                () => Switch(x.Func == ModbusParamFuncType.AVG_Hour_Closed,
                                () => GetDataAvg(middle_hour_closed, x.Name, x.InternalType, _avgParams[ds_idx][group.Flow].AvgFromHourClosed),
                                () => Switch(x.Func == ModbusParamFuncType.AVG_Day_Closed,
                                () => GetDataAvg(middle_day_closed, x.Name, x.InternalType, _avgParams[ds_idx][group.Flow].AvgFromDayClosed),
                                () => Switch(x.Func == ModbusParamFuncType.AVG,
                                () => GetDataAvg(middle_simple, x.Name, x.InternalType, dateTimeNow),
                                () => Switch(x.InternalType == ModbusParamInternalType.Mixture,
                                () => GetDataMixt(x.Name, group.Flow),
                                () => GetData(chromg, x, group.Flow, ds_idx))))))));
                        }
                    }
                }
            }
        }

        #endregion

        #region Block 4 (CustomData)

        /// <summary>
        /// Writes 1 or 0 into each Signal param named "Alarm" in the group for this flow, on every
        /// server. It reloads the map first, with the same state reset as Update.
        /// </summary>
        public void Alarm(int flow, bool alarm)
        {
            if (_map.Load())
            {
                foreach (var avg in _avgParams)
                {
                    avg.Clear();
                    foreach (var x in _map.Groups)
                    {
                        avg.Add(x.Flow, new AvgParams());
                    }
                }
                var dateTimeNow = DateTime.Now;
                var count = _interrParams.Count;
                _interrParams.Clear();
                for (int i = 0; i < count; i++)
                {
                    _interrParams.Add(new IntervErrorParams(dateTimeNow));
                }
                _commandStore.Clear();
                foreach (var group in _map.Groups)
                {
                    foreach (var x in group.Commands)
                    {
                        if (x.DataType == ModbusDataType.HoldingRegister || x.DataType == ModbusDataType.Coil)
                        {
                            _commandStore[x.Address * 10 + (int)x.DataType] = false;
                        }
                    }
                }
            }
            // GetData returns null for every other param, and DataIterator skips null values, so
            // nothing else in the group is touched.
            DataIterator(flow, -1, x => GetData(alarm, x.Name, x.InternalType));
        }
        /// <summary>
        /// Pushes fresh error data: for each slot it reloads the error pointers and rewrites the
        /// params of the group with flow 0 into that slot, using no chromatogram and flow -1.
        /// </summary>
        public void SendError()
        {
            if (_map.Load())
            {
                foreach (var avg in _avgParams)
                {
                    avg.Clear();
                    foreach (var x in _map.Groups)
                    {
                        avg.Add(x.Flow, new AvgParams());
                    }
                }
                var dateTimeNow = DateTime.Now;
                var count = _interrParams.Count;
                _interrParams.Clear();
                for (int i = 0; i < count; i++)
                {
                    _interrParams.Add(new IntervErrorParams(dateTimeNow));
                }
                _commandStore.Clear();
                foreach (var group in _map.Groups)
                {
                    foreach (var x in group.Commands)
                    {
                        if (x.DataType == ModbusDataType.HoldingRegister || x.DataType == ModbusDataType.Coil)
                        {
                            _commandStore[x.Address * 10 + (int)x.DataType] = false;
                        }
                    }
                }
            }
            for (int i = 0; i < _interrParams.Count; i++)
            {
                UpdateError(i);
                DataIterator(0, i, x => GetData(null, x, -1, i));
            }
        }
        /// <summary>
        /// Re-reads the intervention count and current row for every slot. A non-zero need_update
        /// also triggers a full Update, which is what rewrites the registers.
        /// </summary>
        public void SendIntervention(uint need_update = 0)
        {
            for (int i = 0; i < _interrParams.Count; i++)
            {
                UpdateIntervention(i);
            }
            if (need_update != 0)
            {
                Update();
            }
        }
        /// <summary>
        /// Sets the input discrete that carries the given command code to value, for groups
        /// matching flow or for every group when flow is negative. The write goes to every server,
        /// even with separate stores.
        /// </summary>
        public void SendCommand(OutCommand command, int flow, bool value)
        {
            if (_map.Load())
            {
                foreach (var avg in _avgParams)
                {
                    avg.Clear();
                    foreach (var x in _map.Groups)
                    {
                        avg.Add(x.Flow, new AvgParams());
                    }
                }
                var dateTimeNow = DateTime.Now;
                var count = _interrParams.Count;
                _interrParams.Clear();
                for (int i = 0; i < count; i++)
                {
                    _interrParams.Add(new IntervErrorParams(dateTimeNow));
                }
                _commandStore.Clear();
                foreach (var group in _map.Groups)
                {
                    foreach (var x in group.Commands)
                    {
                        if (x.DataType == ModbusDataType.HoldingRegister || x.DataType == ModbusDataType.Coil)
                        {
                            _commandStore[x.Address * 10 + (int)x.DataType] = false;
                        }
                    }
                }
            }
            var items = new System.Collections.ObjectModel.Collection<bool> { value };
            foreach (var group in _map.Groups)
            {
                if (flow < 0 || group.Flow == flow)
                {
                    foreach (var x in group.Commands)
                    {
                        if (x.DataType == ModbusDataType.InputDiscrete && x.Code == (int)command)
                        {
                            DataStoreInputDiscretesWriteData(items, x.Address);
                        }
                    }
                }
            }
        }

        #endregion

        #region Rest

        /// <summary>
        /// Only the chosen delegate runs, so the nested chain in Update evaluates a single value
        /// source per param.
        /// </summary>
        private static T Switch<T>(bool v, Func<T> funcTrue, Func<T> funcFalse)
        {
            return v ? funcTrue() : funcFalse();
        }
        /// <summary>
        /// For comparison functions this returns a bool instead of the number. RNG is inclusive at
        /// both ends: with SetPoint 10 and SetPoint2 20, the value 20 gives true. Averaging
        /// functions and unknown values return the number unchanged.
        /// </summary>
        private static object ApplyParamFunction(ModbusMapParam p, double value)
        {
            switch (p.Func)
            {
                case ModbusParamFuncType.None:
                    return value;                   
                case ModbusParamFuncType.LT:
                    return value < p.SetPoint;
                case ModbusParamFuncType.GT:
                    return value > p.SetPoint;
                case ModbusParamFuncType.EQ:
                    return value == p.SetPoint;
                case ModbusParamFuncType.LTE:
                    return value <= p.SetPoint;
                case ModbusParamFuncType.GTE:
                    return value >= p.SetPoint;
                case ModbusParamFuncType.RNG:
                    return value >= p.SetPoint && value <= p.SetPoint2;
            }
            return value;
        }
        /// <summary>
        /// Value source for Alarm. Only a Signal param named "Alarm" yields a value.
        /// </summary>
        private object GetData(bool alarm, string name, ModbusParamInternalType internalType)
        {
            if (internalType == ModbusParamInternalType.Signal)
            {
                if (name == "Alarm")
                {
                    return alarm ? 1 : 0;
                }
            }
            return null;
        }
        /// <summary>
        /// Resolves mixture params by name. "Number" gives the key of the mixture bound to this
        /// flow. "n.Ro", "n.HmolN" and "n.Number" read mixture n. "n.ExpiryDate.x" reads part x of
        /// its expiry date. "n.C" gives the concentration of component C, and "n.C.x" gives its
        /// uncertainty.
        /// </summary>
        private object GetDataMixt(string name, int flow)
        {
            if (_mixtures == null)
            {
                return null;
            }
            if (name == "Number")
            {
                foreach (var kv in _mixtures)
                {
                    if (kv.Value.FlowNumber == flow)
                    {
                        return kv.Key;
                    }
                }
                return null;
            }
            var splitted = name.Split(_separator);
            // Any other number of dot-separated parts leaves the register untouched by returning
            // null.
            if ((splitted.Length != 2) && (splitted.Length != 3))
            {
                return null;
            }
            // A non-numeric prefix, or a mixture number with no active row, also returns null.
            if (!int.TryParse(splitted[0], out int idx))
            {
                return null;
            }
            if (!_mixtures.ContainsKey(idx) || _mixtures[idx] == null)
            {
                return null;
            }
            if (splitted[1] == "Ro")
            {
                return _mixtures[idx].Ro;
            }
            else if (splitted[1] == "HmolN")
            {
                return _mixtures[idx].HmolN;
            }
            else if (splitted[1] == "Number")
            {
                return _mixtures[idx].Number;
            }
            else if (splitted[1] == "ExpiryDate" && (splitted.Length == 3))
            {
                return _mixtures[idx].ExpiryDate.GetOrDefault(splitted[2]);
            }
            else
            {
                // An unknown component yields 0 rather than null, so its register is overwritten
                // with zero.
                var comp = _mixtures[idx].Concentrations.Find(x => x.NameId == splitted[1]);
                if (comp == null)
                {
                    return 0;
                }
                return (splitted.Length == 2) ? comp.Concentration : (object)comp.Uncertainty;
            }
        }
        /// <summary>
        /// Value source for the averaged params. AvgFromDate params publish a part of the window
        /// start selected by the name. The other params read the averaged chromatogram and yield 0
        /// when no average exists for the window.
        /// </summary>
        private object GetDataAvg(MiddleChromatogram chromatogram, string name, ModbusParamInternalType internalType, DateTime avg_from)
        {
            if (internalType == ModbusParamInternalType.AvgFromDate)
            {
                return avg_from.GetOrDefault(name);
            }
            else if (chromatogram == null)
            {
                return 0;
            }
            else
            {
                // A space-separated name is a sum: "A B" adds the averages of A and B, and a
                // missing name contributes 0. Only Property and Component types support sums; the
                // uncertainty types give 0.
                if (name.Contains(" "))
                {
                    if (internalType == ModbusParamInternalType.Property || internalType == ModbusParamInternalType.Component)
                    {
                        double result = 0;
                        var names = name.Split(' ');
                        if (internalType == ModbusParamInternalType.Property)
                        {
                            foreach (var curname in names)
                            {
                                result += chromatogram.Properties.Find(x => x.NameId == curname)?.AvgValue ?? 0;
                            }
                        }
                        else
                        {
                            foreach (var curname in names)
                            {
                                result += chromatogram.Peaks.Find(x => x.NameId == curname)?.AvgConcentration ?? 0;
                            }
                        }
                        return result;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    if (internalType == ModbusParamInternalType.Property)
                    {
                        return chromatogram.Properties.Find(x => x.NameId == name)?.AvgValue ?? 0;
                    }
                    if (internalType == ModbusParamInternalType.Component)
                    {
                        return chromatogram.Peaks.Find(x => x.NameId == name)?.AvgConcentration ?? 0;
                    }
                    if (internalType == ModbusParamInternalType.UProperty)
                    {
                        return chromatogram.Properties.Find(x => x.NameId == name)?.UValue ?? 0;
                    }
                    if (internalType == ModbusParamInternalType.UComponent)
                    {
                        return chromatogram.Peaks.Find(x => x.NameId == name)?.AvgUConcentration ?? 0;
                    }
                    // Any other internal type returns null and leaves its register unchanged.
                    return null;
                }
            }
        }
        /// <summary>
        /// Evaluates iteratorFunc for each param of the groups whose Flow equals flow exactly and
        /// writes non-null results by data type. Registers respect ds_idx, where -1 means every
        /// server. Discretes and coils always go to every server, and their values are converted
        /// with Convert.ToBoolean, so any non-zero number sets the bit.
        /// </summary>
        public void DataIterator(int flow, int ds_idx, Func<ModbusMapParam, object> iteratorFunc)
        {
            foreach (var group in _map.Groups)
            {
                if (group.Flow == flow)
                {
                    foreach (var p in group.Params)
                    {
                        var value = iteratorFunc(p);
                        if (value != null)
                        {
                            switch (p.DataType)
                            {
                                case ModbusDataType.HoldingRegister:
                                    DataStoreHoldingRegistersWriteData(value, p, ds_idx);
                                    break;
                                case ModbusDataType.InputRegister:
                                    DataStoreInputRegistersWriteData(value, p, ds_idx);
                                    break;
                                case ModbusDataType.InputDiscrete:
                                    var items1 = new System.Collections.ObjectModel.Collection<bool> { Convert.ToBoolean(value) };
                                    DataStoreInputDiscretesWriteData(items1, p.Address);
                                    break;
                                case ModbusDataType.Coil:
                                    var items2 = new System.Collections.ObjectModel.Collection<bool> { Convert.ToBoolean(value) };
                                    DataStoreCoilsWriteData(items2, p.Address);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Modbus data write/read

        /// <summary>
        /// Converts the value to 16-bit words and writes them starting at the param's address. Byte
        /// and word order come from the param when the map defines its own order, otherwise from
        /// the target server. A negative ds_idx writes to every server, each with its own order.
        /// </summary>
        private void DataStoreInputRegistersWriteData(object item, ModbusMapParam p, int ds_idx = -1)
        {
            // Before Start, or after Stop, there are no servers and the write is silently dropped.
            if (_servers.Count == 0)
            {
                return;
            }
            if (ds_idx < 0)
            {
                foreach (var server in _servers)
                {
                    var list = DataConverters.ConvertToUshorts(_map.HasByteOrder ? p.ReverseBytes : server.ReverseBytes,
                        _map.HasByteOrder ? p.ReverseWords : server.ReverseWords, p.ParamDataType, item);
                    // A null or empty conversion result writes nothing.
                    if (list?.Count > 0)
                    {
                        DataStore.WriteData(server.Store, list, server.Store.InputRegisters, p.Address, server.Store.SyncRoot, false);
                    }
                }
            }
            else
            {
                var list = DataConverters.ConvertToUshorts(_map.HasByteOrder ? p.ReverseBytes : _servers[ds_idx].ReverseBytes,
                    _map.HasByteOrder ? p.ReverseWords : _servers[ds_idx].ReverseWords, p.ParamDataType, item);
                if (list?.Count > 0)
                {
                    DataStore.WriteData(_servers[ds_idx].Store, list, _servers[ds_idx].Store.InputRegisters, p.Address, _servers[ds_idx].Store.SyncRoot, false);
                }
            }
        }
        /// <summary>
        /// Same as the input-register writer, but it targets holding registers, which a master can
        /// also write back.
        /// </summary>
        private void DataStoreHoldingRegistersWriteData(object item, ModbusMapParam p, int ds_idx = -1)
        {
            if (_servers.Count == 0)
            {
                return;
            }
            if (ds_idx < 0)
            {
                foreach (var server in _servers)
                {
                    var list = DataConverters.ConvertToUshorts(_map.HasByteOrder ? p.ReverseBytes : server.ReverseBytes,
                        _map.HasByteOrder ? p.ReverseWords : server.ReverseWords, p.ParamDataType, item);
                    if (list?.Count > 0)
                    {
                        DataStore.WriteData(server.Store, list, server.Store.HoldingRegisters, p.Address, server.Store.SyncRoot, false);
                    }
                }
            }
            else
            {
                var list = DataConverters.ConvertToUshorts(_map.HasByteOrder ? p.ReverseBytes : _servers[ds_idx].ReverseBytes,
                    _map.HasByteOrder ? p.ReverseWords : _servers[ds_idx].ReverseWords, p.ParamDataType, item);
                if (list?.Count > 0)
                {
                    DataStore.WriteData(_servers[ds_idx].Store, list, _servers[ds_idx].Store.HoldingRegisters, p.Address, _servers[ds_idx].Store.SyncRoot, false);
                }
            }
        }
        /// <summary>
        /// Writes the bits to every server's input discretes. There is no slot selection, and an
        /// empty or null collection writes nothing.
        /// </summary>
        private void DataStoreInputDiscretesWriteData(System.Collections.Generic.ICollection<bool> items, ushort startAddress)
        {
            if (_servers.Count == 0)
            {
                return;
            }
            if (items?.Count > 0)
            {
                foreach (var server in _servers)
                {
                    DataStore.WriteData(server.Store, items, server.Store.InputDiscretes, startAddress, server.Store.SyncRoot, false);
                }
            }
        }
        /// <summary>
        /// Writes the bits to every server's coils, with the same rules as the input-discrete
        /// writer.
        /// </summary>
        private void DataStoreCoilsWriteData(System.Collections.Generic.ICollection<bool> items, ushort startAddress)
        {
            if (_servers.Count == 0)
            {
                return;
            }
            if (items?.Count > 0)
            {
                foreach (var server in _servers)
                {
                    DataStore.WriteData(server.Store, items, server.Store.CoilDiscretes, startAddress, server.Store.SyncRoot, false);
                }
            }
        }
        /// <summary>
        /// Reads one coil from every server and ORs the results, so the command counts as set if
        /// any server holds it. With no servers it returns false.
        /// </summary>
        private bool DataStoreCoilsReadData(ushort startAddress)
        {
            bool result = false;
            foreach (var server in _servers)
            {
                result |= DataStore.ReadData<System.Collections.ObjectModel.Collection<bool>, bool>(server.Store,
                    server.Store.CoilDiscretes, startAddress, 1, server.Store.SyncRoot, false)[0];
            }
            return result;
        }
        /// <summary>
        /// Reads two holding registers at startAddress as one 32-bit value. Words are swapped first
        /// when reverseWords is set, then bytes within each word when reverseBytes is set. On a
        /// little-endian host, registers [0x0001, 0x0002] give 0x00020001; with word reversal they
        /// give 0x00010002.
        /// </summary>
        private uint DataStoreHoldingRegistersReadData(DataStore datastore, ushort startAddress, bool reverseBytes, bool reverseWords)
        {
            var array = DataStore.ReadData<System.Collections.ObjectModel.Collection<ushort>, ushort>(datastore,
                datastore.HoldingRegisters, startAddress, 2, datastore.SyncRoot, false).ToArray();
            if (reverseWords)
            {
                Array.Reverse(array);
            }
            if (reverseBytes)
            {
                for (var i = 0; i < array.Length; i++)
                {
                    var bb = BitConverter.GetBytes(array[i]);
                    Array.Reverse(bb);
                    array[i] = BitConverter.ToUInt16(bb, 0);
                }
            }
            return BitConverter.IsLittleEndian
                ? ((uint)array[1] << 16) | array[0]
                : ((uint)array[0] << 16) | array[1];
        }
        /// <summary>
        /// Used only with shared stores. It copies the range just written on one server into every
        /// other server's holding registers, or coils when the write was not to holding registers,
        /// so all masters see the same values.
        /// </summary>
        private void DataStoreSyncData(int server_index, DataStoreEventArgs e)
        {
            var store = _servers[server_index].Store;
            if (e.ModbusDataType == ModbusDataType.HoldingRegister)
            {
                var items = DataStore.ReadData<System.Collections.ObjectModel.Collection<ushort>, ushort>(store,
                    store.HoldingRegisters, e.StartAddress, e.DataCount, store.SyncRoot, false);
                for (var i = 0; i < _servers.Count; i++)
                {
                    if (i != server_index)
                    {
                        DataStore.WriteData(_servers[i].Store, items, _servers[i].Store.HoldingRegisters, e.StartAddress, _servers[i].Store.SyncRoot, false);
                    }
                }
            }
            else
            {
                var items = DataStore.ReadData<System.Collections.ObjectModel.Collection<bool>, bool>(store,
                    store.CoilDiscretes, e.StartAddress, e.DataCount, store.SyncRoot, false);
                for (var i = 0; i < _servers.Count; i++)
                {
                    if (i != server_index)
                    {
                        DataStore.WriteData(_servers[i].Store, items, _servers[i].Store.CoilDiscretes, e.StartAddress, _servers[i].Store.SyncRoot, false);
                    }
                }
            }
        }

        #endregion

        #region Modbus start/stop/read/write 

        /// <summary>
        /// Rebuilds everything from the Modbus options: the map, the TCP and RTU servers, and the
        /// slot lists. It then fills all registers, hooks the read and write events and starts each
        /// server. The parameter shadows the field of the same name and is only passed to the map.
        /// Calling Start again without Stop drops the old servers from the list without stopping
        /// them.
        /// </summary>
        public void Start(Dictionary<string, int> _sensorsData)
        {
            _servers.Clear();
            _avgParams.Clear();
            _interrParams.Clear();
            _map = new ModbusMap("modbus.xml", _sensorsData);
            ModbusOptions options;
            using (var db = _dbFactory())
            {                
                options = db.Option.SelectModbusOptions();
                if (StartupOptions == null)
                {
                    // A StartupOptions value set before Start is kept as is.
                    StartupOptions = db.Option.SelectStartupOptions();
                }
            }
            _logger.ToggleModbusLogging(options.EnableLogging);
            _separateDataStores = options.SeparateDatastores;
            var dateTimeNow = DateTime.Now;
            if (options.ServerTcp)
            {
                _servers.Add(new ModbusTcp(options.TcpPort, options.ServerTcpId, options.TcpByteOrder));
                if (_separateDataStores)
                {
                    // With separate stores, a slot is added in the same order as _servers, so
                    // server i and slot i stay paired.
                    _avgParams.Add(new Dictionary<int, AvgParams>());
                    _interrParams.Add(new IntervErrorParams(dateTimeNow));
                }
                _logger.Info("Modbus: Tcp Slave запущен");
            }
            var has_any_rtu = false;
            // The RTU option lists are parallel and indexed by i. Only enabled entries create a
            // server, so disabled ports leave no gap in _servers.
            for (var i = 0; i < options.ServerRtuId.Count; i++)
            {
                if (options.ServerRtuEnable[i])
                {
                    has_any_rtu = true;
                    _servers.Add(new ModbusRtu(new SerialPortEx()
                    {
                        PortName = options.RtuComPort[i],
                        BaudRate = options.RtuComBaudRate[i],
                        DataBits = options.RtuComDataBits[i],
                        Parity = options.RtuComParity[i],
                        StopBits = options.RtuComStopBits[i],
                        Handshake = Handshake.None,
                        ReadTimeout = 300
                    }, options.ServerRtuId[i], options.RtuByteOrder[i], options.ConfigureConverterV2));
                    if (_separateDataStores)
                    {
                        _avgParams.Add(new Dictionary<int, AvgParams>());
                        _interrParams.Add(new IntervErrorParams(dateTimeNow));
                    }
                }
            }
            if (has_any_rtu)
                _logger.Info("Modbus: Rtu Slave запущен");
            // When the setting is missing, the analysis action falls back to the zero value of
            // SchedulerAction and calibration to Calibrate.
            _startAnalysisAction = (SchedulerAction)(ConfigurationManager.AppSettings["AnalysisActionName"]?.ToEnum<SchedulerAction>() ?? 0);
            _startCalibrationAction = (SchedulerAction)(ConfigurationManager.AppSettings["CalibrationActionName"]?.ToEnum<SchedulerAction>() ?? SchedulerAction.Calibrate);
            // With shared stores a single slot 0 serves every server.
            if (!_separateDataStores)
            {
                _avgParams.Add(new Dictionary<int, AvgParams>());
                _interrParams.Add(new IntervErrorParams(dateTimeNow));
            }
            // Runs before the servers start, so the first master request already sees filled
            // registers.
            Update();
            foreach (var server in _servers)
            {
                server.Store.DataStoreReadFrom += DataStoreRead;
                server.Store.DataStoreWrittenTo += DataStoreWrittenTo;
                // A failing server is logged and skipped, so the remaining servers still start.
                CatchException(server.Start);
            }
            var reversebytes = false;
            var reversewords = false;
            // The marker write below borrows the byte and word order of the first param in the
            // map, or uses none when the map is empty.
            if ((_map.Groups.Count > 0) && (_map.Groups[0].Params.Count > 0))
            {
                reversebytes = _map.Groups[0].Params[0].ReverseBytes;
                reversewords = _map.Groups[0].Params[0].ReverseWords;
            }
            var mmp = new ModbusMapParam(0, "", ModbusParamFuncType.None, ModbusDataType.InputRegister,
                ModbusParamInternalType.None, Veltatec.Tools.NumericDataType.UInt16, reversebytes, reversewords, 0, 0, -1);
            // Writes the value 1 as a UInt16 input register to every server once startup has
            // finished.
            DataStoreInputRegistersWriteData(1, mmp, -1);
        }

        /// <summary>
        /// Stops every server, logging failures, then empties the list. Further writes are dropped
        /// until Start runs again.
        /// </summary>
        public void Stop()
        {
            foreach (var server in _servers)
            {
                CatchException(server.Stop);
            }
            _servers.Clear();
            _logger.Info("Modbus: остановлен");
        }

        /// <summary>
        /// Runs an action and logs the message of any exception instead of propagating it. Only a
        /// null action throws.
        /// </summary>
        private void CatchException(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            try
            {
                action();
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Called before a master reads a range. It refreshes sensor and device data, recomputes
        /// each mapped param of the requested type whose address lies in [StartAddress,
        /// StartAddress + DataCount), and writes the results back. With separate stores only the
        /// requesting server's registers are written.
        /// </summary>
        public void DataStoreRead(object sender, DataStoreEventArgs e)
        {
            var server_idx = 0;
            if (_separateDataStores)
            {
                // The sender is the store that raised the event. Finding its server gives the
                // slot, and with shared stores slot 0 is used.
                server_idx = _servers.FindIndex(x => x.Slave.DataStore.Equals((DataStore)sender));
            }
            if (_map.HasSensors)
            {
                using (var db = _dbFactory())
                {
                    _sensorsData = db.Sensor.SelectSensorsData();
                }
            }
            if (_map.HasVeltatecParams)
            {
                _gaseData = _device.GetGaseData(0);
            }
            foreach (var group in _map.Groups)
            {
                foreach (var x in group.Params)
                {
                    // Params whose internal type falls between IsAuditDone and Lat in enum order
                    // are never recomputed on read.
                    if (x.InternalType >= ModbusParamInternalType.IsAuditDone && x.InternalType <= ModbusParamInternalType.Lat)
                    {
                        continue;
                    }
                    // The start-address check alone decides membership: a 32-bit param starting at
                    // the last requested address is refreshed, one starting just before the range
                    // is not.
                    if (x.DataType == e.ModbusDataType && x.Address < (e.StartAddress + e.DataCount) && x.Address >= e.StartAddress)
                    {
                        var v = GetData(null, x, group.Flow, server_idx);
                        if (v != null)
                        {
                            switch (e.ModbusDataType)
                            {
                                case ModbusDataType.Coil:
                                    var items2 = new System.Collections.ObjectModel.Collection<bool> { Convert.ToBoolean(v) };
                                    DataStoreCoilsWriteData(items2, x.Address);
                                    break;
                                case ModbusDataType.InputDiscrete:
                                    var items1 = new System.Collections.ObjectModel.Collection<bool> { Convert.ToBoolean(v) };
                                    DataStoreInputDiscretesWriteData(items1, x.Address);
                                    break;
                                case ModbusDataType.HoldingRegister:
                                    DataStoreHoldingRegistersWriteData(v, x, _separateDataStores ? server_idx : -1);
                                    break;
                                case ModbusDataType.InputRegister:
                                    DataStoreInputRegistersWriteData(v, x, _separateDataStores ? server_idx : -1);
                                    break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handles master writes to coils and holding registers. With several shared stores, the
        /// written range is first mirrored to the other servers. Written commands then fire on
        /// their rising edge, and 32-bit holding-register params are applied as settings. Writes of
        /// other data types are ignored.
        /// </summary>
        public void DataStoreWrittenTo(object sender, DataStoreEventArgs e)
        {
            if (_servers.Count == 0 || (e.ModbusDataType != ModbusDataType.Coil && e.ModbusDataType != ModbusDataType.HoldingRegister))
            {
                return;
            }
            // The writing server's index picks the byte and word order used to decode its
            // registers; server_ds selects the slot to change.
            var server_idx = _servers.FindIndex(x => x.Slave.DataStore.Equals((DataStore)sender));
            var server_ds = _separateDataStores ? server_idx : 0;
            if (_servers.Count > 1 && !_separateDataStores)
            {
                DataStoreSyncData(server_idx, e);
            }
            foreach (var group in _map.Groups)
            {
                if (e.ModbusDataType == ModbusDataType.Coil)
                {
                    foreach (var x in group.Commands)
                    {
                        if (x.DataType == ModbusDataType.Coil && x.Address < (e.StartAddress + e.DataCount) && x.Address >= e.StartAddress)
                        {
                            var val = DataStoreCoilsReadData(x.Address);
                            // A command fires only on an off-to-on transition. Writing 1 to a coil
                            // that was already 1 does nothing; it must go back to 0 before the
                            // next 1 fires again.
                            var exe = val && !_commandStore[x.Address * 10 + (int)x.DataType];
                            _commandStore[x.Address * 10 + (int)x.DataType] = val;
                            if (exe)
                            {
                                ExecuteCommand((InCommand)x.Code, (uint)group.Flow);
                            }
                        }
                    }
                }
                else
                {
                    foreach (var x in group.Commands)
                    {
                        // Only commands declared as UInt32 holding registers are watched, and any
                        // non-zero 32-bit value counts as on.
                        if (x.DataType == ModbusDataType.HoldingRegister && x.CommandDataType == NumericDataType.UInt32)
                        {
                            if (x.Address < (e.StartAddress + e.DataCount) && x.Address >= e.StartAddress)
                            {
                                var val = DataStoreHoldingRegistersReadData((DataStore)sender, x.Address, _servers[server_idx].ReverseBytes, _servers[server_idx].ReverseWords) != 0u;
                                var exe = val && !_commandStore[x.Address * 10 + (int)x.DataType];
                                _commandStore[x.Address * 10 + (int)x.DataType] = val;
                                if (exe)
                                {
                                    ExecuteCommand((InCommand)x.Code, (uint)group.Flow);
                                }
                            }
                        }
                    }
                    foreach (var x in group.Params)
                    {
                        if (x.DataType == ModbusDataType.HoldingRegister && x.ParamDataType == NumericDataType.UInt32)
                        {
                            if (x.Address < (e.StartAddress + e.DataCount) && x.Address >= e.StartAddress)
                            {
                                var val = DataStoreHoldingRegistersReadData((DataStore)sender, x.Address, _servers[server_idx].ReverseBytes, _servers[server_idx].ReverseWords);
                                if (x.InternalType == ModbusParamInternalType.IsArchiveMode)
                                {
                                    // Указывает режим расчета средних (архивный/online) и ведет учет значений 'с' и 'по' для запросов
                                    var val_arh = val != 0;
                                    // Switching the mode recomputes this flow's windows. In online
                                    // mode the closed windows snap back to one hour or day behind
                                    // the current ones.
                                    if (_avgParams[server_ds][group.Flow].IsArchiveMode != val_arh)
                                    {
                                        _avgParams[server_ds][group.Flow].IsArchiveMode = val_arh;
                                        Update(group.Flow, _separateDataStores ? server_ds : -1);
                                    }
                                }
                                else if (x.InternalType == ModbusParamInternalType.AvgFromDate && x.Name == "UnixTime" &&
                                    (x.Func == ModbusParamFuncType.AVG_Hour_Closed || x.Func == ModbusParamFuncType.AVG_Day_Closed))
                                {
                                    /* Указывается начальная точка для расчета закрытого часа/дня */
                                    if (_avgParams[server_ds][group.Flow].IsArchiveMode)
                                    {
                                        // A written start point only takes effect in archive mode
                                        // and triggers an Update only when it changed. In online
                                        // mode Update runs anyway and overwrites the closed
                                        // windows.
                                        var date = DataConverters.UnixTimeToDateTime(val);
                                        if (x.Func == ModbusParamFuncType.AVG_Hour_Closed)
                                        {
                                            if (_avgParams[server_ds][group.Flow].AvgFromHourClosed != date)
                                            {
                                                _avgParams[server_ds][group.Flow].AvgFromHourClosed = date;
                                                Update(group.Flow, _separateDataStores ? server_ds : -1);
                                            }
                                        }
                                        else
                                        {
                                            if (_avgParams[server_ds][group.Flow].AvgFromDayClosed != date)
                                            {
                                                _avgParams[server_ds][group.Flow].AvgFromDayClosed = date;
                                                Update(group.Flow, _separateDataStores ? server_ds : -1);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Update(group.Flow, _separateDataStores ? server_ds : -1);
                                    }
                                }
                                else if (x.InternalType == ModbusParamInternalType.SystemDate && x.Name == "UnixTime")
                                {
                                    /* Задание системного времени */
                                    var dt = HasSystem.GetSystemTime().GetOrDefault("UnixTime");
                                    // The written Unix time is applied only inside the fixed
                                    // bounds and only when it differs from the current system time
                                    // by at least 5 seconds. This stops a master from echoing the
                                    // current time and repeatedly resetting the clock.
                                    if (val >= 946684800 && val < 2145916800 && Math.Abs(dt - val) >= 5)
                                    {
                                        using (var db = _dbFactory())
                                        {
                                            db.Intervention.InsertIntervention(new Intervention()
                                            {
                                                InterventionCode = InterventionCode.SET_SYSTEM_TIME_From_To,
                                                OldValue = dt,
                                                NewValue = val,
                                                InterventionValueType = InterventionValueType.DateTime,
                                                UserName = "Modbus"
                                            });
                                        }
                                        HasSystem.SetSystemTime(DataConverters.UnixTimeToDateTime(val));
                                    }
                                }
                                else if (x.InternalType == ModbusParamInternalType.Intervention && x.Name == "StartDate")
                                {
                                    /* Сброс указателя строки РВ */
                                    var date = DataConverters.UnixTimeToDateTime(val);
                                    // A new start date re-reads the intervention count and row
                                    // from that moment.
                                    if (_interrParams[server_ds].StartInterventionDateTime != date)
                                    {
                                        _interrParams[server_ds].StartInterventionDateTime = date;
                                        UpdateIntervention(server_ds);
                                    }
                                }
                                else if (x.InternalType == ModbusParamInternalType.Intervention && x.Name == "CurrentRow")
                                {
                                    /* Задание текущей строки РВ */
                                    var row = (int)val;
                                    // The row is clamped to 1..InterventionCount: with 12 entries,
                                    // writing 0 gives 1 and writing 50 gives 12. With no entries
                                    // the second clamp turns 1 into 0.
                                    if (row < 1)
                                        row = 1;
                                    if (row > _interrParams[server_ds].InterventionCount)
                                        row = (int)_interrParams[server_ds].InterventionCount;
                                    if (_interrParams[server_ds].InterventionRow != row)
                                    {
                                        _interrParams[server_ds].InterventionRow = row;
                                        UpdateIntervention(server_ds);
                                    }
                                }
                                else if (x.InternalType == ModbusParamInternalType.ErrorMessage && x.Name == "StartDate")
                                {
                                    /* Сброс указателя строки ошибки */
                                    var date = DataConverters.UnixTimeToDateTime(val);
                                    // Same handling as the intervention start date, but for the
                                    // error journal.
                                    if (_interrParams[server_ds].StartErrorDateTime != date)
                                    {
                                        _interrParams[server_ds].StartErrorDateTime = date;
                                        UpdateError(server_ds);
                                    }
                                }
                                else if (x.InternalType == ModbusParamInternalType.ErrorMessage && x.Name == "CurrentRow")
                                {
                                    /* Задание текущей строки ошибки */
                                    var row = (int)val;
                                    // Same clamping as the intervention row, against ErrorCount.
                                    if (row < 1)
                                        row = 1;
                                    if (row > _interrParams[server_ds].ErrorCount)
                                        row = (int)_interrParams[server_ds].ErrorCount;
                                    if (_interrParams[server_ds].ErrorRow != row)
                                    {
                                        _interrParams[server_ds].ErrorRow = row;
                                        UpdateError(server_ds);
                                    }
                                }
                                else if (x.InternalType == ModbusParamInternalType.ContractHour)
                                {
                                    /* Задание времени контрактного часа */
                                    var tc = (int)val;
                                    // Accepts hours 0 to 23. The setting is stored only when it
                                    // differs from the current whole hour, and minutes or seconds
                                    // in the current value also count as a difference.
                                    if (tc < 24 && tc >= 0)
                                    {
                                        if (_calcTime.Hours != tc || _calcTime.Minutes != 0 || _calcTime.Seconds != 0)
                                        {
                                            _calcTime = new TimeSpan(tc, 0, 0);
                                            using (var db = _dbFactory())
                                            {
                                                var cop = db.Option.SelectCalcOptions();
                                                db.Intervention.InsertIntervention(new Intervention()
                                                {
                                                    InterventionDate = DateTime.Now,
                                                    InterventionCode = InterventionCode.CALCULATED_TIME_From_To,
                                                    OldValue = cop.CalculatedTime.ToInteger(),
                                                    NewValue = _calcTime.ToInteger(),
                                                    InterventionValueType = InterventionValueType.Time,
                                                    UserName = "Modbus"
                                                });
                                                cop.CalculatedTime = _calcTime;
                                                db.Option.UpdateCalcOptions(cop);
                                            }
                                            // A full Update recomputes every day window from the
                                            // new day start.
                                            Update();
                                        }
                                    }
                                }
                                else if (x.InternalType == ModbusParamInternalType.VaporPhaseSampler && x.Name == "State")
                                {
                                    /* Статус сэмплера ПФП */
                                    var state = (int)val;
                                    // Zero or negative states are ignored, and only a change of
                                    // state is logged.
                                    if (state > 0)
                                    {
                                        if (state != _VPSState)
                                        {
                                            _VPSState = state;
                                            _logger.Info("Изменение статуса ПФП: {0}", _VPSStatusStrings.GetOrDefault(_VPSState, _VPSState.ToString()));
                                        }
                                    }
                                }
                                else if (x.InternalType == ModbusParamInternalType.VaporPhaseSampler && x.Name == "Error")
                                {
                                    /* Режим работы сэмплера ПФП */
                                    var error = (int)val;
                                    // Only a change is logged: non-zero values as errors, and a
                                    // return to 0 as the reset message.
                                    if (error != _VPSError)
                                    {
                                        _VPSError = error;
                                        if (error != 0)
                                        {
                                            _logger.Error("Ошибка ПФП: {0}", _VPSErrorStrings.GetOrDefault(_VPSError, _VPSError.ToString()));
                                        }
                                        else
                                        {
                                            _logger.Info("ПФП: {0}", _VPSErrorStrings[0]);
                                        }
                                    }
                                }
                                else if (x.InternalType == ModbusParamInternalType.InParam && x.Name == "ValidationResult")
                                {
                                    var val_c = (int)val;
                                    if (val_c != _lastValidationResult)
                                    {
                                        _lastValidationResult = val_c;
                                        // Only a change into Failure notifies the "has" target;
                                        // repeated writes of the same result are ignored.
                                        if (val_c == (int)ExternalValidationResult.Failure)
                                        {
                                            _transferClient.Send("has", "validation_failure");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Maps an incoming Modbus command to a message for the "has" target or to a local
        /// scheduler and option change. The flow travels with the scheduler run commands and the
        /// per-flow toggles. Unlisted commands are ignored. Send exceptions are not caught here,
        /// but the Toggle methods catch their own.
        /// </summary>
        private void ExecuteCommand(InCommand cmd, uint flow)
        {
            switch (cmd)
            {
                case InCommand.PreparationStart:
                    _transferClient.Send("has", "preparation_started");
                    break;
                case InCommand.PreparationStartFilling:
                    _transferClient.Send("has", "preparation_setstate", (uint)PreparationStatus.Filling);
                    break;
                case InCommand.PreparationStopFilling:
                    _transferClient.Send("has", "preparation_setstate", (uint)PreparationStatus.Filled);
                    break;
                case InCommand.PreparationSycnTime:
                    _transferClient.Send("has", "preparation_settime");
                    break;
                case InCommand.AutomationSequenceReset:
                    _transferClient.Send("has", "scheduler_resetsequence");
                    break;
                case InCommand.AutomationStartAnalysis:
                    // The analysis and calibration runs use the actions resolved in Start from
                    // application settings, not fixed values.
                    _transferClient.Send("has", "scheduler_runjob", (uint)_startAnalysisAction, flow);
                    break;
                case InCommand.AutomationStartCalibration:
                    _transferClient.Send("has", "scheduler_runjob", (uint)_startCalibrationAction, flow);
                    break;
                case InCommand.AutomationStartCheckingProperties:
                    _transferClient.Send("has", "scheduler_runjob", (uint)SchedulerAction.CheckProperties, flow);
                    break;
                case InCommand.AutomationStartWashing:
                    _transferClient.Send("has", "scheduler_runjob", (uint)SchedulerAction.Wash, flow);
                    break;
                case InCommand.AutomationEnableAutomation:
                    ToggleAutomation(true);
                    break;
                case InCommand.AutomationDisableAutomation:
                    ToggleAutomation(false);
                    break;
                case InCommand.AutomationSetSequential:
                    ToggleAutomationMode(true);
                    break;
                case InCommand.AutomationSetNonSequential:
                    ToggleAutomationMode(false);
                    break;
                case InCommand.SequenceSchedulerEnableFlow:
                    ToggleFlow((int)flow, true);
                    break;
                case InCommand.SequenceSchedulerDisableFlow:
                    ToggleFlow((int)flow, false);
                    break;
                case InCommand.SequenceSchedulerEnableAllFlows:
                    ToggleAllFlows(true);
                    break;
                case InCommand.SequenceSchedulerDisableAllFlows:
                    ToggleAllFlows(false);
                    break;
                case InCommand.StartValidation:
                    // This sends the same "validation_failure" message that the ValidationResult
                    // register sends on a failure result.
                    _transferClient.Send("has", "validation_failure");
                    break;
            }
        }

        #endregion
    }
}
